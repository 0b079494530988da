/*
 * Writes a design's register map out as one report file per format the map offers, plus a C
 * header, all in an existing destination folder. Export takes its inputs from
 * DUTRegisterMapCustomerExportPrefs and prefers an in-memory design over loading the first device
 * of a project file. A separate exception type carries a list of error texts for a part family and
 * joins them into its message.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.IO;
using System.Xml.Serialization;

using SE = System.Environment;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class DUTRegisterMapCustomerExporter
    {
        public DUTRegisterMapCustomerExporter()
        {
        }

        public static void Export( DUTRegisterMapCustomerExportPrefs prefs )
        {
            ISingleDeviceDesign design;
            // A design set on the prefs wins; the project file is read only when no design is
            // given, and only its first device is used.
            if( prefs.Design != null )
                design = prefs.Design;
            else if( !string.IsNullOrEmpty( prefs.Project_File ) )
            {
                var project = XmlSerializableClass< TimingProject >.Deserialize( prefs.Project_File );
                if( project.Devices == null || project.Devices.Count == 0 || !( project.Devices[0] is ISingleDeviceDesign ) )
                    throw new Exception( "Project file must contain at least one device which isn't Si564 or T14x0." );
                design = ( ISingleDeviceDesign )project.Devices[0];
            }
            else
                throw new ArgumentException( $"Project file or design cannot be null or empty." );
            
            if( string.IsNullOrEmpty( prefs.Dest_Folder ) )
                throw new ArgumentException( $"Destination folder can't be null or empty." );
            if( !Directory.Exists( prefs.Dest_Folder ) )
                throw new ArgumentException( $"Destination folder \"{prefs.Dest_Folder}\" doesn't exist." );

            // All names share one stem. For part name P1 and revision B, files go to
            // Dest_Folder/P1_B_CGIT_RegMap.<ext>, the description is P1-B, and the C prefixes are
            // p1_b_ and P1_B_. Without a revision, the revision parts are left out.
            var description = design.Part_Name;
            var file_name = Path.Combine( prefs.Dest_Folder, design.Part_Name );
            var custom_name = design.Part_Name;
            if( !string.IsNullOrEmpty( design.Device_Revision ) )
            {
                file_name += $"_{design.Device_Revision}";
                description += $"-{design.Device_Revision}";
                custom_name += $"_{design.Device_Revision}";
            }
            file_name += "_CGIT_RegMap";

            // Writes one text file per report format, each with the extension that format maps to;
            // an existing file of that name is overwritten.
            foreach( var format in design.Reg_Map.Report_Formats )
            {
                var report = design.Reg_Map.Regmap_Report( format, design.Part_ID, false, false );
                File.WriteAllText( file_name + "." + format.To_File_Extension(), report );
            }

            var options = new CustomerCCodeOptions
            {
                Part_ID = design.Part_ID,

                C_Identifier_Prefix = custom_name.ToLower() + "_",
                C_Macro_Prefix = custom_name.ToUpper() + "_",

                Part_Description = description,
            };
            // The C header uses the same stem with .h and the options built above.
            design.Reg_Map.Export_Customer_C_Code( options, file_name + ".h" );

        }
    }

    [Serializable]
    public class DUTRegisterMapCustomerExportPrefs : NotifyPropertyChanged
    {
        public static string Project_File_Key;
        public static string Design_Key;
        public static string Dest_Folder_Key;
        public DUTRegisterMapCustomerExportPrefs()
        {
        }
        public string Project_File
        {
            get => Get< string >();
            set => Set( value );
        }

        /// <summary>
        /// Not serialized, so a reloaded prefs object has no design and Export falls back to
        /// Project_File.
        /// </summary>
        [XmlIgnore]
        public ISingleDeviceDesign Design
        {
            get => Get< ISingleDeviceDesign >();
            set => Set( value );
        }
        public string Dest_Folder
        {
            get => Get< string >();
            set => Set( value );
        }
    }

    /// <summary>
    /// Custom register map names for a part family could not be fully processed.
    /// </summary>
    public class DUTRegisterMapCustomerNameMapException : ApplicationException
    {
        /// <summary>
        /// The message names the family and lists all errors, one per line, and the list itself
        /// stays on Errors for callers.
        /// </summary>
        public DUTRegisterMapCustomerNameMapException( PartFamilyID part_family_id, StringList errors ) : 
            base( "Unable to parse custom register map names for part family {0}: {1}", part_family_id, errors.Join( SE.NewLine ) )
        {
            Errors = errors;
        }

        /// <summary>
        /// Copies any sequence of error texts into a StringList and defers to the constructor
        /// above.
        /// </summary>
        public DUTRegisterMapCustomerNameMapException( PartFamilyID part_family_id, System.Collections.Generic.IEnumerable<string> errors ) : this( part_family_id, new StringList( errors ) ) { }

        public StringList Errors { get; private set; }
    }
}
