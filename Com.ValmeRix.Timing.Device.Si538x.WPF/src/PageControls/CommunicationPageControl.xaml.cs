/*
 * Wizard page that lets the user set communication options, choosing the editing control by device
 * variant. On the first visit, Show builds one control, binds it to the design and adds it to the
 * grid, so later visits reuse it. While the page is shown it listens for design changes, and
 * Leaving_Page stops listening. Each change re-decides whether Next is enabled, based on an I2C
 * address being set.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using static Com.ValmeRix.Timing.Device.Si538x.Data.Si538xExtensions;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
    public partial class CommunicationPageControl : Si538xWizardPageControl
    {
        public CommunicationPageControl()
        {
            this.InitializeComponent();

            // Both dimensions follow the content, so the page takes the size of whichever comms
            // control is added.
            Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header(string.Empty);
 
            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

          // create the controls when first visited
            if (mode == WizardShowPageMode.FirstTime)
            {
                ISi538xBindDesign control;

                // Si5383 and Si5389 have their own controls. Every other variant gets the
                // I2C-capable control when its metadata supports I2C, and an SPI-only control
                // otherwise.
                switch(Design.Variant_ID)
                {
                    case Si538xVariantID.Si5383:
                        control = new Si5383CommsRelatedControl();
                        break;
                    case Si538xVariantID.Si5389:
                        control = new Si5389CommsRelatedControl();
                        break;
                    default:
                        if(Design.Meta.Supports_I2C)
                            control = new Si538xCommsRelatedControl();
                        else
                            control = new Si538xSPIOnlyControl();
                        break;
                }

                control.Bind(Wizard2.Design);

                // The cast means each control chosen above must also be a UserControl, or adding
                // it throws.
                Comms_Grid.Children.Add((UserControl)control);
            }

            // This is paired with the removal in Leaving_Page, so design changes are only tracked
            // while the page is visible.
            Design.PropertyChanged += Design_PropertyChanged;

            Update_Controls();
        }
        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            Design.PropertyChanged -= Design_PropertyChanged;
        }
        private void Design_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update_Controls();
        }
        private void Update_Controls()
        {
            bool enabled;

            // Without firmware, Next needs a nonzero base address in Misc. With firmware, it needs
            // a positive firmware I2C address instead.
            if (Design.FW == null)
                enabled = Design.Config.Misc.I2C_Base_Address != 0;
            else
                enabled = Design.Config.FW.I2C_Address > 0;

            Wizard.Set_Button_Enable(WizardButtonID.Next, enabled);
        }
    }
}
