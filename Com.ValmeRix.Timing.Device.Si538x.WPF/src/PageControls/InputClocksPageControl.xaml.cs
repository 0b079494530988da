/*
 * Presents the clock inputs editor as a wizard page and keeps Next enabled only while the
 * configured inputs are valid. Show subscribes to config changes before binding the editor and
 * then sets the button; Leaving_Page unsubscribes after the base leave step.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for InputClocksPageControl.xaml
    /// </summary>
    public partial class InputClocksPageControl : Si538xWizardPageControl
    {
        public InputClocksPageControl()
            : base()
        {
            InitializeComponent();
            Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            Config.PropertyChanged += Config_PropertyChanged;
            Clock_Inputs_Control.Bind(Design);
            Update_Next_Button();
        }

        protected override void Leaving_Page()
        {
 	        base.Leaving_Page();
            Config.PropertyChanged -= Config_PropertyChanged;
        }

        /// <summary>
        /// Readiness comes from Config.Inputs.Is_Valid alone, and Update_Next_Button reuses it for
        /// the Next button.
        /// </summary>
        public override bool Ready_For_Calculation
        {
            get
            {
                return this.Config.Inputs.Is_Valid;
            }
        }

        void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the inputs or the PLL list re-check the button, and other property
            // names are ignored. The check runs synchronously on the UI thread.
            if (e.PropertyName == Si538xConfig.Inputs_Key ||
                e.PropertyName == Si538xConfig.PLLs_Key)
            {
                UIUtils.Run_On_UI_Thread_Sync(() => Update_Next_Button());
            }
        }

        void Update_Next_Button()
        {
             this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Ready_For_Calculation);

        }
    }
}
