/*
 * Holds the per-profile device settings and the list of profiles in a design. The settings are
 * target memory, jitter options, ZDM, loop bandwidth, I2C address and bus voltage, core supply and
 * the spread percentage. Most settings are stored through the base class's Get_Value and
 * Set_Value. Profile_Index and Profile are kept in plain fields. Si533xProfileList creates one
 * profile, or three when the design's Meta reports a multiprofile part. After XML loading, the
 * list's Post_Deserealization attaches the design and repairs zero or NaN supply and spread values
 * in each profile.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    public class Si533xProfile : NotifyPropertyChanged
    {
        public static string User_Device_Target_Key;
        public static string Enable_Lowest_Jitter_Key;
        // The name Enable_ZDM raises its change under (the views compare with this key).
        public static string Enable_ZDM_Key = "Enable_ZDM";
        private int _profile_index;
        private string _profile;

        public static string Loop_Bandwidth_Key;
        public static string Lowest_Jitter_Clock_Key;
        public static string Base_I2C_Address_Key;
        public static string Core_VDD_Key;
        public static string I2C_Bus_Voltage_Key;
        public static string SS_NVM_Spread_Percentage_Key;

        /// <summary>
        /// The profile names of the Si5335 frequency-plan configs: the profile strings of indexes
        /// 0 to 2.
        /// </summary>
        public static readonly string NVM = Si533xUtils.Get_Profile_String_From_Index(0);
        public static readonly string Profile_1 = Si533xUtils.Get_Profile_String_From_Index(1);
        public static readonly string Profile_2 = Si533xUtils.Get_Profile_String_From_Index(2);

        public Si533xProfile()
        {
        }
        public Si533xUserDeviceTarget User_Device_Target
        {
            get
            {
                return Get_Value<Si533xUserDeviceTarget>("User_Device_Target");
            }
            set
            {
                Set_Value("User_Device_Target", value);
            }
        }

        public bool Enable_Lowest_Jitter
        {
            get
            {
                return Get_Value<bool>("Enable_Lowest_Jitter");
            }
            set
            {
                Set_Value(nameof(Enable_Lowest_Jitter), value);
            }
        }

        public bool Enable_ZDM
        {
            get
            {
                return Get_Value<bool>("Enable_ZDM");
            }
            set
            {
                Set_Value(nameof(Enable_ZDM), value);
            }
        }

        /// <summary>
        /// Profile_Index and Profile bypass Get_Value and Set_Value. Set_Value is the path the
        /// other properties use to raise changes.
        /// </summary>
        public int Profile_Index
        {
            get
            {
                return _profile_index;
            }
            set
            {
                _profile_index = value;
            }
        }

        public string Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }

        public Si533xLoopBandwidth Loop_Bandwidth
        {
            get
            {
                return Get_Value<Si533xLoopBandwidth>("Loop_Bandwidth");
            }
            set
            {
                Set_Value("Loop_Bandwidth", value);
            }
        }

        public string Lowest_Jitter_Clock
        {
            get
            {
                return Get_Value<string>("Lowest_Jitter_Clock");
            }
            set
            {
                Set_Value(nameof(Lowest_Jitter_Clock), value);
            }
        }

        public byte Base_I2C_Address
        {
            get
            {
                return Get_Value<byte>("Base_I2C_Address");
            }
            set
            {
                Set_Value("Base_I2C_Address", value);
            }
        }

        public double Core_VDD
        {
            get
            {
                return Get_Value<double>("Core_VDD");
            }
            set
            {
                Set_Value("Core_VDD", value);
            }
        }

        public Si533xI2CBusVoltage I2C_Bus_Voltage
        {
            get
            {
                return Get_Value<Si533xI2CBusVoltage>("I2C_Bus_Voltage");
            }
            set
            {
                Set_Value("I2C_Bus_Voltage", value);
            }
        }

        public double SS_NVM_Spread_Percentage
        {
            get
            {
                return Get_Value<double>("SS_NVM_Spread_Percentage");
            }
            set
            {
                Set_Value(nameof(SS_NVM_Spread_Percentage), value);
            }
        }

        /// <summary>
        /// A Core_VDD of 0 or NaN becomes 3.3, and a spread of 0 or NaN becomes 0.5. Any other
        /// loaded value, including negatives, is kept.
        /// </summary>
        public void Post_Deserealization(Si533xDesign design)
        {
            if (double.IsNaN(Core_VDD) || Core_VDD == 0)
            {
                Core_VDD = 3.3;
            }
            if (double.IsNaN(SS_NVM_Spread_Percentage) || SS_NVM_Spread_Percentage == 0)
            {
                SS_NVM_Spread_Percentage = 0.5;
            }
        }
    }

    /// <summary>
    /// An ordered collection of profiles whose position matches each profile's Profile_Index in the
    /// list it creates itself.
    /// </summary>
    public class Si533xProfileList : CollectionBase<Si533xProfile>
    {
        private Si533xDesign _design;


        public Si533xProfileList()
        {
        }

        /// <summary>
        /// Design is assigned before Init_List because Init_List reads Design.Meta to count
        /// profiles.
        /// </summary>
        public Si533xProfileList(Si533xDesign design)
        {
            Design = design;
            Init_List();
        }

        [System.Xml.Serialization.XmlIgnore]
        public Si533xDesign Design
        {
            get
            {
                return _design;
            }
            set
            {
                _design = value;
            }
        }

        /// <summary>
        /// Sets the list's design, then lets each profile fill in defaults. The design must be
        /// passed in again because Design is XmlIgnore'd.
        /// </summary>
        public void Post_Deserealization(Si533xDesign design)
        {
            Design = design;
            foreach (var item in Items)
            {
                item.Post_Deserealization(design);
            }
        }

        /// <summary>
        /// Every profile starts at 1.6 MHz loop bandwidth, 3.3 V core supply and I2C address 0x70.
        /// For Si5334 or Si5366 the list ends up with Configuration1 to Configuration3 at indexes 0
        /// to 2; other parts get only Configuration1.
        /// </summary>
        private void Init_List()
        {
            Add(new Si533xProfile()
            {
                Profile = "Configuration1",
                Profile_Index = 0,
                Loop_Bandwidth = Si533xLoopBandwidth.MHz_1_6,
                Core_VDD = 3.3,
                Base_I2C_Address = 0x70,
            });
            if (Design.Meta.Is_Multiprofile)
            {
                Add(new Si533xProfile()
                {
                    Profile = "Configuration2",
                    Profile_Index = 1,
                    Loop_Bandwidth = Si533xLoopBandwidth.MHz_1_6,
                    Core_VDD = 3.3,
                    Base_I2C_Address = 0x70,
                });
                Add(new Si533xProfile()
                {
                    Profile = "Configuration3",
                    Profile_Index = 2,
                    Loop_Bandwidth = Si533xLoopBandwidth.MHz_1_6,
                    Core_VDD = 3.3,
                    Base_I2C_Address = 0x70,
                });
            }
        }
    }
}
