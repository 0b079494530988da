/*
 * Shows the phase delay wizard page by hosting one of two config controls in grid_op. Get_PD_Type
 * picks the control by whether the design's metadata supports enhanced phase delay. Show builds a
 * new control only when that choice differs from the cached type, then binds the design to the
 * hosted control and enables Next.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls {
    public partial class PhaseDelayPageControl : Si538xWizardPageControl {
        /// <summary>
        /// Type of the control now in grid_op; null until the first Show, so that call always
        /// builds one.
        /// </summary>
        Type current_phase_delay_type;

        public PhaseDelayPageControl() {
            InitializeComponent();
        }

        public override void Show(Com.ValmeRix.Timing.WPF.Wizard.WizardShowPageMode mode) {
            base.Show(mode);
            Type new_pd_type = Get_PD_Type();
            if (new_pd_type != current_phase_delay_type) {
                grid_op.Clear_Children();
                Control pdc = (Control)Activator.CreateInstance(new_pd_type);
                // NaN width and height let the control size to the grid instead of keeping fixed
                // dimensions.
                pdc.Height = double.NaN;
                pdc.Width = double.NaN;
                grid_op.Children.Add(pdc);
                current_phase_delay_type = new_pd_type;
            }
            ((grid_op.Children[0] as ISi538xBindDesign)).Bind(Design);
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }

        Type Get_PD_Type() {
            if (Design.Meta.Supports_Enhanced_Phase_Delay) {
                return typeof(Si538xEnhancedPhaseDelayControl);
            } else {
                return typeof(Si538xPhaseDelayControl);
            }
        }


    }
}
