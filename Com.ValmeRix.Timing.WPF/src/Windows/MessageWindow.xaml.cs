/*
 * Shows a message box whose body is HTML or plain-text markup rendered in a flow document. It also
 * has a picture, an optional header, a don't-show-again checkbox and one of several preset button
 * sets. Callers either set properties on an instance and call Show, ShowDialog or Show_Dialog, or
 * use the static Do_Show_* helpers, which HTML-encode plain text and funnel into
 * Do_Show_Html_Dialog or the blockquote builder. Show_Internal applies the stored properties to
 * the controls just before display, and the Loaded handler pushes the markup to the document. Each
 * result button stores its ResultID and closes the window, and the modal paths return that stored
 * result.
 */
using System;
using System.Drawing;

using System.Windows;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.WinForms;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.WPF.Windows
{
	public partial class MessageWindow : SiWindow
	{
		/// <summary>
		/// The setter only stores the value; GDocument receives it in MessageWindow_Loaded.
		/// </summary>
		string _Markup;
		DynamicFlowDocument.ContentMode _Markup_Mode;
		/// <summary>
		/// Applied to LDialogPictureControl when Show_Internal runs, not when the property is set.
		/// </summary>
		DialogPictureID _Picture;

		/// <summary>
		/// Read only by the switch in Show_Internal, which picks the visible buttons and the
		/// focused one.
		/// </summary>
		MessageButtons _Buttons;
		/// <summary>
		/// Starts as Cancel and changes only in a click handler, so a window closed from its frame
		/// returns Cancel.
		/// </summary>
		ResultID _Result;

		public MessageWindow()
		{
			InitializeComponent();

			// The copy button stays hidden unless a caller sets Show_Copy_To_Clipboard to true.
			this.Show_Copy_To_Clipboard = false;

			//-----------
			this.Picture = DialogPictureID.Info;
			this.Display_Dont_Show_Next_Time_Checkbox = false;
			this.Markup_Mode = DynamicFlowDocument.ContentMode.HTML;
			this.Markup = "";

			this.Header = "";
			this.Title = "";
			this.Buttons = MessageButtons.OK;

			this.Icon = SiApp.Engine.Icon;
			this.Width = 500;

			Result = ResultID.Cancel;

			// Object initializers run after this constructor, so by the time Loaded fires the
			// callers' Markup and Markup_Mode are already in place.
			Loaded += MessageWindow_Loaded;
		}

		/// <summary>
		/// In the Custom1 sets the custom buttons are BCustom1 and BCustom2, while the OK-based
		/// sets show BCustom3 and BCustom4 instead, which is why the caption setters write to both
		/// pairs.
		/// </summary>
		public enum MessageButtons
		{
			OK, Custom1Cancel, Custom1And2Cancel, OKCancel, OKCustom1, OKCustom1And2, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel, SaveDontSaveCancel,
			YesCancel
		}

		/// <summary>
		/// Cancel is the first member, so it equals 0 and default(ResultID).
		/// </summary>
		public enum ResultID
		{
			Cancel, OK, Abort, Retry, Ignore, Yes, No, Save, DontSave, Custom1, Custom2,
			NONE = -1,
			// The Si538x test control's name: no button chosen
			NotDefined = NONE
		}

		//-------------

		private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// A blank title falls back to the engine's title text and version, so helpers that
			// pass "" still get a caption.
			if (string.IsNullOrWhiteSpace(this.Title))
			{
				this.Title = SiApp.Engine.Title_Text + " " + SiApp.Engine.Version;
			}

			GDocument.Mode = this.Markup_Mode;
			GDocument.Markup = this.Markup;
		}

		/// <summary>
		/// Every result button handler goes through Set_Result_And_Exit, which stores the result
		/// and closes the window.
		/// </summary>
		private void Button_Yes_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Yes);
		}

		private void Button_No_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.No);
		}

		private void Button_OK_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.OK);
		}

		private void Button_Custom1_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Custom1);
		}

		private void Button_Custom2_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Custom2);
		}

		private void Button_Cancel_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Cancel);
		}

		private void Button_Abort_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Abort);
		}

		private void Button_Retry_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Retry);
		}

		private void Button_Ignore_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Ignore);
		}

		/// <summary>
		/// The only button that keeps the window open and sets no result; it copies the rendered
		/// flow document rather than the raw markup string.
		/// </summary>
		private void Button_Copy_To_Clipboard_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Copy_To_Clipboard(GDocument.Flow_Document);
		}

		private void Button_Save_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.Save);
		}

		private void Button_Dont_Save_Click(object sender, RoutedEventArgs e)
		{
			Set_Result_And_Exit(ResultID.DontSave);
		}

		//--------------------------------------
		public string Markup
		{
			get
			{
				return _Markup;
			}
			set
			{
				_Markup = value;
			}
		}

		public DynamicFlowDocument.ContentMode Markup_Mode
		{
			get
			{
				return _Markup_Mode;
			}
			set
			{
				_Markup_Mode = value;
			}
		}

		public DialogPictureID Picture
		{
			get
			{
				return _Picture;
			}
			set
			{
				_Picture = value;
			}
		}

		/// <summary>
		/// Kept in LHeader's caption; Show_Internal hides LHeader when this text is null, empty or
		/// whitespace.
		/// </summary>
		public virtual string Header
		{
			get
			{
				return LHeader.GetCaption();
			}
			set
			{
				LHeader.SetCaption(value);
			}
		}

		public bool Display_Dont_Show_Next_Time_Checkbox
		{
			get
			{
				return CDont_Show_Next_Time_Checkbox.GetVisible();
			}
			set
			{
				CDont_Show_Next_Time_Checkbox.SetVisible(value);
			}
		}

		/// <summary>
		/// Read after the window closes to learn whether the user ticked the checkbox.
		/// </summary>
		public bool Dont_Show_Next_Time
		{
			get
			{
				return CDont_Show_Next_Time_Checkbox.GetChecked();
			}
			set
			{
				CDont_Show_Next_Time_Checkbox.IsChecked = value;
			}
		}

		public string Dont_Show_Next_Time_Text
		{
			get
			{
				return CDont_Show_Next_Time_Checkbox.Content;
			}
			set
			{
				CDont_Show_Next_Time_Checkbox.Content = value;
			}
		}

		public MessageButtons Buttons
		{
			get
			{
				return _Buttons;
			}
			set
			{
				_Buttons = value;
			}
		}

		/// <summary>
		/// Only the click handlers change it, through the private setter.
		/// </summary>
		public ResultID Result
		{
			get
			{
				return _Result;
			}
			private set
			{
				_Result = value;
			}
		}

		//---------------
		public string Custom1_Caption
		{
			get
			{
				return BCustom1.Content.ToString();
			}
			set
			{
				// Both custom-1 buttons get the caption because OK-based sets show BCustom3 in
				// place of BCustom1; the getter reads BCustom1 only.
				BCustom1.Content = value;
				BCustom3.Content = value;
			}
		}

		public string Custom2_Caption
		{
			get
			{
				return BCustom2.Content.ToString();
			}
			set
			{
				// Same pairing for the second custom button: BCustom4 stands in for BCustom2 in
				// the OKCustom1And2 set.
				BCustom2.Content = value;
				BCustom4.Content = value;
			}
		}

		public string OK_Caption
		{
			get
			{
				return BOK.Content.ToString();
			}
			set
			{
				// A NaN width means Auto in WPF, so the button sizes to the new caption with 10
				// units of side padding instead of keeping its fixed width.
				BOK.Padding = new Thickness(10, 2, 10, 2);
				BOK.Width = double.NaN;
				BOK.Content = value;
			}
		}

		public string Cancel_Caption
		{
			get
			{
				return BCancel.Content.ToString();
			}
			set
			{
				// Same auto-sizing as OK_Caption.
				BCancel.Padding = new Thickness(10, 2, 10, 2);
				BCancel.Width = double.NaN;
				BCancel.Content = value;
			}
		}

		protected virtual string Copy_Button_Caption
		{
			get
			{
				return BCopy_To_Clipboard.GetCaption();
			}
			set
			{
				BCopy_To_Clipboard.SetCaption(value);
			}
		}

		public bool Show_Copy_To_Clipboard
		{
			get
			{
				return BCopy_To_Clipboard.GetVisible();
			}
			set
			{
				BCopy_To_Clipboard.SetVisible(value);
			}
		}

		//---------------
		public ResultID Show()
		{
			// Non-modal, so it returns OK at once, which is not a user choice, since no button has
			// been clicked yet.
			return Show_Internal(false);
		}

		public new bool? ShowDialog()
		{
			// Hides Window.ShowDialog and maps only OK to true, so Yes, Save or Custom1 give false
			// just like Cancel.
			return Show_Internal(true) == ResultID.OK ? (bool?)true : false;
		}

		public ResultID Show_Dialog()
		{
			return Show_Internal(true);
		}

		public static ResultID Do_Show_Dialog(MessageButtons buttons, DialogPictureID picture, string text_msg, string header, string title = "")
		{
			// The plain-text overloads HTML-encode the message text and forward to the matching
			// HTML overload; header and title are passed on unencoded.
			return Do_Show_Html_Dialog(buttons, picture, Encode_Html(text_msg), header, title);
		}

		public static ResultID Do_Show_Dialog(MessageButtons buttons, string text_msg, string header = "", string title = "")
		{
			return Do_Show_Html_Dialog(buttons, Encode_Html(text_msg), header, title);
		}

		public static ResultID Do_Show_Dialog(string text_msg, string header = "", string title = "")
		{
			return Do_Show_Html_Dialog(Encode_Html(text_msg), header, title);
		}

		public static void Do_Show_Error_Dialog(string text_msg, string header = "", string title = "")
		{
			Do_Show_Error_Html_Dialog(Encode_Html(text_msg), header, title);
		}

		public static void Do_Show_Warning_Dialog(string text_msg, string header = "", string title = "")
		{
			Do_Show_Warning_Html_Dialog(Encode_Html(text_msg), header, title);
		}

		public static ResultID Do_Show_Blockquoted_Dialog(DialogPictureID picture, string pre_text_msg, string blockquoted_text_msg, string post_text_msg, string header = "", string title = "")
		{
			return Do_Show_Blockquoted_Html_Dialog(picture, Encode_Html(pre_text_msg), Encode_Html(blockquoted_text_msg), Encode_Html(post_text_msg), header, title);
		}

		public static ResultID Do_Show_Blockquoted_Dialog(string pre_text_msg, string blockquoted_text_msg, string post_text_msg, string header = "", string title = "")
		{
			return Do_Show_Blockquoted_Html_Dialog(Encode_Html(pre_text_msg), Encode_Html(blockquoted_text_msg), Encode_Html(post_text_msg), header, title);
		}

		public static void Do_Show_Ex_Messages_Dialog(Exception ex, string header, string title = "")
		{
			// Empty pre and post texts mean the exception messages fill the body without a
			// blockquote.
			Do_Show_Ex_Messages_Html_Dialog("", ex, "", header, title);
		}

		public static void Do_Show_Ex_Messages_Dialog(string pre_text_msg, Exception ex, string post_text_msg = "", string header = "", string title = "")
		{
			Do_Show_Ex_Messages_Html_Dialog(Encode_Html(pre_text_msg), ex, Encode_Html(post_text_msg), header, title);
		}

		/// <summary>The error dialog has the OK button only, which is what callers ask for.</summary>
		public static void Do_Show_Ex_Messages_Dialog(string pre_text_msg, Exception ex, string post_text_msg, MessageButtons buttons)
		{
			// Forwards with the default empty header and title.
			Do_Show_Ex_Messages_Dialog(pre_text_msg, ex, post_text_msg);
		}

		public static void Do_Show_Ex_Stack_Traces_Dialog(string pre_text_msg, Exception ex, string post_text_msg = "", string header = "", string title = "")
		{
			Do_Show_Ex_Stack_Traces_Html_Dialog(Encode_Html(pre_text_msg), ex, Encode_Html(post_text_msg), header, title);
		}

		//---------------
		public static ResultID Do_Show_OK_Cancel_Dialog(DialogPictureID picture, string ok_caption, string cancel_caption, string text_msg, string header = "", string title = "")
		{
			// Shows Custom1 relabelled as the OK button and renders the text as plain text, not
			// HTML.
			ResultID res = new MessageWindow {
				Buttons = MessageButtons.Custom1Cancel,
				Custom1_Caption = ok_caption,
				Cancel_Caption = cancel_caption,
				Markup_Mode = DynamicFlowDocument.ContentMode.Text,
				Markup = text_msg,
				Header = header,
				Title = title,
				Picture = picture
			}.Show_Dialog();

			// Maps Custom1 back to OK; any other result, including closing the window, becomes
			// Cancel.
			return res == ResultID.Custom1 ? ResultID.OK : ResultID.Cancel;
		}

		public static ResultID Do_Show_Html_Dialog(MessageButtons buttons, DialogPictureID picture, string html_msg, string header, string title = "")
		{
			ResultID res = new MessageWindow {
				Markup = html_msg,
				Markup_Mode = DynamicFlowDocument.ContentMode.HTML,
				Header = header,
				Title = title,
				Buttons = buttons,
				Picture = picture
			}.Show_Dialog();

			return res;
		}

		public static ResultID Do_Show_Html_Dialog(MessageButtons buttons, string html_msg, string header = "", string title = "")
		{
			return Do_Show_Html_Dialog(buttons, DialogPictureID.Info, html_msg, header, title);
		}

		// The overrides import's form, with named arguments.
		public static ResultID Do_Show_Html_Dialog(DialogPictureID picture, string text, string dialog_header)
		{
			return Do_Show_Html_Dialog(MessageButtons.OK, picture, text, dialog_header);
		}

		public static ResultID Do_Show_Html_Dialog(string html_msg, string header = "", string title = "")
		{
			return Do_Show_Html_Dialog(MessageButtons.OK, html_msg, header, title);
		}

		public static ResultID Do_Show_Error_Html_Dialog(string html_msg, string header = "", string title = "")
		{
			return Do_Show_Html_Dialog(MessageButtons.OK, DialogPictureID.Critical, html_msg, header, title);
		}

		public static void Do_Show_Warning_Html_Dialog(string html_msg, string header = "", string title = "")
		{
			ResultID res = Do_Show_Html_Dialog(MessageButtons.OK, DialogPictureID.Warning, html_msg, header, title);
		}

		public static ResultID Do_Show_Blockquoted_Html_Dialog(DialogPictureID picture, string pre_html_msg, string blockquoted_html_msg, string post_html_msg, string header = "", string title = "")
		{
			// Picture is set here because the internal builder sets header, title and markup but
			// not the picture.
			var wnd = new MessageWindow { Picture = picture };
			return wnd.Do_Show_Blockquoted_Html_Dialog_Internal(true, pre_html_msg, blockquoted_html_msg, post_html_msg, header, title);
		}

		public static ResultID Do_Show_Blockquoted_Html_Dialog(string pre_html_msg, string blockquoted_html_msg, string post_html_msg, string header = "", string title = "")
		{
			// Keeps the Info picture set by the constructor.
			var wnd = new MessageWindow();
			return wnd.Do_Show_Blockquoted_Html_Dialog_Internal(true, pre_html_msg, blockquoted_html_msg, post_html_msg, header, title);
		}

		public static void Do_Show_Ex_Messages_Html_Dialog(string pre_html_msg, Exception ex, string post_html_msg = "", string header = "", string title = "")
		{
			var wnd = new MessageWindow();
			// A null header or title becomes empty text for the non-blockquoted path.
			wnd.Header = header ?? "";
			wnd.Title = title ?? "";
			wnd.Picture = DialogPictureID.Critical;

			// Exception messages are plain text and are encoded here, while pre and post arrive
			// already as HTML.
			string mark = Encode_Html(BravorioUtils.Exception_Messages(ex));

			// With a pre text, the messages go in a blockquote between pre and post. Otherwise
			// they form the body, with post appended after a line break when non-empty. For
			// example, pre "" and post "Retry later" give the encoded messages + "<BR>Retry
			// later".
			if (!string.IsNullOrEmpty(pre_html_msg))
			{
				wnd.Do_Show_Blockquoted_Html_Dialog_Internal(true, pre_html_msg, mark, post_html_msg, header, title);
				return;
			}
			else if (!string.IsNullOrEmpty(post_html_msg))
			{
				mark += "<BR>" + post_html_msg;
			}
			wnd.Markup_Mode = DynamicFlowDocument.ContentMode.HTML;
			wnd.Markup = mark;

			// Shown modally; the result is not passed back to the caller.
			ResultID res = wnd.Show_Internal(true);
		}

		public static void Do_Show_Ex_Stack_Traces_Html_Dialog(string pre_html_msg, Exception ex, string post_html_msg = "", string header = "", string title = "")
		{
			var wnd = new MessageWindow { Picture = DialogPictureID.Critical };
			// The encoded stack trace is always blockquoted, even when pre and post are empty.
			wnd.Do_Show_Blockquoted_Html_Dialog_Internal(true, pre_html_msg, Encode_Html(BravorioUtils.Exception_Stack_Trace(ex)), post_html_msg, header, title);
		}

		#region "Private Functions"

		private ResultID Show_Internal(bool show_as_dialog)
		{
			// Without a positive finite MaxHeight on the window, the document is capped at the
			// monitor work-area height minus 400; for example, a 1040-pixel work area allows a
			// 640-pixel document.
			if (this.MaxHeight <= 0 || double.IsInfinity(this.MaxHeight))
			{
				Rectangle rc = ScreenUtils.Screen_Rect_From_Mode(ScreenUtils.ScreenMode.Monitor_Work_Area_Only, this);
				this.GDocument.MaxHeight = rc.Height - 400;
			}

			LHeader.SetVisible(!string.IsNullOrWhiteSpace(this.Header));

			//-------------
			try
			{
				// If assigning the picture throws, the picture control is collapsed and the dialog
				// still opens.
				this.LDialogPictureControl.Picture = this.Picture;
				this.LDialogPictureControl.Visibility = Visibility.Visible;
			}
			catch
			{
				this.LDialogPictureControl.Visibility = Visibility.Collapsed;
			}

			// Every result button is hidden first so only the set chosen below shows; the copy
			// button keeps the visibility set through Show_Copy_To_Clipboard.
			UIUtils.Set_Visible(false, BCustom1, BCustom3, BCustom2, BCustom4, BAbort, BRetry, BIgnore, BOK, BCancel, BYes, BNo, BSave, BDont_Save);

			//----------
			switch (this.Buttons)
			{
				case MessageButtons.Custom1Cancel:
					UIUtils.Set_Visible(true, BCustom1, BCancel);
					BCustom1.Focus();
					break;

				case MessageButtons.Custom1And2Cancel:
					UIUtils.Set_Visible(true, BCustom1, BCustom2, BCancel);
					BCustom1.Focus();
					break;

				case MessageButtons.AbortRetryIgnore:
					UIUtils.Set_Visible(true, BAbort, BRetry, BIgnore);
					BAbort.Focus();
					break;

				case MessageButtons.OK:
					UIUtils.Set_Visible(true, BOK);
					BOK.Focus();
					break;

				case MessageButtons.OKCustom1:
					UIUtils.Set_Visible(true, BOK, BCustom3);
					BOK.Focus();
					break;

				case MessageButtons.OKCustom1And2:
					UIUtils.Set_Visible(true, BOK, BCustom3, BCustom4);
					BOK.Focus();
					break;

				case MessageButtons.OKCancel:
					UIUtils.Set_Visible(true, BOK, BCancel);
					BOK.Focus();
					break;

				case MessageButtons.RetryCancel:
					UIUtils.Set_Visible(true, BRetry, BCancel);
					BRetry.Focus();
					break;

				case MessageButtons.YesNo:
					UIUtils.Set_Visible(true, BYes, BNo);
					BYes.Focus();
					break;

				case MessageButtons.YesNoCancel:
					UIUtils.Set_Visible(true, BYes, BNo, BCancel);
					BYes.Focus();
					break;

				case MessageButtons.YesCancel:
					UIUtils.Set_Visible(true, BYes, BCancel);
					BYes.Focus();
					break;

				case MessageButtons.SaveDontSaveCancel:
					UIUtils.Set_Visible(true, BSave, BDont_Save, BCancel);
					BSave.Focus();
					// Cancel takes Save's width in this set.
					this.BCancel.Width = this.BSave.Width;
					break;

				default:
					// Reached for any MessageButtons value outside the declared members, such as a
					// cast integer, before the window is shown.
					throw new Exception("Invalid value of this.Buttons");
			}

			UIUtils.Cursor_Normal();

			if (show_as_dialog)
			{
				// Result is read after UIUtils.Show_Dialog returns and holds the clicked button,
				// or Cancel.
				UIUtils.Show_Dialog(this);
				return this.Result;
			}
			else
			{
				UIUtils.Show(this);
				return ResultID.OK;
			}
		}

		private ResultID Do_Show_Blockquoted_Html_Dialog_Internal(bool show_as_dialog, string pre_html_msg, string blockquoted_html_msg, string post_html_msg, string header = "", string title = "")
		{
			// Header and title are overwritten here, so any values set earlier on the instance are
			// replaced.
			this.Header = header;
			this.Title = title;

			// Builds the pre text, then a line break and the blockquoted text through a format
			// placeholder, then the post text.
			var sb = new GLStringBuilder();
			sb.Add(pre_html_msg);
			sb.Add("<BR><BLOCKQUOTE>{0}</BLOCKQUOTE>", blockquoted_html_msg);
			sb.Add(post_html_msg);

			this.Markup_Mode = DynamicFlowDocument.ContentMode.HTML;
			this.Markup = sb.ToString();

			return Show_Internal(show_as_dialog);
		}

		private void Set_Result_And_Exit(ResultID value)
		{
			this.Result = value;
			// Closing ends a modal show, after which Show_Internal returns this Result.
			this.Close();
		}

		#endregion

		#region "Static Private Functions"
		/// <summary>
		/// Every plain-text helper encodes its message text through this wrapper.
		/// </summary>
		private static string Encode_Html(string s)
		{
			return GUtils.Encode_Html(s);
		}
		#endregion
	}
}
