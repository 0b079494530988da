/*
 * Wizard page where the user picks a topology mode, with Next enabled only once Topology.Mode_ID
 * has a value. Show fills the mode control from the design, starts listening to Topology changes
 * and sets the buttons. Each Topology property change is logged and re-checks the button.
 * Leaving_Page stops the listening.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    internal partial class ModePageControl : WizardPageBaseControl
    {
        public ModePageControl()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.ModeCtl.Fill_Meta(Design);

            // Subscribed on every Show and removed in Leaving_Page, so each visit holds exactly
            // one Topology handler.
            Design.Config.Topology.PropertyChanged += new PropertyChangedEventHandler(Topology_PropertyChanged);

            // Sets Next right away, because no Topology change may come while the page is shown.
            Update_Buttons();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            Design.Config.Topology.PropertyChanged -= Topology_PropertyChanged;
        }

        void Topology_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LOG.write(SingleDeviceDesign.Config_Key + "." + e.PropertyName + " changed...");
            this.Update_Buttons();
        }

        void Update_Buttons()
        {
            // The handler can still fire during base page transitions, so without this guard
            // another page's Next button could be changed.
            if (!this.Is_Current_Page) return;

            bool hasMode = this.Design.Config.Topology.Mode_ID.HasValue;
            // For example, a Mode_ID of null disables Next, and any chosen mode enables it.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, hasMode);
        }
    }
}
