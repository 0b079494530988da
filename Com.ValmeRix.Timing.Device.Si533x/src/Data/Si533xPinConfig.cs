/*
 * Holds one device pin's settings: its Index, its chosen Control_Function and the functions it may
 * take. Index and Control_Function are stored through the base class's Get_Value and Set_Value.
 * Design and Available_Functions are XmlIgnore'd and kept in plain fields. After XML loading they
 * are empty until Post_Deserialize supplies them again, which Si533xPinConfigList does from the
 * part's pin library.
 */
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    using System.Xml.Serialization;

    public class Si533xPinConfig : NotifyPropertyChanged
    {
        private Si533xDesign _design;

        public static string Index_Key;
        public static string Control_Function_Key;

        private Si533xPinControlledFunction[] _available_function;

        /// <summary>
        /// A parameterless constructor, as XmlSerializer needs to create instances while loading.
        /// </summary>
        public Si533xPinConfig()
        {

        }

        public Si533xPinConfig(Si533xDesign design, int index, params Si533xPinControlledFunction[] available_functions)
        {
            Design = design;
            Index = index;
            Available_Functions = available_functions;
        }

        [XmlIgnore]
        public Si533xDesign Design
        {
            get
            {
                return _design;
            }
            private set
            {
                _design = value;
            }
        }

        public int Index
        {
            get
            {
                return Get_Value<int>("Index");
            }
            set
            {
                Set_Value(nameof(Index), value);
            }
        }

        /// <summary>
        /// Built from Index alone, so a pin with Index 3 is named "Pin3".
        /// </summary>
        [XmlIgnore]
        public string Name => "Pin" + Index.ToString();

        /// <summary>
        /// Maps the pin index to its package position for the current part. It reads
        /// Design.Part_ID, so it needs Design to be set.
        /// </summary>
        [XmlIgnore]
        public int Package_Index
        {
            get
            {
                return Si533xUtils.Get_Pin_Package_Index(Design.Part_ID, Index);
            }
        }

        [XmlIgnore]
        public Si533xPinControlledFunction[] Available_Functions
        {
            get
            {
                return _available_function;
            }
            private set
            {
                _available_function = value;
            }
        }

        public Si533xPinControlledFunction Control_Function
        {
            get
            {
                return Get_Value<Si533xPinControlledFunction>("Control_Function");
            }
            set
            {
                Set_Value(nameof(Control_Function), value);
            }
        }

        /// <summary>
        /// Restores the two XmlIgnore'd members after loading; the stored Index and
        /// Control_Function are left as they were read.
        /// </summary>
        public void Post_Deserialize(Si533xDesign design, Si533xMiscConfig misc, params Si533xPinControlledFunction[] available_functions)
        {
            Design = design;
            Available_Functions = available_functions;
        }

        // Members that callers name: the name a property change is raised under.
        public static string NM(string property_name)
        {
            return property_name;
        }
    }
}
