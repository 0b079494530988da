using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support {
    /// <summary>
    /// Interaction logic for PageShortcutControl.xaml
    /// </summary>
    public partial class PageShortcutControl : UserControl {
        /// <summary>
        /// Height is derived from the link font size at construction and again whenever
        /// Link_Font_Size is set.
        /// </summary>
        public PageShortcutControl () {
            InitializeComponent();
            Update_Height();
        }

        /// <summary>The shortcut's link (Link_Hyperlink) under the name the dashboard gives it.</summary>
        public HyperlinkControl Link { get { return Link_Hyperlink; } }

        public double Link_Font_Size { get { return Link_Hyperlink.FontSize; } set { Link_Hyperlink.FontSize = value; Update_Height(); } }

        /// <summary>
        /// For a font size of 12 the control is 18 high.
        /// </summary>
        private void Update_Height () {
            this.Height = Link_Font_Size + 6;// Add a little space for the underline
        }
    }
}
