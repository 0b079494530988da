/*
 * A wizard page that starts a new design. It sizes itself to its contents. Each time it is shown,
 * it clears the wizard header, sets the Previous button and the Wizard2 write button, and hands
 * the current Design to the design ID control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.Controls.DeviceIDs;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Intro;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Core.DataStructures;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for NewDesignIntroPageControl.xaml
    /// </summary>
    public partial class NewDesignIntroPageControl : WizardPageBaseControl
    {
        #region Constructor

        public NewDesignIntroPageControl()
        {
            // InitializeComponent loads the XAML and creates named controls such as
            // design_id_control, which Show relies on later.
            this.InitializeComponent();

            // Both dimensions follow the content, while the other pages in this folder call
            // Sizes_To_Parent instead.
            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }

        #endregion

        #region Public methods

        public override void Show(WizardShowPageMode mode)
        {
            // The base implementation runs first, so the header and button states set below
            // replace anything it set.
            base.Show(mode);

            // An empty string and null are passed, so this page shows no header text of its own.
            this.Wizard.Set_Header(String.Empty, null);

            // Back starts disabled here and Next stays as the wizard sets it; the evaluation-board
            // write button is enabled on this page.
            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
            this.Wizard[this.Wizard2.Write_To_EVB_Button_ID] = WizardButtonState.Enabled;

            // The control is reinitialised on every showing with whatever Design the wizard holds
            // at that moment.
            this.design_id_control.Init(this.Design);
        }

        #endregion
    }
}
