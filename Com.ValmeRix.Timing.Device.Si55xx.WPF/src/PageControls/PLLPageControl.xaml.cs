/*
 * A wizard page that fills its parent and, every time it is shown, binds the PLL control to the
 * current Design together with the PLL that the page exposes.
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
    /// Interaction logic for PLLPageControl.xaml
    /// </summary>
    public partial class PLLPageControl : WizardPageBaseControl
    {
        #region Public methods

        public PLLPageControl()
        {
            this.InitializeComponent();

            // Like the other editing pages, it takes its size from the parent area.
            this.Sizes_To_Parent();
        }
        
        public override void Show(WizardShowPageMode mode)
        {
            // The base page runs first, so Design and PLL already hold their values for this visit
            // when the bind uses them.
            base.Show(mode);

            // Which PLL is edited is decided outside this page, through this.PLL. Rebinding on
            // each visit picks up a changed Design or PLL.
            this.pll_control.Bind(this.Design, this.PLL);
        }

        #endregion
    }
}
