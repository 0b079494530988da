using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace App.Crystal
{
    public partial class I2cAddressDialog : System.Windows.Forms.Form
    {
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(I2cAddressDialog));
            _GroupBox1 = new System.Windows.Forms.GroupBox();
            _Si569Radio = new System.Windows.Forms.RadioButton();
            _Si564Radio = new System.Windows.Forms.RadioButton();
            _Si549Radio = new System.Windows.Forms.RadioButton();
            _btnOK = new System.Windows.Forms.Button();
            _btnOK.Click += new System.EventHandler(btnOK_Click);
            _Si50xRadio = new System.Windows.Forms.RadioButton();
            _Si50xRadio.CheckedChanged += new System.EventHandler(rbSi50x_CheckedChanged);
            _Si544Radio = new System.Windows.Forms.RadioButton();
            _Ll_I2cSearch = new System.Windows.Forms.LinkLabel();
            _Ll_I2cSearch.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(Ll_I2cSearch_LinkClicked);
            _Label3 = new System.Windows.Forms.Label();
            _Si514Radio = new System.Windows.Forms.RadioButton();
            _Si514Radio.CheckedChanged += new System.EventHandler(rbSi514_CheckedChanged);
            _Si59xRadio = new System.Windows.Forms.RadioButton();
            _Si59xRadio.CheckedChanged += new System.EventHandler(rbSi59x_CheckedChanged);
            _Si57xRadio = new System.Windows.Forms.RadioButton();
            _Si57xRadio.CheckedChanged += new System.EventHandler(rb_Chip_CheckedChanged);
            _Grp_Bx_Connect = new System.Windows.Forms.GroupBox();
            _rb_Disconnect = new System.Windows.Forms.RadioButton();
            _rb_Connect = new System.Windows.Forms.RadioButton();
            _nudI2CAddr = new System.Windows.Forms.NumericUpDown();
            _lbl_I2cAddr = new System.Windows.Forms.Label();
            _cmBx_SerialNum = new System.Windows.Forms.ComboBox();
            _cmBx_SerialNum.SelectedIndexChanged += new System.EventHandler(cmBx_SerialNum_SelectedIndexChanged);
            _lbl_SerialNum = new System.Windows.Forms.Label();
            _Label1 = new System.Windows.Forms.Label();
            _llLookUpPartNum = new System.Windows.Forms.LinkLabel();
            _llLookUpPartNum.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(llLookUpPartNum_LinkClicked);
            _PictureBox1 = new System.Windows.Forms.PictureBox();
            _DownloadGroupBox = new System.Windows.Forms.GroupBox();
            _lblNewVersion = new System.Windows.Forms.Label();
            _lblCurrentVersion = new System.Windows.Forms.Label();
            _llGoToDownload = new System.Windows.Forms.LinkLabel();
            _llGoToDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(llGoToDownload_LinkClicked);
            _lblSoftwareStatus = new System.Windows.Forms.Label();
            _lblCurrentVersionNoUpdate = new System.Windows.Forms.Label();
            _CheckForUpdatesWorker = new System.ComponentModel.BackgroundWorker();
            _CheckForUpdatesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.CheckForUpdatesWorker_DoWork);
            _CheckForUpdatesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(CheckForUpdatesWorker_RunWorkerCompleted);
            _SearchI2CWorker = new System.ComponentModel.BackgroundWorker();
            _SearchI2CWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(SearchI2CWorker_DoWork);
            _SearchI2CWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(SearchI2CWorker_RunWorkerCompleted);
            GroupBox1.SuspendLayout();
            _Grp_Bx_Connect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_nudI2CAddr).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_PictureBox1).BeginInit();
            _DownloadGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // GroupBox1
            // 
            GroupBox1.BackColor = System.Drawing.Color.White;
            GroupBox1.Controls.Add(_Si569Radio);
            GroupBox1.Controls.Add(_Si564Radio);
            GroupBox1.Controls.Add(_Si549Radio);
            GroupBox1.Controls.Add(_btnOK);
            GroupBox1.Controls.Add(_Si50xRadio);
            GroupBox1.Controls.Add(_Si544Radio);
            GroupBox1.Controls.Add(_Ll_I2cSearch);
            GroupBox1.Controls.Add(_Label3);
            GroupBox1.Controls.Add(_Si514Radio);
            GroupBox1.Controls.Add(_Si59xRadio);
            GroupBox1.Controls.Add(_Si57xRadio);
            GroupBox1.Controls.Add(_Grp_Bx_Connect);
            GroupBox1.Controls.Add(_nudI2CAddr);
            GroupBox1.Controls.Add(_lbl_I2cAddr);
            GroupBox1.Controls.Add(_cmBx_SerialNum);
            GroupBox1.Controls.Add(_lbl_SerialNum);
            GroupBox1.Controls.Add(_Label1);
            GroupBox1.Controls.Add(_llLookUpPartNum);
            GroupBox1.Controls.Add(_PictureBox1);
            GroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            GroupBox1.Location = new System.Drawing.Point(11, 10);
            GroupBox1.Margin = new System.Windows.Forms.Padding(2);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Padding = new System.Windows.Forms.Padding(2);
            GroupBox1.Size = new System.Drawing.Size(768, 469);
            GroupBox1.TabIndex = 0;
            GroupBox1.TabStop = false;
            GroupBox1.Text = "Step 1: Connect to the Si570 Prog Osc USBXpress Controller";
            // 
            // Si569Radio
            // 
            _Si569Radio.Checked = true;
            _Si569Radio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si569Radio.Location = new System.Drawing.Point(52, 60);
            _Si569Radio.Margin = new System.Windows.Forms.Padding(2);
            _Si569Radio.Name = "rbSi569";
            _Si569Radio.Size = new System.Drawing.Size(13, 19);
            _Si569Radio.TabIndex = 14;
            _Si569Radio.TabStop = true;
            // 
            // Si564Radio
            // 
            _Si564Radio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si564Radio.Location = new System.Drawing.Point(51, 90);
            _Si564Radio.Margin = new System.Windows.Forms.Padding(2);
            _Si564Radio.Name = "rbSi564";
            _Si564Radio.Size = new System.Drawing.Size(13, 19);
            _Si564Radio.TabIndex = 13;
            // 
            // Si549Radio
            // 
            _Si549Radio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si549Radio.Location = new System.Drawing.Point(51, 130);
            _Si549Radio.Margin = new System.Windows.Forms.Padding(2);
            _Si549Radio.Name = "rbSi549";
            _Si549Radio.Size = new System.Drawing.Size(13, 19);
            _Si549Radio.TabIndex = 12;
            // 
            // btnOK
            // 
            _btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _btnOK.Location = new System.Drawing.Point(640, 431);
            _btnOK.Margin = new System.Windows.Forms.Padding(2);
            _btnOK.Name = "btnOK";
            _btnOK.Size = new System.Drawing.Size(113, 28);
            _btnOK.TabIndex = 1;
            _btnOK.Text = "Next >>";
            // 
            // Si50xRadio
            // 
            _Si50xRadio.AutoSize = true;
            _Si50xRadio.Location = new System.Drawing.Point(525, 40);
            _Si50xRadio.Margin = new System.Windows.Forms.Padding(2);
            _Si50xRadio.Name = "rbSi50x";
            _Si50xRadio.Size = new System.Drawing.Size(174, 21);
            _Si50xRadio.TabIndex = 4;
            _Si50xRadio.Text = "Si5341/Si5342/Si5340";
            _Si50xRadio.UseVisualStyleBackColor = false;
            _Si50xRadio.Visible = false;
            // 
            // Si544Radio
            // 
            _Si544Radio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si544Radio.Location = new System.Drawing.Point(51, 174);
            _Si544Radio.Margin = new System.Windows.Forms.Padding(2);
            _Si544Radio.Name = "rbSi544";
            _Si544Radio.Size = new System.Drawing.Size(13, 19);
            _Si544Radio.TabIndex = 11;
            // 
            // Ll_I2cSearch
            // 
            _Ll_I2cSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Ll_I2cSearch.Location = new System.Drawing.Point(522, 134);
            _Ll_I2cSearch.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _Ll_I2cSearch.Name = "Ll_I2cSearch";
            _Ll_I2cSearch.Size = new System.Drawing.Size(144, 26);
            _Ll_I2cSearch.TabIndex = 10;
            _Ll_I2cSearch.TabStop = true;
            _Ll_I2cSearch.Text = "I2C Address Search";
            // 
            // Label3
            // 
            _Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            _Label3.Location = new System.Drawing.Point(33, 373);
            _Label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _Label3.Name = "Label3";
            _Label3.Size = new System.Drawing.Size(649, 16);
            _Label3.TabIndex = 8;
            _Label3.Text = "Note:  If a new Prog Osc board was recently purchased, the Portable Prog Osc Elec" +
    "tronic Deliverable will install a new Windows driver.";
            _Label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // Si514Radio
            // 
            _Si514Radio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si514Radio.Location = new System.Drawing.Point(51, 325);
            _Si514Radio.Margin = new System.Windows.Forms.Padding(2);
            _Si514Radio.Name = "rbSi514";
            _Si514Radio.Size = new System.Drawing.Size(14, 23);
            _Si514Radio.TabIndex = 3;
            // 
            // Si59xRadio
            // 
            _Si59xRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si59xRadio.Location = new System.Drawing.Point(51, 270);
            _Si59xRadio.Margin = new System.Windows.Forms.Padding(2);
            _Si59xRadio.Name = "rbSi59x";
            _Si59xRadio.Size = new System.Drawing.Size(13, 20);
            _Si59xRadio.TabIndex = 1;
            // 
            // Si57xRadio
            // 
            _Si57xRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Si57xRadio.Location = new System.Drawing.Point(51, 215);
            _Si57xRadio.Margin = new System.Windows.Forms.Padding(2);
            _Si57xRadio.Name = "rbSi57x";
            _Si57xRadio.Size = new System.Drawing.Size(13, 19);
            _Si57xRadio.TabIndex = 0;
            // 
            // Grp_Bx_Connect
            // 
            _Grp_Bx_Connect.Controls.Add(_rb_Disconnect);
            _Grp_Bx_Connect.Controls.Add(_rb_Connect);
            _Grp_Bx_Connect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Grp_Bx_Connect.Location = new System.Drawing.Point(523, 265);
            _Grp_Bx_Connect.Margin = new System.Windows.Forms.Padding(2);
            _Grp_Bx_Connect.Name = "Grp_Bx_Connect";
            _Grp_Bx_Connect.Padding = new System.Windows.Forms.Padding(2);
            _Grp_Bx_Connect.Size = new System.Drawing.Size(230, 86);
            _Grp_Bx_Connect.TabIndex = 7;
            _Grp_Bx_Connect.TabStop = false;
            _Grp_Bx_Connect.Text = "Calculator/LabView USBXpress Controller";
            // 
            // rb_Disconnect
            // 
            _rb_Disconnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _rb_Disconnect.Location = new System.Drawing.Point(17, 52);
            _rb_Disconnect.Margin = new System.Windows.Forms.Padding(2);
            _rb_Disconnect.Name = "rb_Disconnect";
            _rb_Disconnect.Size = new System.Drawing.Size(197, 24);
            _rb_Disconnect.TabIndex = 1;
            _rb_Disconnect.Text = "Use External Aardvark";
            // 
            // rb_Connect
            // 
            _rb_Connect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _rb_Connect.Location = new System.Drawing.Point(17, 24);
            _rb_Connect.Margin = new System.Windows.Forms.Padding(2);
            _rb_Connect.Name = "rb_Connect";
            _rb_Connect.Size = new System.Drawing.Size(197, 24);
            _rb_Connect.TabIndex = 0;
            _rb_Connect.Text = "Use Internal Aardvark";
            // 
            // nudI2CAddr
            // 
            _nudI2CAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _nudI2CAddr.Hexadecimal = true;
            _nudI2CAddr.Location = new System.Drawing.Point(525, 107);
            _nudI2CAddr.Margin = new System.Windows.Forms.Padding(2);
            _nudI2CAddr.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            _nudI2CAddr.Name = "nudI2CAddr";
            _nudI2CAddr.Size = new System.Drawing.Size(128, 25);
            _nudI2CAddr.TabIndex = 6;
            _nudI2CAddr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            _nudI2CAddr.Value = new decimal(new int[] { 85, 0, 0, 0 });
            // 
            // lbl_I2cAddr
            // 
            _lbl_I2cAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _lbl_I2cAddr.Location = new System.Drawing.Point(522, 81);
            _lbl_I2cAddr.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _lbl_I2cAddr.Name = "lbl_I2cAddr";
            _lbl_I2cAddr.Size = new System.Drawing.Size(179, 24);
            _lbl_I2cAddr.TabIndex = 4;
            _lbl_I2cAddr.Text = "Enter I2C Address (Hex)";
            _lbl_I2cAddr.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmBx_SerialNum
            // 
            _cmBx_SerialNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _cmBx_SerialNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _cmBx_SerialNum.Location = new System.Drawing.Point(523, 192);
            _cmBx_SerialNum.Margin = new System.Windows.Forms.Padding(2);
            _cmBx_SerialNum.Name = "cmBx_SerialNum";
            _cmBx_SerialNum.Size = new System.Drawing.Size(130, 25);
            _cmBx_SerialNum.TabIndex = 2;
            // 
            // lbl_SerialNum
            // 
            _lbl_SerialNum.BackColor = System.Drawing.SystemColors.ControlLightLight;
            _lbl_SerialNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _lbl_SerialNum.Location = new System.Drawing.Point(520, 168);
            _lbl_SerialNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _lbl_SerialNum.Name = "lbl_SerialNum";
            _lbl_SerialNum.Size = new System.Drawing.Size(137, 22);
            _lbl_SerialNum.TabIndex = 3;
            _lbl_SerialNum.Text = "Prog Osc Serial #";
            _lbl_SerialNum.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // Label1
            // 
            _Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            _Label1.Location = new System.Drawing.Point(33, 389);
            _Label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _Label1.Name = "Label1";
            _Label1.Size = new System.Drawing.Size(649, 16);
            _Label1.TabIndex = 5;
            _Label1.Text = "The proper driver can be found at www.Valmerix.com/OSCToolkit. (Click on the Silicon" +
    " Labs Driver link under Development Tool Drivers)";
            _Label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // llLookUpPartNum
            // 
            _llLookUpPartNum.ActiveLinkColor = System.Drawing.Color.Blue;
            _llLookUpPartNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _llLookUpPartNum.Location = new System.Drawing.Point(33, 405);
            _llLookUpPartNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _llLookUpPartNum.Name = "llLookUpPartNum";
            _llLookUpPartNum.Size = new System.Drawing.Size(649, 24);
            _llLookUpPartNum.TabIndex = 4;
            _llLookUpPartNum.TabStop = true;
            _llLookUpPartNum.Text = "If you are unsure which part number to select, please visit https://www.valmerix.com" +
    "/support/resources.p.html?cmp=FAE_Tools_timing#part to lookup your part or";
            _llLookUpPartNum.VisitedLinkColor = System.Drawing.Color.Blue;
            // 
            // PictureBox1
            // 
            _PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            _PictureBox1.Location = new System.Drawing.Point(18, 22);
            _PictureBox1.Margin = new System.Windows.Forms.Padding(2);
            _PictureBox1.Name = "PictureBox1";
            _PictureBox1.Size = new System.Drawing.Size(527, 349);
            _PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            _PictureBox1.TabIndex = 2;
            _PictureBox1.TabStop = false;
            // 
            // DownloadGroupBox
            // 
            _DownloadGroupBox.Controls.Add(_lblNewVersion);
            _DownloadGroupBox.Controls.Add(_lblCurrentVersion);
            _DownloadGroupBox.Controls.Add(_llGoToDownload);
            _DownloadGroupBox.Controls.Add(_lblSoftwareStatus);
            _DownloadGroupBox.Location = new System.Drawing.Point(11, 483);
            _DownloadGroupBox.Margin = new System.Windows.Forms.Padding(2);
            _DownloadGroupBox.Name = "gbxDownload";
            _DownloadGroupBox.Padding = new System.Windows.Forms.Padding(2);
            _DownloadGroupBox.Size = new System.Drawing.Size(768, 52);
            _DownloadGroupBox.TabIndex = 7;
            _DownloadGroupBox.TabStop = false;
            // 
            // lblNewVersion
            // 
            _lblNewVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _lblNewVersion.ForeColor = System.Drawing.Color.Black;
            _lblNewVersion.Location = new System.Drawing.Point(564, 13);
            _lblNewVersion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _lblNewVersion.Name = "lblNewVersion";
            _lblNewVersion.Size = new System.Drawing.Size(145, 16);
            _lblNewVersion.TabIndex = 8;
            _lblNewVersion.Text = "Updated Version:";
            _lblNewVersion.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblCurrentVersion
            // 
            _lblCurrentVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _lblCurrentVersion.ForeColor = System.Drawing.Color.Black;
            _lblCurrentVersion.Location = new System.Drawing.Point(360, 13);
            _lblCurrentVersion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _lblCurrentVersion.Name = "lblCurrentVersion";
            _lblCurrentVersion.Size = new System.Drawing.Size(145, 16);
            _lblCurrentVersion.TabIndex = 7;
            _lblCurrentVersion.Text = "Current Version:";
            _lblCurrentVersion.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // llGoToDownload
            // 
            _llGoToDownload.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            _llGoToDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _llGoToDownload.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            _llGoToDownload.Location = new System.Drawing.Point(4, 29);
            _llGoToDownload.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _llGoToDownload.Name = "llGoToDownload";
            _llGoToDownload.Size = new System.Drawing.Size(341, 16);
            _llGoToDownload.TabIndex = 5;
            _llGoToDownload.TabStop = true;
            _llGoToDownload.Text = "Click here to go to http://www.valmerix.com/documents/public/software/ClockOSCTool" +
    "kit.msi";
            _llGoToDownload.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            // 
            // lblSoftwareStatus
            // 
            _lblSoftwareStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _lblSoftwareStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            _lblSoftwareStatus.Location = new System.Drawing.Point(4, 13);
            _lblSoftwareStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _lblSoftwareStatus.Name = "lblSoftwareStatus";
            _lblSoftwareStatus.Size = new System.Drawing.Size(366, 16);
            _lblSoftwareStatus.TabIndex = 6;
            _lblSoftwareStatus.Text = "Software Update is Available!";
            _lblSoftwareStatus.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblCurrentVersionNoUpdate
            // 
            _lblCurrentVersionNoUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _lblCurrentVersionNoUpdate.ForeColor = System.Drawing.Color.Black;
            _lblCurrentVersionNoUpdate.Location = new System.Drawing.Point(14, 495);
            _lblCurrentVersionNoUpdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            _lblCurrentVersionNoUpdate.Name = "lblCurrentVersionNoUpdate";
            _lblCurrentVersionNoUpdate.Size = new System.Drawing.Size(335, 29);
            _lblCurrentVersionNoUpdate.TabIndex = 8;
            _lblCurrentVersionNoUpdate.Text = "Current Software Version";
            // 
            // Form1
            // 
            AcceptButton = _btnOK;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            AutoScroll = true;
            AutoSize = true;
            ClientSize = new System.Drawing.Size(789, 541);
            ControlBox = false;
            Controls.Add(_lblCurrentVersionNoUpdate);
            Controls.Add(GroupBox1);
            Controls.Add(_DownloadGroupBox);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Margin = new System.Windows.Forms.Padding(2);
            Name = "Form1";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Clock/OSC Toolkit - Device Selection and Connection";
            GroupBox1.ResumeLayout(false);
            GroupBox1.PerformLayout();
            _Grp_Bx_Connect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_nudI2CAddr).EndInit();
            ((System.ComponentModel.ISupportInitialize)_PictureBox1).EndInit();
            _DownloadGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
