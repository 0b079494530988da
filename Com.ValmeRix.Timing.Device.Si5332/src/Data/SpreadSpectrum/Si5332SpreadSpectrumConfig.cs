 /*
  * Holds the spread spectrum settings for one N divider: a control state, two profiles, the
  * divider name and the index parsed from that name. Write sends each profile's direction to the
  * device through the EasyDUT. Check adds design errors to a result, and Is_Valid decides whether
  * the entered data is complete. All three find the outputs tied to this divider by comparing each
  * output's divider name with N_Divider_Name. After construction or deserialization, Design and
  * the index must be set and both profiles must point back to this config before any of these run.
  */
 using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum
{
    [Serializable] 
    public class Si5332SpreadSpectrumConfig: Si5332NotifyPropertyChanged
    {
        #region Keys

        /// <summary>
        /// Each key string equals the name of the property it goes with.
        /// </summary>
        public static string Control_State_Key = "Control_State";
        public static string Profile1_Key = "Profile1";
        public static string Profile2_Key = "Profile2";
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves everything unset for deserialization to fill; Post_Deserealize then supplies
        /// Design, the index and the profile back-references.
        /// </summary>
        public Si5332SpreadSpectrumConfig()
        {

        }

        public Si5332SpreadSpectrumConfig(Si5332Design design, string n_divider_name)
        {
            Design = design;
            N_Divider_Name = n_divider_name;
            Control_State = Si5332SpreadSpectrumControlState.Reg_Controlled;
            // The name is assigned first because the index is parsed from it; the profiles are
            // created after so each can hold this config.
            Calc_N_Dividor_Index();
            Profile1 = new Si5332SpreadSpectrumProfile(design, this);
            Profile2 = new Si5332SpreadSpectrumProfile(design, this);
        }

        #endregion

        public Si5332SpreadSpectrumControlState Control_State
        {
            get { return Get<Si5332SpreadSpectrumControlState>(); }
            set { Set(value, null); }
        }

        public Si5332SpreadSpectrumProfile Profile1
        {
            get { return Get<Si5332SpreadSpectrumProfile>(); }
            set { Set(value); }
        }

        public Si5332SpreadSpectrumProfile Profile2
        {
            get { return Get<Si5332SpreadSpectrumProfile>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Whether profile 1 spreads the output (the spread spectrum panel's Spread_Output).
        /// </summary>
        public bool Profile1_Output
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        // eg. N0
        public string N_Divider_Name { get; set; }

        // based upon the value found in N_Divider_Name
        public int N_Divider_Index { get; set; }

        /// <summary>
        /// Recomputed on every read from the current outputs and profiles.
        /// </summary>
        public bool Is_Valid => Calc_Is_Valid();

        

        #region Serialization and Deserialization
        public void Write(Si5332EasyDUT edut)
        {
             // Outputs routed to this N divider, whether enabled or not.
             var n_div_clocks =
                Design.Config.Outputs.Items.Where(c => n_div_clock_output_filter(c));

            // With no output on this divider, both device profiles are cleared to None whatever
            // directions are stored.
            if (!n_div_clocks.Any())
            {
                edut.Set_Spread_Spectrum_State(N_Divider_Index, Si5332EasyDUT.Profile.A, Si5332SpreadSpectrumDirection.None);
                edut.Set_Spread_Spectrum_State(N_Divider_Index, Si5332EasyDUT.Profile.B, Si5332SpreadSpectrumDirection.None);
                return;
            }
            edut.Set_Spread_Spectrum_State(N_Divider_Index, Si5332EasyDUT.Profile.A, Profile1.Direction);
            
            // Only the first matching output's FSel flag decides whether profile B carries
            // Profile2's direction.
            if (n_div_clocks
                        .First()
                        .Is_FSel_Enabled)
            {
                edut.Set_Spread_Spectrum_State(N_Divider_Index, Si5332EasyDUT.Profile.B, Profile2.Direction);
            } else
            {
                // Without FSel, profile B is forced to None only for the Si5332 target; for other
                // targets it is left unwritten.
                if (Design.Target == DeviceTarget.Si5332)
                {
                    edut.Set_Spread_Spectrum_State(N_Divider_Index, Si5332EasyDUT.Profile.B, Si5332SpreadSpectrumDirection.None);
                }

            }
        }

        public void Post_Deserealize(Si5332Design design)
        {
            Design = design;
            Calc_N_Dividor_Index();
            // The profiles' Config back-reference is not serialized, so it is restored here along
            // with Design.
            Profile1.Post_Deserealize(design, this);
            Profile2.Post_Deserealize(design, this);
        }

        /// <summary>
        /// Errors are added to result rather than thrown; the frequency rule runs even when
        /// incomplete entries are ignored, the pin rules only when they are not.
        /// </summary>
        public void Check(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            // Error when Profile1 is enabled and an enabled output on this divider runs at exactly
            // 2e7, or when Profile2 is enabled and such an output has FSel enabled with its FSel
            // clock at 2e7.
            if ((Profile1.Enabled 
                    && Design.Config.Outputs.Items.Any(n => n_div_clock_filter(n)))
                || (Profile2.Enabled
                    && Design.Config.Outputs.Items.Any(n => pin_func_2_3_filter(n))))
            {
                result.Add_Error(PlanCalc.BackToFront, "N divider SS associated clocks must have same frequency.");
            }


            if (ignore_incomplete_data_entry)
            {
                return;
            }

            // The input pin whose control functions include this divider's SSEN pin; null when no
            // pin is set up for it.
            var pin_config = Design.Config.Misc.Input_Pins
                .FirstOrDefault(n => n_div_pin_filter(n));

             var clock_config = Design.Config.Outputs.Items.FirstOrDefault(n => n_div_clock_output_filter(n));

            if (clock_config == null)
            {
                // N dividor not used
                return;
            }
            // With FSel enabled both profiles are in use, so a direction on either one needs the
            // select pin; without FSel only Profile1's direction counts.
            if (clock_config.Is_FSel_Enabled)
            {
                if (Control_State == Si5332SpreadSpectrumControlState.Pin_Controlled
                    && pin_config == null)
                {
                    if (Profile1.Direction != Si5332SpreadSpectrumDirection.None
                        || Profile2.Direction != Si5332SpreadSpectrumDirection.None)
                    {
                        DesignCheckIssue issue = result.Add_Error(PlanCalc.FrontToBack, String.Format(
                            "N{0} is pin controlled but the required pin used to select profile for SS not configured.  Find this in the 'Pins' or 'Useful Pins' tabs.", N_Divider_Name));
                    }
                }
            } else
            {
                if (Control_State == Si5332SpreadSpectrumControlState.Pin_Controlled
                    && pin_config == null)
                {
                    if (Profile1.Direction != Si5332SpreadSpectrumDirection.None)
                    {
                        DesignCheckIssue issue = result.Add_Error(PlanCalc.FrontToBack, String.Format(
                            "N{0} is pin controlled but the required pin used to select profile for SS not configured.  Find this in the 'Pins' or 'Useful Pins' tabs.", N_Divider_Name));
                    }
                }

            }
        }
        #endregion

        #region Internal Helper Calcs

        /// <summary>
        /// Register control needs no pin, so it is always valid; otherwise each profile in use must
        /// be valid: Profile1 alone when the first output on this divider lacks FSel, both when it
        /// has it.
        /// </summary>
        private bool Calc_Is_Valid()
        {
            if (Control_State == Si5332SpreadSpectrumControlState.Reg_Controlled)
            {
                return true;
            }


            var clock_config = Design.Config.Outputs.Items.FirstOrDefault(n => n_div_clock_output_filter(n));

            // n divider not used
            if (clock_config == null)
            {
                return true;
            }

            if (!clock_config.Is_FSel_Enabled)
            {
                return Profile1.Is_Valid;
            }

            return Profile1.Is_Valid && Profile2.Is_Valid;
        }


        
        /// <summary>
        ///  Calc 0 based index of the N divider based upon the Name.  eg. N0-> 0
        /// </summary>
        private void Calc_N_Dividor_Index()
        {
            // Takes the first N followed by one digit: N0 gives 0, N3 gives 3 and N12 gives 1.
            // With no match the index keeps its prior value, 0 for a new object.
            Regex regex = new Regex(@"N(\d)");
            Match match= regex.Match(N_Divider_Name);
            if (match.Success)
            {
                N_Divider_Index = Int32.Parse(match.Groups[1].Value);
            } 
        }

        /// <summary>
        /// True for any output routed to this divider, regardless of whether it is enabled.
        /// </summary>
        private bool n_div_clock_output_filter(Si5332ClockOutputConfig n)
        {

            if (n.Divider.HasValue)
            {
                // filters the outputs based upon if the clock is associated
                return (n.Divider.Value.Name == N_Divider_Name);
            }

            return false;
        }
        /// <summary>
        /// True only for an enabled output on this divider whose frequency equals 2e7 exactly,
        /// compared as a RationalFraction.
        /// </summary>
        private bool n_div_clock_filter(Si5332ClockOutputConfig n)
        {
            if (n.Is_Enabled)
            {
                if (n.Divider.HasValue)
                {
                    if (n.Divider.Value.Name==N_Divider_Name)
                    {
                        return (n.Frequency == (RationalFraction)2e7);
                    }
                }
            }           
            return false;
        }
        /// <summary>
        /// Same test as n_div_clock_filter but on the FSel clock's frequency, and only when FSel is
        /// enabled on the output.
        /// </summary>
        private bool pin_func_2_3_filter(Si5332ClockOutputConfig n)
        {
            if (n.Is_Enabled)
            {
                if (n.Divider.HasValue)
                {
                    if (n.Divider.Value.Name==N_Divider_Name)
                    {
                        if (n.Is_FSel_Enabled)
                        {
                            return (n.FSel_Clock.Frequency == (RationalFraction)2e7);
                        }
                    }
                }               
            }
            return false;
        }
        /// <summary>
        /// Looks up the SSEN control function for this divider's name and checks whether the pin
        /// offers it.
        /// </summary>
        private bool n_div_pin_filter(Si5332PinConfig n)
        {
            return n.Control_Functions.Contains(Si5332Utils.Get_SSEN_Pin(N_Divider_Name));
        }
        #endregion
    }
}
