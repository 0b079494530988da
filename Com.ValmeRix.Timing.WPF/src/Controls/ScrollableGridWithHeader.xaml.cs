using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls {
    /// <summary>
    /// Interaction logic for ScrollableGridWithHeader.xaml
    /// </summary>
    public partial class ScrollableGridWithHeader : UserControl {
        /// <summary>
        /// Header_Grid docks at the top, while Content_Grid fills the rest and scrolls vertically
        /// when it is too tall.
        /// </summary>
        public ScrollableGridWithHeader() {
            InitializeComponent();
        }

        /// <summary>The names DynamicScrollableGridHelper uses for the two grids.</summary>
        public Grid Header { get { return Header_Grid; } }
        public Grid List { get { return Content_Grid; } }
    }
}
