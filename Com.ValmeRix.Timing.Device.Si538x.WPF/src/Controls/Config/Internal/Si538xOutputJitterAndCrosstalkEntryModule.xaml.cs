/*
 * Shows one jitter and crosstalk entry unit per PLL, up to four, and hides any unit whose PLL
 * lacks the OutputFrequency_GTE_50Megahertz feature in the design's meta data.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    internal partial class Si538xOutputJitterAndCrosstalkEntryModule : UserControl
    {



        public Si538xOutputJitterAndCrosstalkEntryModule()
        {
            InitializeComponent();

            // Array position doubles as the PLL index in Bind, and the named units exist only
            // after InitializeComponent has run.
            units = new[] { eUnit_0, eUnit_1, eUnit_2, eUnit_3 };
        }



        private readonly Si538xOutputJitterAndCrosstalkEntryUnit[] units;



        public void Bind(Si538xDesign design)
        {
            for (int i = 0; i < units.Length; i++)
            {
                bool available = design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.OutputFrequency_GTE_50Megahertz, i);
                Si538xOutputJitterAndCrosstalkEntryUnit unit = units[i];
                unit.SetVisible(available);
                // Unavailable units are hidden but not rebound, and only unit 0 gets true as the
                // second argument.
                if (available) unit.Bind(design.Config.PLLs[i], i == 0);
            }
        }



        public void Refresh()
        {
            foreach (var unit in units) unit.Refresh();
        }
    }

}
