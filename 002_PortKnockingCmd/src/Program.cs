/*
 * Entry point: runs PortKnocker with the arguments, uses its result as exit code, then switches
 * logging off.
 */
using System;

namespace PortKnockingCmd
{
    class Program
    {
        static void Main(string[] args)
        {
            PortKnocker pk = new PortKnocker();
            Environment.ExitCode = pk.Run(args);
            PortKnocking.Logger.Level = PortKnocking.LoggerLevel.Off;
        }
        public static string Test;
    }
}
