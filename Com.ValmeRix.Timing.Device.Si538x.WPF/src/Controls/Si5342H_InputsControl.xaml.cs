/*
 * A user control that hosts the clock-input editor named Inputs. Through ISi538xBindDesign, it
 * forwards any design it is given to that child's Bind.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Interaction logic for Si5342H_InputsControl.xaml
    /// </summary>
    public partial class Si5342HClockInputsControl : UserControl, ISi538xBindDesign
    {
        public Si5342HClockInputsControl()
        {
            this.InitializeComponent();
        }

        public void Bind(Si538xDesign design) {
            this.Inputs.Bind(design);
        }
    }
}
