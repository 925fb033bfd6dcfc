using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using PortKnocking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PortKnocking.Tests
{
    /// <summary>
    /// Settings is one instance a process; each test starts it anew with its own settings file.
    /// </summary>
    static class TestHelper
    {
        /// <summary>
        /// Path of a file of the repository
        /// </summary>
        public static string RepoPath(string path)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../..", path));
        }

        /// <summary>
        /// Start stubs/update_server.py with a release of PortKnockingCmd.exe and point PRIBETRO_API_URL at it
        /// </summary>
        public static Process StartUpdateServer(string version)
        {
            Process server = Process.Start(new ProcessStartInfo("python3", "\"" + RepoPath("stubs/update_server.py") + "\" --version " +
                version + " --arg=-version --port 0 --file \"" + typeof(PortKnockingCmd.PortKnocker).Assembly.Location + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string[] words = server.StandardOutput.ReadLine().Split(' ');
            Environment.SetEnvironmentVariable("PRIBETRO_API_URL", words[words.Length - 1]);
            return server;
        }

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pkt-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A UDP socket on 127.0.0.1 to receive knocks
        /// </summary>
        public static UdpClient UdpListener(out int port)
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            return udp;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Number of datagrams waiting on the socket
        /// </summary>
        public static int Received(UdpClient udp)
        {
            int count = 0;
            IPEndPoint from = null;
            for (; udp.Available > 0; count++)
                udp.Receive(ref from);
            return count;
        }

        public static void ResetSettings()
        {
            typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public static void StartSettings(params string[] args)
        {
            ResetSettings();
            Settings.SetCmdLineArgs(null, args);
        }
    }
}
