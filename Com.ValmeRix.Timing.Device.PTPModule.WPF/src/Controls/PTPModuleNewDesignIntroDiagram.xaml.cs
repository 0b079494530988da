/*
 * Code-behind for the introduction diagram; the constructor only loads the layout defined in the
 * matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Controls
{
    /// <summary>
    /// Interaction logic for PTPModuleNewDesignIntroDiagram.xaml
    /// </summary>
    public partial class PTPModuleNewDesignIntroDiagram : System.Windows.Controls.UserControl
    {

        public PTPModuleNewDesignIntroDiagram()
        {
            InitializeComponent();



        }
    }
}
