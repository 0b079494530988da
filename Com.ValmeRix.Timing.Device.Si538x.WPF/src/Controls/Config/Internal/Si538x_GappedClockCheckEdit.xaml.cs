/*
 * Checkbox control that edits a clock input's gapped-clock flag and decides when editing is
 * allowed. Bind stores the input config, binds the inner editor, and subscribes to changes on the
 * input and, when a second PLL exists, on that PLL's input list; both paths end in Update_State.
 * Editing is disabled when the input is in Disabled mode or is an inner-loop input, that is, the
 * design is Arch6 and the input is assigned to PLL index 1.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
    using Com.ValmeRix.Timing.Misc;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
	using Com.ValmeRix.Timing.Device.WPF.Misc;

	/// <summary>
	/// Interaction logic for Si538x_GappedClockCheckEdit.xaml
	/// </summary>
	public partial class Si538xGappedClockCheckEdit : UserControl, ISi538xBindClock {
        #region - Initialization -

        private Si538xClockInputConfig clock_Config;

        public Si538xGappedClockCheckEdit() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Reads clock_Config, so it throws if used before Bind has set it.
        /// </summary>
        private bool Is_Inner_Loop_Input {
            get {
                return this.clock_Config.Design.Arch_ID == Si538xArchID.Arch6 && this.clock_Config.Is_Assigned_To_PLL(1);
            }
        }

        public void Bind(Si538xClockInputConfig clock)
        {
			this.clock_Config = clock; 
            this.Gapped_Clock_Edit.Bind(clock, Si538xClockInputConfig.Gapped_Clock_Key);
            this.clock_Config.PropertyChanged += this.Clock_Config_PropertyChanged;

            // PLLs[1] exists only when more than one PLL is configured; with one PLL the
            // inner-loop case cannot change through PLL input edits.
            if (clock.Design.Config.PLLs.Count > 1) {
                clock.Design.Config.PLLs[1].Inputs.UO += this.PLL_Inputs_ItemPropertyChanged;
            }

            this.Update_State();
        }

        public void Bind(Si538xDesign design, string clock_name) {
			this.Bind(design.Config.Inputs[clock_name]);
		}
		public void Bind(Si538xDesign design)
        {
			// The control's Tag must hold the input name; a null Tag throws here.
			this.Bind(design.Config.Inputs[this.Tag.ToString()]);
		}
        #endregion

        #region - Events ---

        private void Clock_Config_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.Update_State();
        }

        private void PLL_Inputs_ItemPropertyChanged(object sender, A.CAL e) {
            if (this.Is_Inner_Loop_Input) {
                // Clears the flag first, so an input that has just become an inner-loop input does
                // not keep gapped clock set while its editor is disabled.
                this.clock_Config.Gapped_Clock = false;
            }

            this.Update_State();
        }
        #endregion

        #region - Operation -

        private void Update_State() {
            this.Gapped_Clock_Edit.IsEnabled = (this.clock_Config.Mode != ClockConfigMode.Disabled) && !this.Is_Inner_Loop_Input;
        }
        #endregion
    }
}
