/*
 * Base class for the Si55xx wizard pages in this folder. Its constructor makes every page size
 * itself to its contents in both directions. The properties hand pages the current design's
 * Config, Part and Meta, and resolve the page's PLL by reading PLL_Tag from the page data and
 * looking that ID up in Config.PLLs.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using System.Windows.Controls;



namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    public class WizardPageBaseControl : Device.WPF.CBPro.CBProPartWizardPageControl<Si55xxDesign, Si55xxAPI, Si55xxWizardPageID>
    {
        public WizardPageBaseControl()
        {

            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }

        public Si55xxConfig Config
        {
            get { return Design.Config; }
        }

        public Si55xxPart Part
        {
            get { return Design.Part; }
        }

        public Si55xxDesignMeta Meta
        {
            get { return Design.Meta; }
        }

        public Si55xxPLLID? PLL_ID
        {
            get
            {
                // PLL depends on this value, and the tag is read again on every call, so a changed
                // PLL_Tag shows up at once.
                return M.Parse<Si55xxPLLID>(this.Data.PLL_Tag);
            }
        }

        public Si55xxPLLConfig PLL
        {
            get
            {
                // A page whose PLL_ID has no value gets null here instead of an entry from
                // Config.PLLs, so callers must check for null before using PLL.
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
