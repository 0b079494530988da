using System.Windows.Controls;

namespace A {
    /// <summary>
    ///     Interaction logic for Board_Panel_3.xaml
    /// </summary>
    public partial class Board_Panel_3 :
        UserControl {
        /// <summary>
        /// Holds no logic of its own; everything it shows comes from its markup.
        /// </summary>
        public Board_Panel_3() {
            InitializeComponent();
        }
    }
}
