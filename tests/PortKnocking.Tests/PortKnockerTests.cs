/*
 * Runs the command-line PortKnocker with console input, output and error redirected to strings,
 * and checks its exit codes and text. Knocks go to local UDP listeners, whose packet counts show
 * how many sequences were actually sent.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PortKnocking;
using PortKnockingCmd;
using Xunit;

namespace PortKnocking.Tests
{
    public class PortKnockerTests
    {
        private string output;
        private string error;

        private int Run(string input, params string[] args)
        {
            TestHelper.ResetSettings();
            var stdout = new StringWriter();
            var stderr = new StringWriter();
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            TextReader oldIn = Console.In;
            Console.SetOut(stdout);
            Console.SetError(stderr);
            // input feeds any password prompt, for example "secret\n".
            Console.SetIn(new StringReader(input));
            try
            {
                return new PortKnocker().Run(args);
            }
            finally
            {
                // The finally block restores the console and captures the text even when Run
                // throws, so other tests keep the real streams.
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
                Console.SetIn(oldIn);
                output = stdout.ToString();
                error = stderr.ToString();
            }
        }

        [Fact]
        public void HelpAndVersion()
        {
            Assert.Equal(0, Run(""));
            Assert.Contains("PortKnockingCmd host \"sequence\" [parameters]", output);
            Assert.Equal(0, Run("", "-?"));
            Assert.Contains("-checkdelay=ms", output);
            Assert.Equal(0, Run("", "-version"));
            Assert.Equal("PortKnockingCmd 1.0.0", output.Trim());
        }

        [Fact]
        public void KnockFromCommandLineWithCheckAndProgram()
        {
            var udp = TestHelper.UdpListener(out int port);
            // The check port is a free port, so the check must fail. The program path does not
            // exist, so a "Program not found" line is expected before completion.
            Assert.Equal(0, Run("", "127.0.0.1", port + ":udp " + port + ":udp", "-noxmlfile", "-delay=50", "-hostaf=ipv4",
                "-checkport=" + TestHelper.FreePort(), "-checkdelay=200", "-prgpath=no-such-program-here"));
            Assert.Equal(2, TestHelper.Received(udp));
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] Send sequence to host 127.0.0.1\r?\n.*Connection failed\r?\n.*Program not found\r?\n.*Process completed", output);

            // -noinfo must leave the output empty.
            Assert.Equal(0, Run("", "127.0.0.1", port + ":udp", "-noxmlfile", "-noinfo", "-prgpath=no-such-program-here", "-prgacheck"));
            Assert.Equal("", output);
        }

        [Fact]
        public void KnockSavedProfilePlainAndEncrypted()
        {
            var udp = TestHelper.UdpListener(out int port);
            string xml = Path.Combine(TestHelper.NewDir(), "PortKnockingTool.xml");
            TestHelper.StartSettings("-configfile=" + xml);
            Settings.Instance.Load();
            new SequenceItem("Home", "127.0.0.1", port + ":udp", "", "", 0, "", 0, 1000, false,
                AddressFamily.InterNetwork, AddressFamily.InterNetwork);
            Settings.Instance.Save(true);

            // HOME and home both find the profile named Home, so profile lookup ignores case. An
            // unknown profile exits with 1639 and writes its message to standard error.
            Assert.Equal(0, Run("", "-configfile=" + xml, "-profile=HOME", "-checkport=" + TestHelper.FreePort()));
            Assert.Contains("Connection failed", output);
            Assert.Equal(1639, Run("", "-configfile=" + xml, "-profile=Work"));
            Assert.Equal("Profile not found.", error.Trim());

            Settings.Instance.EnableEncryptXml("secret");
            Settings.Instance.Save();
            string epk = Path.ChangeExtension(xml, ".epk");
            Assert.Equal(0, Run("", "-configfile=" + epk, "-profile=home", "-password=secret"));
            Assert.Contains("Process completed", output);
            // Without -password, the program writes "Password: " and reads the password from
            // standard input.
            Assert.Equal(0, Run("secret\n", "-configfile=" + epk, "-profile=home"));
            Assert.StartsWith("Password: [", output);
            Assert.Equal(1639, Run("", "-configfile=" + epk, "-profile=home", "-password=wrong"));
            Assert.StartsWith("The settings file could not be loaded.", output);
            // Three runs sent a knock: HOME and the two successful encrypted runs. The Work run
            // and the wrong-password run sent none.
            Assert.Equal(3, TestHelper.Received(udp));
        }

        [Fact]
        public void MistakesGiveTheirExitCodes()
        {
            // The out-of-range delay is reported instead of the later -bogus. Both give exit code
            // 160.
            Assert.Equal(160, Run("", "127.0.0.1", "7000", "-noxmlfile", "-delay=5000", "-bogus"));
            Assert.Equal("Delay is out of range: 0 to 1000 ms.", error.Trim());
            Assert.Equal(160, Run("", "127.0.0.1", "7000", "-noxmlfile", "-checkport=x"));
            Assert.Equal("CheckPort is out of range: 0 to 65535.", error.Trim());
            Assert.Equal(160, Run("", "127.0.0.1", "7000", "-noxmlfile", "-bogus"));
            Assert.Equal("Unknown parameter: -bogus", error.Trim());
            // An empty -profile value also gives 160, while a missing sequence gives 1639.
            Assert.Equal(160, Run("", "-profile="));
            Assert.Equal(1639, Run("", "-noxmlfile", "127.0.0.1"));
            Assert.Equal("Host or sequence is missing.", error.Trim());
        }
    }
}
