/*
 * Holds the design's version markers, the IR patch step for older die revisions, event wiring and
 * raising for configuration changes, filters for device revisions and XA/XB grades, and the XA/XB
 * comment block for the debug sheets. The IR patch step adds register fields to a caller-supplied
 * SCI page script. The comment block is built from Config.XA_XB, Part, Meta and the generation and
 * architecture IDs, and is null when nothing applies.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.FreqPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

using MathNet.Numerics.LinearAlgebra.Complex;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public partial class Si538xDesign : SingleDeviceDesignWithPlan<
        Si538xPartFamilyService,
        Si538xDesign,
        Si538xConfig,
        Si538xDesignMeta,
        Si538xRegisterMap,
        Si538xRegmapRevision,
        Si538xDeviceRevision,
        Si5380Field,
        Si538xEstimatedPowerHelper,
        Si538xEstimatedPowerSet,
        Si538xFreqPlan,
        Si538xEasyDUT,
        Si538xPart,
        Si538xFreqPlannerPropertyID,
        Si538xFreqPlannerPropertyOverride,
        Si538xPlannerConfig,
        Si538xRegmapSetting,
        Si538xRegmapRegister>
    {
        #region Design Versions

        /// <summary>
        /// Design version numbers as static integer fields.
        /// </summary>
        public static class Versions
        {
            public static int Launch = 0;
            
            public static int RevBDividerFix;
        }

        #endregion Design Versions

        #region IR patches

        /// <summary>
        /// Appends IR patch register writes to the script, built as settings overlaid on the design
        /// baseline through a DUT made from Part_ID and Reg_Map.
        /// </summary>
        void Include_IR_Patch(SciPageScript script)
        {
            // The enum comparison means RevD and every later die revision get no patch, so nothing
            // is added to the script.
            if (this.Die_Revision_For_Write >= Si538xDieRevision.RevD)
            {
                return;
            }

            // Stays null for any variant other than Si5341 and Si5347, which skips the write block
            // below.
            Device.DUTSetting[] settings = null;
            if (this.Variant_ID == Si538xVariantID.Si5341)
            {
                // Si5341 gets five settings: three named IR_PATCH fields and two raw addresses,
                // each set to 1.
                settings = new Device.DUTSetting[]
                {
                    new Device.DUTSetting("IR_PATCH1[7:0]", 0x1),
                    new Device.DUTSetting("IR_PATCH1.5[7:0]", 0x1),
                    new Device.DUTSetting("IR_PATCH2[7:0]", 0x1),
                    new Device.DUTSetting("0xB7A0", 0x01),
                    new Device.DUTSetting("0x856F", 0x01),
                };
            }
            else if (this.Variant_ID == Si538xVariantID.Si5347)
            {
                // Si5347 gets only the raw address setting shared with Si5341.
                settings = new Device.DUTSetting[]
                {
                    new Device.DUTSetting("0xB7A0", 0x01),
                };
            }


            if (settings != null)
            {
                // The page name includes Device_Revision_For_Write, so each revision gets its own
                // named page.
                SciPage page = script.Begin_SciPage($@"_CLK_IR_PATCH_REVISION_CONTROL_{base.Device_Revision_For_Write}_");

                Si538xEasyDUT dut = new Si538xEasyDUT(this.Part_ID, this.Reg_Map);
                // Overlays the patch settings on the baseline register values, so the script
                // carries the baseline with these fields changed.
                var eeinfo = TimingUtils.Create_Register_Script_From_Settings_Overlayed_Baseline(dut, this.Baseline(), settings);

                RegOps.Write_SCI_Fields(script, eeinfo);
            }
        }

        #endregion IR patches

        #region PropertyChangedManaged

        internal void On_EnhancedStaticDelayUpdated()
        {
            // Copying the delegate to a local means that a concurrent unsubscribe between the null
            // check and the call cannot leave a null to invoke.
            var handler = this.EnhancedStaticDelayUpdated;
            if (handler != null)
            {
                handler(this, new EnhancedStaticDelayUpdatedEventArgs());
            }
        }

        public class EnhancedStaticDelayUpdatedEventArgs : EventArgs
        {

        }

        #region Si538xXAXBConfig

        /// <summary>
        /// Passes through to Is_Device_Revision_Selectable_By_User, so a revision passes only if
        /// the user may select it.
        /// </summary>
        bool Device_Revision_Filter(Si538xDeviceRevision revision)
        {
            bool selectable = Is_Device_Revision_Selectable_By_User(revision);

            return selectable;
        }

        /// <summary>
        /// Accepts a grade only when all three conditions hold: it uses PiCal inner loop
        /// calibration, its reference location matches Config.XA_XB, and its reference ID matches.
        /// Any other grade is rejected.
        /// </summary>
        bool XAXB_Grade_Filter(Si538xDeviceGradeInfo grade)
        {
            if (grade.Cal == InnerLoopCalibration.PiCal)
            {
                if (grade.Ref_Loc == Config.XA_XB.Location_ID)
                {
                    return (grade.Ref_ID == Config.XA_XB.Reference_ID);
                }
            }
            return false;
        }

        #endregion Si538xXAXBConfig

        #region Si538xPLLInputConfig

        void Initialize_Si538xPLLInputConfig_Events(Si538xPLLConfig pll)
        {
            // Each call adds one more subscription, so calling this twice for the same PLL runs
            // the handler twice per change.
            pll.Inputs.Frequency_Changed += On_Inputs_Frequency_Chagned;
        }

        #endregion Si538xPLLInputConfig

        #region Si538xPLLConfig

        void Initialize_Si538xPLLConfig_Events(Si538xPLLConfig pll)
        {
            pll.PropertyChanged += On_PLLConfig_PropertyChanged;
        }

        #endregion Si538xPLLConfig

        #region Si538xClockOutputConfig

        void Initialize_Si538xClockOutputConfig_Events(Si538xClockOutputConfig output)
        {
            output.Format.PropertyChanged += On_ClockOutput_Format_PropertyChanged;
        }

        #endregion Si538xClockOutputConfig

        #endregion PropertyChangedManaged

        #region Design XL Debug Sheets

        /// <summary>
        /// Returns null in three cases: an embedded-XA/XB part with the reference disabled, a
        /// non-embedded part whose meta reports XA/XB unused, or the Si5341 architecture.
        /// </summary>
        internal XLApp Get_XAXB_Comment_Lines()
        {
            XLApp lines = null;

            // Embedded XA/XB comment block.
            if (this.Part.Supports_Embedded_XAXB)
            {
                if (Config.XA_XB.Reference_ID != Si538xXAXBConfig.ReferenceID.Disabled)
                {
                    lines = new XLApp();
                    // First-generation parts describe the source. For example, a Custom reference
                    // gives "{Int XO via User XTAL or XO}" and any other enabled reference gives
                    // "{Internal XO}". Later generations name the reference location instead.
                    if (this.Gen == Si538xGenerationID.First)
                    {
                        lines.Logic = (Config.XA_XB.Reference_ID == Si538xXAXBConfig.ReferenceID.Custom) ?
                            "{Int XO via User XTAL or XO}"
                            : "{Internal XO}";
                    }
                    else
                    {
                        lines.Logic = $"{Config.XA_XB.Location_ID} Inner Loop Calibration";
                    }

                    // The formatted frequency gets a suffix from Mode: ExtClock means an input
                    // pin, and any other mode is reported as a crystal.
                    string reftype = Format_Freq(Config.XA_XB);
                    if (Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.ExtClock)
                    {
                        reftype += " via input pin";
                    }
                    else
                    {
                        reftype += " via XTAL";
                    }
                    lines.Comments.Add(reftype);
                }
            }
            else
            {
                if (Meta.Is_XAXB_Used)
                {
                    // A non-embedded part is described only for architectures other than Si5341.
                    if (Arch_ID != Si538xArchID.Si5341)
                    {
                        lines = new XLApp();
                        lines.Logic = $"Int XO via XO Pins";

                        string reftype = Format_Freq(Config.XA_XB);
                        if (Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.ExtClock)
                        {
                            reftype += " via XO_IN pin";
                        }
                        else
                        {
                            reftype += " via XTAL";
                        }
                        lines.Comments.Add(reftype);

                        // Adds the user's frequency expression only when it differs from the
                        // fractional form, so the sheet shows both.
                        if (Config.XA_XB.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        {
                            lines.Add("Provided XO expression {0}",
                                Config.XA_XB.Frequency_User);
                        }
                    }
                }
            }

            return lines;
        }

        #endregion Design XL Debug Sheets
    }
}
