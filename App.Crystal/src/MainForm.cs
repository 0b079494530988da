#pragma warning disable IDE1006

using Com.ValmeRix.Timing.ProgOsc;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace App.Crystal
{
    /// <summary>
    /// CM only sets appearance and nesting and subscribes to no events, so the menu items, links,
    /// radio buttons and workers created here respond only to handlers attached after construction.
    /// </summary>
    [DesignerGenerated()]
    internal class MainForm : Form
    {
        /// <summary>
        /// Container for non-visual components; Dispose touches it only when it is non-null and
        /// disposing is true.
        /// </summary>
        private IContainer components;

        // Methods
        public MainForm()
        {
            // All control properties stay null until CM returns, so any setup that reads a
            // control, such as filling the combo boxes, must run after this call.
            CM();
        }

        /// <summary>
        /// Hidden from the debugger's "just my code" stepping, like CM below.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The try/finally guarantees base.Dispose runs even if disposing the components
            // container throws, so the form's window handle and child controls are still released.
            try
            {
                // Managed components are released only on the explicit Dispose path; when
                // disposing is false the call comes from finalization, and other managed objects
                // must not be touched.
                bool flag = (disposing && (this.components != null));
                if (flag)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Marked so the debugger steps over this long construction routine instead of into it.
        /// </summary>
        [DebuggerStepThrough()]
        private void CM()
        {
            // Resource lookups through this manager read the resource file compiled for MainForm;
            // GetObject results are cast straight to Image or Icon further down.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            // Every control object is created first, before any property is set, so each later
            // Controls.Add and AddRange call nests an object that already exists.
            Panel1 = new Panel();
            lblCurrentVersionNoUpdate = new Label();
            llGoToDownload = new LinkLabel();
            OscillatorsLink = new LinkLabel();
            gbxDownload = new GroupBox();
            lblNewVersion = new Label();
            lblCurrentVersion = new Label();
            Panel2 = new Panel();
            Grp_Bx_Connect = new GroupBox();
            rb_Connect = new RadioButton();
            rb_Disconnect = new RadioButton();
            Ll_I2cSearch = new LinkLabel();
            nudI2CAddr = new NumericUpDown();
            lbl_I2cAddr = new Label();
            cmBx_SerialNum = new ComboBox();
            lbl_SerialNum = new Label();
            lblSi57x = new Label();
            cbVDD = new ComboBox();
            Label4 = new Label();
            cbOutputFrequency = new ComboBox();
            Label1 = new Label();
            cbOutputFormat = new ComboBox();
            Label2 = new Label();
            cbDeviceNumber = new ComboBox();
            Label3 = new Label();
            lblRMS = new Label();
            Support = new PictureBox();
            Panel3 = new Panel();
            StatusStrip1 = new StatusStrip();
            tsConnected = new ToolStripStatusLabel();
            tsStatus = new ToolStripStatusLabel();
            MenuStrip1 = new MenuStrip();
            OptionsToolStripMenuItem = new ToolStripMenuItem();
            mnuAdvanced = new ToolStripMenuItem();
            ToolStripSeparator1 = new ToolStripSeparator();
            mnuConnect = new ToolStripMenuItem();
            mnuMeasureVDD = new ToolStripMenuItem();
            ToolStripSeparator2 = new ToolStripSeparator();
            mnuExit = new ToolStripMenuItem();
            HelpToolStripMenuItem = new ToolStripMenuItem();
            mnuQuery = new ToolStripMenuItem();
            mnuSelector = new ToolStripMenuItem();
            mnuHelp = new ToolStripMenuItem();
            mnuAbout = new ToolStripMenuItem();
            Panel4 = new Panel();
            lblTunRes = new Label();
            // Both workers are created with default settings, which leave progress reporting and
            // cancellation support off; CM configures nothing else on them.
            CheckForUpdatesWorker = new BackgroundWorker();
            SearchI2CWorker = new BackgroundWorker();
            Panel5 = new Panel();
            pbStart = new PictureBox();
            lblStart = new Label();
            // Layout is suspended on each container so that setting location, size and child
            // collections below does not trigger a layout pass per change; every SuspendLayout
            // here is paired with a ResumeLayout at the end of CM. The NumericUpDown and both
            // PictureBoxes get BeginInit instead, which defers their own value checks and image
            // setup until the matching EndInit.
            Panel1.SuspendLayout();
            gbxDownload.SuspendLayout();
            Panel2.SuspendLayout();
            Grp_Bx_Connect.SuspendLayout();
            ((ISupportInitialize)nudI2CAddr).BeginInit();
            ((ISupportInitialize)Support).BeginInit();
            Panel3.SuspendLayout();
            StatusStrip1.SuspendLayout();
            MenuStrip1.SuspendLayout();
            Panel4.SuspendLayout();
            Panel5.SuspendLayout();
            ((ISupportInitialize)pbStart).BeginInit();
            // The form's own layout is suspended last and, at the end of CM, resumed last.
            SuspendLayout();
            // Panel1
            Panel1.BackgroundImage = (Image)resources.GetObject(ResourceStrings.GetString(2846));
            Panel1.BackgroundImageLayout = ImageLayout.None;
            Panel1.BorderStyle = BorderStyle.FixedSingle;
            // OscillatorsLink is Panel1's only child; the Support picture sits on the form itself
            // even though it appears over this panel's area.
            Panel1.Controls.Add(OscillatorsLink);
            // Top edges chain down the client area: MenuStrip1 covers 0 to 28, this panel 28 to
            // 146, Panel2 and Panel5 both start at 146, and StatusStrip1 starts at 897 with height
            // 29, ending exactly at the 926 client height.
            Panel1.Location = new Point(0, 28);
            Panel1.Margin = new Padding(4);
            // Control names are looked up by number just like display text, so code that finds a
            // control by Name has to compare against the same looked-up string.
            Panel1.Name = ResourceStrings.GetString(2891);
            Panel1.Size = new Size(1344, 118);
            Panel1.TabIndex = 0;
            // lblCurrentVersionNoUpdate
            lblCurrentVersionNoUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // Key 2904 is reused for the bold 9-point font of several labels and the connect
            // group, so they share one family; the trailing 0 is the GDI character set argument.
            lblCurrentVersionNoUpdate.Font = new Font(ResourceStrings.GetString(2904), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCurrentVersionNoUpdate.ForeColor = Color.Black;
            // Placed in Panel5 beside gbxDownload rather than inside it: the group box spans x 6
            // to 390 and this label starts at 450.
            lblCurrentVersionNoUpdate.Location = new Point(450, 14);
            lblCurrentVersionNoUpdate.Name = ResourceStrings.GetString(2939);
            lblCurrentVersionNoUpdate.Size = new Size(390, 28);
            lblCurrentVersionNoUpdate.TabIndex = 41;
            // Uses the same key 2990 as lblCurrentVersion, so both labels start with identical
            // text.
            lblCurrentVersionNoUpdate.Text = ResourceStrings.GetString(2990);
            // llGoToDownload
            llGoToDownload.ActiveLinkColor = Color.FromArgb(192, 0, 0);
            llGoToDownload.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            llGoToDownload.Font = new Font(ResourceStrings.GetString(2904), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            llGoToDownload.LinkColor = Color.FromArgb(192, 0, 0);
            llGoToDownload.Location = new Point(912, 9);
            llGoToDownload.Name = ResourceStrings.GetString(3023);
            llGoToDownload.Size = new Size(196, 20);
            llGoToDownload.TabIndex = 40;
            llGoToDownload.TabStop = true;
            llGoToDownload.Text = ResourceStrings.GetString(3052);
            llGoToDownload.VisitedLinkColor = Color.FromArgb(192, 0, 0);
            // OscillatorsLink
            OscillatorsLink.ActiveLinkColor = Color.Blue;
            // With AutoSize on, the 211 by 20 size below is replaced by the measured size of the
            // text.
            OscillatorsLink.AutoSize = true;
            // Transparent so Panel1's background image shows behind the link text.
            OscillatorsLink.BackColor = Color.Transparent;
            OscillatorsLink.Font = new Font(ResourceStrings.GetString(3101), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            OscillatorsLink.LinkColor = Color.Black;
            // Near Panel1's lower right: 1104 plus the 211 width ends at 1315 of the panel's 1344.
            OscillatorsLink.Location = new Point(1104, 81);
            OscillatorsLink.Margin = new Padding(4, 0, 4, 0);
            OscillatorsLink.Name = ResourceStrings.GetString(3142);
            OscillatorsLink.Size = new Size(211, 20);
            OscillatorsLink.TabIndex = 38;
            OscillatorsLink.TabStop = true;
            OscillatorsLink.Text = ResourceStrings.GetString(3173);
            OscillatorsLink.VisitedLinkColor = Color.Black;
            // gbxDownload
            gbxDownload.Controls.Add(lblNewVersion);
            gbxDownload.Controls.Add(lblCurrentVersion);
            gbxDownload.Location = new Point(6, 3);
            gbxDownload.Name = ResourceStrings.GetString(3226);
            gbxDownload.Size = new Size(384, 41);
            gbxDownload.TabIndex = 0;
            // The group box itself takes no focus; Tab moves past it.
            gbxDownload.TabStop = false;
            // lblNewVersion
            lblNewVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblNewVersion.Font = new Font(ResourceStrings.GetString(2904), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblNewVersion.ForeColor = Color.Black;
            lblNewVersion.Location = new Point(193, 14);
            lblNewVersion.Name = ResourceStrings.GetString(3249);
            lblNewVersion.Size = new Size(181, 20);
            lblNewVersion.TabIndex = 42;
            lblNewVersion.Text = ResourceStrings.GetString(3276);
            // Bottom-left text alignment matches the Bottom and Left anchor, so the text stays on
            // the lower edge of the box.
            lblNewVersion.TextAlign = ContentAlignment.BottomLeft;
            // lblCurrentVersion
            lblCurrentVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblCurrentVersion.Font = new Font(ResourceStrings.GetString(2904), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCurrentVersion.ForeColor = Color.Black;
            lblCurrentVersion.Location = new Point(6, 14);
            lblCurrentVersion.Name = ResourceStrings.GetString(3301);
            lblCurrentVersion.Size = new Size(181, 20);
            lblCurrentVersion.TabIndex = 41;
            lblCurrentVersion.Text = ResourceStrings.GetString(2990);
            lblCurrentVersion.TextAlign = ContentAlignment.BottomLeft;
            // Panel2
            Panel2.BackColor = Color.FromArgb(11, 72, 107);
            // Children stack downward by Y: Label3 22, cbDeviceNumber 72, Label2 116,
            // cbOutputFormat 166, Label1 213, cbOutputFrequency 263, lblSi57x 304, Label4 376,
            // cbVDD 405, lbl_SerialNum 450, cmBx_SerialNum 482, lbl_I2cAddr 523, nudI2CAddr 554,
            // Ll_I2cSearch 587 and Grp_Bx_Connect 613.
            Panel2.Controls.Add(Grp_Bx_Connect);
            Panel2.Controls.Add(Ll_I2cSearch);
            Panel2.Controls.Add(nudI2CAddr);
            Panel2.Controls.Add(lbl_I2cAddr);
            Panel2.Controls.Add(cmBx_SerialNum);
            Panel2.Controls.Add(lbl_SerialNum);
            Panel2.Controls.Add(lblSi57x);
            Panel2.Controls.Add(cbVDD);
            Panel2.Controls.Add(Label4);
            Panel2.Controls.Add(cbOutputFrequency);
            Panel2.Controls.Add(Label1);
            Panel2.Controls.Add(cbOutputFormat);
            Panel2.Controls.Add(Label2);
            Panel2.Controls.Add(cbDeviceNumber);
            Panel2.Controls.Add(Label3);
            // A strip down the left edge: x 0 to 187, y 146 to 888.
            Panel2.Location = new Point(0, 146);
            Panel2.Name = ResourceStrings.GetString(3336);
            Panel2.Size = new Size(187, 742);
            Panel2.TabIndex = 1;
            // Grp_Bx_Connect
            Grp_Bx_Connect.Controls.Add(rb_Connect);
            Grp_Bx_Connect.Controls.Add(rb_Disconnect);
            Grp_Bx_Connect.Font = new Font(ResourceStrings.GetString(2904), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            Grp_Bx_Connect.ForeColor = Color.White;
            Grp_Bx_Connect.Location = new Point(13, 613);
            Grp_Bx_Connect.Name = ResourceStrings.GetString(3349);
            Grp_Bx_Connect.Size = new Size(159, 100);
            // Within Panel2, Tab visits focusable controls by ascending TabIndex: this group (8),
            // Ll_I2cSearch (11), cbDeviceNumber (39), cbOutputFormat (40), cbOutputFrequency (43),
            // cbVDD (45), cmBx_SerialNum (51), then nudI2CAddr (53); labels are skipped because
            // they take no focus.
            Grp_Bx_Connect.TabIndex = 8;
            Grp_Bx_Connect.TabStop = false;
            // rb_Connect
            rb_Connect.Font = new Font(ResourceStrings.GetString(3378), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            // SystemColors.Window follows the user's window background color, white under the
            // default theme, while rb_Disconnect uses fixed white; the two match only while that
            // system color is white.
            rb_Connect.ForeColor = SystemColors.Window;
            rb_Connect.Location = new Point(12, 25);
            rb_Connect.Name = ResourceStrings.GetString(3395);
            rb_Connect.Size = new Size(139, 30);
            rb_Connect.TabIndex = 0;
            rb_Connect.Text = ResourceStrings.GetString(3416);
            // rb_Disconnect
            rb_Disconnect.Font = new Font(ResourceStrings.GetString(3378), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            rb_Disconnect.ForeColor = Color.White;
            rb_Disconnect.Location = new Point(12, 61);
            rb_Disconnect.Name = ResourceStrings.GetString(3445);
            rb_Disconnect.Size = new Size(140, 30);
            rb_Disconnect.TabIndex = 1;
            rb_Disconnect.Text = ResourceStrings.GetString(3472);
            // Ll_I2cSearch
            Ll_I2cSearch.ActiveLinkColor = Color.White;
            // Anchored Top and Right, so it keeps its distance from Panel2's right edge, and
            // TopRight text alignment keeps the text flush right.
            Ll_I2cSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Ll_I2cSearch.Font = new Font(ResourceStrings.GetString(3378), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Ll_I2cSearch.ForeColor = Color.White;
            Ll_I2cSearch.LinkColor = Color.White;
            Ll_I2cSearch.Location = new Point(15, 587);
            Ll_I2cSearch.Name = ResourceStrings.GetString(3501);
            Ll_I2cSearch.Size = new Size(149, 24);
            Ll_I2cSearch.TabIndex = 11;
            Ll_I2cSearch.TabStop = true;
            Ll_I2cSearch.Text = ResourceStrings.GetString(3526);
            Ll_I2cSearch.TextAlign = ContentAlignment.TopRight;
            // nudI2CAddr
            nudI2CAddr.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold, GraphicsUnit.Point, 0);
            // Shows and parses the value in base 16: the initial Value of 85 displays as 55 and
            // the Maximum of 127 as 7F.
            nudI2CAddr.Hexadecimal = true;
            nudI2CAddr.Location = new Point(37, 554);
            // decimal(int[]) takes the low, middle and high 32-bit words plus a flags word; {127,
            // 0, 0, 0} is positive 127 with no scale. Minimum stays at its default of 0, so the
            // allowed range is 0 to 127, the values that fit in seven bits.
            nudI2CAddr.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            nudI2CAddr.Name = ResourceStrings.GetString(3571);
            nudI2CAddr.Size = new Size(93, 30);
            nudI2CAddr.TabIndex = 53;
            nudI2CAddr.TextAlign = HorizontalAlignment.Center;
            // Set after Maximum, and while BeginInit is still in effect, so the range check on 85
            // happens against the final 0 to 127 limits at EndInit.
            nudI2CAddr.Value = new decimal(new int[] {
            85,
            0,
            0,
            0});
            // lbl_I2cAddr
            lbl_I2cAddr.BackColor = Color.FromArgb(11, 72, 107);
            // This Font constructor without a unit defaults to points, so it matches the explicit
            // GraphicsUnit.Point calls elsewhere.
            lbl_I2cAddr.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold);
            lbl_I2cAddr.ForeColor = Color.White;
            lbl_I2cAddr.Location = new Point(33, 523);
            lbl_I2cAddr.Name = ResourceStrings.GetString(3592);
            lbl_I2cAddr.Size = new Size(106, 28);
            lbl_I2cAddr.TabIndex = 52;
            lbl_I2cAddr.Text = ResourceStrings.GetString(3615);
            lbl_I2cAddr.TextAlign = ContentAlignment.MiddleCenter;
            // cmBx_SerialNum
            cmBx_SerialNum.DropDownStyle = ComboBoxStyle.DropDownList;
            cmBx_SerialNum.Font = new Font(ResourceStrings.GetString(3101), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            cmBx_SerialNum.Location = new Point(13, 482);
            cmBx_SerialNum.Margin = new Padding(4);
            cmBx_SerialNum.Name = ResourceStrings.GetString(3638);
            cmBx_SerialNum.Size = new Size(159, 25);
            cmBx_SerialNum.TabIndex = 51;
            // lbl_SerialNum
            lbl_SerialNum.BackColor = Color.FromArgb(11, 72, 107);
            lbl_SerialNum.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold);
            lbl_SerialNum.ForeColor = Color.White;
            lbl_SerialNum.Location = new Point(12, 450);
            lbl_SerialNum.Name = ResourceStrings.GetString(3667);
            lbl_SerialNum.Size = new Size(166, 28);
            lbl_SerialNum.TabIndex = 4;
            lbl_SerialNum.Text = ResourceStrings.GetString(3694);
            lbl_SerialNum.TextAlign = ContentAlignment.MiddleCenter;
            // lblSi57x
            lblSi57x.AutoSize = true;
            lblSi57x.Font = new Font(ResourceStrings.GetString(3378), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSi57x.ForeColor = Color.White;
            lblSi57x.Location = new Point(17, 304);
            lblSi57x.Margin = new Padding(4, 0, 4, 0);
            lblSi57x.Name = ResourceStrings.GetString(3729);
            lblSi57x.Size = new Size(0, 20);
            lblSi57x.TabIndex = 50;
            lblSi57x.TextAlign = ContentAlignment.MiddleLeft;
            lblSi57x.Visible = false;
            // cbVDD
            cbVDD.DropDownStyle = ComboBoxStyle.DropDownList;
            cbVDD.Font = new Font(ResourceStrings.GetString(3101), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            cbVDD.Location = new Point(13, 405);
            cbVDD.Margin = new Padding(4);
            cbVDD.Name = ResourceStrings.GetString(3746);
            cbVDD.Size = new Size(159, 25);
            cbVDD.TabIndex = 45;
            // Label4
            Label4.AutoSize = true;
            Label4.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold);
            Label4.ForeColor = Color.White;
            Label4.Location = new Point(23, 376);
            Label4.Margin = new Padding(4, 0, 4, 0);
            Label4.Name = ResourceStrings.GetString(3757);
            Label4.Size = new Size(128, 23);
            Label4.TabIndex = 44;
            Label4.Text = ResourceStrings.GetString(3770);
            Label4.TextAlign = ContentAlignment.MiddleCenter;
            // cbOutputFrequency
            cbOutputFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOutputFrequency.Font = new Font(ResourceStrings.GetString(3378), 8.25f, FontStyle.Bold);
            cbOutputFrequency.Location = new Point(8, 263);
            cbOutputFrequency.Margin = new Padding(4);
            cbOutputFrequency.Name = ResourceStrings.GetString(3799);
            cbOutputFrequency.Size = new Size(159, 27);
            cbOutputFrequency.TabIndex = 43;
            // Label1
            Label1.AutoSize = true;
            Label1.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold);
            Label1.ForeColor = Color.White;
            Label1.Location = new Point(13, 213);
            Label1.Margin = new Padding(4, 0, 4, 0);
            Label1.Name = ResourceStrings.GetString(3834);
            Label1.Size = new Size(146, 46);
            Label1.TabIndex = 42;
            Label1.Text = ResourceStrings.GetString(3847);
            Label1.TextAlign = ContentAlignment.MiddleCenter;
            // cbOutputFormat
            cbOutputFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOutputFormat.Font = new Font(ResourceStrings.GetString(3378), 8.25f, FontStyle.Bold);
            cbOutputFormat.Location = new Point(8, 166);
            cbOutputFormat.Margin = new Padding(4);
            cbOutputFormat.Name = ResourceStrings.GetString(3908);
            cbOutputFormat.Size = new Size(159, 27);
            cbOutputFormat.TabIndex = 40;
            // Label2
            Label2.AutoSize = true;
            Label2.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold);
            Label2.ForeColor = Color.White;
            Label2.Location = new Point(13, 116);
            Label2.Margin = new Padding(4, 0, 4, 0);
            Label2.Name = ResourceStrings.GetString(3937);
            Label2.Size = new Size(131, 46);
            Label2.TabIndex = 41;
            Label2.Text = ResourceStrings.GetString(3950);
            Label2.TextAlign = ContentAlignment.MiddleCenter;
            // cbDeviceNumber
            cbDeviceNumber.BackColor = SystemColors.Window;
            cbDeviceNumber.Cursor = Cursors.Default;
            cbDeviceNumber.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDeviceNumber.Font = new Font(ResourceStrings.GetString(3378), 8.25f, FontStyle.Bold);
            cbDeviceNumber.Location = new Point(8, 72);
            cbDeviceNumber.Margin = new Padding(4);
            cbDeviceNumber.Name = ResourceStrings.GetString(4007);
            cbDeviceNumber.Size = new Size(159, 27);
            cbDeviceNumber.TabIndex = 39;
            // Label3
            Label3.AutoSize = true;
            Label3.Font = new Font(ResourceStrings.GetString(3378), 10.2f, FontStyle.Bold, GraphicsUnit.Point, 0);
            Label3.ForeColor = Color.White;
            Label3.Location = new Point(13, 22);
            Label3.Margin = new Padding(4, 0, 4, 0);
            Label3.Name = ResourceStrings.GetString(4036);
            Label3.Size = new Size(139, 46);
            Label3.TabIndex = 38;
            Label3.Text = ResourceStrings.GetString(4049);
            Label3.TextAlign = ContentAlignment.MiddleCenter;
            // lblRMS
            lblRMS.Font = new Font(ResourceStrings.GetString(3378), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblRMS.ForeColor = Color.Black;
            lblRMS.Location = new Point(4, 0);
            lblRMS.Margin = new Padding(4, 0, 4, 0);
            lblRMS.Name = ResourceStrings.GetString(4110);
            lblRMS.Size = new Size(250, 24);
            lblRMS.TabIndex = 46;
            lblRMS.TextAlign = ContentAlignment.MiddleCenter;
            // Support
            Support.Cursor = Cursors.Hand;
            Support.Image = (Image)resources.GetObject(ResourceStrings.GetString(4123));
            // In form coordinates this spans y 56 to 94, inside the band Panel1 covers (28 to
            // 146); Support is added to the form before Panel1, so it is drawn in front of it.
            Support.Location = new Point(1280, 56);
            Support.Margin = new Padding(4);
            Support.Name = ResourceStrings.GetString(4150);
            Support.Size = new Size(43, 38);
            Support.TabIndex = 37;
            Support.TabStop = false;
            // Panel3
            Panel3.Controls.Add(lblStart);
            Panel3.Controls.Add(pbStart);
            // Runs from x 193 to 1344, the form's right edge, and from y 196 to 859, just below
            // Panel5, which ends at 194.
            Panel3.Location = new Point(193, 196);
            Panel3.Name = ResourceStrings.GetString(4165);
            Panel3.Size = new Size(1151, 663);
            Panel3.TabIndex = 38;
            // StatusStrip1
            StatusStrip1.ImageScalingSize = new Size(20, 20);
            // Items show left to right in array order; with fixed widths of 190 and 640 they fill
            // 830 of the strip's 1344 pixels.
            StatusStrip1.Items.AddRange(new ToolStripItem[] {
            tsConnected,
            tsStatus});
            StatusStrip1.Location = new Point(0, 897);
            StatusStrip1.Name = ResourceStrings.GetString(4178);
            StatusStrip1.Size = new Size(1344, 29);
            StatusStrip1.TabIndex = 39;
            // Text reuses the Name key 4178.
            StatusStrip1.Text = ResourceStrings.GetString(4178);
            // tsConnected
            tsConnected.AutoSize = false;
            tsConnected.Name = ResourceStrings.GetString(4203);
            tsConnected.Size = new Size(190, 24);
            // tsStatus
            tsStatus.AutoSize = false;
            // An etched border on tsStatus's left side draws the divider between the two status
            // fields.
            tsStatus.BorderSides = ToolStripStatusLabelBorderSides.Left;
            tsStatus.BorderStyle = Border3DStyle.Etched;
            tsStatus.Name = ResourceStrings.GetString(4226);
            tsStatus.Size = new Size(640, 24);
            // MenuStrip1
            MenuStrip1.ImageScalingSize = new Size(20, 20);
            // The two top-level menus appear in array order, Options then Help.
            MenuStrip1.Items.AddRange(new ToolStripItem[] {
            OptionsToolStripMenuItem,
            HelpToolStripMenuItem});
            MenuStrip1.Location = new Point(0, 0);
            MenuStrip1.Name = ResourceStrings.GetString(4243);
            MenuStrip1.Size = new Size(1344, 28);
            MenuStrip1.TabIndex = 40;
            MenuStrip1.Text = ResourceStrings.GetString(4243);
            // OptionsToolStripMenuItem
            OptionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            mnuAdvanced,
            ToolStripSeparator1,
            mnuConnect,
            mnuMeasureVDD,
            ToolStripSeparator2,
            mnuExit});
            // The drop-down shows its items in the array order given: mnuAdvanced, a separator,
            // mnuConnect, mnuMeasureVDD, a second separator and mnuExit.
            OptionsToolStripMenuItem.Name = ResourceStrings.GetString(4264);
            OptionsToolStripMenuItem.Size = new Size(73, 24);
            OptionsToolStripMenuItem.Text = ResourceStrings.GetString(4313);
            // mnuAdvanced
            mnuAdvanced.Name = ResourceStrings.GetString(4328);
            mnuAdvanced.Size = new Size(169, 24);
            mnuAdvanced.Text = ResourceStrings.GetString(4351);
            // ToolStripSeparator1
            ToolStripSeparator1.Name = ResourceStrings.GetString(4368);
            // Separators share the 166 width of the drop-down and are 6 pixels tall, against 24
            // for the regular items.
            ToolStripSeparator1.Size = new Size(166, 6);
            // mnuConnect
            mnuConnect.Name = ResourceStrings.GetString(4407);
            mnuConnect.Size = new Size(169, 24);
            mnuConnect.Text = ResourceStrings.GetString(4428);
            // mnuMeasureVDD
            mnuMeasureVDD.Name = ResourceStrings.GetString(4443);
            mnuMeasureVDD.Size = new Size(169, 24);
            mnuMeasureVDD.Text = ResourceStrings.GetString(4470);
            // ToolStripSeparator2
            ToolStripSeparator2.Name = ResourceStrings.GetString(4493);
            ToolStripSeparator2.Size = new Size(166, 6);
            // mnuExit
            mnuExit.Name = ResourceStrings.GetString(4532);
            mnuExit.Size = new Size(169, 24);
            mnuExit.Text = ResourceStrings.GetString(4547);
            // HelpToolStripMenuItem
            HelpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            mnuQuery,
            mnuSelector,
            mnuHelp,
            mnuAbout});
            // Its drop-down lists mnuQuery, mnuSelector, mnuHelp and mnuAbout in that order.
            HelpToolStripMenuItem.Name = ResourceStrings.GetString(4556);
            HelpToolStripMenuItem.Size = new Size(53, 24);
            HelpToolStripMenuItem.Text = ResourceStrings.GetString(4599);
            // mnuQuery
            mnuQuery.Name = ResourceStrings.GetString(4608);
            mnuQuery.Size = new Size(283, 24);
            mnuQuery.Text = ResourceStrings.GetString(4625);
            // mnuSelector
            mnuSelector.Name = ResourceStrings.GetString(4676);
            mnuSelector.Size = new Size(283, 24);
            mnuSelector.Text = ResourceStrings.GetString(4699);
            // mnuHelp
            mnuHelp.Name = ResourceStrings.GetString(4752);
            mnuHelp.Size = new Size(283, 24);
            // Reuses key 4599 from HelpToolStripMenuItem.Text, so this item shows the same caption
            // as its parent menu.
            mnuHelp.Text = ResourceStrings.GetString(4599);
            // mnuAbout
            mnuAbout.Name = ResourceStrings.GetString(4767);
            mnuAbout.Size = new Size(283, 24);
            mnuAbout.Text = ResourceStrings.GetString(4784);
            // Panel4
            Panel4.Controls.Add(lblTunRes);
            Panel4.Controls.Add(lblRMS);
            // Covers y 865 to 895, just above StatusStrip1 at 897 and below Panel3, which ends at
            // 859.
            Panel4.Location = new Point(191, 865);
            Panel4.Name = ResourceStrings.GetString(4795);
            Panel4.Size = new Size(1151, 30);
            Panel4.TabIndex = 0;
            // lblTunRes
            lblTunRes.Font = new Font(ResourceStrings.GetString(3378), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTunRes.ForeColor = Color.Black;
            lblTunRes.Location = new Point(400, 0);
            lblTunRes.Margin = new Padding(4, 0, 4, 0);
            lblTunRes.Name = ResourceStrings.GetString(4808);
            lblTunRes.Size = new Size(250, 24);
            lblTunRes.TabIndex = 47;
            lblTunRes.TextAlign = ContentAlignment.MiddleCenter;
            // Panel5
            Panel5.BorderStyle = BorderStyle.FixedSingle;
            Panel5.Controls.Add(llGoToDownload);
            Panel5.Controls.Add(lblCurrentVersionNoUpdate);
            Panel5.Controls.Add(gbxDownload);
            // Spans x 185 to 1342 and y 146 to 194, sitting between Panel1 above and Panel3 below.
            Panel5.Location = new Point(185, 146);
            Panel5.Name = ResourceStrings.GetString(4827);
            Panel5.Size = new Size(1157, 48);
            Panel5.TabIndex = 41;
            // pbStart
            pbStart.Image = (Image)resources.GetObject(ResourceStrings.GetString(4840));
            pbStart.Location = new Point(9, 22);
            pbStart.Name = ResourceStrings.GetString(4867);
            pbStart.Size = new Size(40, 34);
            pbStart.TabIndex = 0;
            pbStart.TabStop = false;
            // lblStart
            lblStart.Font = new Font(ResourceStrings.GetString(3378), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblStart.Location = new Point(59, 19);
            lblStart.Name = ResourceStrings.GetString(4882);
            lblStart.Size = new Size(108, 44);
            lblStart.TabIndex = 1;
            lblStart.Text = ResourceStrings.GetString(4899);
            // MainForm
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            // 1344 wide, matching the full-width Panel1, MenuStrip1 and StatusStrip1, and 926
            // tall, where the status strip ends.
            ClientSize = new Size(1344, 926);
            // Controls added earlier sit in front of later ones, so Panel5 ends up frontmost and
            // Panel1 rearmost; this order keeps Support in front of Panel1's area.
            Controls.Add(Panel5);
            Controls.Add(Panel4);
            Controls.Add(StatusStrip1);
            Controls.Add(MenuStrip1);
            Controls.Add(Panel3);
            Controls.Add(Support);
            Controls.Add(Panel2);
            Controls.Add(Panel1);
            Icon = (Icon)resources.GetObject(ResourceStrings.GetString(4950));
            // Makes MenuStrip1 the form's main menu, which it uses for Alt-key menu activation and
            // MDI menu merging.
            MainMenuStrip = MenuStrip1;
            Name = ResourceStrings.GetString(4971);
            Text = ResourceStrings.GetString(4982);
            // Each container resumes without an immediate layout; PerformLayout then follows only
            // for those holding AutoSize children or tool items (Panel1, Panel2, StatusStrip1,
            // MenuStrip1), so those children get measured.
            Panel1.ResumeLayout(false);
            Panel1.PerformLayout();
            gbxDownload.ResumeLayout(false);
            Panel2.ResumeLayout(false);
            Panel2.PerformLayout();
            Grp_Bx_Connect.ResumeLayout(false);
            ((ISupportInitialize)nudI2CAddr).EndInit();
            ((ISupportInitialize)Support).EndInit();
            Panel3.ResumeLayout(false);
            StatusStrip1.ResumeLayout(false);
            StatusStrip1.PerformLayout();
            MenuStrip1.ResumeLayout(false);
            MenuStrip1.PerformLayout();
            Panel4.ResumeLayout(false);
            Panel5.ResumeLayout(false);
            ((ISupportInitialize)pbStart).EndInit();
            // The form is resumed last, after every child container, so its single final layout
            // pass sees completed children.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Each control lives in an auto-property whose setter is marked Synchronized, so
        /// assignments lock on the form instance while reads take no lock; being virtual, the
        /// properties can be overridden by a derived form.
        /// </summary>
        internal virtual Panel Panel1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual LinkLabel OscillatorsLink { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Panel Panel2 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual PictureBox Support { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ComboBox cbDeviceNumber { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label Label3 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ComboBox cbOutputFormat { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label Label2 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ComboBox cbOutputFrequency { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label Label1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ComboBox cbVDD { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label Label4 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblRMS { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblSi57x { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Panel Panel3 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual StatusStrip StatusStrip1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripStatusLabel tsConnected { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripStatusLabel tsStatus { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual MenuStrip MenuStrip1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem OptionsToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem HelpToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuQuery { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuSelector { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuHelp { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuAbout { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuAdvanced { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparator1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuMeasureVDD { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparator2 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuExit { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lbl_SerialNum { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ComboBox cmBx_SerialNum { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Panel Panel4 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblTunRes { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lbl_I2cAddr { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual NumericUpDown nudI2CAddr { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual LinkLabel Ll_I2cSearch { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual GroupBox Grp_Bx_Connect { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual RadioButton rb_Disconnect { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual RadioButton rb_Connect { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual GroupBox gbxDownload { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual LinkLabel llGoToDownload { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblNewVersion { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblCurrentVersion { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        /// <summary>
        /// Exposed like the controls so that code holding the form can start work on it; a
        /// BackgroundWorker runs its DoWork handler off the UI thread.
        /// </summary>
        internal virtual BackgroundWorker CheckForUpdatesWorker { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblCurrentVersionNoUpdate { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual BackgroundWorker SearchI2CWorker { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripMenuItem mnuConnect { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Panel Panel5 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Label lblStart { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual PictureBox pbStart { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    }
}
