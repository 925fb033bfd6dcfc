using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using PortKnocking.Resources;

namespace PortKnocking
{
    /// <summary>
    /// Sends the knock sequence of a <see cref="SequenceItem"/> to its host, checks the port and starts the program,
    /// and reports each step to a callback.
    /// </summary>
    public class SequenceProcessing
    {
        /// <summary>
        /// Receives each message; Code is 1 for the first and -1 for the last one
        /// </summary>
        public delegate void UpdateInfoBoxCallback(string Text, int Code = 0);

        private readonly SequenceItem item;
        private readonly Control control;
        private readonly UpdateInfoBoxCallback callback;

        public SequenceProcessing(SequenceItem item, UpdateInfoBoxCallback callback)
            : this(item, null, callback)
        {
        }

        /// <summary>
        /// The callback is invoked on the thread of <paramref name="control"/>
        /// </summary>
        public SequenceProcessing(SequenceItem item, Control control, UpdateInfoBoxCallback callback)
        {
            this.item = item;
            this.control = control;
            this.callback = callback;
        }

        /// <summary>
        /// Run the sequence on a background thread, or on the caller's thread and return when done
        /// </summary>
        public void ExecuteSequenceItem(bool background)
        {
            if (background)
                new Thread(Execute) { IsBackground = true }.Start();
            else
                Execute();
        }

        private void Execute()
        {
            try
            {
                Report(Strings.SendSequenceToHost + " " + item.Host, 1);
                List<KeyValuePair<int, ProtocolType>> knocks = ParseSequence(item.Sequence);
                if (knocks == null)
                {
                    Report(Strings.CanceledDueToBadSequence);
                    return;
                }
                IPAddress address = Resolve(item.Host, item.HostAddressFamily);
                if (address == null)
                {
                    Report(Strings.IPAddressNotResolved);
                    return;
                }
                for (int i = 0; i < knocks.Count; i++)
                {
                    if (i > 0)
                        Thread.Sleep(Settings.Instance.DelayBetweenPackets);
                    Knock(address, knocks[i].Key, knocks[i].Value);
                }

                bool checkOk = false;
                if (item.CheckPort > 0)
                {
                    checkOk = Check();
                    Report(checkOk ? Strings.ConnectionSuccessful : Strings.ConnectionFailed);
                }
                if (!string.IsNullOrEmpty(item.ProgramName) && (checkOk || !item.ProgramAfterCheck))
                {
                    Thread.Sleep(item.ProgramDelay);
                    try
                    {
                        Process.Start(item.ProgramName, item.ProgramArgs);
                        Report(Strings.ProgramIsStarted);
                    }
                    catch (Exception)
                    {
                        Report(Strings.ProgramNotFound);
                    }
                }
            }
            catch (Exception e)
            {
                Report(Strings.CanceledDueToFollowingIssue + ": " + e.Message);
            }
            finally
            {
                Report(Strings.ProcessCompleted, -1);
            }
        }

        private void Report(string text, int code = 0)
        {
            if (control != null)
                control.Invoke(callback, text, code);
            else
                callback(text, code);
        }

        /// <summary>
        /// Ports separated by spaces, each "port", "port:tcp" or "port:udp"; null if any is invalid
        /// </summary>
        private static List<KeyValuePair<int, ProtocolType>> ParseSequence(string sequence)
        {
            var knocks = new List<KeyValuePair<int, ProtocolType>>();
            foreach (string knock in sequence.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = knock.Split(':');
                string protocol = parts.Length == 2 ? parts[1].ToLower() : "tcp";
                if (parts.Length > 2 || (protocol != "tcp" && protocol != "udp") ||
                    !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out int port) || port < 1 || port > 65535)
                    return null;
                knocks.Add(new KeyValuePair<int, ProtocolType>(port, protocol == "udp" ? ProtocolType.Udp : ProtocolType.Tcp));
            }
            return knocks.Count > 0 ? knocks : null;
        }

        private static IPAddress Resolve(string host, AddressFamily addressFamily)
        {
            try
            {
                return Dns.GetHostAddresses(host).FirstOrDefault(a => addressFamily == AddressFamily.Unspecified || a.AddressFamily == addressFamily);
            }
            catch (SocketException)
            {
                return null;
            }
        }

        /// <summary>
        /// UDP: one small datagram; TCP: a connection is started and closed at once, answered or not
        /// </summary>
        private static void Knock(IPAddress address, int port, ProtocolType protocol)
        {
            if (protocol == ProtocolType.Udp)
            {
                using (UdpClient udp = new UdpClient(address.AddressFamily))
                    udp.Send(new byte[] { 0 }, 1, new IPEndPoint(address, port));
                return;
            }
            using (Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
            {
                socket.Blocking = false;
                try
                {
                    socket.Connect(address, port);
                }
                catch (SocketException)
                {
                    // in progress or refused: the knock has been sent
                }
            }
        }

        /// <summary>
        /// A TCP connection to the check host that may take at most CheckDelay ms
        /// </summary>
        private bool Check()
        {
            string host = string.IsNullOrEmpty(item.CheckHost) ? item.Host : item.CheckHost;
            IPAddress address = Resolve(host, item.CheckHostAddressFamily);
            if (address == null)
                return false;
            using (TcpClient client = new TcpClient(address.AddressFamily))
            {
                try
                {
                    return client.ConnectAsync(address, item.CheckPort).Wait(item.CheckDelay) && client.Connected;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }
    }
}
