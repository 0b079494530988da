/*
 * Narrows idle-time leak checking by deciding which leftovers count as unexpected. The delegate
 * filter removes every entry whose target name contains one of the excluded strings, keeping the
 * parallel lists in the delta aligned. It then returns true only when nothing is left. The root
 * override hands the base class the DUT, EVB, MCU and USB objects of each device API that has all
 * four, plus the app preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using A;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.CBScript;
using Com.ValmeRix.Timing.Device.Si538x.WPF;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

using W538 = Com.ValmeRix.Timing.Device.OPN.Data.WPF._538x;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Plots;
using Com.ValmeRix.Timing.WPF.Plots;
using Com.ValmeRix.Timing.Device.OPN.Tree.WPF;
using Com.ValmeRix.Timing.WPF.Controls.Tree;
using Com.ValmeRix.Timing.Device.API.Layers;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Looks for instances that shouldn't be here if the app is idle.
    /// </summary>
    public class CBProMemoryLeakHelper : MemoryLeakHelper
    {
        /// <summary>
        /// Matched as substrings of each target name, so one entry also covers nested names that
        /// contain it, such as a compiler-generated closure class inside WizardEngine.
        /// </summary>
        private readonly string[] Excluded_Targets =
        {
            "App+NWCB_WPF_MainWindow",
            "Com.ValmeRix.Timing.Device.Si538x.WPF.Misc.Si538xDeviceDesignWPFExtensions",
            "Com.ValmeRix.Timing.Device.Si538x.WPF.Misc.BundleInSPWProjectFile",
            "Com.ValmeRix.Timing.Device.WPF.CBPro.WizardEngine"
        };

        /// <summary>
        /// Filters out the delegates whose targets are expected to stay alive.
        /// </summary>
        public override bool Unwanted_Delegates_Filter(DelegateSnapshots.Delta delta)
        {
            int i = 0;
            // Count is re-read on every pass because entries are removed while looping.
            while (i < delta.Additional_Targets.Count)
            {
                foreach (var filtered in this.Excluded_Targets)
                {
                    if (delta.Additional_Targets[i].Contains(filtered))
                    {
                        // The same index is removed from every per-delegate list, so they stay
                        // aligned; Count_Deltas may be null and is skipped then.
                        delta.Additional_Targets.RemoveAt(i); delta.Additional_Methods.RemoveAt(i);
                        delta.Count.RemoveAt(i);
                        delta.Count_Deltas?.RemoveAt(i);
                        // Decrement, then the i++ below, leaves i unchanged, so the entry that
                        // slid into slot i is checked next. Example: targets [X, WizardEngine+c,
                        // Y]: at i=1 the match is removed, i goes to 0 and back to 1, and Y is
                        // tested.
                        i--;
                        break;
                    }
                }
                i++;
            }

            // True only when every added target matched an exclusion.
            if (delta.Additional_Targets.Count == 0)
            {
                return true;
            }

            // this is not ok so exit without marking it to be ignore for declaring success
            return false;
        }


        protected override IEnumerable<Object> Get_Root_Instances()
        {
            var list = new List<Object>();

            foreach (var api in MasterDeviceAPIFactory.APIs.OfType<IDUTEVBDeviceAPI>())
            {
                list.Add(api.DUT);
                list.Add(api.EVB);
                list.Add(api.MCU);
                list.Add(api.USB);
            }
            list.Add(MyApp.Prefs);

            return list;
        }

    }
}
