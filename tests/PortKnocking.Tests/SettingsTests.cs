/*
 * Checks that the settings file round-trips. A plain save and load keep the delay and a sequence,
 * and an encrypted save replaces the .xml with an .epk whose content hides the sequence name.
 * Loading the .epk fails with a wrong password and succeeds with the right one on the same
 * instance. A second test starts the settings from a cfg file beside the assembly plus arguments,
 * covering portable mode and logging.
 */
using System.IO;
using PortKnocking;
using Xunit;

namespace PortKnocking.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsFileRoundTripPlainAndEncrypted()
        {
            string dir = TestHelper.NewDir();
            string xml = Path.Combine(dir, "PortKnockingTool.xml");
            TestHelper.StartSettings("-configfile=" + xml);
            // Load returns true for a settings file that does not exist yet in the fresh
            // directory.
            Assert.True(Settings.Instance.Load());
            Settings.Instance.DelayBetweenPackets = 250;
            new SequenceItem("Home", "127.0.0.1", "7000:udp 8000", "", "", 0, "", 0, 1000, false,
                System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.AddressFamily.InterNetwork);
            Assert.True(Settings.Instance.Save());
            Assert.Contains("<Name>Home</Name>", File.ReadAllText(xml));

            // StartSettings is called again so the values come from the saved file, not from
            // memory.
            TestHelper.StartSettings("-configfile=" + xml);
            Assert.True(Settings.Instance.Load());
            Assert.Equal(250, Settings.Instance.DelayBetweenPackets);
            Assert.Equal("7000:udp 8000", new SequenceItem(Settings.Instance.SequencesTable.Rows[0]).Sequence);

            Settings.Instance.EnableEncryptXml("secret");
            Assert.True(Settings.Instance.Save());
            string epk = Path.ChangeExtension(xml, ".epk");
            Assert.False(File.Exists(xml));
            Assert.DoesNotContain("Home", File.ReadAllText(epk));

            TestHelper.StartSettings("-configfile=" + epk);
            // A wrong password makes Load return false and IsDecryptValid false. The same instance
            // then loads once the right password is set.
            Settings.Instance.SetEncryptPassword("wrong");
            Assert.False(Settings.Instance.Load());
            Assert.False(Settings.Instance.IsDecryptValid);
            Settings.Instance.SetEncryptPassword("secret");
            Assert.True(Settings.Instance.Load());
            Assert.True(Settings.Instance.IsDecryptValid);
            Assert.Equal(250, Settings.Instance.DelayBetweenPackets);
            Assert.Equal("Home", Settings.Instance.SequencesTable.Rows[0][SequenceItem.FName]);
        }

        [Fact]
        public void StartParametersFromCfgFileAndArguments()
        {
            string dir = TestHelper.NewDir();
            string cfg = Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "PortKnockingTool.cfg");
            string log = Path.Combine(dir, "pk.log");
            // The cfg holds a comment line, -portable and a log file path. The arguments below add
            // the log level and log options in the --name:value form.
            File.WriteAllLines(cfg, new[] { "# start parameters", "-portable", "-logfile=" + log });
            try
            {
                TestHelper.StartSettings("-loglevel=info", "--logoptions:4");
                Assert.True(Settings.Instance.IsPortable);
                // In portable mode the settings file is the cfg path with the .xml extension.
                Assert.Equal(Path.ChangeExtension(cfg, ".xml"), Settings.Instance.XmlFilePath);
                Logger.Info("a {0} line", "logged");
                Assert.Equal("[Info] a logged line", File.ReadAllLines(log)[0]);
            }
            finally
            {
                // The shared cfg is deleted and logging turned off even when an assert fails, so
                // later tests start without them.
                File.Delete(cfg);
                Logger.Level = LoggerLevel.Off;
            }
        }
    }
}
