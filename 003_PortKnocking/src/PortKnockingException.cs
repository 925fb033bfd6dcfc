using System;

namespace PortKnocking
{
    public class PortKnockingException : Exception
    {
        public PortKnockingException(string message)
            : base(message)
        {
        }
    }
}
