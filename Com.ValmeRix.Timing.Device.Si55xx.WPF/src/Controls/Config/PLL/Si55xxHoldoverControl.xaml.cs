/*
 * Edits a PLL's holdover averaging and delay times and draws them as two proportional bars with
 * pointer lines. Bind hooks the two text entries to the config and listens for its changes. Every
 * change forces the delay to be no larger than the average, and changes to holdover properties
 * redraw the panel. Drawing waits until the control is loaded, since the bar widths depend on the
 * panel's actual width.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using static System.Double;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLL
{
    /// <summary>
    /// Interaction logic for Si55xxHoldoverControl.xaml
    /// </summary>
    public partial class Si55xxHoldoverControl : UserControl
    {
        private Si55xxPLLConfig Pll;

        public Si55xxHoldoverControl()
        {
            InitializeComponent();
            Loaded += Si538xHoldoverControl_Loaded;
        }

        public void Bind(Si55xxPLLConfig pll)
        {
            Pll = pll;
            Holdover_Average_SeondsTextEntryControl.Bind(pll, nameof(Si55xxPLLConfig.Holdover_Average));
            Holdover_Delay_SeondsTextEntryControl.Bind(pll, Si55xxPLLConfig.Holdover_Delay_Key);

            pll.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            // Before loading, the redraw is left to the Loaded handler.
            if (IsLoaded) Update_UI();
        }

        /// <summary>
        /// The clamp runs on every property change, not only holdover ones; for example, average 2
        /// and delay 5 set the delay to 2. Only properties whose name contains Holdover_ trigger a
        /// redraw.
        /// </summary>
        private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Force the Delay <= Average
            Pll.Holdover_Delay = Math.Min(Pll.Holdover_Delay, Pll.Holdover_Average);

            if (e.PropertyName.Contains("Holdover_"))
                Update_UI();
        }

        private void Si538xHoldoverControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (Pll != null) Update_UI();
        }

        private void Update_UI()
        {
            Double average = Pll.Holdover_Average;
            Double delay = Pll.Holdover_Delay;

            Holdover_Average_SeondsTextEntryControl.Min_Value = Pll.Holdover_Average_Range.Min;
            Holdover_Average_SeondsTextEntryControl.Max_Value = Pll.Holdover_Average_Range.Max;

            Holdover_Delay_SeondsTextEntryControl.Min_Value = Pll.Holdover_Delay_Range.Min;
            Holdover_Delay_SeondsTextEntryControl.Max_Value = Pll.Holdover_Delay_Range.Max;

            //Update animation
            Holdover_Rectangle_Animation.Width = average / (average + delay) * (Panel.ActualWidth - 2);
            // The two bars split the panel width less 2 in proportion. For example, average 3,
            // delay 1 and ActualWidth 202 give 150 and 50.
            Delay_Rectangle_Animation.Width = delay / (average + delay) * (Panel.ActualWidth - 2);

            //Display limitations
            if (double.IsNaN(Holdover_Rectangle_Animation.Width))
                Holdover_Rectangle_Animation.Width = 0.1;
            // Both checks cover average plus delay being zero, where 0/0 gives NaN, and each bar
            // then falls back to 0.1.
            if (double.IsNaN(Delay_Rectangle_Animation.Width))
                Delay_Rectangle_Animation.Width = 0.1;


            double x1 = Panel.Position_In_Parent().X;

            // A bar at least 75 wide (65 for the delay bar) leaves X2 at X1, while a narrower one
            // points the line at the bar's centre. In the 150/50 example, Line1 stays at X1 and
            // Line2 ends at x1 + 175.
            Line1.X2 = (Holdover_Rectangle_Animation.Width >= 75) ? Line1.X1 : x1 + Holdover_Rectangle_Animation.Width / 2;
            Line2.X2 = (Delay_Rectangle_Animation.Width >= 65) ? Line2.X1 : x1 + Holdover_Rectangle_Animation.Width + Delay_Rectangle_Animation.Width / 2;

            // Auto-set holdover disables both entries.
            Holdover_Average_SeondsTextEntryControl.IsEnabled = Holdover_Delay_SeondsTextEntryControl.IsEnabled = !Pll.Auto_Set_Holdover;

            Record_Text(Holdover_Average_RangeText, Pll.Holdover_Average_Range);
            Record_Text(Holdover_Delay_Rangetext, Pll.Holdover_Delay_Range);

            Record_Text(Holdover_Average_ActualText, Pll.Holdover_Average_Actual);
            Record_Text(Holdover_Delay_Actualtext, Pll.Holdover_Delay_Actual);
        }


        /// <summary>
        /// The range text is hidden when either bound is infinite.
        /// </summary>
        private void Record_Text(TextBlock textBlock, RangeDouble range)
        {
            textBlock.Text = "Range: " + Environment.NewLine + range.ToString();
            textBlock.SetVisible(!Double.IsInfinity(range.Min) && !Double.IsInfinity(range.Max));
        }

        void Record_Text(TextBlock textBlock, double value)
        {
            textBlock.Text = "Actual: " + value.ToSI(3);
        }
    }
}
