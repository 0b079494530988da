/*
 * Code-behind for a diagram control whose content is defined entirely in XAML. The constructor
 * only runs InitializeComponent to load that markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5388InputDSPLLDiagram.xaml
    /// </summary>
    public partial class Si5388InputDSPLLDiagram {
        public Si5388InputDSPLLDiagram() {
            this.InitializeComponent();
        }
    }
}
