/*
 * Holds one Si5332 clock input's settings: what the input feeds, its input type and its crystal
 * load capacitance. It turns those settings into device fields. The input's Name decides its
 * Identifier (XAXB, IBUF0 or IBUF1), and Write and After_DUT_Write branch on that: XAXB gets
 * load-capacitance and trim settings, the IBUF inputs get a clock type. Changing Clock_Input_Type
 * reaches Clock_Input_Type_Changed through OnPropertyChanged, which then updates Mode, Input_Use
 * and sometimes Frequency. The Deserializing flag, set by the parameterless constructor and
 * cleared by Post_Deserialize, stops that reaction while a saved configuration is loading.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Stores the clock input configuration
    /// </summary>
    [A.VT]
    [Serializable]
    public class Si5332ClockInputConfig : DesignClockInputConfig<Si5332Design>
    {
        /// <summary>
        /// Write casts this enum to int as the input index for Set_Input_Clock_State and
        /// Set_Input_Clock_Type, so the order must stay XAXB = 0, IBUF0 = 1, IBUF1 = 2.
        /// </summary>
        [Serializable]
        public enum Identifier { XAXB, IBUF0, IBUF1 }

        #region Settings Keys

        public static string Input_Use_Key;
        public static string Clock_Input_Type_Key;
        public static string Load_Capacitance_Key;
        // The name under which an output's input source changes (the divider popup watches it).
        public static string Input_Source_Key = Si5332ClockOutputConfig.Input_Source_Key;

        #endregion

        /// <summary>
        /// What the input drives. Can_Be_PLL_Source and the list's frequency check only count PLL
        /// and Buffer_PLL.
        /// </summary>
        public Si5332UseType Input_Use
        {
            get => SLZ<Si5332UseType>(A.GFA.ZZ(76511));
            set => TLZ(A.GFA.ZZ(76511), value);
        }

        /// <summary>
        /// The getter, the setter and the comparison in OnPropertyChanged all use the same key
        /// string, so all three must change together or the type-change reaction stops firing.
        /// </summary>
        public Si5332ClockInputType Clock_Input_Type
        {
            get => SLZ<Si5332ClockInputType>(A.GFA.ZZ(76530));
            set => TLZ(A.GFA.ZZ(76530), value);
        }

        /// <summary>
        /// Load capacitance in pF, 18 by default. Write and After_DUT_Write use it only for XAXB as
        /// a plain crystal.
        /// </summary>
        public double Load_Capacitance
        {
            get => SLZ<double>(A.GFA.ZZ(76563));
            set => TLZ(A.GFA.ZZ(76563), value);
        }

        public bool Is_Embedded
        {
            get { return Clock_Input_Type == Si5332ClockInputType.Enabled_Embedded_Xtal; }
        }

        /// <summary>
        /// True only when the input is not Disabled and feeds PLL or Buffer_PLL; an enabled input
        /// with Input_Use None gives false.
        /// </summary>
        public bool Can_Be_PLL_Source
        {
            get
            {
                if (Mode != Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled)
                {
                    switch (Input_Use)
                    {
                        case Si5332UseType.PLL: return true;
                        case Si5332UseType.Buffer_PLL: return true;
                        default: return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// While true, Clock_Input_Type_Changed does nothing, so setting the type during loading
        /// does not overwrite the loaded Mode, Input_Use or Frequency.
        /// </summary>
        private bool Deserializing;

        /// <summary>
        /// Constructor used when loading. It sets Deserializing until Post_Deserialize runs. Init
        /// only changes anything if Design is already non-null here.
        /// </summary>
        public Si5332ClockInputConfig()
        {
            Deserializing = true;

            Init();
        }

        /// <summary>
        /// This constructor creates a default input config that has
        /// the same name as the design metadata input clock.
        /// </summary>
        public Si5332ClockInputConfig(Si5332Design design, int index, string name)
            : base(design, index, name)
        {
            Name = name;

            // Default
            Load_Capacitance = 18;  // pF

            // Runs after the 18 pF default, so clock-buffer designs get their Input_Use and type
            // defaults on top of it.
            Init();
        }

        /// <summary>
        /// This function returns the Si5332 identification of the
        /// input clock, XAXB, IBUF0 or IBUF1, based on the
        /// input clock name
        /// </summary>
        [XmlIgnore]
        public Identifier Input_Identifier
        {
            // Maps Name to the chip's input by comparing it with three fixed strings. Any other
            // name throws, so Write and After_DUT_Write fail for such an input.
            get
            {
                if (Name == A.GFA.ZZ(38890))
                    return Identifier.XAXB;
                if (Name == A.GFA.ZZ(38897))
                    return Identifier.IBUF0;
                if (Name == A.GFA.ZZ(38904))
                    return Identifier.IBUF1;
                throw new System.Exception(A.GFA.ZZ(76596));
            }
        }

        /// <summary>
        /// For clock-buffer designs, makes the input feed Buffer_PLL; one-input buffers are also
        /// set to differential. Designs that are not clock buffers keep their values.
        /// </summary>
        void Init()
        {
            if (Design != null)
                if (Design.Meta.Is_Clock_Buffer)
                {
                    // Set PLL source enabled
                    Input_Use = Si5332UseType.Buffer_PLL;

                    // Set differential single ended IP
                    if (Design.Meta.Is_One_Input_Clock_Buffer)
                        Clock_Input_Type = Si5332ClockInputType.Enabled_Differential;
                }
        }

        /// <summary>
        /// Setting load capacitance setting
        /// </summary>
        /// <param name="api"></param>
        public void After_DUT_Write(IDUTEVBDeviceAPI api)
        {
            // Only XAXB as a plain crystal touches the device here; every other input and type
            // returns without writing.
            if (Input_Identifier == Identifier.XAXB)
                if (Clock_Input_Type == Si5332ClockInputType.Enabled_Xtal)
                {
                    // A separate Si5332EasyDUT computes the capacitance fields, and the three
                    // results are copied into the live device below. On a Compact_1v2 board the
                    // fixed arguments 10 and 2.75 are used instead of Load_Capacitance.
                    Si5332EasyDUT edut = new Si5332EasyDUT(Design.Part_ID, Design.Die_Revision);

                    // Check 1v2 EVB
                    if (api.Board_Type == BoardTypeID.Compact_1v2)
                        edut.Set_Input_Load_Capacitance(10, 2.75);
                    else
                        edut.Set_Input_Load_Capacitance(Load_Capacitance, 0);

                    try
                    {
                        // The cast and the writes are inside the try, so a wrong DUT type or a
                        // failed write is rethrown as one general exception without the original
                        // as inner exception.
                        Si5332DUT dut = (Si5332DUT)api.DUT;
                        // The three trim fields are written between switching the device to Ready
                        // and back to Active.
                        dut.Change_State(Si5332DUTState.Ready);
                        dut.Write_Setting(Si5332Field.XOSC_CINT_ENA, edut.Get(Si5332Field.XOSC_CINT_ENA).Value);
                        dut.Write_Setting(Si5332Field.XOSC_CTRIM_XIN, edut.Get(Si5332Field.XOSC_CTRIM_XIN).Value);
                        dut.Write_Setting(Si5332Field.XOSC_CTRIM_XOUT, edut.Get(Si5332Field.XOSC_CTRIM_XOUT).Value);
                        dut.Change_State(Si5332DUTState.Active);
                    }
                    catch (System.Exception)
                    {
                        throw new System.Exception(A.GFA.ZZ(76685));
                    }
                }
        }

        public void Write(Si5332EasyDUT edut)
        {
            // Read once because the Name lookup throws for unknown names, before anything is
            // written to edut.
            Identifier input = Input_Identifier;

            // Any Mode other than Disabled counts as Enabled.
            edut.Set_Input_Clock_State(
                (int)input,
                this.Mode == Device.Data.ClockConfigMode.Disabled ? Si5332EasyDUT.InputClockState.Unused : Si5332EasyDUT.InputClockState.Enabled
                );

            if (input == Identifier.XAXB)
            {
                if (Clock_Input_Type == Si5332ClockInputType.Enabled_Xtal)
                {
                    // No need to support load capacitance in simulation, because profile exporter of simulation will not export APLLX codes.
                    if (Design.Target == DeviceTarget.Physical)
                    {
                        // Only physical targets get load capacitance. Simulation targets leave
                        // these fields unset.
                        edut.Set_Load_Capacitance_Enable(true);
                        edut.Set_Input_Load_Capacitance(Load_Capacitance, 0);
                    }
                }
                else if (Clock_Input_Type == Si5332ClockInputType.Enabled_Embedded_Xtal)
                {
                    // Do nothing
                }
                else
                {
                    // Oscillator and unused XAXB inputs turn load capacitance off and zero both
                    // trims. An embedded crystal, above, leaves these fields as they were.
                    edut.Set_Load_Capacitance_Enable(false);
                    edut.Set(Si5332Field.XOSC_CTRIM_XIN, 0);
                    edut.Set(Si5332Field.XOSC_CTRIM_XOUT, 0);
                }
            }
            else
            {
                // Only differential and LVCMOS set a type on IBUF0 and IBUF1. Other values leave
                // the input type in edut unchanged.
                if (Clock_Input_Type == Si5332ClockInputType.Enabled_Differential)
                {
                    edut.Set_Input_Clock_Type(
                        (int)input,
                        Com.ValmeRix.Timing.Device.Si5332.IO.Si5332EasyDUT.InputClockType.Differential);
                }
                else if(Clock_Input_Type == Si5332ClockInputType.Enabled_LVCMOS)
                {
                    edut.Set_Input_Clock_Type(
                        (int)input,
                        Com.ValmeRix.Timing.Device.Si5332.IO.Si5332EasyDUT.InputClockType.LVCMOS);
                }
            }
        }

        /// <summary>
        /// Uses the base ranges when there is no design or part, or for clock buffers. Otherwise a
        /// plain crystal gets Freq_In_Ranges[0], and every other type, including an embedded
        /// crystal, gets Freq_In_Ranges[1].
        /// </summary>
        public override A.FrequencyRangeList Frequency_Ranges()
        {
            if (Design?.Part == null || Design.Meta.Is_Clock_Buffer)
            {
                return base.Frequency_Ranges();
            }

            List<RangeDouble> ranges;

            if (Clock_Input_Type == Si5332ClockInputType.Enabled_Xtal)
                ranges = new List<RangeDouble>()
                    {
                        Design.Part.Freq_In_Ranges[0]
                    };
            else
                ranges = new List<RangeDouble>()
                    {
                        Design.Part.Freq_In_Ranges[1]
                    };

            return new A.FrequencyRangeList(ranges);
        }

        /// <summary>
        /// Adds to the base check one error: an enabled input whose Input_Use is None. That error
        /// is skipped when incomplete entries are ignored.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = base.Check(ignore_incomplete_data_entry);

            if (ignore_incomplete_data_entry)
                return result;

            if (Mode == Device.Data.ClockConfigMode.Enabled)
            {
                if (Input_Use == Si5332UseType.None)
                {
                    DesignCheckIssue issue = result.Add_Error(
                        PlanCalc.Frequency,
                        A.GFA.ZZ(76762),
                        Si5332Utils.Get_Input_Name(this, false));
                }
            }

            return result;
        }

        /// <summary>
        /// Copies five settings but not Name. Mode and Input_Use are assigned after
        /// Clock_Input_Type, so the source's values replace any that Clock_Input_Type_Changed
        /// derives.
        /// </summary>
        public void Import(Si5332ClockInputConfig input)
        {
            Clock_Input_Type = input.Clock_Input_Type;
            Mode = input.Mode;
            Input_Use = input.Input_Use;
            Frequency_User = input.Frequency_User;
            Load_Capacitance = input.Load_Capacitance;
        }

        /// <summary>
        /// Clearing the flag after the base step turns on the type-change reaction for edits made
        /// after loading.
        /// </summary>
        protected internal override void Post_Deserialize(Si5332Design design, int index)
        {
            base.Post_Deserialize(design, index);

            Deserializing = false;
        }

        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            if (property == A.GFA.ZZ(76530))
            {
                Clock_Input_Type_Changed();
            }
        }

        private void Clock_Input_Type_Changed()
        {
            if (Deserializing)
                return;

            // An embedded crystal fixes Frequency from 50e6, before the switch sets Mode and
            // Input_Use.
            if (Clock_Input_Type == Si5332ClockInputType.Enabled_Embedded_Xtal)
                Frequency = RationalFraction.OA(50e6);

            // Unused disables the input and clears its use. Oscillator and both crystal types
            // enable it as a PLL source. Differential and LVCMOS enable it but keep the current
            // Input_Use.
            switch (Clock_Input_Type)
            {
                case Si5332ClockInputType.Unused:
                    Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled;
                    Input_Use = Si5332UseType.None;
                    break;
                case Si5332ClockInputType.Enabled_Osc:
                case Si5332ClockInputType.Enabled_Xtal:
                case Si5332ClockInputType.Enabled_Embedded_Xtal:
                    Input_Use = Si5332UseType.PLL;
                    Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Enabled;
                    break;
                case Si5332ClockInputType.Enabled_Differential:
                case Si5332ClockInputType.Enabled_LVCMOS:
                    Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Enabled;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// A null name throws. Otherwise the first regex match in the name, not necessarily the
        /// whole name, becomes Suffix. No match throws with the rejected name.
        /// </summary>
        protected override void Name_Changed(string new_name)
        {
            if (new_name == null)
                throw new System.ArgumentNullException();

            Regex regex = new Regex(A.GFA.ZZ(76875));
            Match match = regex.Match(new_name);

            if (match.Success)
            {
                Suffix = match.Value;
            }
            else
                throw new A.AGL(A.GFA.ZZ(76910), new_name);
        }
    }
}
