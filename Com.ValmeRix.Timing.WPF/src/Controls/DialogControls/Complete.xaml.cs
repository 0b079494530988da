/*
 * Code-behind for a user control that adds no behaviour beyond loading its XAML-defined content
 * when it is constructed.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls.DialogControls
{
    /// <summary>
    /// 	Interaction logic for Complete.xaml
    /// </summary>
    public partial class Complete : UserControl
    {
        public Complete()
        {
            InitializeComponent();
        }
    }
}
