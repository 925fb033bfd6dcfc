/*
 * Calls SequenceProcessing.ExecuteSequenceItem(false) directly on loopback items built by Run,
 * which uses a 500 ms check delay. It collects each message with its code and checks the knock
 * order, the check, the program start and how bad input is handled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PortKnocking;
using Xunit;

namespace PortKnocking.Tests
{
    public class SequenceProcessingTests
    {
        private readonly List<string> messages = new List<string>();
        private readonly List<int> codes = new List<int>();

        public SequenceProcessingTests()
        {
            TestHelper.StartSettings("-configfile=" + Path.Combine(TestHelper.NewDir(), "PortKnockingTool.xml"));
        }

        private void Run(string host, string sequence, string program, int checkPort, bool afterCheck, string args = "")
        {
            var item = new SequenceItem("", host, sequence, program, args, 0, "", checkPort, 500, afterCheck,
                AddressFamily.InterNetwork, AddressFamily.InterNetwork);
            // Each callback supplies a text and a code. In the first test the first message has
            // code 1, the middle ones 0, and the completion message -1.
            new SequenceProcessing(item, (text, code) => { messages.Add(text); codes.Add(code); }).ExecuteSequenceItem(false);
        }

        [Fact]
        public void KnocksArriveInOrderThenCheckAndProgram()
        {
            var arrived = new List<string>();
            var udp1 = TestHelper.UdpListener(out int p1);
            var udp2 = TestHelper.UdpListener(out int p3);
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int p2 = ((IPEndPoint)tcp.LocalEndpoint).Port;
            // The continuations run on pool threads, so arrived is locked before each add.
            udp1.ReceiveAsync().ContinueWith(t => { lock (arrived) arrived.Add("udp " + p1); });
            tcp.AcceptSocketAsync().ContinueWith(t => { lock (arrived) arrived.Add("tcp " + p2); });
            udp2.ReceiveAsync().ContinueWith(t => { lock (arrived) arrived.Add("udp " + p3); });
            string marker = Path.Combine(TestHelper.NewDir(), "started");

            // Port p2 has no protocol and is expected to arrive over TCP, and ":UDP" shows that
            // the protocol name ignores case. The check also connects to p2's listener. With
            // afterCheck true, "touch" runs only after that check succeeds and creates the marker
            // file.
            Run("127.0.0.1", p1 + ":udp " + p2 + " " + p3 + ":UDP", "touch", p2, true, marker);
            // Gives the asynchronous continuations time to record arrivals before the order is
            // compared.
            Thread.Sleep(500);
            Assert.Equal(new[] { "udp " + p1, "tcp " + p2, "udp " + p3 }, arrived);
            Assert.Equal(new[] { "Send sequence to host 127.0.0.1", "Connection successful", "Program is started", "Process completed" }, messages);
            Assert.Equal(new[] { 1, 0, 0, -1 }, codes);
            Assert.True(File.Exists(marker));
            tcp.Stop();
        }

        [Fact]
        public void BadSequenceOrHostCancelsAndTheCheckGatesTheProgram()
        {
            var udp = TestHelper.UdpListener(out int port);
            // The cases are an out-of-range port (70000), a non-numeric port and an unknown
            // protocol. Each one cancels the whole sequence, so even its valid first knock is
            // never sent.
            foreach (string bad in new[] { port + ":udp 70000", port + ":udp abc", port + ":udp 7000:icmp" })
            {
                messages.Clear();
                Run("127.0.0.1", bad, "", 0, false);
                Assert.Equal("Canceled due to bad sequence", messages[1]);
            }
            Assert.Equal(0, TestHelper.Received(udp));

            messages.Clear();
            Run("no-such-host.invalid", "7000", "", 0, false);
            Assert.Equal(new[] { "Send sequence to host no-such-host.invalid", "IP address not resolved", "Process completed" }, messages);

            messages.Clear();
            Run("127.0.0.1", port + ":udp", "no-such-program-here", TestHelper.FreePort(), true);
            // With afterCheck true and a failing check, the program is never tried, so no "Program
            // not found" line appears.
            Assert.Equal(new[] { "Connection failed", "Process completed" }, messages.Skip(1));
            messages.Clear();
            Run("127.0.0.1", port + ":udp", "no-such-program-here", 0, false);
            Assert.Equal(new[] { "Program not found", "Process completed" }, messages.Skip(1));
        }
    }
}
