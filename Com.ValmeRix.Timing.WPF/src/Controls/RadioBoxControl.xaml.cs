/*
 * Wraps a RadioButton so that clicking it again clears it, and recolours the button's templated
 * background and label to show the checked state. The fromChecked flag connects the Checked
 * handler with the Click handler that follows it. This lets the code tell a fresh check apart from
 * a click on a button that was already checked. The Checked and Unchecked handlers set black or
 * white colours and raise this control's plain EventHandler events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;


namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Custom radio button UI.
    /// </summary>
    public partial class RadioBoxControl : UserControl
    {
        #region Events
        /// <summary>
        /// Occurs when the RadioBox is selected (can be raised by the user or code).
        /// </summary>
        public event EventHandler Checked;

        /// <summary>
        /// Occurs when the RadioBox is cleared (can be raised by the user or code).
        /// </summary>
        public event EventHandler Unchecked;
        #endregion
        #region Member Data
        /// <summary>
        /// Set by the Checked handler and cleared by every Click, so it is true only during the
        /// click that just did the checking.
        /// </summary>
        private bool fromChecked;
        #endregion

        public RadioBoxControl()
        {
            InitializeComponent();
            // The template must be applied before RestoreBGColor, because FindName on the template
            // looks up parts of the applied visual tree.
            radioButton1.ApplyTemplate();
            radioButton1.Click += Radio_Box_Click;
            RestoreBGColor();
        }
        #region Properties
        public RadioButton Radio_Button { get { return radioButton1; } }
        /// <summary>
        /// Looked up in the radio button's template on each access.
        /// </summary>
        public Label Label { get { return GetTemplateChild<Label>("Label"); } }
        #endregion
        #region Base Control Event Handlers
        private void Radio_Box_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Example: clicking an unchecked button raises Checked first, which sets fromChecked,
            // so the button stays checked. Clicking a button that is already checked raises no
            // Checked, so fromChecked stays false and the button is cleared, which fires
            // Unchecked.
            if (radioButton1.IsChecked == true)
            {
                if (fromChecked == false)
                {
                    radioButton1.IsChecked = false;
                }
            }

            fromChecked = false;
        }
        private void Radio_Box_Checked(object sender, RoutedEventArgs e)
        {
            fromChecked = true;

            TurnHoverBGColor();
            On_Checked();
        }
        private void Radio_Box_Unchecked(object sender, RoutedEventArgs e)
        {
            RestoreBGColor();
            On_Unchecked();
        }
        #endregion
        #region Helpers
        private ElementType GetTemplateChild<ElementType>(String Name)
        {
            // A hard cast: an element that is found but has a different type throws
            // InvalidCastException.
            return (ElementType)this.radioButton1.Template.FindName(Name, radioButton1);
        }
        #endregion
        #region Private Helpers
        private void TurnHoverBGColor()
        {
            Border Background = GetTemplateChild<Border>("PART_BG");
            Label Label = GetTemplateChild<Label>("Label");

            // Creates new brushes on each call. Checked shows white text on black, and
            // RestoreBGColor gives black text on white.
            Background.Background = new SolidColorBrush(Colors.Black);
            Label.Foreground = new SolidColorBrush(Colors.White);
        }
        private void RestoreBGColor()
        {
            Border Background = GetTemplateChild<Border>("PART_BG");
            Label Label = GetTemplateChild<Label>("Label");

            Background.Background = new SolidColorBrush(Colors.White);
            Label.Foreground = new SolidColorBrush(Colors.Black);
        }
        #endregion
        #region Protected Helpers
        protected virtual void On_Checked()
        {
            // The sender passed is this control, not the inner RadioButton.
            if (this.Checked != null)
            {
                this.Checked(this, new EventArgs());
            }
        }
        protected virtual void On_Unchecked()
        {
            if (this.Unchecked != null)
            {
                this.Unchecked(this, new EventArgs());
            }
        }
        #endregion
    }
}
