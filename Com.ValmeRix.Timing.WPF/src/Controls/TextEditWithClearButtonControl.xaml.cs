/*
 * Wraps a text editor with a clear button that is shown only while the editor holds non-empty
 * text. Visibility is rechecked when the control loads and on every edit-value change. Clearing
 * empties the editor and raises TextCleared. Text, IsReadOnly and Bind all forward to the inner
 * editor, and the editor's right padding follows the button's visibility.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for TextEditWithClearButtonControl.xaml
    /// </summary>
    public partial class TextEditWithClearButtonControl : UserControl
    {
        public TextEditWithClearButtonControl()
        {
            InitializeComponent();

            Button_Clear.IsVisibleChanged += Button_Clear_IsVisibleChanged;

            SiTextEdit.EditValueChanged += SiTextEdit_EditValueChanged;

            // Visibility is first set on Loaded, so text already in the editor by then shows the
            // button.
            Loaded += TextEditWithClearButtonControl_Loaded;
        }

        [Category("ValmeRix")]
        [Description("Text of the control's TextBox")]
        public string Text
        {
            get => (string)SiTextEdit.GetValue(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            set => SiTextEdit.SetValue(DevExpress.Xpf.Editors.TextEditBase.TextProperty, value);
        }

        [Category("ValmeRix")]
        [Description("Readonly property of the control's TextBox")]
        public bool IsReadOnly
        {
            get => (bool)SiTextEdit.GetValue(DevExpress.Xpf.Editors.TextEditBase.IsReadOnlyProperty);
            // Writes the read-only flag to the inner editor, where the getter reads it from.
            set => SiTextEdit.SetValue(DevExpress.Xpf.Editors.TextEditBase.IsReadOnlyProperty, value);
        }

        public event EventHandler TextCleared;

        /// <summary>
        /// Exposes the editor named UIText, which every forwarding member here goes through.
        /// </summary>
        public SiTextEdit SiTextEdit => UIText;

        public void Bind(object obj, string property, bool immediate_updates = false)
        {
            SiTextEdit.Bind(obj, property, immediate_updates);
        }

        private void Button_Clear_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Follows the button's actual visibility, so any change to it, including on load,
            // updates the padding.
            if (Button_Clear.IsVisible)
            {
                SiTextEdit.Padding.SetRight(20);
            }
            else
            {
                SiTextEdit.Padding.SetRight(0);
            }
        }

        private void TextEditWithClearButtonControl_Loaded(object sender, RoutedEventArgs e)
        {
            Set_Clear_Button_Visibility();
        }

        private void SiTextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            Set_Clear_Button_Visibility();
        }

        private void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            SiTextEdit.Clear();
            // Raised after the editor is emptied, with null event arguments.
            TextCleared?.Invoke(this, null);
        }

        void Set_Clear_Button_Visibility()
        {
            if (string.IsNullOrEmpty(SiTextEdit.Text))
            {
                // Hidden rather than Collapsed, so the button keeps its layout space while not
                // shown.
                Button_Clear.Visibility = Visibility.Hidden;
            }
            else
            {
                Button_Clear.Visibility = Visibility.Visible;
            }
        }
    }
}
