/*
 * Shows one clock profile's outputs, titling the group with the profile name and binding only that
 * profile's output channels.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    internal partial class Si533xClockOutputChannelsProfile : UserControl
    {
        public Si533xClockOutputChannelsProfile()
        {
            InitializeComponent();
        }

        public void Bind(Data.Si533xDesign design, string ProfileName)
        {
            this.ProfileGroup.Header = "Outputs Clock " + ProfileName;
            // A profile name that matches no output binds an empty array.
            OutputChannels.Bind(design.Config.Outputs.Items.Where(d => d.Profile == ProfileName).ToArray());
        }
    }
}
