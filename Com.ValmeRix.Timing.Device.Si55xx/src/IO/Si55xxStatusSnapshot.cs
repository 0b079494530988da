/*
 * Captures a device status snapshot and adjusts how its values are classified, enabled and
 * labelled. Before filling, firmware metadata is read over the EVB SPI driver to set Anti_PTP.
 * When that flag is set, index 2 of three frequency groups is disabled, and the TDC group's index
 * 2 reading is copied from the DSPLL group. The nested group snapshot rewrites labels: input
 * status labels map a parenthesised channel number to a pin name, and customer mode substitutes
 * friendlier terms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using static Com.ValmeRix.Timing.Device.IO.StatusSnapshot;
using SiUtility;


namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public class Si55xxStatusSnapshot : StatusSnapshot<Si55xxStatusMap, Si55xxRegisterMap, Si55xxStatusSnapshot>
    {
      
        /// <summary>
        /// Set by Before_Fill, and left false whenever the firmware metadata cannot be read.
        /// </summary>
        public bool Anti_PTP = false;

      

    

        public Si55xxStatusSnapshot(Si55xxDUT dut)
            : base(Si55xxGlobals.Status_Map(dut.Die_Revision), dut)
        {


        }

        public override StatusMap.ValueInfoBase Value_Info(IStatusGroupInfo group_info, ulong value)
        {
            StatusMap.ValueInfoBase info = base.Value_Info(group_info, value);
            if (group_info.Live.Pattern == "Part Name")
            {
                // Because value is unsigned, value >= 0 always holds, so zero maps to NA and any
                // nonzero value maps to Good.
                info.Meaning = value==0 ? StatusMap.ValueMeaning.NA : (value>=0 ? StatusMap.ValueMeaning.Good : StatusMap.ValueMeaning.Prog_Needed);
            }

            if ( group_info.Live.Pattern == "INPUT CLOCK FAULT" || group_info.Live.Pattern == "INPUT SUPERVISION")
            {
                // The Max_Value test comes first. If Max_Value is 3, then 3 gives State1, 0 gives
                // Good and 1 or 2 give Bad.
                info.Meaning = value == group_info.Live.Max_Value ? StatusMap.ValueMeaning.State1 : (value == 0 ? StatusMap.ValueMeaning.Good : StatusMap.ValueMeaning.Bad);

            }

            return info;

        }	
	
	

	    protected override bool Adjust_Enable(StatusGroupSnapshot group, int index, bool enabled)
	    {
		    if (Anti_PTP)
		    {
			    // Only index 2 is ever suppressed, and only for the three exactly matching,
			    // case-sensitive patterns below.
			    if (index == 2  )
			    {
				    string p = group.Status_Info(StatusType.Live).Orig_Pattern;
				    if ((p == "RF-Frequency") || (p=="Input Clock Frequency") || (p=="Measured DSPLL Frequency"))
				    {
					    return false;
				    }
			    }
		    }
		    return enabled;
	    }

        /// <summary>
        /// Live values pass through unchanged.
        /// </summary>
        protected override ulong? Adjust_Live(StatusGroupSnapshot group, int index, ulong? value)
        {
		    return value;		
	    }

        protected override void Adjust_Live_And_Flags()
        {
            if (Anti_PTP)
            {
                // FirstOrDefault returns null when no group matches, and the copy runs only if
                // both groups exist.
                StatusGroupSnapshot rf = Groups.FirstOrDefault(f => f.Group_Info.Live.Orig_Pattern == "Measured DSPLL Frequency");
                StatusGroupSnapshot xo = Groups.FirstOrDefault(f => f.Group_Info.Live.Orig_Pattern == "Measured TDC Frequency");
          
                if (rf != null && xo != null )
                {
                    // Value and flag are copied together, so the TDC group shows the same index 2
                    // reading and state as the DSPLL group.
                    xo.Live[2] = rf.Live[2];
                    xo.Flag[2] = rf.Flag[2];
                }
            }


        }
	    protected override ulong? Adjust_Flag(StatusGroupSnapshot group, int index, ulong? value)
	    {
		    return base.Adjust_Flag(group, index, value);
	    }

        protected override StatusGroupSnapshot Create_Status_Group_Snapshot()
        {
            return new Si55xxStatusGroupSnapshot();
        }

        protected override void Before_Fill(Si55xxStatusMap status_map, IDUT dut)
	    {          
		    try
		    {
                // The EVB SPI driver is used even on I2C boards. A failed cast or firmware call
                // lands in the catch below.
                Si55xxFWAPI api = new Si55xxFWAPI(((Si55xxDUT)dut).EVB.MSPI);
			    Anti_PTP = api.METADATA().PTP_STEERED_RF;
               
		    }
		    catch (Exception ex)
		    {
			    "Expected if no firmware, otherwise not expected. Ex={0}".f(ex.XToString());
			    // With no readable firmware, the snapshot falls back to showing every group
			    // normally.
			    Anti_PTP = false;
		    }
	    }

        /// <summary>
        /// Group snapshot whose labels are rewritten for input status groups and, in customer mode,
        /// through the substitution table.
        /// </summary>
        public class Si55xxStatusGroupSnapshot : StatusSnapshot<Si55xxStatusMap, Si55xxRegisterMap, Si55xxStatusSnapshot>.StatusGroupSnapshot
        {
            // This will be used in Customer Mode
            Dictionary<string, string> anomyms = new Dictionary<string, string>
            {
                {"RF-Frequency", "Input frequency"},
                {"INPUT CLOCK FREQUENCY","Physical input frequency"},
                {"Input Clock ", "Output "},
                {"MEASURED DSPLL FREQUENCY","Output frequency"},
                {"Input Clock FAULt", "Loss of reference (chip input)"},
                {"INPUT SUPERVISION","Loss of reference (any input supervised)"},
                {"fIN.Abad_clocks", "Clock dividers"}
            };

            public Si55xxStatusGroupSnapshot() : base()
            {

            }

            public override string Label(StatusSnapshot.StatusType what, int index, bool customer_mode)
            {
                string label = base.Label(what, index, customer_mode);

                if (this.Group_Info.Prefix == "Input Status: ")
                {
                    // Captures the text inside the first pair of parentheses. For example, "fIN
                    // (3)" yields "3", and int.Parse throws FormatException if the captured text
                    // is not numeric.
                    Match maches = Regex.Match(label, @"\(([^)]*)\)");
                    if (maches.Success)
                    {
                      
                        int wf_input = int.Parse(maches.Result("$1"));
                        // The channel is always resolved against the Si5519 QFN72 input list,
                        // whatever the actual device is.
                        Si55xxInputInfo input = Si55xxGlobals.Parts[PartID.Si5519].Inputs2(Si55xxPackageID.QFN72).FirstOrDefault(f => f.Channel == wf_input);
                        if (input == null)
                        {
                            return "fIN.<Error: no input>";
                        }                     
                       
                        label = input.Pin_Name_Short;
                    }
		            
		            else if (label == "fIN.bad_clocks")
		            {
			            // This branch returns directly, so the substitution table is not applied
			            // here.
			            if (customer_mode)
			            {
				            return "Clock dividers";
			            }
			            else
			            {
				            return "fIN.Abad_clocks";
			            }
		            }
	            }


                // Pin names and other labels still pass through the customer-mode substitutions.
                return Customer_Label_Mod(label, customer_mode);

                
            }

	    public override string Pattern_Label(StatusSnapshot.StatusType what, StatusMap.SettingInfo setting_info, bool customer_mode)
	    {
		    string label = base.Pattern_Label (what, setting_info, customer_mode);
		    return Customer_Label_Mod(label, customer_mode);
	    }

	    private string Customer_Label_Mod(string value, bool customer_mode)
	    {
            // Replacements are ordinal and case-sensitive and are applied in the dictionary's
            // enumeration order, each to the previous result. For example, "Input Clock Frequency"
            // becomes "Output Frequency" through the "Input Clock " key, because the upper-case
            // keys do not match it.
            if (customer_mode)
                foreach (var key_value in anomyms)
                {
                    value = value.Replace(key_value.Key, key_value.Value);
                }

		    return value;
	    }



        }


    }
}
