/*
 * A wizard page for output clocks. Show rebinds the outputs control only when the package differs
 * from the last visit, and otherwise just reshows it. It records the package and subscribes to
 * Config.PropertyChanged so that the Next button follows Config.Outputs.Is_Freqs_Valid.
 * Leaving_Page removes that subscription. Ready_For_Calculation treats invalid outputs as ready
 * only when none are included in the frequency plan. Before_Handle_Next_Clicked blocks Next on
 * multi-PLL parts while any bypassed or high impedance output has no PLL.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.ComponentModel;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs;
using Com.ValmeRix.Timing.Device.WPF.Controls.PlotsPro;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for OutputClocksPageControl.xaml
    /// </summary>
    public partial class OutputClocksPageControl : WizardPageBaseControl
    {
        /// <summary>
        /// The package seen at the last Show. It stays null until the first Show, which forces the
        /// first Bind.
        /// </summary>
        private Si55xxPackageID? package;

        #region Public methods

        public OutputClocksPageControl()
        {
            this.InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Rebind only on the first visit or when the package has changed since the last one
            if(this.package == null || this.package.Value != this.Config.Package)
                this.control_outputs.Bind(this.Design);
            else
                this.control_outputs.Reshow();

            // This is stored after the comparison, so the next visit compares against this visit's
            // package.
            this.package = this.Config.Package;

            // This pairs with the removal in Leaving_Page. If Show ran twice without Leaving_Page
            // in between, the handler would be added twice and would run twice per change.
            this.Config.PropertyChanged += Config_PropertyChanged;

            // Next gets its state at once, rather than waiting for a property change that may
            // never come while the page is open.
            this.Set_Result_Enables_Based_On_Design_State();
        }

        public override bool Ready_For_Calculation
        {
            get
            {
                // For example, invalid outputs with 0 included in the plan count as ready, invalid
                // outputs with 2 included do not, and valid outputs are always ready.
                if(!this.Config.Outputs.Is_Valid)
                    return this.Config.Outputs.Num_Included_In_Freq_Plan == 0;

                return true;
            }
        }

        public override bool Before_Handle_Next_Clicked()
        {
            // Parts with more than one PLL need every bypassed or high impedance output assigned to a PLL
            if(this.Part.Num_PLLs <= 1)
                return true;

            // Select is deferred, so both Any and the comma join below run the query.
            var unassigned_outs = this.Meta.Dividers_Needing_Assignment_To_Output().Select(x => x.Short_Label());

            if(unassigned_outs.Any())
            {
                MessageWindow.Do_Show_Error_Html_Dialog("You cannot proceed while there are outputs set to bypass or high impedance that have not been assigned to a PLL, namely output(s)<br/><b red>" + unassigned_outs.To_Comma_Sep_String(", ") + "</b><br/>Please assign the outputs to a PLL first.", "Unassigned Outputs Preventing Continue");
                // The false result tells the caller not to carry on with Next after the dialog
                // closes.
                return false;
            }

            return true;
        }

        #endregion

        #region Private event handling

        void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The event can be raised from any thread, so the button update is run synchronously
            // on the UI thread.
            UIUtils.Run_On_UI_Thread_Sync(
                () =>
                {
                    this.Set_Result_Enables_Based_On_Design_State();
                });
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            // Once the page is left, config changes no longer drive the Next button from here.
            this.Config.PropertyChanged -= Config_PropertyChanged;
        }

        #endregion

        #region Private helpers

        private void Set_Result_Enables_Based_On_Design_State()
        {
            // Next depends on Is_Freqs_Valid, which is a separate check from the Is_Valid used by
            // Ready_For_Calculation.
            bool freqs_are_valid = this.Config.Outputs.Is_Freqs_Valid;
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, freqs_are_valid);
        }

        #endregion
    }
}
