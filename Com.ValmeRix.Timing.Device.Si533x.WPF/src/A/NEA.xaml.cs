/*
 * Code-behind for the NEA user control; it only loads its XAML.
 */
namespace A
{
    public partial class NEA : System.Windows.Controls.UserControl
    {
        public NEA()
        {
            InitializeComponent();
        }
    }
}
