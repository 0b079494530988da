/*
 * Edits a byte array as hex text in an embedded editor, Text_Edit, enforcing byte-count and value
 * limits through a Range_Checker. Values enter in two ways: by setting Bytes or Byte in code, or
 * through the editor's Validate event, which parses the typed text and stores the result in
 * _Bytes. Both paths finish in OnValue_Maybe_Changed. That method compares the new value with
 * Prev_Value and, only on a change, pushes the value to an optional bound object member and raises
 * ValueUpdated. Bind links one property of another object so its changes flow in and edits flow
 * back. While editing, the text uses Hex_Edit_Format; otherwise it is shown in Hex_Display_Format,
 * or as a watermark for null or empty bytes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for HexEditControl.xaml
    /// </summary>
    public partial class HexEditControl : UserControl, IRange, IHexEditorWithValidation
    {
        #region DEPENDENCY PROPERTIES

        public event EventHandler<BytesValueUpdatedEventArgs> ValueUpdated;

        #region Bytes

        public static DependencyProperty Min_Num_Bytes_Property = DependencyProperty.Register("Min_Num_Bytes", typeof(int), typeof(HexEditControl),
            new FrameworkPropertyMetadata(1));
        [Category("ValmeRix"), Description("The minimum number of bytes that can be entered. 0 means null byte can be entered. Default is 1.")]
        public int Min_Num_Bytes { get { return (int)GetValue(Min_Num_Bytes_Property); } set { SetValue(Min_Num_Bytes_Property, value); } }

        public static DependencyProperty Max_Num_Bytes_Property = DependencyProperty.Register("Max_Num_Bytes", typeof(int), typeof(HexEditControl),
            new FrameworkPropertyMetadata(0));
        [Category("ValmeRix"), Description("The maximum number of bytes that can be entered. 0 means no limit. Default is 0.")]
        public int Max_Num_Bytes { get { return (int)GetValue(Max_Num_Bytes_Property); } set { SetValue(Max_Num_Bytes_Property, value); } }

        #endregion

        #region Min/Max

        public static DependencyProperty Minimum_Property = DependencyProperty.Register("Minimum", typeof(ulong), typeof(HexEditControl),
            new FrameworkPropertyMetadata((ulong)0));
        [Category("ValmeRix"), Description("The minimum value that can be entered. Set Minimum and Maximum to 0 for no range checking.")]
        public ulong Minimum { get { return (ulong)GetValue(Minimum_Property); } set { SetValue(Minimum_Property, value); } }

        public static DependencyProperty Maximum_Property = DependencyProperty.Register("Maximum", typeof(ulong), typeof(HexEditControl),
            new FrameworkPropertyMetadata((ulong)0));
        [Category("ValmeRix"), Description("The maximum value that can be entered. Set Minimum and Maximum to 0 for no range checking.")]
        public ulong Maximum { get { return (ulong)GetValue(Maximum_Property); } set { SetValue(Maximum_Property, value); } }

        /// <summary>
        /// The interface's byte count maps onto the upper limit only; Min_Num_Bytes is left as it
        /// is.
        /// </summary>
        int IHexEditor.Num_Bytes { get { return Max_Num_Bytes; } set { Max_Num_Bytes = value; } }

        #endregion

        #region Formatting

        public static DependencyProperty Hex_Display_Format_Property = DependencyProperty.Register("Hex_Display_Format", typeof(HexFormat), typeof(HexEditControl),
            new FrameworkPropertyMetadata(HexFormat.HexSpace,
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((HexEditControl)attached_dobj).On_Hex_Display_Format_Changed(e))));
        [Category("ValmeRix"), Description("The display format for the hex bytes.")]
        public HexFormat Hex_Display_Format { get { return (HexFormat)GetValue(Hex_Display_Format_Property); } set { SetValue(Hex_Display_Format_Property, value); } }

        public static DependencyProperty Hex_Edit_Format_Property = DependencyProperty.Register("Hex_Edit_Format", typeof(HexFormat), typeof(HexEditControl),
            new FrameworkPropertyMetadata(HexFormat.Compact,
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((HexEditControl)attached_dobj).On_Hex_Edit_Format_Changed(e))));
        [Category("ValmeRix"), Description("The edit format for the hex bytes.")]
        public HexFormat Hex_Edit_Format { get { return (HexFormat)GetValue(Hex_Edit_Format_Property); } set { SetValue(Hex_Edit_Format_Property, value); } }

        #endregion

        #region Watermarks

        /// <summary>
        /// Both watermark texts also act as sentinels: Text_Edit_Validate skips parsing when the
        /// editor holds either one.
        /// </summary>
        public static DependencyProperty Null_Text_Property = DependencyProperty.Register("Watermark_If_Null_Bytes", typeof(string), typeof(HexEditControl),
            new FrameworkPropertyMetadata("(null)",
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((HexEditControl)attached_dobj).On_Null_Text_Changed(e))));
        [Category("ValmeRix"), Description("Text to display if Bytes is set to null.")]
        public string Watermark_If_Null_Bytes { get { return (string)GetValue(Null_Text_Property); } set { SetValue(Null_Text_Property, value); } }

        /// <summary>
        /// Defaults to the same text as the null watermark, so by default null and zero-length
        /// values look alike.
        /// </summary>
        public static DependencyProperty Zero_Length_Text_Property = DependencyProperty.Register("Watermark_Zero_Length_Bytes", typeof(string), typeof(HexEditControl),
            new FrameworkPropertyMetadata("(null)",
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((HexEditControl)attached_dobj).On_Zero_Length_Text_Changed(e))));
        [Category("ValmeRix"), Description("Text to display if Bytes is zero length (but not null).")]
        public string Watermark_Zero_Length_Bytes { get { return (string)GetValue(Zero_Length_Text_Property); } set { SetValue(Zero_Length_Text_Property, value); } }

        #endregion

        #region Read Only

        public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(HexEditControl),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((attached_dobj, e) => ((HexEditControl)attached_dobj).On_IsReadOnly_Changed(e))));
        [Category("ValmeRix"), Description("If true, you will be able to select but not edit the hex text.")]
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnly_Property); } set { SetValue(IsReadOnly_Property, value); } }

        #endregion

        #endregion

        #region PROPERTIES

        protected byte[] _Bytes;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte[] Bytes
        {
            get { return _Bytes; }
            set
            {
                // Setting the field before updating the editor matters because Bytes_Formatted
                // reads Bytes.
                _Bytes = value;

                // For null or empty bytes the editor text is cleared and the watermark supplies
                // what is shown; otherwise the editor gets the bytes in edit format.
                if (value == null) { Watermarker.Watermark = Watermark_If_Null_Bytes; Text_Edit.Text = ""; }
                else if (value.Length == 0) { Watermarker.Watermark = Watermark_Zero_Length_Bytes; Text_Edit.Text = ""; }
                else { Text_Edit.EditValue = Bytes_Formatted(Hex_Edit_Format); }

                OnValue_Maybe_Changed();
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte? Byte
        {
            // Null or empty Bytes both read as null; otherwise only the first byte is returned and
            // the rest are ignored.
            get { if (Bytes == null || Bytes.Length == 0) { return null; } return Bytes[0]; }
            set
            {
                if (!value.HasValue) { Bytes = null; return; }
                // A non-null value pins both byte-count limits to exactly one byte before storing
                // it; setting null leaves the limits unchanged.
                Min_Num_Bytes = Max_Num_Bytes = 1;
                Bytes = new byte[] { value.Value };
            }
        }

        bool _Is_Valid;
        public bool Is_Valid { get { return _Is_Valid; } private set { _Is_Valid = value; } }

        #endregion

        #region FIELDS

        /// <summary>
        /// Last value seen by OnValue_Maybe_Changed, used to decide whether ValueUpdated fires.
        /// </summary>
        byte[] Prev_Value;
        BindableMember Other_Bindable_Member;
        Watermarker Watermarker;
        Range_Checker Range_Checker;

        #endregion

        #region CONSTRUCTORS

        public HexEditControl()
        {
            InitializeComponent();
            Is_Valid = false;
            Text_Edit.TextWrapping = TextWrapping.Wrap;
            Watermarker = new Watermarker(Text_Edit, "HexEditControl");
            // Bytes = null below runs the value-change path, which the comment here says needs the
            // range checker to exist.
            Range_Checker = new Range_Checker(this); // Must create range checker before setting initial value

            // At this point no member is bound, so the value-change path can raise ValueUpdated at
            // most and writes nothing back.
            Bytes = null;

            Text_Edit.Validate += Text_Edit_Validate;
            Text_Edit.CustomDisplayText += Text_Edit_CustomDisplayText;
            Text_Edit.EditorActivated += Text_Edit_EditorActivated;
            Text_Edit.SizeChanged += Text_Edit_SizeChanged;

            Size_Text_Edit();
        }

        #endregion

        #region PUBLIC MEMBERS

        /// <summary>
        /// The no-argument form uses the display format; the editor text during editing uses
        /// Hex_Edit_Format instead.
        /// </summary>
        public virtual string Bytes_Formatted() { return Bytes_Formatted(Hex_Display_Format); }

        public virtual string Bytes_Formatted(HexFormat format)
        {
            // Null and empty bytes return watermark text rather than hex, so the result is not
            // always parseable hex.
            if (Bytes == null) { return Watermark_If_Null_Bytes; }
            if (Bytes.Length == 0) { return Watermark_Zero_Length_Bytes; }
            return ExtensionMethods.ToHex_String(format, Bytes);
        }

        public void Bind(object obj, string property)
        {
            // The callback re-reads the bound member whenever that object reports a property
            // change.
            Other_Bindable_Member = new BindableMember(obj, property, Bound_Member_PropertyChanged);
            // Pulls the current value in at once, so an unsupported property type makes Bind throw
            // here.
            Update_Bound_Member();
        }

        public void Focus_At_End_Of_Text()
        {
            // The second Focus call follows the caret move, likely so the selection position
            // survives focusing the editor.
            Text_Edit.Focus();
            // Null text puts the caret at position 0.
            Text_Edit.SelectionStart = Text_Edit.Text?.Length ?? 0;
            Text_Edit.Focus();
        }

        #endregion

        #region EVENT HANDLERS

        private void Text_Edit_Validate(object sender, ValidationEventArgs e)
        {
            // Read-only or designer use accepts any text unchecked and never updates _Bytes.
            if (UIUtils.Is_Design_Time(this) || IsReadOnly) { return; }

            if (Text_Edit.EditValue != null)
            {
                // Watermark text in the editor is not typed hex, so it is left unparsed and the
                // current value is kept.
                if (Text_Edit.EditValue.ToString() == Watermark_If_Null_Bytes ||
                    Text_Edit.EditValue.ToString() == Watermark_Zero_Length_Bytes)
                { return; }
            }

            // Null input is passed as an empty string; the range checker decides whether that is
            // valid, for example under Min_Num_Bytes = 0.
            var result = Range_Checker.Bytes_Updated(e.Value == null ? "" : e.Value.ToString());
            e.IsValid = result.IsValid;
            e.ErrorContent = result.Message;

            // Invalid input leaves _Bytes unchanged, and the error message from the checker is
            // shown by the editor. Valid input that matches the stored bytes changes nothing and
            // raises no event.
            if (!ExtensionMethods.Match(e.IsValid ? result.New_Bytes : null, _Bytes) && e.IsValid)
            {
                // The field is written directly rather than through Bytes, so the watermark logic
                // in that setter is skipped. The text is then re-normalised to the edit format.
                _Bytes = result.New_Bytes;
                Text_Edit.EditValue = Bytes_Formatted(Hex_Edit_Format);
                OnValue_Maybe_Changed();
            }
        }

        private void Text_Edit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Outside editing, the shown text is always recomputed from the stored bytes rather
            // than taken from the editor's value.
            e.DisplayText = Bytes_Formatted();
            e.Handled = true;
        }

        private void Text_Edit_EditorActivated(object sender, RoutedEventArgs e) { }

        protected void On_Hex_Edit_Format_Changed(DependencyPropertyChangedEventArgs e)
        { } // no implementation

        protected void On_Hex_Display_Format_Changed(DependencyPropertyChangedEventArgs e)
        { } // no implementation

        protected void On_Zero_Length_Text_Changed(DependencyPropertyChangedEventArgs e)
        { } // no implementation

        protected void On_Null_Text_Changed(DependencyPropertyChangedEventArgs e)
        { } // no implementation

        private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e) { Update_Bound_Member(); }

        private void Text_Edit_SizeChanged(object sender, SizeChangedEventArgs e) => Size_Text_Edit();

        protected void On_IsReadOnly_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the flag to the inner editor so selection still works but typing does not.
            Text_Edit.IsReadOnly = IsReadOnly;
        }

        #endregion

        #region HELPER METHODS

        private void OnValue_Maybe_Changed()
        {
            // Prev_Value is replaced before the compare, so setting the same content twice raises
            // ValueUpdated only once.
            var s_current_value = Prev_Value;
            Prev_Value = Bytes;
            if (!s_current_value.Match(Bytes))
            {
                // The bound member is written before subscribers are notified, so handlers of
                // ValueUpdated see the bound object already updated.
                if (Other_Bindable_Member != null) { Update_Bindable_Memeber(); }
                OnValueUpdated();
            }
        }

        protected virtual void OnValueUpdated()
        {
            var handler = ValueUpdated;
            if (handler != null)
            {
                var args = new BytesValueUpdatedEventArgs(Bytes);
                handler(this, args);
            }
        }

        private void Update_Bindable_Memeber()
        {
            // A byte? target receives null for null or empty bytes, a byte target receives 0 in
            // those cases, and a byte[] target gets the array itself. Set_With_Catch is used for
            // every target type.
            if (Other_Bindable_Member.Property_Type == typeof(byte?)) { Other_Bindable_Member.Set_With_Catch(Byte); }
            else if (Other_Bindable_Member.Property_Type == typeof(byte)) { Other_Bindable_Member.Set_With_Catch(Byte.GetValueOrDefault()); }
            else if (Other_Bindable_Member.Property_Type == typeof(byte[])) { Other_Bindable_Member.Set_With_Catch(Bytes); }
            else { throw new Exception("Unrecognized bound type"); }
        }

        private void Update_Bound_Member()
        {
            // Both byte and byte? sources go through the Byte setter, which also fixes both
            // byte-count limits at one. A boxed byte casts to byte? without loss.
            if (Other_Bindable_Member.Property_Type == typeof(byte) || Other_Bindable_Member.Property_Type == typeof(byte?))
            {
                // Read or cast failures are swallowed and the current value is kept.
                try { Byte = (byte?)Other_Bindable_Member.Get_With_Catch(); } catch { }
            }
            else if (Other_Bindable_Member.Property_Type == typeof(byte[]))
            {
                try { Bytes = (byte[])Other_Bindable_Member.Get_With_Catch(); } catch { }
            }
            else { throw new Exception("Unrecognized bound type"); }
        }

        private void Size_Text_Edit()
        {
            // An editor shorter than 40 pixels, such as 30, centres its text vertically; one at 40
            // or taller, such as 60, aligns to the top so wrapped hex lines start at the top edge.
            Text_Edit.VerticalContentAlignment = Text_Edit.ActualHeight < 40 ? VerticalAlignment.Center : VerticalAlignment.Top;
        }

        #endregion
    }
}
