/*
 * Generic base for standard Si55xx wizard pages built around a TControl user control. Like
 * WizardPageBaseControl, it exposes the design's Config and resolves the page's PLL from the
 * PLL_Tag in the page data. It adds no Part or Meta shortcuts and sets no size mode.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    public abstract class WizardStandardPageBaseControl<TControl> : Device.WPF.CBPro.CBProStandardPartWizardPageControl<Si55xxDesign, Si55xxAPI, Si55xxWizardPageID, TControl>
        where TControl : UserControl
    {
        public WizardStandardPageBaseControl()
        { }

        public Si55xxConfig Config
        {
            get { return Design.Config; }
        }

        public Si55xxPLLID? PLL_ID
        {
            get
            {
                return M.Parse<Si55xxPLLID>(this.Data.PLL_Tag);
            }
        }

        /// <summary>
        /// Gives null when PLL_ID has no value, or else the matching Config.PLLs entry, looked up
        /// again on each access.
        /// </summary>
        public Si55xxPLLConfig PLL
        {
            get
            {
                if (this.PLL_ID.HasValue)
                {
                    return Design.Config.PLLs[this.PLL_ID.Value];
                }
                else
                {
                    return null;
                }
            }
        }
    }

}
