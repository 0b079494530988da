/*
 * Base control for interrupt-mask pages that ties check boxes to entries of the design's INTR
 * enables, addressed by a key plus an index such as K[2]. Each protected Bind_* helper first
 * decides whether the mask applies, from the input's enabled state or mode, the OOF settings, PLL
 * use, holdover or PLL feature availability. If it applies, the box is bound and enabled;
 * otherwise Checkbox_Disabled unbinds, unchecks and greys it. Bind(design) must run before any
 * helper, because INTR and every check read through Design.
 */
#region Using Directives

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows.Controls;

#endregion

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class Si538xINTRUserControl : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>
    {
        #region Fields

        Si538xDesign design;

        #endregion


        #region Constructors

        public Si538xINTRUserControl()
        {
        }

        #endregion


        #region Properties

        protected Si538xDesign Design
        {
            get { return design; }
            private set { design = value; }
        }

        protected Si538xINTREnables INTR
        {
            get
            {
                // Read fresh from the current design on each access, so it throws a
                // NullReferenceException if Design is still null.
                return Design.Config.Monitor.INTR;
            }
        }

        #endregion

        //---------------------------------------------------------------
        #region IBindable members

        public virtual void Bind(Si538xDesign design)
        {
            // Only stores the design; because every helper reads through Design, an override
            // should set it before binding any check box.
            Design = design;
        }

        #endregion
        //---------------------------------------------------------------
        #region Protected

        private void Bind_Mask(CheckEditCaptionOnLeft control, int mask_index, string intr_key, bool? enabled = null)
        {
            // A null enabled means the caller has no opinion, and the input's own mode decides:
            // only enabled inputs get the mask.
            if (null == enabled)
            {
                // mask_index doubles as an index into Config.Inputs, so it must be a valid input
                // index whenever enabled is left null.
                enabled = Design.Config.Inputs[mask_index].Is_Enabled;
            }
            if (true == enabled)
            {
                // With key K and index 2, the box binds to the INTR path "K[2]".
                control.Bind(INTR, intr_key + "[" + mask_index + "]");
                control.IsEnabled = true;
            }
            else
            {
                Checkbox_Disabled(control);
            }
        }

        /// <summary>
        /// design_pll_index selects the PLL in the design config for the Is_Used check, while
        /// real_pll_index only forms the INTR path; the two can differ.
        /// </summary>
        protected void Bind_PLL(CheckEditCaptionOnLeft control, int design_pll_index, int real_pll_index, string property_name, bool? enable = default(bool?))
        {
            if (null == enable)
            {
                enable = Design.Config.PLLs[design_pll_index].Is_Used;
            }
            if (true == enable)
            {
                control.Bind(INTR, property_name + "[" + real_pll_index + "]");
                control.IsEnabled = true;
            }
            else
            {
                Checkbox_Disabled(control);
            }
        }

        protected void Checkbox_Disabled(CheckEditCaptionOnLeft control)
        {
            // The box is detached from any INTR entry, then shown unchecked and greyed out.
            control.Bind(null, null);
            control.IsChecked = false;
            control.IsEnabled = false;
        }

        protected void Bind_Any(CheckEditCaptionOnLeft control, string intr_prop_path)
        {
            // Binds with no applicability check and leaves IsEnabled unchanged.
            control.Bind(INTR, intr_prop_path);
        }

        protected void Bind_SMBUS_TIMEOUT(CheckEditCaptionOnLeft control)
        {
            control.Bind(INTR, Si538xINTREnables.SMBUS_TMOUT_Key);
        }

        protected void Bind_LOS(CheckEditCaptionOnLeft control, int mask_index, bool? enabled = null)
        {
            Bind_Mask(control, mask_index, Si538xINTREnables.LOS_Key, enabled);
        }

        protected void Bind_LOS_CMOS(CheckEditCaptionOnLeft control, int mask_index, IClockConfig input)
        {
            // enabled is always non-null here, computed from the passed input's mode, so the
            // design input's Is_Enabled is never consulted.
            Bind_Mask(control, mask_index, Si538xINTREnables.LOS_CMOS_Key, input.Mode == ClockConfigMode.CMOS);
        }

        protected void Bind_OOF(CheckEditCaptionOnLeft control, int input_index)
        {
            var input = Design.Config.Inputs[input_index];
            // All five conditions must hold. A frequency of exactly 1 leaves the box disabled, and
            // a null OOF short-circuits before Is_OOF_Enabled is read.
            Bind_Mask(control, input_index, Si538xINTREnables.OOF_Key, input.Is_Enabled && input.Frequency != 1 && input.OOF != null && input.OOF.Is_OOF_Enabled && input.Supports_OOF);
        }

        protected void Bind_LOL(CheckEditCaptionOnLeft control, int design_pll_index, int real_pll_index, bool? enable = null)
        {
            // An unavailable feature forces enable to false, overriding even an explicit true from
            // the caller.
            if (false == Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.LOL, design_pll_index))
            {
                enable = false;
            }

            Bind_PLL(control, design_pll_index, real_pll_index, Si538xINTREnables.LOL_Key, enable);
        }

        protected void Bind_HOFR(CheckEditCaptionOnLeft control, int design_pll_index, int real_pll_index, bool? enable = null)
        {
            if (false == Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.Holdover, design_pll_index))
            {
                enable = false;
            }

            var pll = Design.Config.PLLs[design_pll_index];
            // Holdover also needs the PLL used and holdover enabled, whatever enable says. When
            // both hold, Bind_PLL still honours enable, which is false if the feature is
            // unavailable.
            if (pll.Is_Used && pll.Holdover_Enable)
            {
                Bind_PLL(control, design_pll_index, real_pll_index, Si538xINTREnables.HOFR_Key, enable);
            }
            else
            {
                Checkbox_Disabled(control);
            }
        }

        protected void Bind_CAL(CheckEditCaptionOnLeft control, int design_pll_index, int real_pll_index, bool? enable = null)
        {
            // There is no feature check here; only enable, or the PLL's Is_Used when enable is
            // null, decides.
            Bind_PLL(control, design_pll_index, real_pll_index, Si538xINTREnables.INCAL_Key, enable);
        }

        #endregion

    }
}
