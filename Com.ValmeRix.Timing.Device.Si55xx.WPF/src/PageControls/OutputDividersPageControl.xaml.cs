/*
 * Wizard page for output divider settings, where Next depends on the output divider topology check
 * in the design metadata. Show fills the divider control and sets the buttons. On the first Show
 * it also starts listening for property changes on any PLL in Config.PLLs. Later PLL edits
 * re-check the button, but only while this page is current.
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
using System;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    public partial class OutputDividersPageControl : WizardPageBaseControl
    {
        public OutputDividersPageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always true for this page, overriding the base value.
        /// </summary>
        public override bool Plan_Calc_Is_Modal
        {
            get
            {
                return true;
            }
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.OutDivCtl.Fill_Meta(this.Design);
            
            if (mode == WizardShowPageMode.FirstTime)
            {
                // Attached only on the first visit and never detached, so the single handler stays
                // for the life of the page and relies on its Is_Current_Page check on later
                // visits.
                this.Design.Config.PLLs.ItemPropertyChanged += new EventHandler<CollectionItemChangedEventArgs>(PLLs_ItemPropertyChanged);
            }
            
            Update_Buttons();
        }

        void PLLs_ItemPropertyChanged(object sender, CollectionItemChangedEventArgs e)
        {
            // Needed because this handler stays attached after the page is left.
            if (!this.Is_Current_Page)
                return;
            this.Update_Buttons();
        }


        void Update_Buttons()
        {
            // This update has no current-page guard; the PLL handler only calls it while this
            // page is current.
            bool b = !this.Design.Meta.Check_Output_Divider_Topology().Has_Error;
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, b);
        }

    }
}
