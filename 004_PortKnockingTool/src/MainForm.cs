/*
 * Hosts the main window of a port-knocking client: it loads the settings file (asking for a
 * password when it is encrypted), fills the sequence list and the option controls from it, and
 * writes user changes back to the shared Settings.Instance. Sequences are added, edited, copied or
 * removed through EditForm and sent through SequenceProcessing, which reports progress to
 * UpdateInfoBox; that callback locks or unlocks the editing buttons and the idle timer. When the
 * idle timer fires, the settings are unloaded and loaded again, so an encrypted file needs its
 * password again. Window bounds are saved only when they changed, and update checks follow a
 * day-based schedule.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PortKnocking;

using static PribeTro.Update;

namespace PortKnockingTool
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Fires IdleTimeout after the configured idle period; it is stopped while a sequence is
        /// being sent and restarted afterwards.
        /// </summary>
        private IdleManager idleManager;
        /// <summary>
        /// False while ProcessSettingsFromXmlFile copies stored values into the controls, so that
        /// the ValueChanged and CheckedChanged handlers do not write those same values back into
        /// Settings or mark changes.
        /// </summary>
        private bool ChangedByUser;
        /// <summary>
        /// Window bounds recorded right after they are restored, so CheckFormPosAndSize can tell
        /// whether the user moved or resized the window.
        /// </summary>
        private Rectangle formRect;
        public MainForm()
        {
            // Must come first, because every later step touches controls that it creates.
            InitializeComponent();

            // AppInfo is set up before ProcessSettingsFromXmlFile, which puts AppInfo.Name and
            // AppInfo.Version into the info text and the update check.
            AppInfo.Init(Application.ProductName, Application.ProductVersion);

            // Keeps the designed maximum width but lets the height grow without limit.
            MaximumSize = new Size(MaximumSize.Width, Int32.MaxValue);

            // Command-line arguments are passed to Settings before Settings.Instance is read for
            // IsPortable or loaded.
            Settings.SetCmdLineArgs(null, Environment.GetCommandLineArgs(), true);

            if (Settings.Instance.IsPortable)
            {
                Text = string.Format("{0} - {1}", Text, Resources.Strings.PortableText);
            }

            // Created before the settings load, because ProcessSettingsFromXmlFile ends with
            // SetIdleTime, which uses idleManager.
            idleManager = new IdleManager(IdleTimeout);

            ProcessSettingsFromXmlFile();
        }

        /// <summary>
        /// Closes every other open form, then unloads and reloads the settings while the window is
        /// hidden, so an encrypted file asks for its password again before the list is shown.
        /// </summary>
        private void IdleTimeout(object sender, EventArgs e)
        {
            Logger.Info("Forms are closed due to exceeding the idle time.");
            foreach (Form frm in Application.OpenForms)
            {
                if (frm != this)
                {
                    frm.Close();
                }
            }

            Hide();
            ProcessSettingsClosing();

            ProcessSettingsFromXmlFile();

            Show();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // An enabled tab control with a disabled Send button means LockSendButton(true) is in
            // effect, so a sequence is still being sent and closing is refused.
            if (tabControl1.Enabled && !btnSend.Enabled)
            {
                MessageBox.Show(Resources.Strings.CantCloseAppDuringTransmission, Resources.Strings.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }

            CheckFormPosAndSize();
            // If saving fails, answering Yes keeps the window open; answering No lets it close
            // without the changes saved.
            if (!Settings.Instance.Save(false))
            {
                if (MessageBox.Show(Resources.Strings.CantSaveConfigFile, Resources.Strings.Problem, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            idleManager.Stop();

            Logger.Level = LoggerLevel.Off;
        }

        private void lnkLblZennoniaUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://www.zennonia.de/");
        }

        /// <summary>
        /// Stays empty until a successful update check stores the download URL, so clicking the
        /// link does nothing before then.
        /// </summary>
        private string lnkUpdateUrl = "";
        private void lnkLblUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!String.IsNullOrEmpty(lnkUpdateUrl))
            {
                Process.Start(lnkUpdateUrl);
            }
        }

        private void lbSequence_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns NoMatches when the double-click lands below the last item, so
            // empty space sends nothing.
            int index = lbSequence.IndexFromPoint(e.Location);
            if (index != ListBox.NoMatches)
            {
                SequenceItem item = lbSequence.Items[index] as SequenceItem;
                SendSequence(item);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            SequenceItem item = lbSequence.SelectedItem as SequenceItem;
            // SelectedItem is null when nothing is selected; SendSequence then returns without
            // doing anything.
            SendSequence(item);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            EditForm frm = new EditForm();
            frm.Text = Resources.Strings.Add;

            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The item is built from the dialog only on OK; cancelling leaves both the list
                // and the modified flag unchanged.
                SequenceItem item = new SequenceItem(frm.SequenceName, frm.Host, frm.Sequence, frm.ProgramName, frm.ProgramArgs, frm.ProgramDelay, frm.CheckHost, frm.CheckPort, frm.CheckDelay, frm.ProgramAfterCheck, frm.HostAddressFamily, frm.CheckHostAddressFamily);
                lbSequence.Items.Add(item);
                Settings.Instance.IsModified = true;
            }
        }

        private void btnModify_Click(object sender, EventArgs e)
        {
            int idx = lbSequence.SelectedIndex;
            if (idx < 0)
            {
                return;
            }

            EditForm frm = new EditForm();
            frm.Text = Resources.Strings.Modify;

            SequenceItem item = (SequenceItem)lbSequence.Items[idx];
            frm.SetFields(item);

            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                item.ModifyFields(frm.SequenceName, frm.Host, frm.Sequence, frm.ProgramName, frm.ProgramArgs, frm.ProgramDelay, frm.CheckHost, frm.CheckPort, frm.CheckDelay, frm.ProgramAfterCheck, frm.HostAddressFamily, frm.CheckHostAddressFamily);
                // Assigning the same object back to its slot makes the ListBox show the changed
                // fields.
                lbSequence.Items[idx] = item;
                Settings.Instance.IsModified = true;
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            int idx = lbSequence.SelectedIndex;
            if (idx < 0)
            {
                return;
            }

            SequenceItem item = (SequenceItem)lbSequence.Items[idx];
            // The copy keeps every field of the source, but its name gets " - " and the localized
            // copy text added, so the two entries can be told apart.
            item = new SequenceItem(string.Format("{0} - {1}", item.SequenceName, Resources.Strings.Copy), item.Host, item.Sequence, item.ProgramName, item.ProgramArgs, item.ProgramDelay, item.CheckHost, item.CheckPort, item.CheckDelay, item.ProgramAfterCheck, item.HostAddressFamily, item.CheckHostAddressFamily);
            lbSequence.Items.Add(item);
            Settings.Instance.IsModified = true;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            int idx = lbSequence.SelectedIndex;
            if (idx < 0)
            {
                return;
            }

            SequenceItem item = (SequenceItem)lbSequence.Items[idx];
            // The entry is taken out of the list first, then item.Remove() is called on the object
            // that was read before the removal.
            lbSequence.Items.RemoveAt(idx);
            item.Remove();

            Settings.Instance.IsModified = true;
        }

        private void nudDelayBetweenPackets_ValueChanged(object sender, EventArgs e)
        {
            if (ChangedByUser)
            {
                Settings.Instance.DelayBetweenPackets = (int)nudDelayBetweenPackets.Value;
            }
        }

        private void cbEncryptXmlFile_Click(object sender, EventArgs e)
        {
            // cbEncryptXmlFile has AutoCheck off, so clicking does not toggle it by itself. If it
            // is checked, null is passed; if not, a password is asked for and passed. The box is
            // then set from IsEncrypted, so a cancelled dialog or a failed change leaves it
            // matching the actual state.
            Settings.Instance.EnableEncryptXml((cbEncryptXmlFile.Checked) ? null : PasswordDlgForm.ShowPasswordDialog(true, true));
            cbEncryptXmlFile.Checked = Settings.Instance.IsEncrypted;
        }

        private void cbEncryptXmlFile_CheckedChanged(object sender, EventArgs e)
        {
            if (ChangedByUser)
            {
                // The idle timeout only works for encrypted files (see SetIdleTime), so its spin
                // box is enabled only while encryption is on.
                nudIdleTime.Enabled = Settings.Instance.IsEncrypted;
                SetIdleTime();
            }
        }

        private void nudIdleTime_ValueChanged(object sender, EventArgs e)
        {
            if (ChangedByUser)
            {
                Settings.Instance.IdleTime = (int)nudIdleTime.Value;

                SetIdleTime();
            }
        }

        private void cbFormSave_CheckedChanged(object sender, EventArgs e)
        {
            if (ChangedByUser)
            {
                Settings.Instance.FormSave = cbFormSave.Checked;
            }
        }

        private void nudUpdateDays_ValueChanged(object sender, EventArgs e)
        {
            if (ChangedByUser)
            {
                Settings.Instance.UpdateDays = (int)nudUpdateDays.Value;
                if (Settings.Instance.UpdateDays > 0)
                {
                    // Schedules the next automatic check UpdateDays days from now, for example 7
                    // days gives now + 604800 seconds. A value of 0 leaves UpdateNext alone, and
                    // CheckForUpdate then skips scheduled checks.
                    int now = Convert.ToInt32(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                    Settings.Instance.UpdateNext = now + (Settings.Instance.UpdateDays * 86400);
                }
            }
        }

        private void btnUpdateNow_Click(object sender, EventArgs e)
        {
            MessageBox.Show(CheckForUpdate(true) ? Resources.Strings.UpdateAvailable : Resources.Strings.UpdateNotAvailable, Resources.Strings.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnXmlPath_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(Settings.Instance.LoadedFilePath))
            {
                if (File.Exists(Settings.Instance.LoadedFilePath))
                {
                    // If the file exists, Explorer opens with it selected. If only its folder
                    // exists, the folder is opened. If neither exists, nothing happens.
                    Process.Start("explorer.exe", "/select, " + Settings.Instance.LoadedFilePath);
                }
                else
                {
                    string dir = Path.GetDirectoryName(Settings.Instance.LoadedFilePath);
                    if (Directory.Exists(dir))
                    {
                        Process.Start(dir);
                    }
                }
            }
        }

        private void ProcessSettingsFromXmlFile()
        {
            // InfoText is a format string whose {0} and {1} take the application name and version.
            // The info box is reset to this header on each load.
            tbInfo.Text = string.Format(Resources.Strings.InfoText + Environment.NewLine + Environment.NewLine, AppInfo.Name, AppInfo.Version);
            Logger.Info("\n" + Resources.Strings.InfoText, AppInfo.Name, AppInfo.Version);

            bool loaded, wrongPassword, cancelled;

            int i = 0;
            // This allows up to three password attempts. The loop repeats only while the file is
            // encrypted, Load failed and IsDecryptValid is false. An empty password counts as
            // cancel and skips Load, so loaded stays false.
            do
            {
                ++i;
                cancelled = false;
                if (Settings.Instance.IsEncrypted)
                {
                    var pw = PasswordDlgForm.ShowPasswordDialog(i == 1, false);
                    cancelled = String.IsNullOrEmpty(pw);
                    if (!cancelled)
                    {
                        Settings.Instance.SetEncryptPassword(pw);
                    }
                }
                loaded = !cancelled && Settings.Instance.Load();
                wrongPassword = (Settings.Instance.IsEncrypted && !loaded && Settings.Instance.IsDecryptValid == false);
            } while (!cancelled && wrongPassword && i < 3);
            // When loading fails or is cancelled, the method returns before enabling the tab
            // control, filling the list or starting the idle timer.
            if (!loaded)
            {
                Logger.Info("The UI controls were locked due to a problem loading xml file: " + Settings.Instance.XmlFilePath);

                MessageBox.Show(string.Format(Resources.Strings.ProblemReadingXmlFile, Settings.Instance.XmlFilePath), Resources.Strings.Problem, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            tabControl1.Enabled = true;

            ChangedByUser = false;

            SetFormPosAndSize();

            // Every value is copied into its control while ChangedByUser is false, so none of the
            // change handlers run their Settings updates here.
            nudDelayBetweenPackets.Value = Settings.Instance.DelayBetweenPackets;
            cbEncryptXmlFile.Checked = Settings.Instance.IsEncrypted;
            nudIdleTime.Enabled = Settings.Instance.IsEncrypted;
            nudIdleTime.Value = Settings.Instance.IdleTime;
            cbFormSave.Checked = Settings.Instance.FormSave;
            nudUpdateDays.Value = Settings.Instance.UpdateDays;
            btnXmlPath.Text = Settings.Instance.LoadedFilePath;

            ChangedByUser = true;

            foreach (DataRow row in Settings.Instance.SequencesTable.Rows)
            {
                SequenceItem item = new SequenceItem(row);
                lbSequence.Items.Add(item);
            }

            // Not forced, so it only contacts the update service when the schedule says a check is
            // due.
            CheckForUpdate(false);

            // Called here because the CheckedChanged and ValueChanged handlers skipped SetIdleTime
            // while ChangedByUser was false.
            SetIdleTime();
        }

        /// <summary>
        /// Empties the UI and disables the tabs before Unload, and records changed window bounds
        /// first so they are not lost.
        /// </summary>
        private void ProcessSettingsClosing()
        {
            lbSequence.Items.Clear();
            tbInfo.Clear();
            tabControl1.SelectedIndex = 0;
            tabControl1.Enabled = false;

            CheckFormPosAndSize();
            Settings.Instance.Unload();
        }

        private void SetIdleTime()
        {
            // The result is 0 ms when the file is not encrypted or IdleTime is 0. Otherwise it is
            // seconds times 1000 with a floor of 5000, for example IdleTime 3 gives 5000 and
            // IdleTime 30 gives 30000.
            int IdleTimeMS = (!Settings.Instance.IsEncrypted || Settings.Instance.IdleTime == 0 ? 0 : (Settings.Instance.IdleTime > 5 ? Settings.Instance.IdleTime * 1000 : 5000));
            idleManager.SetIdleTime(IdleTimeMS);
        }

        private void AutoSizeHeight(RichTextBox control)
        {
            // The height is the line count times the font height plus one, plus the vertical
            // margin, for example 3 lines at 15 px with a 6 px margin gives 46 + 6 = 52.
            control.Height = ((control.GetLineFromCharIndex(control.Text.Length) + 1) * control.Font.Height + 1) + control.Margin.Vertical;
        }

        private void SendSequence(SequenceItem item)
        {
            if (item == null)
            {
                return;
            }

            // Progress messages and lock or unlock codes come back through UpdateInfoBox.
            SequenceProcessing p = new SequenceProcessing(item, this, new SequenceProcessing.UpdateInfoBoxCallback(UpdateInfoBox));
            p.ExecuteSequenceItem(true);
        }

        private void UpdateInfoBox(string Text, int Code = 0)
        {
            if (!String.IsNullOrWhiteSpace(Text))
            {
                // Blank text is not shown, but it is still logged below.
                tbInfo.AppendText(string.Format("{0}: {1}", DateTime.Now.ToString("HH:mm:ss"), Text) + Environment.NewLine);
            }
            // Code 1 locks the buttons and stops idle tracking, and -1 unlocks them and starts it
            // again. Any other code only shows and logs the text.
            switch (Code)
            {
                case -1:
                    LockSendButton(false);
                    break;
                case 1:
                    LockSendButton(true);
                    break;
            }

            Logger.Info(Text);
        }

        private void LockSendButton(bool locked)
        {
            btnSend.Enabled = !locked;
            btnAdd.Enabled = !locked;
            btnModify.Enabled = !locked;
            btnCopy.Enabled = !locked;
            btnRemove.Enabled = !locked;

            // Idle tracking stops while a send is in progress, so IdleTimeout cannot reload the
            // settings during it.
            if (locked)
            {
                idleManager.Stop();
            }
            else
            {
                idleManager.Start();
            }
        }

        private void SetFormPosAndSize()
        {
            if (!Settings.Instance.FormSave)
            {
                return;
            }

            // Negative stored values mean no saved position or size, and the form then keeps its
            // default placement or dimensions.
            if (Settings.Instance.FormLeft >= 0 && Settings.Instance.FormTop >= 0)
            {
                StartPosition = FormStartPosition.Manual;
                Left = Settings.Instance.FormLeft;
                Top = Settings.Instance.FormTop;
            }

            if (Settings.Instance.FormWidth >= 0 && Settings.Instance.FormHeight >= 0)
            {
                Width = Settings.Instance.FormWidth;
                Height = Settings.Instance.FormHeight;
            }

            formRect.X = Left;
            formRect.Y = Top;
            formRect.Width = Width;
            formRect.Height = Height;
        }

        private void CheckFormPosAndSize()
        {
            if (!Settings.Instance.FormSave)
            {
                return;
            }

            // The four settings are written only when the bounds differ from the snapshot taken in
            // SetFormPosAndSize.
            if (Left != formRect.X || Top != formRect.Top || Width != formRect.Width || Height != formRect.Height)
            {
                Settings.Instance.FormLeft = Left;
                Settings.Instance.FormTop = Top;
                Settings.Instance.FormWidth = Width;
                Settings.Instance.FormHeight = Height;
            }
        }

        private bool CheckForUpdate(bool force = false)
        {
            int now = Convert.ToInt32(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // A check runs when forced, or when UpdateDays is above 0 and the scheduled time
            // UpdateNext has been reached.
            if (force || (Settings.Instance.UpdateDays > 0 && (Settings.Instance.UpdateNext <= now)))
            {
                var up = new PribeTro.Update("portknockingtool");
                // A failed check returns false without moving UpdateNext, so the next unforced
                // call tries again right away.
                if (!up.CheckUpdate(AppInfo.Version, "", AppInfo.Type, AppInfo.Language))
                {
                    Logger.Info("Update check failed");
                    return false;
                }
                Logger.Info("Update check completed successfully");

                lnkLblUpdate.Visible = up.UpdateAvailable;
                lnkUpdateUrl = up.GetUrl(UrlType.File);

                if (up.UpdateAvailable)
                {
                    UpdateInfoBox(Resources.Strings.UpdateAvailable, 0);
                }

                if (Settings.Instance.UpdateDays > 0)
                {
                    // Only a successful check pushes the schedule forward, by UpdateDays times
                    // 86400 seconds.
                    Settings.Instance.UpdateNext = now + (Settings.Instance.UpdateDays * 86400);
                }

                return up.UpdateAvailable;
            }
            return false;
        }
    }
}
