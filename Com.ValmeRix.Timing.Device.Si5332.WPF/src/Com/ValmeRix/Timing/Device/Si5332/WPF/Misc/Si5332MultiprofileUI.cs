/*
 * Holds a static table that maps wizard page IDs to multiprofile functions and to the captions of
 * the group boxes showing them. The list fills itself in its constructor. The static field creates
 * one instance when the class is first used, so every reader shares the same entries in the same
 * fixed order.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Misc
{
    public static class Si5332MultiprofileUI
    {
        public class GroupBoxInfoList : List<GroupBoxInfo>
        {
            public GroupBoxInfoList()
            {
                Add(Si5332WizardPageID.OZ, Si5332MultiprofileFunction.PLL_Clocks, "PLL Clocks");

                Add(Si5332WizardPageID.GZ, Si5332MultiprofileFunction.Tx_Clocks, "Tx Clocks");
                // Several page IDs share one function and caption, and nothing deduplicates them,
                // so a lookup by function can match more than one entry.
                Add(Si5332WizardPageID.BZ, Si5332MultiprofileFunction.Tx_Clocks, "Tx Clocks");
                {
                    Add(Si5332WizardPageID.RZ, Si5332MultiprofileFunction.Outputs, "Outputs");
                    Add(Si5332WizardPageID.YZ, Si5332MultiprofileFunction.Tx_Clocks, "Tx Clocks");
                    Add(Si5332WizardPageID.IZ, Si5332MultiprofileFunction.Si534x_and_Port_Configuration_Mask, "Si534x and Port Configuration Mask");
                    Add(Si5332WizardPageID.DZ, Si5332MultiprofileFunction.Spread_Spectrum, "Spread Spectrum");
                }
            }

            public void Add(Si5332WizardPageID clock_index, Si5332MultiprofileFunction function, string groupbox_caption)
            {
                Add(new GroupBoxInfo() { Clock_Index = clock_index, Function = function, Group_Box_Caption = groupbox_caption });
            }
        }

        /// <summary>
        /// Built once at type initialization; because it is a List, any change a caller makes is
        /// seen by all other readers.
        /// </summary>
        public static GroupBoxInfoList Multiprofile_GroupBox_Info = new GroupBoxInfoList();

        public class GroupBoxInfo
        {
            public Si5332WizardPageID Clock_Index;
            public Si5332MultiprofileFunction Function;
            public string Group_Box_Caption;
        }
    }
}
