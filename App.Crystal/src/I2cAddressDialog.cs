/*
 * Builds the dialog and exposes each control through an internal property over a private backing
 * field. For controls with handlers, the setter unhooks the handler from the old object and hooks
 * it to the new one, so assigning a replacement control or worker moves its event subscriptions
 * along. InitializeComponent fills the backing fields directly and wires its own handlers, so the
 * setters matter only for later assignments, such as the new update worker created in the load
 * handler. Every setter is marked Synchronized, locking on the form instance while it runs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace App.Crystal
{
    public partial class I2cAddressDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Subscribes the load handler before the designer code runs; it fires later, when the form
        /// first loads, after all controls exist.
        /// </summary>
        public I2cAddressDialog()
        {
            Load += Main_DeviceConnect_Load;
            InitializeComponent();
        }

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose with a container
            // present, then lets the base form release its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Plain wrapper with no handler, so assigning only swaps the field; InitializeComponent
        /// reaches the group box through this property after setting the field.
        /// </summary>
        internal virtual System.Windows.Forms.GroupBox GroupBox1 { get { return _GroupBox1; } [MethodImpl(MethodImplOptions.Synchronized)] set { _GroupBox1 = value; } }
        /// <summary>
        /// Keeps btnOK_Click attached to whichever button is assigned; unhooking the old button
        /// first means a replaced button no longer closes the form.
        /// </summary>
        internal virtual System.Windows.Forms.Button btnOK
        {
            get
            {
                return _btnOK;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Delegates made from the same method and target compare equal, so the -= below
                // removes the handler that an earlier += added.
                EventHandler eventHandler = btnOK_Click;
                System.Windows.Forms.Button temp = _btnOK;
                if (temp != null)
                {
                    temp.Click -= eventHandler;
                }
                _btnOK = value;
                temp = _btnOK;
                if (temp != null)
                {
                    temp.Click += eventHandler;
                }
            }
        }
        /// <summary>
        /// Moves rb_Chip_CheckedChanged, which writes 85 to the address box, onto the assigned
        /// button.
        /// </summary>
        internal virtual System.Windows.Forms.RadioButton Si57xRadio
        {
            get
            {
                return _Si57xRadio;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = rb_Chip_CheckedChanged;
                System.Windows.Forms.RadioButton temp = _Si57xRadio;
                if (temp != null)
                {
                    temp.CheckedChanged -= eventHandler;
                }
                _Si57xRadio = value;
                temp = _Si57xRadio;
                if (temp != null)
                {
                    temp.CheckedChanged += eventHandler;
                }
            }
        }
        /// <summary>
        /// Moves rbSi59x_CheckedChanged, which also writes 85, onto the assigned button.
        /// </summary>
        internal virtual System.Windows.Forms.RadioButton Si59xRadio
        {
            get
            {
                return _Si59xRadio;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = rbSi59x_CheckedChanged;
                System.Windows.Forms.RadioButton temp = _Si59xRadio;
                if (temp != null)
                {
                    temp.CheckedChanged -= eventHandler;
                }
                _Si59xRadio = value;
                temp = _Si59xRadio;
                if (temp != null)
                {
                    temp.CheckedChanged += eventHandler;
                }
            }
        }

        /// <summary>
        /// Plain wrapper; the picture box has no handler.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox1 { get { return _PictureBox1; } [MethodImpl(MethodImplOptions.Synchronized)] set { _PictureBox1 = value; } }
        /// <summary>
        /// Keeps the selection handler, which resets the search link text, on whichever combo is
        /// assigned.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cmBx_SerialNum
        {
            get
            {
                return _cmBx_SerialNum;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = cmBx_SerialNum_SelectedIndexChanged;
                if (_cmBx_SerialNum != null)
                {
                    _cmBx_SerialNum.SelectedIndexChanged -= eventHandler;
                }
                _cmBx_SerialNum = value;
                if (_cmBx_SerialNum != null)
                {
                    _cmBx_SerialNum.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lbl_SerialNum { get { return _lbl_SerialNum; } [MethodImpl(MethodImplOptions.Synchronized)] set { _lbl_SerialNum = value; } }
        /// <summary>
        /// Moves rbSi514_CheckedChanged, which writes 114 to the address box, onto the assigned
        /// button.
        /// </summary>
        internal virtual System.Windows.Forms.RadioButton Si514Radio
        {
            get
            {
                return _Si514Radio;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = rbSi514_CheckedChanged;
                if (_Si514Radio != null)
                {
                    _Si514Radio.CheckedChanged -= eventHandler;
                }
                _Si514Radio = value;
                if (_Si514Radio != null)
                {
                    _Si514Radio.CheckedChanged += eventHandler;
                }
            }
        }

        /// <summary>
        /// Plain wrappers for the address label and spinner; the spinner's value is written by the
        /// series handlers and the search callback.
        /// </summary>
        internal virtual System.Windows.Forms.Label lbl_I2cAddr { get { return _lbl_I2cAddr; } [MethodImpl(MethodImplOptions.Synchronized)] set { _lbl_I2cAddr = value; } }
        internal virtual System.Windows.Forms.NumericUpDown nudI2CAddr { get { return _nudI2CAddr; } [MethodImpl(MethodImplOptions.Synchronized)] set { _nudI2CAddr = value; } }

        /// <summary>
        /// Plain wrappers for the connect group, its two choices and a label; none carries a
        /// handler here.
        /// </summary>
        internal virtual System.Windows.Forms.GroupBox Grp_Bx_Connect { get { return _Grp_Bx_Connect; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Grp_Bx_Connect = value; } }
        internal virtual System.Windows.Forms.RadioButton rb_Connect { get { return _rb_Connect; } [MethodImpl(MethodImplOptions.Synchronized)] set { _rb_Connect = value; } }
        internal virtual System.Windows.Forms.RadioButton rb_Disconnect { get { return _rb_Disconnect; } [MethodImpl(MethodImplOptions.Synchronized)] set { _rb_Disconnect = value; } }
        internal virtual System.Windows.Forms.Label Label1 { get { return _Label1; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Label1 = value; } }
        /// <summary>
        /// Keeps the part lookup link's click handler on whichever link label is assigned.
        /// </summary>
        internal virtual System.Windows.Forms.LinkLabel llLookUpPartNum
        {
            get
            {
                return _llLookUpPartNum;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                LinkLabelLinkClickedEventHandler linkLabelLinkClickedEventHandler = llLookUpPartNum_LinkClicked;
                if (_llLookUpPartNum != null)
                {
                    _llLookUpPartNum.LinkClicked -= linkLabelLinkClickedEventHandler;
                }
                _llLookUpPartNum = value;
                if (_llLookUpPartNum != null)
                {
                    _llLookUpPartNum.LinkClicked += linkLabelLinkClickedEventHandler;
                }
            }
        }

        /// <summary>
        /// Keeps the installer download link's click handler on whichever link label is assigned.
        /// </summary>
        internal virtual System.Windows.Forms.LinkLabel llGoToDownload
        {
            get
            {
                return _llGoToDownload;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                LinkLabelLinkClickedEventHandler linkLabelLinkClickedEventHandler = llGoToDownload_LinkClicked;
                if (_llGoToDownload != null)
                {
                    _llGoToDownload.LinkClicked -= linkLabelLinkClickedEventHandler;
                }
                _llGoToDownload = value;
                if (_llGoToDownload != null)
                {
                    _llGoToDownload.LinkClicked += linkLabelLinkClickedEventHandler;
                }
            }
        }

        /// <summary>
        /// Plain wrappers for the download panel and its labels, which the update completion
        /// handler shows, hides and fills.
        /// </summary>
        internal virtual System.Windows.Forms.GroupBox DownloadGroupBox { get { return _DownloadGroupBox; } [MethodImpl(MethodImplOptions.Synchronized)] set { _DownloadGroupBox = value; } }
        internal virtual System.Windows.Forms.Label lblCurrentVersion { get { return _lblCurrentVersion; } [MethodImpl(MethodImplOptions.Synchronized)] set { _lblCurrentVersion = value; } }
        internal virtual System.Windows.Forms.Label lblNewVersion { get { return _lblNewVersion; } [MethodImpl(MethodImplOptions.Synchronized)] set { _lblNewVersion = value; } }
        internal virtual System.Windows.Forms.Label Label3 { get { return _Label3; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Label3 = value; } }
        internal virtual System.Windows.Forms.Label lblSoftwareStatus { get { return _lblSoftwareStatus; } [MethodImpl(MethodImplOptions.Synchronized)] set { _lblSoftwareStatus = value; } }
        /// <summary>
        /// Moves the handler that disables or re-enables the serial and address inputs onto the
        /// assigned button.
        /// </summary>
        internal virtual System.Windows.Forms.RadioButton Si50xRadio
        {
            get
            {
                return _Si50xRadio;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = rbSi50x_CheckedChanged;
                if (_Si50xRadio != null)
                {
                    _Si50xRadio.CheckedChanged -= eventHandler;
                }
                _Si50xRadio = value;
                if (_Si50xRadio != null)
                {
                    _Si50xRadio.CheckedChanged += eventHandler;
                }
            }
        }

        /// <summary>
        /// Wires DoWork and RunWorkerCompleted together. The load handler assigns a new worker
        /// here, so the designer's worker is unhooked and the check runs on the new one; assigning
        /// null only unhooks.
        /// </summary>
        internal virtual System.ComponentModel.BackgroundWorker CheckForUpdatesWorker
        {
            get
            {
                return _CheckForUpdatesWorker;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                DoWorkEventHandler doWorkEventHandler = CheckForUpdatesWorker_DoWork;
                RunWorkerCompletedEventHandler runWorkerCompletedEventHandler = CheckForUpdatesWorker_RunWorkerCompleted;
                if (_CheckForUpdatesWorker != null)
                {
                    _CheckForUpdatesWorker.DoWork -= doWorkEventHandler;
                    _CheckForUpdatesWorker.RunWorkerCompleted -= runWorkerCompletedEventHandler;
                }
                _CheckForUpdatesWorker = value;
                if (_CheckForUpdatesWorker != null)
                {
                    _CheckForUpdatesWorker.DoWork += doWorkEventHandler;
                    _CheckForUpdatesWorker.RunWorkerCompleted += runWorkerCompletedEventHandler;
                }
            }
        }

        /// <summary>
        /// Keeps the start/cancel click handler on whichever link label is assigned, so the
        /// text-based toggle keeps working.
        /// </summary>
        internal virtual System.Windows.Forms.LinkLabel Ll_I2cSearch
        {
            get
            {
                return _Ll_I2cSearch;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                LinkLabelLinkClickedEventHandler linkLabelLinkClickedEventHandler = Ll_I2cSearch_LinkClicked;
                if (_Ll_I2cSearch != null)
                {
                    _Ll_I2cSearch.LinkClicked -= linkLabelLinkClickedEventHandler;
                }
                _Ll_I2cSearch = value;
                if (_Ll_I2cSearch != null)
                {
                    _Ll_I2cSearch.LinkClicked += linkLabelLinkClickedEventHandler;
                }
            }
        }

        /// <summary>
        /// Moves the probe loop and its completion handler together, so a replaced worker still
        /// pairs the search with the code that re-enables the inputs.
        /// </summary>
        internal virtual System.ComponentModel.BackgroundWorker SearchI2CWorker
        {
            get
            {
                return _SearchI2CWorker;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                DoWorkEventHandler doWorkEventHandler = SearchI2CWorker_DoWork;
                RunWorkerCompletedEventHandler runWorkerCompletedEventHandler = SearchI2CWorker_RunWorkerCompleted;
                if (_SearchI2CWorker != null)
                {
                    _SearchI2CWorker.DoWork -= doWorkEventHandler;
                    _SearchI2CWorker.RunWorkerCompleted -= runWorkerCompletedEventHandler;
                }
                _SearchI2CWorker = value;
                if (_SearchI2CWorker != null)
                {
                    _SearchI2CWorker.DoWork += doWorkEventHandler;
                    _SearchI2CWorker.RunWorkerCompleted += runWorkerCompletedEventHandler;
                }
            }
        }

        /// <summary>
        /// These four series buttons have no CheckedChanged handler, so choosing them leaves the
        /// address value as it was.
        /// </summary>
        internal virtual System.Windows.Forms.RadioButton Si549Radio { get { return _Si549Radio; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Si549Radio = value; } }
        internal virtual System.Windows.Forms.RadioButton Si544Radio { get { return _Si544Radio; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Si544Radio = value; } }
        internal virtual System.Windows.Forms.RadioButton Si564Radio { get { return _Si564Radio; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Si564Radio = value; } }
        internal virtual System.Windows.Forms.RadioButton Si569Radio { get { return _Si569Radio; } [MethodImpl(MethodImplOptions.Synchronized)] set { _Si569Radio = value; } }
        /// <summary>
        /// Plain wrapper for the version label shown while no update is available.
        /// </summary>
        internal virtual System.Windows.Forms.Label lblCurrentVersionNoUpdate { get { return _lblCurrentVersionNoUpdate; } [MethodImpl(MethodImplOptions.Synchronized)] set { _lblCurrentVersionNoUpdate = value; } }
        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Backing fields for the properties above; InitializeComponent writes them directly,
        /// bypassing the setters and attaching its own handlers.
        /// </summary>
        private System.Windows.Forms.GroupBox _GroupBox1;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.RadioButton _Si57xRadio;
        private System.Windows.Forms.RadioButton _Si59xRadio;
        private System.Windows.Forms.PictureBox _PictureBox1;
        private System.Windows.Forms.ComboBox _cmBx_SerialNum;
        private System.Windows.Forms.Label _lbl_SerialNum;
        private System.Windows.Forms.RadioButton _Si514Radio;
        private System.Windows.Forms.Label _lbl_I2cAddr;
        private System.Windows.Forms.NumericUpDown _nudI2CAddr;
        private System.Windows.Forms.GroupBox _Grp_Bx_Connect;
        private System.Windows.Forms.RadioButton _rb_Connect;
        private System.Windows.Forms.RadioButton _rb_Disconnect;
        private System.Windows.Forms.Label _Label1;
        private System.Windows.Forms.LinkLabel _llLookUpPartNum;
        private System.Windows.Forms.LinkLabel _llGoToDownload;
        private System.Windows.Forms.GroupBox _DownloadGroupBox;
        private System.Windows.Forms.Label _lblCurrentVersion;
        private System.Windows.Forms.Label _lblNewVersion;
        private System.Windows.Forms.Label _Label3;
        private System.Windows.Forms.Label _lblSoftwareStatus;
        private System.Windows.Forms.RadioButton _Si50xRadio;
        /// <summary>
        /// Replaced in the load handler through CheckForUpdatesWorker, so after load it no longer
        /// refers to the designer's instance.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _CheckForUpdatesWorker;
        private System.Windows.Forms.LinkLabel _Ll_I2cSearch;
        private System.ComponentModel.BackgroundWorker _SearchI2CWorker;
        private System.Windows.Forms.RadioButton _Si549Radio;
        private System.Windows.Forms.RadioButton _Si544Radio;
        private System.Windows.Forms.RadioButton _Si564Radio;
        private System.Windows.Forms.RadioButton _Si569Radio;
        private System.Windows.Forms.Label _lblCurrentVersionNoUpdate;
    }
}
