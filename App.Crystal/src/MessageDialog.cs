/*
 * Shows a fixed-size dialog with a read-only message box and an optional details box below it,
 * plus an OK button and a button that expands or collapses the form to show the details. Callers
 * set Title, Message, Details and DetailsVisible before showing it. DetailsVisible is also kept in
 * a field so the Load handler can apply it again. Assigning a button property moves its Click
 * handler to the new button, so the assignments in InitializeComponent wire up btnOk_Click and
 * btnDetails_Click. The font name and all display strings come from ResourceStrings by index.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
using App.Crystal;

namespace App.Crystal
{
	public class MessageDialog : Form
	{
		/// <summary>
		/// Toggled by btnDetails_Click; false means the collapsed height of 212 and the starting
		/// label text.
		/// </summary>
		private bool detailsExpanded;

		/// <summary>
		/// Last value given to DetailsVisible; Load applies it to the button and the box.
		/// </summary>
		private bool detailsVisible = true;

		private IContainer components;

		[AccessedThroughProperty("btnOk")]
		private Button _btnOk;

		[AccessedThroughProperty("btnDetails")]
		private Button _btnDetails;

		[AccessedThroughProperty("rtbDetails")]
		private RichTextBox _rtbDetails;

		[AccessedThroughProperty("rtbMsg")]
		private RichTextBox _rtbMsg;

		public MessageDialog()
		{
			// Subscribing before InitializeComponent is harmless, because Load only fires once the
			// form is first shown.
			Load += new EventHandler(MessageDialog_Load);
			detailsExpanded = false;
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		internal virtual Button btnOk
		{
			get
			{
				return _btnOk;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Delegates built from the same target and method compare equal, so -= removes the
				// one attached earlier and each button keeps a single subscription.
				EventHandler handler = new EventHandler(this.btnOk_Click);
				Button button = _btnOk;
				if (button != null)
				{
					button.Click -= handler;
				}
				_btnOk = value;
				button = _btnOk;
				if (button != null)
				{
					button.Click += handler;
				}
			}
		}

		internal virtual Button btnDetails
		{
			get
			{
				return this._btnDetails;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.btnDetails_Click);
				Button button = this._btnDetails;
				if (button != null)
				{
					button.Click -= handler;
				}
				this._btnDetails = value;
				button = this._btnDetails;
				if (button != null)
				{
					button.Click += handler;
				}
			}
		}

		internal virtual RichTextBox rtbDetails
		{
			get
			{
				return this._rtbDetails;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._rtbDetails = value;
			}
		}

		internal virtual RichTextBox rtbMsg
		{
			get
			{
				return _rtbMsg;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_rtbMsg = value;
			}
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MessageDialog));
			btnOk = new Button();
			btnDetails = new Button();
			rtbDetails = new RichTextBox();
			rtbMsg = new RichTextBox();
			SuspendLayout();
			btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnOk.Font = new Font(ResourceStrings.GetString(5435), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnOk.Location = new Point(234, 141);
			btnOk.Name = ResourceStrings.GetString(5141);
			btnOk.Size = new Size(75, 24);
			btnOk.TabIndex = 3;
			btnOk.Text = ResourceStrings.GetString(5152);
			btnDetails.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnDetails.Font = new Font(ResourceStrings.GetString(5435), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnDetails.Location = new Point(94, 141);
			btnDetails.Name = ResourceStrings.GetString(12509);
			btnDetails.Size = new Size(96, 24);
			btnDetails.TabIndex = 4;
			btnDetails.Text = ResourceStrings.GetString(12530);
			rtbDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			rtbDetails.Font = new Font(ResourceStrings.GetString(5435), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			rtbDetails.Location = new Point(8, 176);
			rtbDetails.Name = ResourceStrings.GetString(12555);
			rtbDetails.ReadOnly = true;
			rtbDetails.Size = new Size(353, 39);
			rtbDetails.TabIndex = 5;
			rtbDetails.Text = "";
			rtbMsg.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			rtbMsg.BackColor = SystemColors.Control;
			rtbMsg.Font = new Font(ResourceStrings.GetString(5435), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			rtbMsg.Location = new Point(8, 8);
			rtbMsg.Name = ResourceStrings.GetString(12576);
			rtbMsg.ReadOnly = true;
			rtbMsg.Size = new Size(353, 128);
			rtbMsg.TabIndex = 6;
			rtbMsg.Text = "";
			AcceptButton = btnOk;
			AutoScaleBaseSize = new Size(5, 13);
			AutoScroll = true;
			ClientSize = new Size(368, 173);
			ControlBox = false;
			Controls.Add(rtbMsg);
			Controls.Add(rtbDetails);
			Controls.Add(btnDetails);
			Controls.Add(btnOk);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			HelpButton = true;
			Icon = (Icon)componentResourceManager.GetObject(ResourceStrings.GetString(4950));
			MaximizeBox = false;
			Name = ResourceStrings.GetString(12589);
			StartPosition = FormStartPosition.CenterParent;
			Text = ResourceStrings.GetString(12608);
			ResumeLayout(false);
		}

		public string Title
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		public string Message
		{
			get
			{
				return rtbMsg.Text;
			}
			set
			{
				rtbMsg.Text = value;
			}
		}

		public string Details
		{
			get
			{
				return rtbDetails.Text;
			}
			set
			{
				rtbDetails.Text = value;
			}
		}

		/// <summary>
		/// The getter reads the button's Visible, which in WinForms is also false while the parent
		/// form is not shown, so it can differ from detailsVisible before the dialog appears.
		/// </summary>
		public bool DetailsVisible
		{
			get
			{
				return btnDetails.Visible;
			}
			set
			{
				detailsVisible = value;
				btnDetails.Visible = value;
				rtbDetails.Visible = value;
			}
		}

		private void MessageDialog_Load(object sender, EventArgs e)
		{
			// Runs on every Load, so both controls follow whatever DetailsVisible was set to
			// beforehand.
			btnDetails.Visible = detailsVisible;
			rtbDetails.Visible = detailsVisible;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// The form is hidden before DialogResult is set; under ShowDialog, setting
			// DialogResult also ends the modal loop.
			Visible = false;
			base.DialogResult = DialogResult.OK;
		}

		private void btnDetails_Click(object sender, EventArgs e)
		{
			// rtbDetails sits at y 176, below the initial client height of 173. The first click
			// makes the form 392 tall to reveal it, and the next click returns it to 212.
			detailsExpanded = !detailsExpanded;
			if (detailsExpanded)
			{
				btnDetails.Text = ResourceStrings.GetString(12635);
				Height = 392;
			}
			else
			{
				btnDetails.Text = ResourceStrings.GetString(12530);
				Height = 212;
			}
		}
	}
}
