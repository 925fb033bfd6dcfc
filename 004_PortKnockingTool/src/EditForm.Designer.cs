namespace PortKnockingTool
{
    partial class EditForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblHost = new System.Windows.Forms.Label();
            this.tbHost = new System.Windows.Forms.TextBox();
            this.cbHostAddressFamily = new System.Windows.Forms.ComboBox();
            this.lblSequence = new System.Windows.Forms.Label();
            this.tbSequence = new System.Windows.Forms.TextBox();
            this.lblProgramName = new System.Windows.Forms.Label();
            this.tbProgramName = new System.Windows.Forms.TextBox();
            this.lblProgramArgs = new System.Windows.Forms.Label();
            this.tbProgramArgs = new System.Windows.Forms.TextBox();
            this.lblProgramDelay = new System.Windows.Forms.Label();
            this.nudProgramDelay = new System.Windows.Forms.NumericUpDown();
            this.lblCheckHost = new System.Windows.Forms.Label();
            this.tbCheckHost = new System.Windows.Forms.TextBox();
            this.cbCheckHostAddressFamily = new System.Windows.Forms.ComboBox();
            this.lblCheckPort = new System.Windows.Forms.Label();
            this.nudCheckPort = new System.Windows.Forms.NumericUpDown();
            this.lblCheckDelay = new System.Windows.Forms.Label();
            this.nudCheckDelay = new System.Windows.Forms.NumericUpDown();
            this.cbProgramAfterCheck = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudProgramDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCheckPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCheckDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(120, 20);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(138, 12);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(240, 20);
            this.tbName.TabIndex = 1;
            // 
            // lblHost
            // 
            this.lblHost.Location = new System.Drawing.Point(12, 41);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(120, 20);
            this.lblHost.TabIndex = 2;
            this.lblHost.Text = "Host";
            // 
            // tbHost
            // 
            this.tbHost.Location = new System.Drawing.Point(138, 38);
            this.tbHost.Name = "tbHost";
            this.tbHost.Size = new System.Drawing.Size(170, 20);
            this.tbHost.TabIndex = 3;
            // 
            // cbHostAddressFamily
            // 
            this.cbHostAddressFamily.Items.AddRange(new object[] { "IPv4", "IPv6" });
            this.cbHostAddressFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHostAddressFamily.Location = new System.Drawing.Point(314, 38);
            this.cbHostAddressFamily.Name = "cbHostAddressFamily";
            this.cbHostAddressFamily.Size = new System.Drawing.Size(64, 21);
            this.cbHostAddressFamily.TabIndex = 4;
            // 
            // lblSequence
            // 
            this.lblSequence.Location = new System.Drawing.Point(12, 67);
            this.lblSequence.Name = "lblSequence";
            this.lblSequence.Size = new System.Drawing.Size(120, 20);
            this.lblSequence.TabIndex = 5;
            this.lblSequence.Text = "Sequence";
            // 
            // tbSequence
            // 
            this.tbSequence.Location = new System.Drawing.Point(138, 64);
            this.tbSequence.Name = "tbSequence";
            this.tbSequence.Size = new System.Drawing.Size(240, 20);
            this.tbSequence.TabIndex = 6;
            // 
            // lblProgramName
            // 
            this.lblProgramName.Location = new System.Drawing.Point(12, 93);
            this.lblProgramName.Name = "lblProgramName";
            this.lblProgramName.Size = new System.Drawing.Size(120, 20);
            this.lblProgramName.TabIndex = 7;
            this.lblProgramName.Text = "Program";
            // 
            // tbProgramName
            // 
            this.tbProgramName.Location = new System.Drawing.Point(138, 90);
            this.tbProgramName.Name = "tbProgramName";
            this.tbProgramName.Size = new System.Drawing.Size(240, 20);
            this.tbProgramName.TabIndex = 8;
            // 
            // lblProgramArgs
            // 
            this.lblProgramArgs.Location = new System.Drawing.Point(12, 119);
            this.lblProgramArgs.Name = "lblProgramArgs";
            this.lblProgramArgs.Size = new System.Drawing.Size(120, 20);
            this.lblProgramArgs.TabIndex = 9;
            this.lblProgramArgs.Text = "Arguments";
            // 
            // tbProgramArgs
            // 
            this.tbProgramArgs.Location = new System.Drawing.Point(138, 116);
            this.tbProgramArgs.Name = "tbProgramArgs";
            this.tbProgramArgs.Size = new System.Drawing.Size(240, 20);
            this.tbProgramArgs.TabIndex = 10;
            // 
            // lblProgramDelay
            // 
            this.lblProgramDelay.Location = new System.Drawing.Point(12, 145);
            this.lblProgramDelay.Name = "lblProgramDelay";
            this.lblProgramDelay.Size = new System.Drawing.Size(120, 20);
            this.lblProgramDelay.TabIndex = 11;
            this.lblProgramDelay.Text = "Program delay (ms)";
            // 
            // nudProgramDelay
            // 
            this.nudProgramDelay.Location = new System.Drawing.Point(138, 142);
            this.nudProgramDelay.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudProgramDelay.Name = "nudProgramDelay";
            this.nudProgramDelay.Size = new System.Drawing.Size(80, 20);
            this.nudProgramDelay.TabIndex = 12;
            // 
            // lblCheckHost
            // 
            this.lblCheckHost.Location = new System.Drawing.Point(12, 171);
            this.lblCheckHost.Name = "lblCheckHost";
            this.lblCheckHost.Size = new System.Drawing.Size(120, 20);
            this.lblCheckHost.TabIndex = 13;
            this.lblCheckHost.Text = "Check host";
            // 
            // tbCheckHost
            // 
            this.tbCheckHost.Location = new System.Drawing.Point(138, 168);
            this.tbCheckHost.Name = "tbCheckHost";
            this.tbCheckHost.Size = new System.Drawing.Size(170, 20);
            this.tbCheckHost.TabIndex = 14;
            // 
            // cbCheckHostAddressFamily
            // 
            this.cbCheckHostAddressFamily.Items.AddRange(new object[] { "IPv4", "IPv6" });
            this.cbCheckHostAddressFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCheckHostAddressFamily.Location = new System.Drawing.Point(314, 168);
            this.cbCheckHostAddressFamily.Name = "cbCheckHostAddressFamily";
            this.cbCheckHostAddressFamily.Size = new System.Drawing.Size(64, 21);
            this.cbCheckHostAddressFamily.TabIndex = 15;
            // 
            // lblCheckPort
            // 
            this.lblCheckPort.Location = new System.Drawing.Point(12, 197);
            this.lblCheckPort.Name = "lblCheckPort";
            this.lblCheckPort.Size = new System.Drawing.Size(120, 20);
            this.lblCheckPort.TabIndex = 16;
            this.lblCheckPort.Text = "Check port";
            // 
            // nudCheckPort
            // 
            this.nudCheckPort.Location = new System.Drawing.Point(138, 194);
            this.nudCheckPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nudCheckPort.Name = "nudCheckPort";
            this.nudCheckPort.Size = new System.Drawing.Size(80, 20);
            this.nudCheckPort.TabIndex = 17;
            // 
            // lblCheckDelay
            // 
            this.lblCheckDelay.Location = new System.Drawing.Point(12, 223);
            this.lblCheckDelay.Name = "lblCheckDelay";
            this.lblCheckDelay.Size = new System.Drawing.Size(120, 20);
            this.lblCheckDelay.TabIndex = 18;
            this.lblCheckDelay.Text = "Check delay (ms)";
            // 
            // nudCheckDelay
            // 
            this.nudCheckDelay.Location = new System.Drawing.Point(138, 220);
            this.nudCheckDelay.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudCheckDelay.Name = "nudCheckDelay";
            this.nudCheckDelay.Size = new System.Drawing.Size(80, 20);
            this.nudCheckDelay.TabIndex = 19;
            this.nudCheckDelay.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // cbProgramAfterCheck
            // 
            this.cbProgramAfterCheck.Location = new System.Drawing.Point(138, 246);
            this.cbProgramAfterCheck.Name = "cbProgramAfterCheck";
            this.cbProgramAfterCheck.Size = new System.Drawing.Size(240, 24);
            this.cbProgramAfterCheck.TabIndex = 20;
            this.cbProgramAfterCheck.Text = "Start only after a successful check";
            this.cbProgramAfterCheck.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(222, 280);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 21;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(303, 280);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 22;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // EditForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(390, 315);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblHost);
            this.Controls.Add(this.tbHost);
            this.Controls.Add(this.cbHostAddressFamily);
            this.Controls.Add(this.lblSequence);
            this.Controls.Add(this.tbSequence);
            this.Controls.Add(this.lblProgramName);
            this.Controls.Add(this.tbProgramName);
            this.Controls.Add(this.lblProgramArgs);
            this.Controls.Add(this.tbProgramArgs);
            this.Controls.Add(this.lblProgramDelay);
            this.Controls.Add(this.nudProgramDelay);
            this.Controls.Add(this.lblCheckHost);
            this.Controls.Add(this.tbCheckHost);
            this.Controls.Add(this.cbCheckHostAddressFamily);
            this.Controls.Add(this.lblCheckPort);
            this.Controls.Add(this.nudCheckPort);
            this.Controls.Add(this.lblCheckDelay);
            this.Controls.Add(this.nudCheckDelay);
            this.Controls.Add(this.cbProgramAfterCheck);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.nudProgramDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCheckPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCheckDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.TextBox tbHost;
        private System.Windows.Forms.ComboBox cbHostAddressFamily;
        private System.Windows.Forms.Label lblSequence;
        private System.Windows.Forms.TextBox tbSequence;
        private System.Windows.Forms.Label lblProgramName;
        private System.Windows.Forms.TextBox tbProgramName;
        private System.Windows.Forms.Label lblProgramArgs;
        private System.Windows.Forms.TextBox tbProgramArgs;
        private System.Windows.Forms.Label lblProgramDelay;
        private System.Windows.Forms.NumericUpDown nudProgramDelay;
        private System.Windows.Forms.Label lblCheckHost;
        private System.Windows.Forms.TextBox tbCheckHost;
        private System.Windows.Forms.ComboBox cbCheckHostAddressFamily;
        private System.Windows.Forms.Label lblCheckPort;
        private System.Windows.Forms.NumericUpDown nudCheckPort;
        private System.Windows.Forms.Label lblCheckDelay;
        private System.Windows.Forms.NumericUpDown nudCheckDelay;
        private System.Windows.Forms.CheckBox cbProgramAfterCheck;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
