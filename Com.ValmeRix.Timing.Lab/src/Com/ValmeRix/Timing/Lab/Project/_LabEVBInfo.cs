using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Lab.Project
{
    /// <summary>
    ///  Represents a type of EVB currently used in a lab project
    /// </summary>
    public class LabEVB : LabProjectItem
    {
        public static string Script_Token_1;
        public static string Script_Token_2;
        public static string Script_Token_3;
        public static string Script_Token_4;

        // ...........................................................................
        #region Construction
        // ...............................................
        public LabEVB()
        {
            // A new board starts with a default name and unknown part and family, so Info finds no
            // entry until Family_ID is set.
            Name = ARU.ZZ(0xd9d);
            Part_ID = PartID.Unknown;
            Family_ID = PartFamilyID.None;
        }

        #endregion

        /// <summary>
        ///  EVB type (e.g. Si5341EVB)
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(ARU.ZZ(0x10d0)); }
            set { SetValue(ARU.ZZ(0x10d0), value); }
        }

        /// <summary>
        ///  The family ID of the DUT in the board
        /// </summary>
        public PartFamilyID Family_ID
        {
            get { return (PartFamilyID)GetValue(ARU.ZZ(0xdb3)); }
            set { SetValue(ARU.ZZ(0xdb3), value); }
        }

        /// <summary>
        ///  Get the API info for this board type
        /// </summary>
        public LabEVBInfo Info
        {
            // Returns null when no registered board info matches Family_ID, for example while it
            // is still None.
            get { return LabAPIGlobals.EVB_Infos.FirstOrDefault((info) => info.Family_ID==Family_ID); }
        }



        /// <summary>
        ///  The part ID of the DUT (e.g. Si5341-A-GM)
        /// </summary>
        public PartID Part_ID
        {
            get { return (PartID)GetValue(ARU.ZZ(0xdb5)); }
            set { SetValue(ARU.ZZ(0xdb5), value); }
        }

        /// <summary>
        ///  The serial number of the EVB; optional
        /// </summary>
        public string Serial_Num
        {
            get { return (string)GetValue(ARU.ZZ(0xdb6)); }
            set { SetValue(ARU.ZZ(0xdb6), value); }
        }

        // ...................................................................................
        #region LabProjectElement
        // .................................................................................

        /// <summary>
        ///  Writes the script method to the script file
        /// </summary>
        /// <param name="writer"> </param>
        public override void Write_Script(LabProjectScriptWriter writer)
        {
            // Info must resolve here; with Family_ID unset, Info is null and this line throws
            // before anything is written.
            writer.Write(ARU.ZZ(0x1145), this.Name, Info.API_Class.Lead_Part_Name, Part_ID);
            // The serial number is optional, so its fragment is written only when it is non-empty.
            if (!string.IsNullOrEmpty(Serial_Num))
                writer.Write(ARU.ZZ(0x117e), Serial_Num);
            // Ends the board declaration that the two Write calls above began.
            writer.WriteLine(ARU.ZZ(0xf19));
        }

        #endregion

    }

    //---------------------------------------------------------------------------------
    /// <summary>
    ///  The definition of board type information
    /// </summary>
    public class LabEVBInfo
    {
        /// <summary>
        /// Fixed at construction; the other properties are all looked up again from this ID on
        /// every read.
        /// </summary>
        readonly public PartFamilyID Family_ID;
        public LabEVBInfo(PartFamilyID ID)
        {
            Family_ID = ID;
        }

        public string Label { get { return API_Class.Label; } }
        public string Lead_Part_Name { get { return API_Class.Lead_Part_Name; } }
        /// <summary>
        /// Looks the family up in the global table on each call, so an ID missing from that table
        /// fails here.
        /// </summary>
        public PartFamily Family { get { return TimingDeviceGlobals.Families[Family_ID]; } }
        /// <summary>
        /// Goes through Family.ID rather than Family_ID, so the family entry must exist before the
        /// service can be found.
        /// </summary>
        public PartFamilyService API_Class { get { return PartFamilyServices.Services[Family.ID]; } }
        public PartFamilyService KZ { get { return API_Class; } }

        public override string ToString()
        {
            return Label;
        }
    }
}
