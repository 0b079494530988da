using System.Windows.Controls;

namespace A {
    /// <summary>
    ///     Interaction logic for Board_Panel_1.xaml
    /// </summary>
    public partial class Board_Panel_1 :
        UserControl {
        /// <summary>
        /// Holds no logic of its own; everything it shows comes from its markup.
        /// </summary>
        public Board_Panel_1() {
            InitializeComponent();
        }
    }
}
