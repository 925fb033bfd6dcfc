/*
 * Drives MainForm through reflection against a settings file in a fresh directory. Start writes
 * PortKnockingTool.cfg beside the assembly, resets the settings and shows the form. Get reads
 * private fields, and Click calls a private handler. Answer runs a UI timer that fills in and
 * accepts each modal dialog while the action is blocked, recording each dialog's text in dialogs
 * for later asserts. The cfg file is shared by every test, so Dispose deletes it after each one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PortKnocking;
using PortKnockingTool;
using Xunit;

namespace PortKnocking.Tests
{
    /// <summary>
    /// Runs MainForm as Program.Main creates it, with the settings file named in PortKnockingTool.cfg;
    /// handlers are invoked directly and dialogs are answered from a timer.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own directory and
        /// settings file.
        /// </summary>
        private readonly string xml = Path.Combine(TestHelper.NewDir(), "PortKnockingTool.xml");
        private readonly string cfg = Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "PortKnockingTool.cfg");
        private readonly List<string> dialogs = new List<string>();
        private MainForm form;

        public void Dispose()
        {
            File.Delete(cfg);
            form.Dispose();
        }

        private void Start(string configFile, params string[][] answers)
        {
            // The cfg must be written before the settings are reset and the form is built, because
            // the form's start-up reads it. Dialogs that open during construction or Show, such as
            // password prompts and read errors, are answered from answers.
            File.WriteAllText(cfg, "-configfile=" + configFile);
            TestHelper.ResetSettings();
            Answer(() => { form = new MainForm(); form.Show(); }, answers);
        }

        private T Get<T>(string name)
        {
            // Only fields declared on MainForm are found. A wrong name gives a
            // NullReferenceException, and a wrong T gives an InvalidCastException.
            return (T)typeof(MainForm).GetField(name, Private).GetValue(form);
        }

        private string[] Names()
        {
            return Get<ListBox>("lbSequence").Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        private void Click(string handler, params string[][] answers)
        {
            // Handlers receive a null sender and EventArgs.Empty. An exception thrown inside a
            // handler arrives wrapped in a TargetInvocationException.
            Answer(() => typeof(MainForm).GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty }), answers);
        }

        /// <summary>
        /// Each dialog that opens gets the next answer: "control=text" values, then its accept button (a message box is closed)
        /// </summary>
        private void Answer(Action action, params string[][] answers)
        {
            // Add succeeds only once per form, so each dialog is answered once. Count right after
            // Add is that dialog's 1-based number: the third dialog to open takes answers[2].
            var answered = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread whenever messages are pumped, which
            // includes the modal loop of ShowDialog and DoEvents. That lets it act while action is
            // blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToList())
                {
                    // When the dialog's type has a private msgbox_text field, that text is
                    // recorded. Otherwise the title is recorded, for example "Password".
                    dialogs.Add((string)dialog.GetType().GetField("msgbox_text", Private)?.GetValue(dialog) ?? dialog.Text);
                    // Dialogs beyond the given answers get no values and are only accepted. Each
                    // value is split at '=', so "tbName=Lab" sets tbName to "Lab", and any text
                    // after a second '=' is dropped.
                    foreach (string value in answered.Count <= answers.Length ? answers[answered.Count - 1] : new string[0])
                        ((Control)dialog.GetType().GetField(value.Split('=')[0], Private).GetValue(dialog)).Text = value.Split('=')[1];
                    // The accept button closes with its own DialogResult, OK for the password
                    // dialog. Closing a modal form without one ends it with Cancel.
                    if (dialog.AcceptButton != null)
                        dialog.AcceptButton.PerformClick();
                    else
                        dialog.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing the timer stops it, so dialogs opened after action returns are left
                // unanswered.
                timer.Dispose();
            }
        }

        private static void WaitFor(Func<bool> done, int ms = 10000)
        {
            // Pumps messages every 20 ms until done is true or ms have passed. A timeout returns
            // silently and leaves the following asserts to fail.
            for (Stopwatch watch = Stopwatch.StartNew(); !done() && watch.ElapsedMilliseconds < ms; Thread.Sleep(20))
                Application.DoEvents();
        }

        /// <summary>
        /// Writes a settings file holding one loopback sequence and the given packet delay, before
        /// any form is started.
        /// </summary>
        private void SaveSequence(string name, string sequence, int delay = 100)
        {
            TestHelper.StartSettings("-configfile=" + xml);
            Settings.Instance.Load();
            Settings.Instance.DelayBetweenPackets = delay;
            new SequenceItem(name, "127.0.0.1", sequence, "", "", 0, "", 0, 1000, false, AddressFamily.InterNetwork, AddressFamily.InterNetwork);
            Settings.Instance.Save(true);
        }

        [Fact]
        public void StartListsSequencesSortedOrLocksTheTabs()
        {
            SaveSequence("Work", "7000");
            // Home is added after Work, so the expected order Home, Work shows that the list is
            // sorted by name.
            new SequenceItem("Home", "127.0.0.1", "7000", "", "", 0, "", 0, 1000, false, AddressFamily.InterNetwork, AddressFamily.InterNetwork);
            Settings.Instance.Save(true);
            Start(xml);
            Assert.True(Get<TabControl>("tabControl1").Enabled);
            Assert.Equal(new[] { "Home", "Work" }, Names());
            form.Close();

            // An unreadable file must produce exactly one error message and leave the tabs
            // disabled.
            File.WriteAllText(xml, "not a settings file");
            Start(xml);
            Assert.Equal("The settings file can't be read:\n" + xml, dialogs.Single());
            Assert.False(Get<TabControl>("tabControl1").Enabled);
        }

        [Fact]
        public void AddModifyCopyRemoveAreSavedOnClose()
        {
            Start(xml);
            // cbHostAddressFamily is set by its text. The saved file is later expected to hold
            // IPv6.
            Click("btnAdd_Click", new[] { "tbName=Lab", "tbHost=127.0.0.1", "tbSequence=7000:udp", "cbHostAddressFamily=IPv6" });
            Get<ListBox>("lbSequence").SelectedIndex = 0;
            Click("btnModify_Click", new[] { "tbHost=localhost" });
            // The copy is taken after the modify, so it carries the host localhost. Removing the
            // original at index 0 must leave only the copy, and no dialog is expected for Copy or
            // Remove.
            Click("btnCopy_Click");
            Assert.Equal(new[] { "Lab", "Lab - Copy" }, Names());
            Get<ListBox>("lbSequence").SelectedIndex = 0;
            Click("btnRemove_Click");
            Assert.Equal(new[] { "Add", "Modify" }, dialogs);
            form.Close();

            string saved = File.ReadAllText(xml);
            Assert.DoesNotContain("<Name>Lab</Name>", saved);
            // The expected XML uses \r\n, which is swapped for the platform's newline before
            // comparing.
            Assert.Contains("<Name>Lab - Copy</Name>\r\n    <Host>localhost</Host>\r\n    <Sequence>7000:udp</Sequence>".Replace("\r\n", Environment.NewLine), saved);
            Assert.Contains("<HostAddressFamily>IPv6</HostAddressFamily>", saved);
        }

        [Fact]
        public void SendLocksTheButtonsAndRefusesClosingUntilCompleted()
        {
            var udp = TestHelper.UdpListener(out int port);
            // Two knocks 1000 ms apart keep the send running for at least a second, long enough to
            // try closing the form.
            SaveSequence("Home", port + ":udp " + port + ":udp", 1000);
            Start(xml);
            Get<ListBox>("lbSequence").SelectedIndex = 0;
            Click("btnSend_Click");
            WaitFor(() => !Get<Button>("btnAdd").Enabled);
            Answer(() => form.Close());
            Assert.Equal("The application can't be closed while a sequence is sent.", dialogs.Single());
            Assert.False(form.IsDisposed);

            TextBox info = Get<TextBox>("tbInfo");
            WaitFor(() => info.Text.Contains("Process completed"));
            Assert.True(Get<Button>("btnAdd").Enabled);
            Assert.Equal(2, TestHelper.Received(udp));
            Assert.Matches(@"\d\d:\d\d:\d\d: Send sequence to host 127.0.0.1\r?\n\d\d:\d\d:\d\d: Process completed", info.Text);
        }

        [Fact]
        public void SettingsTabValuesComeBackAtNextStart()
        {
            Start(xml);
            Get<NumericUpDown>("nudDelayBetweenPackets").Value = 250;
            Get<CheckBox>("cbFormSave").Checked = true;
            Get<NumericUpDown>("nudUpdateDays").Value = 7;
            form.Width = 500;
            form.Close();

            Start(xml);
            Assert.Equal(250, Get<NumericUpDown>("nudDelayBetweenPackets").Value);
            Assert.True(Get<CheckBox>("cbFormSave").Checked);
            Assert.Equal(7, Get<NumericUpDown>("nudUpdateDays").Value);
            Assert.Equal(500, form.Width);
            // Closing with 7 update days stores the next check about 7 days (7 * 86400 seconds)
            // from now, allowing a minute for the test run.
            Assert.InRange(Settings.Instance.UpdateNext - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 7 * 86400 - 60, 7 * 86400);
        }

        [Fact]
        public void EncryptionAsksThePasswordAtNextStart()
        {
            SaveSequence("Home", "7000");
            Start(xml);
            // A repeat that differs makes the dialog return null, so the checkbox must stay
            // unchecked.
            Click("cbEncryptXmlFile_Click", new[] { "tbPassword=pw", "tbRepeat=other" });
            Assert.False(Get<CheckBox>("cbEncryptXmlFile").Checked);
            Click("cbEncryptXmlFile_Click", new[] { "tbPassword=pw", "tbRepeat=pw" });
            Assert.True(Get<NumericUpDown>("nudIdleTime").Enabled);
            form.Close();
            string epk = Path.ChangeExtension(xml, ".epk");
            // Saving with encryption writes the .epk file and leaves no plain .xml behind.
            Assert.False(File.Exists(xml));

            Start(epk, new[] { "tbPassword=wrong" }, new[] { "tbPassword=pw" });
            Assert.Equal(new[] { "Home" }, Names());
            form.Close();
            dialogs.Clear();
            // Three wrong passwords give three prompts and then the read error, after which the
            // tabs stay disabled.
            Start(epk, new[] { "tbPassword=a" }, new[] { "tbPassword=b" }, new[] { "tbPassword=c" });
            Assert.Equal(new[] { "Password", "Password", "Password", "The settings file can't be read:\n" + epk }, dialogs);
            Assert.False(Get<TabControl>("tabControl1").Enabled);
        }

        [Fact]
        public void IdleTimeRelocksAfterAtLeastFiveSeconds()
        {
            SaveSequence("Home", "7000");
            Start(xml);
            Click("cbEncryptXmlFile_Click", new[] { "tbPassword=pw", "tbRepeat=pw" });
            Stopwatch watch = Stopwatch.StartNew();
            Answer(() =>
            {
                Get<NumericUpDown>("nudIdleTime").Value = 1;
                // dialogs already holds the "Password" entry from enabling encryption. The second
                // entry is the prompt after relocking, and it is answered with pw.
                WaitFor(() => dialogs.Count == 2 && form.Visible);
            }, new[] { "tbPassword=pw" });
            // Setting the idle time to 1 must relock no sooner than 4.9 s and no later than 9 s.
            Assert.InRange(watch.ElapsedMilliseconds, 4900, 9000);
            Assert.Equal(new[] { "Home" }, Names());
            Assert.True(Get<TabControl>("tabControl1").Enabled);
        }

        [Fact]
        public void UpdateCheckNowAndWhenDue()
        {
            using (Process server = TestHelper.StartUpdateServer("999.0"))
            {
                Start(xml);
                Click("btnUpdateNow_Click");
                Assert.Equal("An update is available.", dialogs.Single());
                Assert.True(Get<LinkLabel>("lnkLblUpdate").Visible);
                Assert.Contains("An update is available.", Get<TextBox>("tbInfo").Text);
                // One update day sets the next check a day ahead, so the following start shows no
                // update link.
                Get<NumericUpDown>("nudUpdateDays").Value = 1;
                form.Close();

                Start(xml);
                Assert.False(Get<LinkLabel>("lnkLblUpdate").Visible);
                // A time of 1 s after the epoch is long past, so the check is due at the next
                // start. Closing the form saves it, and after the check UpdateNext lies in the
                // future.
                Settings.Instance.UpdateNext = 1;
                form.Close();

                Start(xml);
                Assert.True(Get<LinkLabel>("lnkLblUpdate").Visible);
                Assert.True(Settings.Instance.UpdateNext > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                server.Kill();
            }
        }
    }
}
