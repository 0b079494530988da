/*
 * Diagram that shows a design's part name. Bind copies Part_Name_Ungraded into Part_Name_Text and
 * changes nothing else.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Si538xLOLSinglePLLDiagram : UserControl
    {

        public Si538xLOLSinglePLLDiagram() : base()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            Part_Name_Text.Text = design.Part_Name_Ungraded;
        }

    }
}
