/*
 * Fills the clock settings grid from an Si5345 design and hides the output rows that the part does
 * not have.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si5345_DeviceConfigureControl.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class Si5345_DeviceConfigureControl : UserControl, ISi538xBindDesign
    {
        static int NUM_GRID_ROWS;

        public Si5345_DeviceConfigureControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            Si538xUIUtils.Bind_Clock_Controls(design, GridMain);

            // Rows 1 to 10 are checked. A row is hidden when its number exceeds the part's output
            // count: with Num_Outputs 4, rows 5 through 10 are hidden. No row is ever shown again
            // here.
            for (int row = 1; row <= 10; row++)
            {
                if (row > design.Part.Num_Outputs)
                    UIUtils.Set_Grid_Row_Visibility(GridMain, row, false, "");
            }
        }
    }
}
