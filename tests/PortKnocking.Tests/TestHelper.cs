using System;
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

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pkt-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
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
