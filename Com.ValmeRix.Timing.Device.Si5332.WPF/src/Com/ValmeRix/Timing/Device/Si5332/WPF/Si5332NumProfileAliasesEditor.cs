/*
 * Combo editor for the number of device profiles. Bind points it at Num_Profiles_Key on the
 * profiles config, with choices taken from the design's metadata. Captions show either the bare
 * count inline or the count together with the PCB pins needed to select it.
 */
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using Com.ValmeRix.Timing.Device.Data;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si5332;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    public class Si5332NumProfileAliasesEditor : ComboEditControl<int>
    {
        public Si5332NumProfileAliasesEditor()
        {
        }

        public void Bind(Si5332Design design)
        {
            Bind(design.Config.Profiles, SingleDeviceDesign.Num_Profiles_Key, design.Meta.Num_Profile_Available_Selections(), false, false);
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return "No multiprofiles";
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, int item)
        {
            if (mode == ComboEditCaptionMode.Inline)
            {
                return $"{item}";
            }

            // The pin count is the base-2 logarithm of the profile count, truncated to int: 2
            // profiles give 1, so the caption reads "2  (requires 1 PCB pin)".
            int pinbits = (int)Math.Log(item, 2);
            return $"{item}  (requires {pinbits} PCB {(pinbits == 1 ? "pin" : "pins")})";
        }
    }
}
