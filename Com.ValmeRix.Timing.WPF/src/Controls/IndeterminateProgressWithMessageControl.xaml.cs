/*
 * Shows a progress panel with a header line, an optional second line and an optional cancel
 * button. Each dependency property's change callback copies its value into a named child element.
 * SetFontSizes derives padding and font sizes from ActualHeight. It runs from the constructor, on
 * every SizeChanged and when Auto_Set_Font_Sizes changes. A cancel click disables the button, sets
 * Is_Cancel_Requested and raises CancelRequested.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public partial class IndeterminateProgressWithMessageControl : UserControl
    {
        /// <summary>
        /// Nothing in this class sets it back to false, so once a cancel has been requested it
        /// stays requested for the life of the control.
        /// </summary>
        bool _Cancel_Requested;

        public static DependencyProperty Message1_Property = DependencyProperty.Register("Message1", typeof(string), typeof(IndeterminateProgressWithMessageControl),
            new FrameworkPropertyMetadata("Indeterminate Progress Message Goes Here", FrameworkPropertyMetadataOptions.None,
                (d, e) => { ((IndeterminateProgressWithMessageControl)d).On_Message1_Changed(e); }));
        [Category("ValmeRix")]
        [Description("The text to display on line #1")]
        public string Message1
        {
            get { return (string)GetValue(Message1_Property); }
            set { SetValue(Message1_Property, value); }
        }

        public static DependencyProperty Message2_Property = DependencyProperty.Register("Message2", typeof(string), typeof(IndeterminateProgressWithMessageControl),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.None,
                (d, e) => { ((IndeterminateProgressWithMessageControl)d).On_Message2_Changed(e); }));
        [Category("ValmeRix")]
        [Description("The text to display on line #2. If you don't want to show this line at all, don't set to '' and instead set Show_Message2 to false.")]
        public string Message2
        {
            get { return (string)GetValue(Message2_Property); }
            set { SetValue(Message2_Property, value); }
        }

        public static DependencyProperty Show_Message2_Property = DependencyProperty.Register("Show_Message2", typeof(bool), typeof(IndeterminateProgressWithMessageControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None,
                (d, e) => { ((IndeterminateProgressWithMessageControl)d).On_Show_Message2_Changed(e); }));
        [Description("Whether to show Message 2 line. Setting to false will center message 1 correctly.")]
        [Category("ValmeRix")]
        public bool Show_Message2
        {
            get { return (bool)GetValue(Show_Message2_Property); }
            set { SetValue(Show_Message2_Property, value); }
        }

        public static DependencyProperty Show_Cancel_Property = DependencyProperty.Register("Show_Cancel", typeof(bool), typeof(IndeterminateProgressWithMessageControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                (d, e) => { ((IndeterminateProgressWithMessageControl)d).On_Show_Cancel_Changed(e);}));
        [Category("ValmeRix")]
        [Description("When to show the cancel button.")]
        public bool Show_Cancel
        {
            get { return (bool)GetValue(Show_Cancel_Property); }
            set { SetValue(Show_Cancel_Property, value); }
        }

        public static DependencyProperty Auto_Set_Font_Sizes_Property = DependencyProperty.Register("Auto_Set_Font_Sizes", typeof(bool), typeof(IndeterminateProgressWithMessageControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                (d, e) => { ((IndeterminateProgressWithMessageControl)d).On_Auto_Set_Font_Sizes_Changed(e);}));
        [Category("ValmeRix")]
        [Description("When true, the font size for Message1 and Message2 will be set based on the text of these messages and the Height of the control. As these change, the font sizes will automatically change. The default is False.")]
        public bool Auto_Set_Font_Sizes
        {
            get { return (bool)GetValue(Auto_Set_Font_Sizes_Property); }
            set { SetValue(Auto_Set_Font_Sizes_Property, value); }
        }

        public bool Is_Cancel_Requested
        {
            get { return _Cancel_Requested; }
            private set { _Cancel_Requested = value; }      //Only internal can set.
        }

        protected void On_Message1_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Change callbacks run only when the value actually changes. The registered default
            // text is therefore never copied here, and the label shows its XAML content until
            // Message1 is set to something else.
            this.Label_Header.Text = Message1;
        }

        protected void On_Message2_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Label_Prefix.Text = Message2;
        }

        protected void On_Show_Message2_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Label_Prefix.SetVisible(Show_Message2);
        }

        public IndeterminateProgressWithMessageControl()
        {
            InitializeComponent();

            this.SizeChanged += IndeterminateProgressWithMessageControl_SizeChanged;
            // Before the first layout pass ActualHeight is 0, so this call returns at once, and
            // the first real sizing comes from SizeChanged.
            SetFontSizes();

            // The grid starts collapsed to match the false default of Show_Cancel, because that
            // default never runs On_Show_Cancel_Changed.
            this.Grid_On_Cancel.Visibility = Visibility.Collapsed;
        }

        private void IndeterminateProgressWithMessageControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetFontSizes();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // While the button stays disabled, further clicks cannot raise CancelRequested again.
            this.Button_Cancel.IsEnabled = false;
            this.Is_Cancel_Requested = true;
            OnCancelRequested();
        }

        protected void On_Show_Cancel_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Grid_On_Cancel.SetVisible(Show_Cancel);
        }

        private void SetFontSizes()
        {
            // Without this guard a zero height would give zero padding and zero font sizes.
            if (this.ActualHeight <= 0)
                return;

            // The padding is a sixth of the height, rounded. A height of 60 gives 10 on every
            // side, and the cancel grid takes the same margin.
            this.Indeterm_Prog_Control.Padding = new Thickness(Math.Round(this.ActualHeight / 6));
            Grid_On_Cancel.Margin = this.Indeterm_Prog_Control.Padding;
            if (this.Auto_Set_Font_Sizes)
            {
                if (this.Show_Message2)
                {
                    // At a height of 60 the header gets round(17.14) = 17 and line two gets 15.
                    // The top margin on line two becomes -round(17/7) = -2, which pulls it up
                    // toward the header.
                    Label_Header.FontSize = Math.Round(this.ActualHeight / 3.5);
                    Label_Prefix.FontSize = Math.Round(this.ActualHeight / 4);

                    Label_Prefix.SetMarginTop(-Math.Round(Label_Header.FontSize / 7.0));
                }
                else
                {
                    // Only the header is resized here, so the second line keeps whatever size it
                    // last had. A height of 60 gives a header of 30.
                    Label_Header.FontSize = Math.Round(this.ActualHeight / 2.0);
                }
            }
            else
            {
                // With automatic sizing off, both lines get fixed sizes whatever the height.
                Label_Header.FontSize = 15;
                Label_Prefix.FontSize = 14;
            }
        }

        protected virtual void OnCancelRequested()
        {
            // Copying the delegate first means a handler that unsubscribes between the null check
            // and the call cannot leave a null to invoke.
            EventHandler ptrEvent = CancelRequested;
            if (ptrEvent != null)
                ptrEvent(this, new EventArgs());
        }

        public event EventHandler CancelRequested;

        protected void On_Auto_Set_Font_Sizes_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.SetFontSizes();
        }
    }
}
