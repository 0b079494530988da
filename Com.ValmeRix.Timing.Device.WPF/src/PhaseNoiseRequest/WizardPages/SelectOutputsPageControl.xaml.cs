/*
 * Wizard page where the user picks which configured outputs need phase noise data. On the first
 * showing it builds one check box per entry in Wizard2.Design.Config.Outputs, labelled with the
 * name and frequency. Boxes for outputs that are disabled or use co-propagation are disabled. Each
 * box's Tag holds the output name. Every check change, and every showing, rebuilds Wizard2.Outputs
 * from the checked boxes and enables Next only when at least one box is checked.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages {
    public partial class SelectOutputsPageControl : PNWizardPageControl {
        public SelectOutputsPageControl() {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);

            Wizard.Set_Header("Select which output(s) require independent phase noise. Consumer Grade 100-Hz to 20-MHz RMS Jitter (ps) are included.", null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

            // Boxes are built only once, so checked states survive moving back and forth through
            // the wizard; later showings reuse Checks.
            if (mode == WizardShowPageMode.FirstTime) {
                foreach (var output in Wizard2.Design.Config.Outputs) {
                    string text;
                    bool disable;
                    // Any mode other than the three handled below throws out of Show.
                    switch (output.Mode) {
                        case ClockConfigMode.Enabled:
                            text = $"{output.Name} ({output.Frequency.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.HOL.NONE, 16)}";
                            disable = false;
                            break;
                        case ClockConfigMode.EnabledWithCoProp:
                            text = $"{output.Name} ({output.Frequency.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.HOL.NONE, 16)}) - Disabled because Co-Propagation is enabled";
                            disable = true;
                            break;
                        case ClockConfigMode.Disabled:
                            text = $"{output.Name} - Disabled";
                            disable = true;
                            break;
                        default:
                            throw new Exception("Unhandled type");
                    }
                    // Tag carries the output name that Update_List collects; a disabled box cannot
                    // be toggled by the user.
                    SiCheckEdit c = new SiCheckEdit {
                        Content = text,
                        IsEnabled = !disable,
                        Tag = output.Name,
                        Margin = new Thickness(0, 0, 0, 3),
                    };
                    c.Unchecked += (object o, RoutedEventArgs e) => Update_List();
                    c.Checked   += (object o, RoutedEventArgs e) => Update_List();
                    int index = StackPanel.Children.Add(c);
                    Checks.Add(c);
                }
            }
            // Runs on every showing so Wizard2.Outputs and the Next button match the boxes before
            // the user touches any of them.
            Update_List();
        }

        private void Update_List() {
            // For example, with outputs A, B and C where only A and C are checked, Outputs becomes
            // [A, C], in panel order.
            Wizard2.Outputs = Checks.Where(c => c.IsChecked == true).Select(c => (string) c.Tag).ToArray();
            // An empty selection disables Next, so the wizard cannot continue without at least one
            // output.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Wizard2.Outputs.Length != 0);
        }

        /// <summary>
        /// Holds the boxes in the order they were added to StackPanel; it is filled only on the
        /// first showing.
        /// </summary>
        private List<SiCheckEdit> Checks = new List<SiCheckEdit>();
    }
}
