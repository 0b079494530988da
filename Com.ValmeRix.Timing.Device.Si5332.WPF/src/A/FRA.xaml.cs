/*
 * Code-behind whose only work is loading the control's XAML-defined layout.
 */
using System.Windows.Controls;


namespace A
{
    internal partial class FRA : UserControl
    {
       

        public FRA()
        {
            InitializeComponent();
        }
    }
}
