namespace PortKnockingTool
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lbSequence = new System.Windows.Forms.ListBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.tbInfo = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.nudDelayBetweenPackets = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.cbFormSave = new System.Windows.Forms.CheckBox();
            this.cbEncryptXmlFile = new System.Windows.Forms.CheckBox();
            this.panelIdle = new System.Windows.Forms.Panel();
            this.nudIdleTime = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnUpdateNow = new System.Windows.Forms.Button();
            this.nudUpdateDays = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.btnXmlPath = new System.Windows.Forms.Button();
            this.lnkLblZennoniaUrl = new System.Windows.Forms.LinkLabel();
            this.lnkLblUpdate = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDelayBetweenPackets)).BeginInit();
            this.panelIdle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIdleTime)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudUpdateDays)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.btnCopy);
            this.panel1.Controls.Add(this.btnModify);
            this.panel1.Controls.Add(this.btnRemove);
            this.panel1.Controls.Add(this.btnAdd);
            this.panel1.Controls.Add(this.lbSequence);
            this.panel1.Controls.Add(this.btnSend);
            this.panel1.Name = "panel1";
            // 
            // btnCopy
            // 
            resources.ApplyResources(this.btnCopy, "btnCopy");
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnModify
            // 
            resources.ApplyResources(this.btnModify, "btnModify");
            this.btnModify.Name = "btnModify";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lbSequence
            // 
            resources.ApplyResources(this.lbSequence, "lbSequence");
            this.lbSequence.FormattingEnabled = true;
            this.lbSequence.Name = "lbSequence";
            this.lbSequence.Sorted = true;
            this.lbSequence.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbSequence_MouseDoubleClick);
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // tbInfo
            // 
            resources.ApplyResources(this.tbInfo, "tbInfo");
            this.tbInfo.Name = "tbInfo";
            this.tbInfo.ReadOnly = true;
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Controls.Add(this.tbInfo);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.flowLayoutPanel1);
            this.tabPage2.Controls.Add(this.btnXmlPath);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.cbFormSave);
            this.flowLayoutPanel1.Controls.Add(this.cbEncryptXmlFile);
            this.flowLayoutPanel1.Controls.Add(this.panelIdle);
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.nudDelayBetweenPackets);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Name = "panel2";
            // 
            // nudDelayBetweenPackets
            // 
            resources.ApplyResources(this.nudDelayBetweenPackets, "nudDelayBetweenPackets");
            this.nudDelayBetweenPackets.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudDelayBetweenPackets.Name = "nudDelayBetweenPackets";
            this.nudDelayBetweenPackets.ValueChanged += new System.EventHandler(this.nudDelayBetweenPackets_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbFormSave
            // 
            resources.ApplyResources(this.cbFormSave, "cbFormSave");
            this.cbFormSave.Name = "cbFormSave";
            this.cbFormSave.UseVisualStyleBackColor = true;
            this.cbFormSave.CheckedChanged += new System.EventHandler(this.cbFormSave_CheckedChanged);
            // 
            // cbEncryptXmlFile
            // 
            this.cbEncryptXmlFile.AutoCheck = false;
            resources.ApplyResources(this.cbEncryptXmlFile, "cbEncryptXmlFile");
            this.cbEncryptXmlFile.Name = "cbEncryptXmlFile";
            this.cbEncryptXmlFile.UseVisualStyleBackColor = true;
            this.cbEncryptXmlFile.CheckedChanged += new System.EventHandler(this.cbEncryptXmlFile_CheckedChanged);
            this.cbEncryptXmlFile.Click += new System.EventHandler(this.cbEncryptXmlFile_Click);
            // 
            // panelIdle
            // 
            resources.ApplyResources(this.panelIdle, "panelIdle");
            this.panelIdle.Controls.Add(this.nudIdleTime);
            this.panelIdle.Controls.Add(this.label2);
            this.panelIdle.Name = "panelIdle";
            // 
            // nudIdleTime
            // 
            resources.ApplyResources(this.nudIdleTime, "nudIdleTime");
            this.nudIdleTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudIdleTime.Name = "nudIdleTime";
            this.nudIdleTime.ValueChanged += new System.EventHandler(this.nudIdleTime_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnUpdateNow);
            this.panel3.Controls.Add(this.nudUpdateDays);
            this.panel3.Controls.Add(this.label3);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // btnUpdateNow
            // 
            resources.ApplyResources(this.btnUpdateNow, "btnUpdateNow");
            this.btnUpdateNow.Name = "btnUpdateNow";
            this.btnUpdateNow.UseVisualStyleBackColor = true;
            this.btnUpdateNow.Click += new System.EventHandler(this.btnUpdateNow_Click);
            // 
            // nudUpdateDays
            // 
            resources.ApplyResources(this.nudUpdateDays, "nudUpdateDays");
            this.nudUpdateDays.Maximum = new decimal(new int[] { 365, 0, 0, 0 });
            this.nudUpdateDays.Name = "nudUpdateDays";
            this.nudUpdateDays.ValueChanged += new System.EventHandler(this.nudUpdateDays_ValueChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnXmlPath
            // 
            this.btnXmlPath.AutoEllipsis = true;
            resources.ApplyResources(this.btnXmlPath, "btnXmlPath");
            this.btnXmlPath.FlatAppearance.BorderSize = 0;
            this.btnXmlPath.ForeColor = System.Drawing.SystemColors.GrayText;
            this.btnXmlPath.Name = "btnXmlPath";
            this.btnXmlPath.UseVisualStyleBackColor = true;
            this.btnXmlPath.Click += new System.EventHandler(this.btnXmlPath_Click);
            // 
            // lnkLblZennoniaUrl
            // 
            resources.ApplyResources(this.lnkLblZennoniaUrl, "lnkLblZennoniaUrl");
            this.lnkLblZennoniaUrl.Name = "lnkLblZennoniaUrl";
            this.lnkLblZennoniaUrl.TabStop = true;
            this.lnkLblZennoniaUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblZennoniaUrl_LinkClicked);
            // 
            // lnkLblUpdate
            // 
            resources.ApplyResources(this.lnkLblUpdate, "lnkLblUpdate");
            this.lnkLblUpdate.Name = "lnkLblUpdate";
            this.lnkLblUpdate.TabStop = true;
            this.lnkLblUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblUpdate_LinkClicked);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkLblUpdate);
            this.Controls.Add(this.lnkLblZennoniaUrl);
            this.Controls.Add(this.tabControl1);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudDelayBetweenPackets)).EndInit();
            this.panelIdle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudIdleTime)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudUpdateDays)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox tbInfo;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.ListBox lbSequence;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnModify;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.LinkLabel lnkLblZennoniaUrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.CheckBox cbEncryptXmlFile;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnXmlPath;
        private System.Windows.Forms.Panel panelIdle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown nudDelayBetweenPackets;
        private System.Windows.Forms.NumericUpDown nudIdleTime;
        private System.Windows.Forms.CheckBox cbFormSave;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown nudUpdateDays;
        private System.Windows.Forms.Button btnUpdateNow;
        private System.Windows.Forms.LinkLabel lnkLblUpdate;
    }
}
