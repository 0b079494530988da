/*
 * Holds the design-wide settings of this device that belong to no single output: profile count,
 * pin functions, profiles, prioritized output names, FSEL bits and user scratch text. Most values
 * live in the inherited keyed setting store, so each setter raises a change under its key.
 * OnPropertyChanged reacts to the profile-count key by reassigning FSEL pins on the IDT_5P49V5935
 * parts. Check validates the scratch text and, for those parts, the pin functions against the
 * profile count. After construction or deserialization, Post_Deserialize_Handler must run so the
 * pins and profiles get the design and missing values get defaults.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [Serializable]
    public class Si533xMiscConfig : Si533xNotifyPropertyChanged, IDesignCheck, IUserScratchBasedDesignID
    {
        #region Keys

        /// <summary>
        /// These keys name both the stored setting and the property-change notification;
        /// OnPropertyChanged compares against Number_Of_Profiles_Key, so changing a key's text
        /// changes both.
        /// </summary>
        public static string Number_Of_Profiles_Key = "Number_Of_Profiles";
        public static string Profiles_Key = "Profiles";

        public static string Prioritized_Output_Name_List_Key = "Prioritized_Output_Name_List";

        public static string Pins_Key = "Pins";

        public static string FSEL_Bits_Key = "FSEL_Bits";

        #endregion

        /// <summary>
        /// Sets no settings of its own; a design must be attached through Set_Design or
        /// Post_Deserialize_Handler before the children or Check are used.
        /// </summary>
        public Si533xMiscConfig() { }

        public Si533xMiscConfig(Si533xDesign design)
            : base(design)
        {
            User_Scratch_Padding = StringPadding.Null;
            Number_Of_Profiles = 1;

            Pins = new Si533xPinConfigList(design, this);
            Profiles = new Si533xProfileList(design);

            Prioritized_Output_Name_List = new ObservableCollection<string>() { string.Empty, string.Empty, string.Empty };

            // Runs last, after Pins and Profiles exist, because the handler calls into both of
            // them.
            Post_Deserialize_Handler(design);
        }

        /// <summary>
        /// A plain auto-property outside the setting store, so changing it raises no setting
        /// change.
        /// </summary>
        public int Current_Profile { get; set; }

        public int Number_Of_Profiles
        {
            get { return Get_Setting<int>(Number_Of_Profiles_Key); }
            set { Setting_Changed(Number_Of_Profiles_Key, value); }
        }

        public Si533xProfileList Profiles
        {
            get { return Get_Setting<Si533xProfileList>(Profiles_Key); }
            set { Setting_Changed(Profiles_Key, value); }
        }

        public ObservableCollection<string> Prioritized_Output_Name_List
        {
            get { return Get_Setting<ObservableCollection<string>>(Prioritized_Output_Name_List_Key); }
            set { Setting_Changed(Prioritized_Output_Name_List_Key, value); }
        }

        public string User_Scratch
        {
            get { return Get_Setting<string>(SingleDeviceDesign.User_Scratch_Key); }
            set { Setting_Changed(SingleDeviceDesign.User_Scratch_Key, value); }
        }

        public StringPadding User_Scratch_Padding
        {
            get { return Get_Setting<StringPadding>(SingleDeviceDesign.User_Scratch_Padding_Key); }
            set { Setting_Changed(SingleDeviceDesign.User_Scratch_Padding_Key, value); }
        }

        /// <summary>
        /// Fixed at 8, the same limit Check enforces on User_Scratch.
        /// </summary>
        public int User_Scratch_Length { get { return 8; } }

        /// <summary>
        /// The FSEL bits the outputs' profile page edits (a plain setting of its own).
        /// </summary>
        public int FSEL_Bits
        {
            get { return Get_Setting<int>(FSEL_Bits_Key); }
            set { Setting_Changed(FSEL_Bits_Key, value); }
        }

        public Si533xPinConfigList Pins
        {
            get { return Get_Setting<Si533xPinConfigList>(Pins_Key); }
            set { Child_Setting_Changed(Pins_Key, value); }
        }

        public void Write(Si533xEasyDUT edut)
        {
            // Only the pin configuration is written to the device here; profiles, scratch text and
            // FSEL bits are not.
            Pins.Write(edut);
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();

            // Null is an error and skips the length test; a 9-character text such as "ABCDEFGHI"
            // fails the 8-character limit, while an empty text passes.
            if (User_Scratch == null)
            {
                result.Add_Error(PlanCalc.General, "Null User Scratch.");
            }
            else if (User_Scratch.Length > 8)
            {
                result.Add_Error(PlanCalc.General, "User Scratch field shall not exceed 8 characters in length.");
            }

            Check_Pin_Muxing(ignore_incomplete_data_entry, result);

            return result;
        }

        void Check_Pin_Muxing(bool ignore_incomplete_data_entry, DesignCheckResult result)
        {
            // Pin-muxing checks exist only for the two 5P49V5935 part IDs; other parts get none.
            if (Design.Part_ID == PartID.IDT_5P49V5935 || Design.Part_ID == PartID.IDT_5P49V5935A)
            {
                Check_Pin_Muxing_5P49V5935(ignore_incomplete_data_entry, result);
            }
        }

        void Check_Pin_Muxing_5P49V5935(bool ignore_incomplete_data_entry, DesignCheckResult result)
        {
            if (!ignore_incomplete_data_entry)
            {
                // When incomplete data entry is ignored, none of these tests run. Otherwise they
                // are cumulative: with 3 profiles all three run, needing some pin set to FSEL1 and
                // some pin set to FSEL0, and warning when no pin is Reset; with 1 profile none
                // run. Each test looks at every pin, not at a fixed package pin.
                if (Number_Of_Profiles > 1)
                {
                    if (Pins.All(i => i.Control_Function != Si533xPinControlledFunction.Frequency_Select1))
                    {
                        result.Add_Error(PlanCalc.General, "Device has two profiles but Pin 3 (ASEL/FSEL1) is not defined to be FSEL1.");
                    }
                }
                if (Number_Of_Profiles > 2)
                {
                    if (Pins.All(i => i.Control_Function != Si533xPinControlledFunction.Frequency_Select0))
                    {
                        result.Add_Error(PlanCalc.General, "Device has three profiles but Pin 4 (BSEL/FSEL0) is not defined to be FSEL0.");
                    }
                }
                if (Number_Of_Profiles > 1)
                {
                    if (Pins.All(i => i.Control_Function != Si533xPinControlledFunction.Reset))
                    {
                        result.Add_Warning(PlanCalc.Output, "No pin is defined as Reset.");
                    }
                }
            }
        }

        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            // Only a change of Number_Of_Profiles acts, and only once the design and its config's
            // misc section exist, so changes made before the design is wired do nothing here.
            if (Design != null)
            {
                if (property == Number_Of_Profiles_Key)
                {
                    if (Design?.Config?.Misc == null) return;

                    if ((Design.Part_ID == PartID.IDT_5P49V5935) || (Design.Part_ID == PartID.IDT_5P49V5935A))
                    {
                        // Package indices 19 and 12 are the pins this code calls pin3 and pin4;
                        // the lookup goes through the design's own misc config.
                        Si533xPinConfig pin3 = Design.Config.Misc.Pins.Items.FirstOrDefault(p => p.Package_Index == 19);
                        Si533xPinConfig pin4 = Design.Config.Misc.Pins.Items.FirstOrDefault(p => p.Package_Index == 12);

                        // Going to 2 profiles frees pin3 and puts FSEL1 on pin4; going to 3 puts
                        // FSEL1 on pin3 and FSEL0 on pin4. Any other count clears only FSEL
                        // functions, leaving other functions on those pins alone.
                        if (Number_Of_Profiles == 2)
                        {
                            pin3.Control_Function = Si533xPinControlledFunction.None;
                            pin4.Control_Function = Si533xPinControlledFunction.Frequency_Select1;
                        }
                        else if (Number_Of_Profiles == 3)
                        {
                            pin3.Control_Function = Si533xPinControlledFunction.Frequency_Select1;
                            pin4.Control_Function = Si533xPinControlledFunction.Frequency_Select0;
                        }
                        else
                        {
                            if (pin4.Control_Function == Si533xPinControlledFunction.Frequency_Select0 || pin4.Control_Function == Si533xPinControlledFunction.Frequency_Select1)
                            {
                                pin4.Control_Function = Si533xPinControlledFunction.None;
                            }

                            if (pin3.Control_Function == Si533xPinControlledFunction.Frequency_Select1)
                            {
                                pin3.Control_Function = Si533xPinControlledFunction.None;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Design must be set before the children run their post-deserialize steps, because they
        /// take the design from here.
        /// </summary>
        // The design's name for restoring the back-reference after deserialization.
        internal void Set_Design(Si533xDesign design)
        {
            // Runs the full handler, so besides setting Design it re-wires the children and fills
            // any missing defaults.
            Post_Deserialize_Handler(design);
        }

        internal void Post_Deserialize_Handler(Si533xDesign design)
        {
            Design = design;

            Pins.Post_Deserialize(design, this);
            Profiles.Post_Deserealization(design);

            if (User_Scratch == null)
            {
                // An empty string replaces null so a deserialized design does not fail the null
                // check in Check.
                User_Scratch = "";
            }

            // Restores the three empty name slots when the list is missing or IsEmpty reports it
            // empty, matching what the constructor creates.
            if (Prioritized_Output_Name_List == null || Prioritized_Output_Name_List.IsEmpty(true))
            {
                Prioritized_Output_Name_List = new ObservableCollection<string>() { string.Empty, string.Empty, string.Empty };
            }
        }
    }
}
