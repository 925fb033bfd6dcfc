using System;
using System.Windows.Forms;

namespace PortKnockingTool
{
    /// <summary>
    /// Raises its handler once, after a given time without keyboard or mouse input in the application
    /// </summary>
    public class IdleManager : IMessageFilter
    {
        private const int WM_KEYFIRST = 0x0100;
        private const int WM_KEYLAST = 0x0109;
        private const int WM_MOUSEFIRST = 0x0200;
        private const int WM_MOUSELAST = 0x020E;

        private readonly Timer timer = new Timer();
        private readonly EventHandler idleHandler;
        private int idleTime;

        public IdleManager(EventHandler idleHandler)
        {
            this.idleHandler = idleHandler;
            timer.Tick += Timer_Tick;
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Set the idle time and start counting (0: off)
        /// </summary>
        /// <param name="ms">Idle time in milliseconds</param>
        public void SetIdleTime(int ms)
        {
            idleTime = ms;
            Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        /// <summary>
        /// Start counting anew, if an idle time is set
        /// </summary>
        public void Start()
        {
            timer.Stop();
            if (idleTime > 0)
            {
                timer.Interval = idleTime;
                timer.Start();
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            bool input = (m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST) || (m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST);
            if (input && timer.Enabled)
            {
                Start();
            }
            return false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            idleHandler(this, EventArgs.Empty);
        }
    }
}
