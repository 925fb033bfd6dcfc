using System.Windows.Forms;

namespace PortKnockingTool
{
    public partial class PasswordDlgForm : Form
    {
        public PasswordDlgForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ask for a password in a modal dialog
        /// </summary>
        /// <param name="firstTry">If false, the dialog says that the last password was wrong</param>
        /// <param name="newPassword">If true, the password is asked twice</param>
        /// <returns>The password, or null on Cancel or when the two passwords differ</returns>
        public static string ShowPasswordDialog(bool firstTry, bool newPassword)
        {
            using (PasswordDlgForm frm = new PasswordDlgForm())
            {
                frm.lblWrongPassword.Visible = !firstTry;
                frm.lblRepeat.Visible = newPassword;
                frm.tbRepeat.Visible = newPassword;
                if (frm.ShowDialog() != DialogResult.OK || (newPassword && frm.tbPassword.Text != frm.tbRepeat.Text))
                {
                    return null;
                }
                return frm.tbPassword.Text;
            }
        }
    }
}
