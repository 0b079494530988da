/*
 * Holds process-wide settings, message texts and tables shared by the device code: the part family
 * table, the part table, unit fractions, reserved I2C addresses and decimal-place limits. Families
 * and Percentages are filled once by the static constructor. Parts is rebuilt lazily whenever the
 * set of part family service keys changes. The label and invalid-frequency strings have no
 * initializer here and stay null until assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Misc
{
    //****************************************************************************
    // This does a full refresh of Parts database if it appears to change.
    //
    public static class TimingDeviceGlobals
    {
        // For determining if Parts dictionary should be updated.
        private static string Part_IDs_As_Text;
        /// <summary>
        /// Replaced whole by Parts whenever the key signature changes.
        /// </summary>
        private static PartDictionary _Parts;

        //------------------------------------------------------------------
        public static PartDictionary Parts
        //------------------------------------------------------------------
        {
            get
            {
                // The service keys joined by Qs serve as a change signature. Part_IDs_As_Text
                // starts null, so the first read builds the dictionary unless this text is also
                // null.
                var text = PartFamilyServices.Services.Keys.Select(k => k.ToString()).Qs();
                if (Part_IDs_As_Text != text)
                {
                    // The dictionary is built before the signature is stored, so if
                    // PartDictionary's constructor throws, the old text stays and the next read
                    // tries again.
                    _Parts = new PartDictionary();
                    Part_IDs_As_Text = text;
                }
                return _Parts;
            }
        }

        private static PartFamilyDictionary _Families;

        /// <summary>
        /// Each entry is the fraction one unit stands for; for example, PCT maps to 0.01 and PPM to
        /// 0.000001.
        /// </summary>
        public static readonly Dictionary<string, double> Percentages = new Dictionary<string, double>();

        /// <summary>
        /// Expression references with these prefixes name the planner's scores, which are not
        /// clocks, so the expression evaluator does not look them up among the clocks.
        /// </summary>
        public const string Expression_Reference_LP_Score_Prefix = "LP_SCORE";
        public const string Expression_Reference_CS_Score_Prefix = "CS_SCORE";

        //==================================================================
        #region Fields

        public static readonly byte[] Reserved_I2C_Addresses = {0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 
                                                                0x78, 0x79, 0x7A, 0x7B, 0x7C, 0x7D, 0x7E, 0x7F};

        public static int Max_Frequency_Decimal_Places = 16;
        public static int Max_Frequency_Decimal_Places_Compact = 6;
        public static int Max_Seconds_Decimal_Places = 16;

        public static int Max_Divider_Decimal_Places = 12;

        /// <summary>
        /// These texts are fixed from PluginTitle when the type initializes.
        /// </summary>
        public static string No_Inputs_Warning = $"{PluginTitle.ClockBuilderLab} does not support setup of parts with zero inputs. You can still program this part using the {PluginTitle.FieldProgrammer} add-on application.";
        public static string No_Outputs_Warning = $"{PluginTitle.ClockBuilderLab} does not support setup of parts with zero outputs. You can still program this part using the {PluginTitle.FieldProgrammer} add-on application.";
        public static string No_Inputs_Has_Outputs_Error = $"This part has no inputs. You can program this part using the {PluginTitle.FieldProgrammer} add-on application.";

        public static FieldProgrammerDeviceFamilyDictionary Field_Programmer_Device_Families = new FieldProgrammerDeviceFamilyDictionary();

        /// <summary>
        /// The extension a design's project file is saved with (SingleDeviceDesign's default
        /// project file name, TimingUtils.Is_CBPro_Project_File).
        /// </summary>
        public static string Project_Extension = ".cbpro";
        /// <summary>
        /// Reads Project_Extension on each call, so assigning Project_Extension changes both.
        /// </summary>
        public static string Project_Filename_Extension { get { return Project_Extension; } }
        public static string Explain_Why_No_Write_To_Multiprofile_Master;
        public static string Si538x_Family_Label;

        /// <summary>
        /// The formatting extension methods return this for a null fraction. It has no initializer,
        /// so it is null until assigned.
        /// </summary>
        public static string INVALID_FREQUENCY_STRING;
        public static string Mock1_Family_Label;
        public static string Mock2_Family_Label;
        public static string Si5128x_Family_Label;
        public static string Si535x_Family_Label;
        public static string Si5302_Family_Label;
        public static string Si5332_Family_Label;
        public static string Si52200_Family_Label;
        public static string Si533x_Family_Label;
        public static string Si55xx_Family_Label;
        public static string PTP_Module_Family_Label;

        #endregion

        //==================================================================
        #region Child Dictionaries

        #region PartFamilies

        //---------------------------------------------------------
        /// <summary>
        /// Container for all <see cref="PartFamily"/> instances.
        /// Keyed on <see cref="PartFamilyID"/>.
        /// </summary>
        public static PartFamilyDictionary Families
        {
            get
            {
                return _Families;
            }
            // Private, so only this class can assign it, and only the static constructor does.
            private set
            {
                _Families = value;
            }
        }
        #endregion

        #endregion


        //==================================================================
        #region Constructor

        static TimingDeviceGlobals()
        {
            // The Percentages initializer runs before this body, so the dictionary already exists.
            // Indexer assignment replaces an entry rather than throwing on a repeated key.
            Percentages[PP.PPM] = 0.000001;
            Percentages[PP.PPB] = 0.000000001;
            Percentages[PP.PPT] = 0.000000000001;
            Percentages[PP.PCT] = 0.01;
            // Built last, so the PartFamilyDictionary constructor reads the family label fields at
            // the values they hold during type initialization.
            Families = new PartFamilyDictionary();
        }

        #endregion

        // The user scratch checks of the Si535x design (its text may be empty, up to 8 characters).
        public static string Design_Misc_User_Scratch_Unspecified_Error = "The user scratch text is not specified.";
        public static string Design_Misc_User_Scratch_Size_Error = "The user scratch text is longer than 8 characters.";
    }

}
