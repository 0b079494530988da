/*
 * Wizard page for reference input settings. Next is enabled only when the reference configuration
 * passes its check and Topology.Dual_Reference has a value. Show fills the reference control,
 * listens to both the Reference and Topology objects and sets the buttons. Every property change
 * on either object is logged with the config key and re-checks the button. Leaving_Page removes
 * both handlers.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for ReferencePageControl.xaml
    /// </summary>
    public partial class ReferencePageControl : WizardPageBaseControl
    {
        public ReferencePageControl()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.RefPageCtl.Fill_Meta(Design);

            // Handlers are attached on every Show and removed in Leaving_Page, so each visit
            // holds exactly one of each.
            Design.Config.Reference.PropertyChanged += new PropertyChangedEventHandler(Reference_PropertyChanged);
            Design.Config.Topology.PropertyChanged += new PropertyChangedEventHandler(Topology_PropertyChanged);

            Update_Buttons();
        }

        protected override void Leaving_Page()
        {
            // Runs the base leave logic first, then detaches, so neither handler is left on the
            // shared config objects after the page is gone.
            base.Leaving_Page();

            Design.Config.Reference.PropertyChanged -= Reference_PropertyChanged;
            Design.Config.Topology.PropertyChanged -= Topology_PropertyChanged;
        }

        /// <summary>
        /// A Topology change such as Dual_Reference being set can change the result of the Next
        /// check.
        /// </summary>
        void Topology_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LOG.write(SingleDeviceDesign.Config_Key + "." + e.PropertyName + " changed...");
            this.Update_Buttons();
        }

        /// <summary>
        /// A Reference edit can add or clear check errors, so the Next state is worked out again.
        /// </summary>
        void Reference_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LOG.write(SingleDeviceDesign.Config_Key + "." + e.PropertyName + " changed...");
            this.Update_Buttons();
        }

        void Update_Buttons()
        {
            // Reference and Topology are shared with other pages, so updates are ignored unless
            // this page owns the wizard buttons.
            if (!this.Is_Current_Page) return;

            // Both conditions must hold. For example, a reference with no check errors but a null
            // Dual_Reference still leaves Next disabled.
            bool b1 = !this.Design.Config.Reference.Check().Has_Error;
            bool b2 = this.Design.Config.Topology.Dual_Reference.HasValue;
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, b1 && b2);
        }

    }
}
