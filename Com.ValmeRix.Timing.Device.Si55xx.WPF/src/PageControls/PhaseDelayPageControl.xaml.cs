/*
 * A wizard page for output skew. On every showing it binds its control to the current Design and
 * then turns the Next button on without any validity check.
 */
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

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for PhaseDelayPageControl.xaml
    /// </summary>
    public partial class PhaseDelayPageControl : WizardPageBaseControl
    {
        #region Constructor

        public PhaseDelayPageControl()
        {
            // No sizing mode is set here, so the page keeps whatever sizing WizardPageBaseControl
            // gives it.
            this.InitializeComponent();
        }

        #endregion

        #region Public methods

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // The bind runs on each visit, so the skew control always edits the Design the wizard
            // holds now.
            this.control_op_skew.Bind(this.Design);

            // Next is forced on after the base Show and the bind, overriding any disabled state
            // left before. This page never stops the user from moving on.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }

        #endregion
    }
}
