/*
 * A Grid that wraps a DevExpress CheckEdit (Editor) with a separate TextBlock label, exposing the
 * check state, read-only flag and label text as its own properties and re-raising the editor's
 * events once the control is loaded. The label shares the editor's cell, shifted right by its
 * margin, and the editor is widened to cover it whenever the label's size changes. When disabled
 * the label turns gray, and with Show_Unchecked_When_Disabled set the real editor is hidden behind
 * a second, unbound CheckEdit. Further properties set from markup add resource-based text, link
 * styling and an optional caption column before the box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Data;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Wraps DevExpress CheckEdit 
    /// </summary>
    public class SiCheckEdit : Grid, ISimpleBinding
    {
        //---------------------------------- Public interface

        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;     
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        /// <summary>
        /// Created once in the constructor by New_Editor; check state, binding and read-only
        /// changes all go through this instance.
        /// </summary>
        public readonly CheckEdit Editor;
        public bool? IsChecked { get { return Editor.IsChecked; } set { Editor.IsChecked = value; } }

        /// <summary>
        /// AddOwner reuses BaseEdit's IsReadOnly property instead of registering a new one; the
        /// constructor binds Editor's IsReadOnly to it two-way, so a change on either side reaches
        /// the other.
        /// </summary>
        public static readonly DependencyProperty IsReadOnly_Property
            = BaseEdit.IsReadOnlyProperty.AddOwner(typeof(SiCheckEdit));

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnly_Property); }
            set { SetValue(IsReadOnly_Property, value); }
        }

        public static DependencyProperty Content_Property
            = DependencyProperty.Register("Content", typeof(string), typeof(SiCheckEdit), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((SiCheckEdit)d).On_Content_Changed(e)));

        public string Content
        {
            get { return (string)GetValue(Content_Property); }
            set { this.SetValue(Content_Property, value); }
        }
		
		/// <summary>
        /// When IsEnabled is false, the checkbox will appear unchecked regardless of data binding. THIS WILL NOT AFFECT THE BOUND VALUE or IsChecked value.
		/// </summary>
        [Category("ValmeRix"), Description("When IsEnabled is false, the checkbox will appear unchecked regardless of data binding. THIS WILL NOT AFFECT THE BOUND VALUE or IsChecked value.")]
        public bool Show_Unchecked_When_Disabled {
            get { return (bool)GetValue(Show_Unchecked_When_Disabled_Property); }
            set { this.SetValue(Show_Unchecked_When_Disabled_Property, value); }
        }
        /// <summary>
        /// Registered without a change callback, so a new value takes effect only at the next
        /// IsEnabled change, when Update_Editor_Color_If_Disabled_Changed reads it.
        /// </summary>
        public static DependencyProperty Show_Unchecked_When_Disabled_Property
            = DependencyProperty.Register("Show_Unchecked_When_Disabled", typeof(bool), typeof(SiCheckEdit), new FrameworkPropertyMetadata(false));

        // The names the multiprofile rows' markup sets: the key of a string resource that gives the text
        // (Content), looked up from this control once it is in its window; and a text drawn as a link.
        private string content_source;
        public string ContentSource
        {
            get { return content_source; }
            set
            {
                content_source = value;
                // TryFindResource searches up the element tree, which is only complete once
                // loaded, so before that the lookup waits for Loaded; each set before loading adds
                // another handler, and each reads the field's latest value.
                if (IsLoaded) Apply_Content_Source();
                else Loaded += (sender, e) => Apply_Content_Source();
            }
        }

        private void Apply_Content_Source()
        {
            // An empty key, a missing resource or a non-string resource leaves Content as it was.
            string text = string.IsNullOrEmpty(content_source) ? null : TryFindResource(content_source) as string;
            if (text != null) Content = text;
        }

        private bool is_text_link_style;
        public bool IsTextLinkStyle
        {
            get { return is_text_link_style; }
            set
            {
                is_text_link_style = value;
                // Setting false clears both to null, so the text loses its underline and takes the
                // inherited cursor.
                Text_Block.TextDecorations = value ? TextDecorations.Underline : null;
                Text_Block.Cursor = value ? System.Windows.Input.Cursors.Hand : null;
            }
        }




        public void Bind(object obj, string property) { DevExUtil.Bind_Check_Edit(Editor, obj, property); }
        /// <summary>
        /// Passes a null object and an empty property to the same helper Bind uses.
        /// </summary>
        public void Unbind() { Bind(null, ""); }

        /// <summary>
        /// Treats the indeterminate state (null) as unchecked.
        /// </summary>
        public bool GetChecked() { return Editor.IsChecked == true; }
        public void SetChecked(bool? value) { Editor.IsChecked = value; }
        


        //---------------------------------- Ctor and implementation        

        private TextBlock Text_Block;
        private Grid Grid1;

        public SiCheckEdit()
        {
			#region UI Layout

            // use the second column to adjust the space from the text to the checkbox
            Grid1 = new Grid();
            Grid1.VerticalAlignment = VerticalAlignment.Center;

            Text_Block = new TextBlock();
            Text_Block.SetValue(Grid.ColumnProperty, 1);
            Text_Block.HorizontalAlignment = HorizontalAlignment.Left;
            Text_Block.VerticalAlignment = VerticalAlignment.Top;
			Text_Block.Margin = new Thickness(3d, 0d, 0d, 0d);
			// NaN is WPF's Auto height, so the block sizes to its text.
			Text_Block.Height = double.NaN;
			


            // Replaces the 3-unit margin above; the 19-unit left margin leaves room for the box at
            // the left of the same cell and is added into Editor's width in
            // Text_Block_SizeChanged.
            Text_Block.Margin = new Thickness(19, 0, 0, 0); // ADJUST HERE THE SPACE BETWEEN CHECKBOX AND TEXT

            Grid1.Children.Add(Text_Block);

            Editor = New_Editor();

            // Added after Text_Block, so the editor is drawn on top of the label.
            Grid1.Children.Add(Editor);
            Children.Add(Grid1);

            //--------------- Events

            Text_Block.SizeChanged += Text_Block_SizeChanged;

            //--------------- Bindings

            // Link IsReadOnly in this control to Editor
            Binding binding1 = new Binding() { Source = this, Path = new PropertyPath(nameof(this.IsReadOnly)), Mode = BindingMode.TwoWay };
            var binding_expression1 = Editor.SetBinding(CheckEdit.IsReadOnlyProperty, binding1);

            // Link Content Property to Text_Block
            Binding binding = new Binding() { Source = this, Path = new PropertyPath(nameof(this.Content)), Mode = BindingMode.TwoWay };
            var binding_expression = Text_Block.SetBinding(CheckEdit.ContentProperty, binding);


            Editor.Checked += Editor_Checked;
            Editor.Unchecked += Editor_Unchecked;
            Editor.EditValueChanged += Editor_EditValueChanged;

            this.IsEnabledChanged += SiCheckEdit_IsEnabledChanged;
			#endregion
        }

        /// <summary>
        /// Editor events are dropped until the control is loaded, so values set by bindings during
        /// setup are not passed on to subscribers.
        /// </summary>
        private void Editor_Unchecked(object sender, RoutedEventArgs e) { if (IsLoaded) OnUnchecked(e); }
        private void Editor_Checked(object sender, RoutedEventArgs e) { if (IsLoaded) OnChecked(e); }
        private void Editor_EditValueChanged(object sender, EditValueChangedEventArgs e) { if (IsLoaded) OnEditValueChanged(e); }

        private void Text_Block_SizeChanged(object sender, SizeChangedEventArgs e) {
            // Stretches the editor over the label so box and text act as one click target: an
            // 80-wide label gives 80 + 19 = 99.
            Editor.Width = Text_Block.ActualWidth + Text_Block.Margin.Left;
        }

        protected void On_Content_Changed(DependencyPropertyChangedEventArgs e) {
            Text_Block.Text = Content;
        }

        protected virtual void OnChecked(RoutedEventArgs e) { Checked?.Invoke(this, e); }
        protected virtual void OnUnchecked(RoutedEventArgs e) { Unchecked?.Invoke(this, e); }
        protected virtual void OnEditValueChanged(EditValueChangedEventArgs e) { EditValueChanged?.Invoke(this, e); }



        private CheckEdit New_Editor()
        {
            CheckEdit e = new CheckEdit();
            e.HorizontalAlignment = HorizontalAlignment.Left;
            e.VerticalAlignment = VerticalAlignment.Top;
            e.Padding = new Thickness(0);

			// we don't want the editor to move, it stays where it is
			e.Margin = new Thickness(0,0,0,0);
			e.Height = 19;

			e.UpdateLayout();

            return e;
        }

        private void SiCheckEdit_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Update_Editor_Color_If_Disabled_Changed();
        }

        CheckEdit Disabled_Checkbox;

        private void Update_Editor_Color_If_Disabled_Changed()
        {
            var c = IsEnabled ? Colors.Black : Color.FromRgb(173, 176, 181); // gray

            Text_Block.Foreground = new SolidColorBrush(c);


            // With the option off, disabling only grays the label; the editor stays visible and
            // shows its bound value.
            if (Show_Unchecked_When_Disabled)
            {
                if (IsEnabled) {
                    Editor.SetVisible(true);
                    Disabled_Checkbox?.SetVisible(false);
                }
                else {
                    // The bound Editor is hidden rather than changed, so its IsChecked and bound
                    // value are left untouched.
                    Editor.SetVisible(false);

                    // The second CheckEdit is created on the first disable and reused afterwards;
                    // it is never bound, so it shows its own state.
                    if (Disabled_Checkbox == null) {
                        Disabled_Checkbox = New_Editor();
                        Grid1.Children.Add(Disabled_Checkbox);
                    }
                    else Disabled_Checkbox.SetVisible(true);
                }
            }
        }

        // The names the Si535x pin-control editor (PinControlEditor) sets in its markup: a caption before the box,
        // and the box's own text (Content).
        private TextBlock Caption_Block;

        public string CheckBoxText { get { return Content; } set { Content = value; } }

        public string Caption
        {
            get { return Caption_Block?.Text; }
            set
            {
                // The first set splits the outer grid into an auto-width caption column and a star
                // column, and moves Grid1 into the second; Caption_Block stays in column 0 by
                // default. Later sets only change the text.
                if (Caption_Block == null)
                {
                    Caption_Block = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 6, 0) };
                    ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    ColumnDefinitions.Add(new ColumnDefinition());
                    Grid1.SetValue(Grid.ColumnProperty, 1);
                    Children.Add(Caption_Block);
                }
                Caption_Block.Text = value;
            }
        }

        // The names the Si538x LOL and LOS rows set: the caption's width, and where the box sits in
        // its column.
        public double CaptionWidth
        {
            // NaN (auto width) while no caption exists.
            get { return Caption_Block?.Width ?? double.NaN; }
            // Creates an empty caption first if none exists, so the width can be set before or
            // without Caption.
            set { if (Caption_Block == null) Caption = ""; Caption_Block.Width = value; }
        }

        public HorizontalAlignment CheckboxAlignment
        {
            get { return Grid1.HorizontalAlignment; }
            set { Grid1.HorizontalAlignment = value; }
        }
    }
}
