/*
 * Code-behind for a diagram control that only loads its XAML-defined content through
 * InitializeComponent and holds no other logic.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Si5342H_INTRDiagram.xaml
    /// </summary>
    public partial class Si5342HINTRDiagram : UserControl
    {
        public Si5342HINTRDiagram()
        {
            this.InitializeComponent();
        }
    }
}
