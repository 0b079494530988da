/*
 * Code-behind whose only work is the constructor's InitializeComponent call, which builds the
 * control's content from its XAML markup.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls.DialogControls
{
    /// <summary>
    /// 	Interaction logic for Critical.xaml
    /// </summary>
    public partial class Critical : UserControl
    {
        public Critical()
        {
            InitializeComponent();
        }
    }
}
