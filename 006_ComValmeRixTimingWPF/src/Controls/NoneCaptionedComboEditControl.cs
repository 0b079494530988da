namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A combo whose none entry reads, in the edit box, as the caller's text (Caption_None_Inline);
    /// the popup list keeps the plain none caption.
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
            return mode == ComboEditCaptionMode.Inline ? caption_none_inline : (caption_none_popup ?? base.Caption_For_None(mode));
        }

        // The popup list's none caption (null: the plain one), which the clock frequency control sets.
        private string caption_none_popup;

        public string Caption_None_Popup
        {
            get { return caption_none_popup; }
            set { caption_none_popup = value; Refresh_No_Selected_Caption(); }
        }
    }
}
