/*
 * Answers part and configuration questions about one Si512x design. Part facts such as divider
 * count, three-output status and frequency-select ability switch on Design.Part_ID. Configuration
 * facts scan the config's IO pins or clock inputs. No result is cached, so every read reflects the
 * design's current configuration.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Xml;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    public class Si512xDesignMeta : DesignMeta<Si512xDesign, Si512xConfig, Si512xClockInputConfig, Si512xClockOutputConfig, FixedPLLID,
                                                DummyDesignProfiles>
    {
        public Si512xDesignMeta(Si512xDesign design)
            :
            base(design)
        {
        }

        /// <summary>
        /// Si51210 has three dividers and Si51211, Si51214 and Si51218 have two. Any other part ID
        /// throws rather than returning a default.
        /// </summary>
        public int Max_Num_N_Dividers
        {
            get
            {
                switch (Design.Part_ID)
                {
                    // These are the number of N dividers available to the user.
                    case PartID.Si51210: return 3;
                    case PartID.Si51211: return 2;
                    case PartID.Si51214: return 2;
                    case PartID.Si51218: return 2;
                    default:
                        throw new Exception(R.Si512x_Invalid_Part_ID);
                }
            }
        }

        public Si512xIOPinList Assigned_Pins()
        {
            return Design.Config.IO_Pins;
        }

        public bool Has_Output_Pin
        {
            get
            {
                // True if any pin is in Out_Clk or Ref_Clk mode; an empty pin list gives false.
                return Config.IO_Pins.Any(xx => xx.Pin_Mode == Si512xIOPinMode.Out_Clk || xx.Pin_Mode == Si512xIOPinMode.Ref_Clk);
            }
        }

        public bool Has_Input_Pin
        {
            get
            {
                return Config.Inputs.Num_Enabled > 0;
            }
        }

        /// <summary>
        ///  Determine if SS has been enabled.  This will not check the individual inputs.
        /// </summary>
        public bool Is_SS_Enabled()
        {
            return Design.Config.Misc.SSC_Enabled;
        }

        public bool Recommend_Crystal
        {
            get
            {
                // Looks up the input stored under the shared crystal name. Both checks must pass,
                // so a recommended input in any mode other than X_In gives false.
                Si512xClockInputConfig containing = Config.Inputs[StringsCommon.Crystal_Input_Name];
                return containing.Recommend_Crystal && containing.Input_Mode == Si512xClockInputConfig.Si512xClockInputMode.X_In;
            }
        }

        /// <summary>
        /// Reads only pin modes and ignores the SSC flag that Is_SS_Enabled reads, so the two
        /// answers are independent.
        /// </summary>
        public bool Is_SSON_Enabled()
        {
            // Are any of the IO pins set to SSON mode.
            return Assigned_Pins().Any(xx => xx.Pin_Mode == Si512xIOPinMode.SS_On);
        }

        /// <summary>
        /// Reads pin modes only and does not consult Can_Perform_Freq_Select.
        /// </summary>
        public bool Is_Freq_Select_Enabled
        {
            get
            {
                // Are any of the IO pins set to Freq Select mode.
                return Design.Config.IO_Pins.Any(xx => xx.Pin_Mode == Si512xIOPinMode.Freq_Select);
            }
        }

        public bool Can_Perform_Sread_Spectrum
        {
            get
            {
                return Design.Part.Perform_SSC;
            }
        }

        public bool Can_Perform_Freq_Select
        {
            get
            {
                // True for every part except Si51218, including part IDs that Max_Num_N_Dividers
                // rejects.
                return Design.Part_ID != PartID.Si51218;
            }
        }

        public bool Is_3_Output
        {
            get
            {
                // Only Si51211 and Si51218 count; Si51210, Si51214 and any other part give false.
                return (Design.Part_ID == PartID.Si51211 || Design.Part_ID == PartID.Si51218);
            }
        }

        public bool Is_Input_Pull_Up
        {
            get
            {
                // We should only need to look at the first pin listed because all of the pull up modes should match.
                Si512xIOPin pin = Design.Config.IO_Pins.FirstOrDefault(xx => xx.Is_Input);
                // With no pin in an input role there is no pull mode to read, so false is
                // returned.
                if (pin == null) return false;
                return pin.Pull_Mode == Si512xIOPin.PinPullMode.Up;
            }
        }

        public Si512xIOPin IO_Pin(string name)
        {
            return Config.IO_Pins[name];
        }

        public Si512xIOPin IO_Pin_By_Pad_Number(int pad_number)
        {
            return Config.IO_Pins.Find_By_Pad_Number(pad_number);
        }
    }
}
