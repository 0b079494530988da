/*
 * Edits the phase delay goal for one N divider and shows the delay the device will actually
 * produce. Bind stores the delay object and must run before anything else, because Design and
 * N_Divider read through it. It sets the spinner's precision and range, lists the divider's
 * outputs in one or two text columns, and seeds the spinner. When the user edits the spinner, the
 * new goal is written back into the delay object, and Fill refreshes the actual-delay and encoded
 * register text.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary> Interaction logic for Si538xPhaseDelayDividerControl.xaml </summary>
    public partial class Si538xPhaseDelayDividerControl : UserControl
    {
        #region Constructors

        public Si538xPhaseDelayDividerControl()
        {
            InitializeComponent();
            // The handler runs for programmatic value changes as well as user edits, so it is
            // guarded by num_spin_triggers.
            this.Spin_Delay_Time.ValueUpdated += Spin_Delay_Time_ValueUpdated;
        }

        #endregion

        #region Fields

        /// <summary>
        /// This stays null until Bind runs, so Design, N_Divider and the handler all depend on Bind
        /// having been called first.
        /// </summary>
        private Si538xPhaseDelayForDivider delay;
        /// <summary>
        /// A re-entrancy counter: it is nonzero only while Config_Delay_Time_Goal sets the spinner,
        /// so the handler skips those changes and does not overwrite the goal.
        /// </summary>
        int num_spin_triggers = 0;

        #endregion

        #region Properties

        private Si538xDesign Design => delay.Design;

        private Si538x.FrequencyPlan.Core.NDivider N_Divider
        {
            // The divider is looked up by the delay's index, which needs a non-null Plan.
            get { return Design.Plan.N[delay.Index]; }
        }

        #endregion

        #region Methods

        public void Bind(Si538xPhaseDelayForDivider delay, bool show_top_border)
        {
            this.delay = delay;
            this.Rect_Top.SetVisible(show_top_border);
            this.TB_Index.Text = "N" + delay.Index;
            // High resolution gives three decimals in 0.001 steps; otherwise two decimals in 0.01
            // steps.
            if (delay.High_Resolution_Delay)
            {
                Spin_Delay_Time.Decimal_Places = 3;
                Spin_Delay_Time.Increment = .001;
            }
            else
            {
                Spin_Delay_Time.Decimal_Places = 2;
                Spin_Delay_Time.Increment = .01;
            }
            // With no plan, or a plan with an error, nothing can be computed. Placeholders are
            // shown, and the spinner is cleared through the guarded setter and then disabled. Plan
            // is checked here before N_Divider is ever read.
            if (Design.Plan == null || Design.Plan.Has_Error)
            {
                TB_N.Text = "No Phase Delay calculated";
                Config_Reset_N();
                TB_Delay_Time_Actual.Text = Si538xUIUtils.Tbd;
                TB_Encoded_Value.Text = Si538xUIUtils.Tbd;
                Config_Delay_Time_Goal(null);
                this.Spin_Delay_Time.IsEnabled = false;
            }
            else
            {
                // The bounds are divided by 1e9, the same scale the handler undoes by multiplying
                // by 1e9.
                this.Spin_Delay_Time.Maximum = (double)(delay.Max_Delay / new RationalFraction(1e9));
                this.Spin_Delay_Time.Minimum = (double)(delay.Min_Delay / new RationalFraction(1e9));
                // A spare divider disables editing, but its range and goal are still set and Fill
                // still runs.
                if (N_Divider.Outputs.Count == 0)
                {
                    this.Spin_Delay_Time.IsEnabled = false;
                    TB_N.Text = "Spare N (no outputs are connected)";
                    Config_Reset_N();
                }
                else
                {
                    this.Spin_Delay_Time.IsEnabled = true;
                    string[] output_strings = N_Divider.Outputs.Select(n =>
                        n.Name + ": " + n.Frequency.ToFreqString(RationalFraction.FormatMode.SHORT)).ToArray();

                    // For example, Max_Num_N_Dividers = 5 gives a threshold of 7 used outputs.
                    int two_column_threshold = delay.Design.Meta.Max_Num_N_Dividers + 2;
                    if (output_strings.Length > 1)
                    {
                        if (delay.Design.Meta.Num_Outputs_Used >= two_column_threshold)
                        {
                            // Two columns are used only with more than one output, used outputs at
                            // or above the threshold, and at least four configured delays. Every
                            // other path shows one column and clears the second.
                            if (Design.Config.Phase_Delay.Delays.Count >= 4)
                            {
                                List<string> textColumn1 = new List<string>();
                                List<string> textColumn2 = new List<string>();
                                for (int num = 0; num < output_strings.Length; num++)
                                {
                                    // Column 1 takes ceiling(n/2) entries: with 5 outputs, entries
                                    // 0–2 go to column 1 and entries 3–4 to column 2.
                                    if (num < Math.Ceiling((double)output_strings.Length / 2))
                                        textColumn1.Add(output_strings[num]);
                                    else
                                        textColumn2.Add(output_strings[num]);
                                }
                                TB_N.Text = string.Join(Environment.NewLine, textColumn1);
                                TB_N_2.Text = string.Join(Environment.NewLine, textColumn2);
                            }
                            else
                            {
                                TB_N.Text = string.Join(Environment.NewLine, output_strings);
                                Config_Reset_N();
                            }
                        }
                        else
                        {
                            TB_N.Text = string.Join(Environment.NewLine, output_strings);
                            Config_Reset_N();
                        }
                    }
                    else
                    {
                        TB_N.Text = string.Join(Environment.NewLine, output_strings);
                        Config_Reset_N();
                    }
                }
                // The goal is seeded through the guarded setter, so showing it does not write it
                // back into the delay.
                Config_Delay_Time_Goal((double)(delay.Delay_Time_Goal / new RationalFraction(1e9)));
                Fill();
            }
        }

        private void Spin_Delay_Time_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
        {
            if (num_spin_triggers > 0) return;
            // The spinner value is scaled back up by 1e9 into the delay's units. The handler then
            // recomputes the display for the new goal.
            delay.Delay_Time_Goal = new RationalFraction(Spin_Delay_Time.Value.Value) * new RationalFraction(1e9);
            Fill();
        }

        private void Config_Delay_Time_Goal(double? value)
        {
            // The increment and decrement wrap the set, so any ValueUpdated raised synchronously
            // during it is ignored. Because it is a counter, nested calls also work.
            num_spin_triggers++;
            Spin_Delay_Time.Value = value;
            num_spin_triggers--;
        }

        private void Fill()
        {
            TB_Delay_Time_Actual.Text = delay.Delay_Time_Actual_Formatted;
            // The register encoding is recomputed from the current goal each time and shown with a
            // "0x" prefix.
            TB_Encoded_Value.Text = "0x" + delay.Encode().Register;
        }

        private void Config_Reset_N()
        {
            this.TB_N_2.Text = "";
            // Clears the second column and sets column 1 of the outputs grid to star sizing.
            UIUtils.Set_Grid_Col_Width(this.Grid_Outputs, 1, "*");
        }
        #endregion
    }
}
