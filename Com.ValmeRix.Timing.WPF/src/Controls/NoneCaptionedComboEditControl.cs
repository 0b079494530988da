namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A combo whose none entry reads, in the edit box, as the caller's text (Caption_None_Inline);
    /// the popup list keeps the plain none caption unless Caption_None_Popup is set.
    /// </summary>
    public class NoneCaptionedComboEditControl<TItem> : ComboEditControl<TItem>
    {
        private string caption_none_inline = "(none)";

        public string Caption_None_Inline
        {
            get { return caption_none_inline; }
            set { caption_none_inline = value; Refresh_No_Selected_Caption(); }
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            if (mode == ComboEditCaptionMode.Popup && caption_none_popup != null)
                return caption_none_popup;
            return mode == ComboEditCaptionMode.Inline ? caption_none_inline : base.Caption_For_None(mode);
        }

        private string caption_none_popup;

        /// <summary>
        /// The none entry's text in the popup list; null keeps the plain none caption.
        /// </summary>
        public string Caption_None_Popup
        {
            get { return caption_none_popup; }
            set { caption_none_popup = value; Refresh_No_Selected_Caption(); }
        }
    }
}
