/*
 * Shows a diagram user control labelled with the part name of the design that is passed to its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si5347InputDSPLLDiagram.xaml
    /// </summary>
    public partial class Si5347InputDSPLLDiagram : UserControl
    {
        public Si5347InputDSPLLDiagram(Si538xDesign design)
        {
            InitializeComponent();
            // The name is read once here, and nothing in this control updates it later.
            tblPartName.Text = design.Part_Name;
        }
    }
}
