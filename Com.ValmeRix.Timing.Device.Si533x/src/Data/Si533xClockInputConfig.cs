/*
 * Models one clock input of an Si533x design. Its pin, input type, profile and use are kept in the
 * base class's keyed value store, and it exposes the input types and frequency ranges that are
 * valid for the design's part. The constructor applies part-specific defaults that read Design and
 * Index, so it depends on the base constructor having set them. Check adds a warning when an
 * Si53319 or Si53321 input on the None or IN5_6 pin is typed as CMOS. Write sends the crystal
 * frequency (only for Xtal inputs) and then the mux and signal type to an Si533xEasyDUT.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using A;
using NumericArray2D = A.FrequencyRangeList;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [Serializable]
    public class Si533xClockInputConfig : DesignClockInputConfig<Si533xDesign>
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and this one runs no
        /// part-specific setup, unlike the three-argument constructor.
        /// </summary>
        public Si533xClockInputConfig()
        {
        }
        /// <summary>
        /// Requires a non-null design, because Update_Configuration reads Design.Part_ID and
        /// Design.Meta without a null check.
        /// </summary>
        public Si533xClockInputConfig(Si533xDesign design, int index, string name)
            : base(design, index, name)
        {
            Name = name;
            Update_Configuration();
        }
        [XmlIgnore]
        public Si533xClockInputModeID[] Input_Types
        {
            get
            {
                // The local pin-based lists are used only for Si53321, Si53319 and Si53324. With
                // any other part, or with no design at all, Si533xUtils decides.
                if (Design != null)
                    if (Design.Part_ID == PartID.Si53321 || Design.Part_ID == PartID.Si53319 || Design.Part_ID == PartID.Si53324)
                    {
                        return Get_Input_Types();
                    }
                return Si533xUtils.Get_Types_For_Input(this);
            }
        }
        [XmlIgnore]
        public override string User_Name
        {
            get
            {
                return Si533xUtils.Get_User_Name(this);
            }
        }
        /// <summary>
        /// Input_Pin, Input_Type, Profile and Input_Use keep no fields of their own. Each one reads
        /// and writes the base store through Get_Value/Set_Value under its static key.
        /// </summary>
        public static string Input_Pin_Key = KSA.ZZ(73176);
        public Si533xClockInputPin Input_Pin
        {
            get
            {
                return Get_Value<Si533xClockInputPin>(Input_Pin_Key);
            }
            set
            {
                Set_Value(Input_Pin_Key, value);
            }
        }
        public static string Input_Type_Key = KSA.ZZ(73195);
        public Si533xClockInputModeID Input_Type
        {
            get
            {
                return Get_Value<Si533xClockInputModeID>(Input_Type_Key);
            }
            set
            {
                Set_Value(Input_Type_Key, value);
            }
        }
        public static string Profile_Key = KSA.ZZ(73216);
        public string Profile
        {
            get
            {
                return Get_Value<string>(Profile_Key);
            }
            set
            {
                Set_Value(Profile_Key, value);
            }
        }
        /// <summary>
        /// The two fixed choices are 25 MHz and 27 MHz, built from double values.
        /// </summary>
        public override IEnumerable<RationalFraction> Fixed_Frequencies
        {
            get
            {
                return new RationalFraction[] { RationalFraction.Create(25000000.0), RationalFraction.Create(27000000.0) };
            }
        }
        public override NumericArray2D Frequency_Ranges()
        {
            // The null-conditional operator covers a missing Design as well as a missing Part.
            // Either case falls back to the base ranges.
            var part = Design?.Part;
            if (part == null)
                return base.Frequency_Ranges();
            else
                return Si533xUtils.Get_Input_Frequency_Ranges(this);
        }

        public static string Input_Use_Key = KSA.ZZ(73231);
        public Si533xInputUseType Input_Use
        {
            get
            {
                return Get_Value<Si533xInputUseType>(Input_Use_Key);
            }
            set
            {
                Set_Value(Input_Use_Key, value);
            }
        }
        public override ClockEditMode Edit_Mode
        {
            get
            {
                // Thanks to short-circuiting, Design is dereferenced only for Xtal inputs. A
                // crystal input becomes Read_Only_Editable on multiprofile designs or on Si53324,
                // and every other input stays Normal.
                if (Input_Type == Si533xClockInputModeID.Xtal && (Design.Meta.Is_Multiprofile || Design.Part_ID == PartID.Si53324))
                    return ClockEditMode.Read_Only_Editable;
                else
                    return ClockEditMode.Normal;
            }
        }
        /// <summary>
        /// The crystal frequency is written before the input settings. Non-Xtal inputs skip that
        /// step entirely.
        /// </summary>
        public void Write(Si533xEasyDUT edut)
        {
            if (Input_Type == Si533xClockInputModeID.Xtal)
                Write_Xtal(edut);
            Write_Input_Settings(edut);
        }
        void Update_Configuration()
        {
            // Si53319, Si53321 and Si53324 all take the Si53324 path. For other parts, the input
            // becomes read-only only when the design is multiprofile.
            if (Design.Part_ID == PartID.Si53321 || Design.Part_ID == PartID.Si53324 || Design.Part_ID == PartID.Si53319)
                Update_Si53324_Configuration();
            else if (Design.Meta.Is_Multiprofile)
                Mode = ClockConfigMode.Readonly;
        }
        void Update_Si53324_Configuration()
        {
            // Index 0 becomes read-only and index 1 is pinned to IN5_6. Higher indices are left
            // unchanged.
            if (Index == 0)
                Mode = ClockConfigMode.Readonly;
            if (Index == 1)
                Input_Pin = Si533xClockInputPin.IN5_6;
        }
        Si533xClockInputModeID[] Get_Input_Types()
        {
            if (Design.Part_ID == PartID.Si53324)
                return Get_Si53324_Input_Types();
            else
                return Get_Default_Input_Types();
        }
        Si533xClockInputModeID[] Get_Si53324_Input_Types()
        {
            // Pin None yields a one-element array holding default(Si533xClockInputModeID), the
            // enum's zero value. IN4 yields CMOS only, and any other pin yields an empty array.
            if (Input_Pin == Si533xClockInputPin.None)
                return new Si533xClockInputModeID[1];
            if (Input_Pin == Si533xClockInputPin.IN4)
                return new Si533xClockInputModeID[] { Si533xClockInputModeID.SingleEndedClock_CMOS };
            return new Si533xClockInputModeID[0];
        }
        Si533xClockInputModeID[] Get_Default_Input_Types()
        {
            // For example, IN3 or IN4 gives [SingleEndedClock_CMOS], IN5_6 gives
            // [DifferentialClock], and any pin not listed gives an empty array.
            if (Input_Pin == Si533xClockInputPin.None)
                return new Si533xClockInputModeID[] { Si533xClockInputModeID.Xtal, Si533xClockInputModeID.DifferentialClock };
            if (Input_Pin == Si533xClockInputPin.IN3 || Input_Pin == Si533xClockInputPin.IN4)
                return new Si533xClockInputModeID[] { Si533xClockInputModeID.SingleEndedClock_CMOS };
            if (Input_Pin == Si533xClockInputPin.IN5_6)
                return new Si533xClockInputModeID[] { Si533xClockInputModeID.DifferentialClock };
            return new Si533xClockInputModeID[0];
        }
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // For Si53320 and Si53322, inputs at or beyond the profile count return an empty
            // result without running base checks. With 2 profiles, for example, indices 2 and 3
            // are skipped.
            if ((Design.Part_ID == PartID.Si53320 || Design.Part_ID == PartID.Si53322) && Index >= Design.Config.Misc.Number_Of_Profiles)
                return new DesignCheckResult();
            var res = base.Check(ignore_incomplete_data_entry);
            if (Design.Part_ID == PartID.Si53319 || Design.Part_ID == PartID.Si53321)
            {
                if (Input_Pin == Si533xClockInputPin.None || Input_Pin == Si533xClockInputPin.IN5_6)
                {
                    if (Input_Type == Si533xClockInputModeID.SingleEndedClock_CMOS)
                    {
                        var inp = Si533xUtils.Get_Pin_Name(Input_Pin, Design.Part_ID);
                        var iss = new DesignCheckIssue
                        {
                            Category = DesignCheckCategory.Warning,
                            Plan_Calc = PlanCalc.Calc,
                            Message = inp + KSA.ZZ(73250),
                            Footnote = KSA.ZZ(73361)
                        };
                        // The outer condition admits only None or IN5_6, so one of these two
                        // branches always replaces the footnote set in the initializer.
                        if (Input_Pin == Si533xClockInputPin.None)
                            iss.Footnote = KSA.ZZ(73442);
                        else if (Input_Pin == Si533xClockInputPin.IN5_6)
                            iss.Footnote = KSA.ZZ(74118);
                        res.Issues.Add(iss);
                    }
                }
            }
            return res;
        }

        void Write_Xtal(Si533xEasyDUT edut)
        {
            edut.Set_Input_Xtal_Frequency(Frequency);
        }
        void Write_Input_Settings(Si533xEasyDUT edut)
        {
            // Differential remains the signal for any input type that the switch does not list.
            Si533xEasyDUT.SignalID sig_id = Si533xEasyDUT.SignalID.Differential;
            switch (Input_Type)
            {
                case Si533xClockInputModeID.Xtal:
                    sig_id = Si533xEasyDUT.SignalID.XTAL;
                    break;
                case Si533xClockInputModeID.DifferentialClock:
                    sig_id = Si533xEasyDUT.SignalID.Differential;
                    break;
                case Si533xClockInputModeID.SingleEndedClock_CMOS:
                case Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL:
                    sig_id = Si533xEasyDUT.SignalID.CMOS;
                    break;
            }
            // The mux is chosen from Index modulo 4. For example, Index 5 gives 1 and so
            // Reference, while Index 6 gives 2 and so Feedback.
            int idx = Index % 4;
            Si533xEasyDUT.Mux mux_id = Si533xEasyDUT.Mux.Reference;
            if (idx == 2 || idx == 3)
                mux_id = Si533xEasyDUT.Mux.Feedback;
            edut.Set_Input_Settings(mux_id, sig_id);
        }

        protected override void Name_Changed(string new_name)
        {
            base.Name_Changed(new_name);
            // The base handler runs first. Afterwards every match of the pattern is removed from
            // Suffix.
            Suffix = Regex.Replace(Suffix, KSA.ZZ(74642), "");
        }
    }
}
