/*
 * Dialog for entering or editing one sequence item. SetFields copies an existing item's values
 * into the controls, and the read-only properties read the controls back, so after the dialog
 * closes they hold whatever the user left in them. Both address families travel as combo box text,
 * converted by SequenceItem.AddressFamilyToStr and AddressFamilyFromStr.
 */
using System.Net.Sockets;
using System.Windows.Forms;

using PortKnocking;

namespace PortKnockingTool
{
    /// <summary>
    /// Dialog to add or modify the values of one sequence item
    /// </summary>
    public partial class EditForm : Form
    {
        public EditForm()
        {
            InitializeComponent();
            // Selecting the first entry of each family combo box gives the family properties text
            // to convert even when SetFields is never called, as for a new item.
            cbHostAddressFamily.SelectedIndex = 0;
            cbCheckHostAddressFamily.SelectedIndex = 0;
        }

        public string SequenceName { get { return tbName.Text; } }

        public string Host { get { return tbHost.Text; } }

        public AddressFamily HostAddressFamily { get { return SequenceItem.AddressFamilyFromStr(cbHostAddressFamily.Text); } }

        public string Sequence { get { return tbSequence.Text; } }

        public string ProgramName { get { return tbProgramName.Text; } }

        public string ProgramArgs { get { return tbProgramArgs.Text; } }

        /// <summary>
        /// NumericUpDown.Value is a decimal, so this cast drops any fraction. The same applies to
        /// the other numeric properties.
        /// </summary>
        public int ProgramDelay { get { return (int)nudProgramDelay.Value; } }

        public string CheckHost { get { return tbCheckHost.Text; } }

        public AddressFamily CheckHostAddressFamily { get { return SequenceItem.AddressFamilyFromStr(cbCheckHostAddressFamily.Text); } }

        public int CheckPort { get { return (int)nudCheckPort.Value; } }

        public int CheckDelay { get { return (int)nudCheckDelay.Value; } }

        public bool ProgramAfterCheck { get { return cbProgramAfterCheck.Checked; } }

        /// <summary>
        /// Fill the fields with the values of <paramref name="item"/>
        /// </summary>
        public void SetFields(SequenceItem item)
        {
            tbName.Text = item.SequenceName;
            tbHost.Text = item.Host;
            // The item's family is selected by its string form, so the combo box entries must
            // match what AddressFamilyToStr returns.
            cbHostAddressFamily.SelectedItem = SequenceItem.AddressFamilyToStr(item.HostAddressFamily);
            tbSequence.Text = item.Sequence;
            tbProgramName.Text = item.ProgramName;
            tbProgramArgs.Text = item.ProgramArgs;
            // Setting NumericUpDown.Value throws ArgumentOutOfRangeException when the value lies
            // outside the control's Minimum to Maximum range. The same holds for the check port
            // and check delay below.
            nudProgramDelay.Value = item.ProgramDelay;
            tbCheckHost.Text = item.CheckHost;
            cbCheckHostAddressFamily.SelectedItem = SequenceItem.AddressFamilyToStr(item.CheckHostAddressFamily);
            nudCheckPort.Value = item.CheckPort;
            nudCheckDelay.Value = item.CheckDelay;
            cbProgramAfterCheck.Checked = item.ProgramAfterCheck;
        }
    }
}
