/*
 * Builds the Si55xx factory preload (PTE) text file by overriding the section hooks of
 * PyPTEFileGenerator. Ready_Design computes and validates the frequency plan. Add_Header and
 * Add_Metadata write comment banners, and Define_Metadata supplies key/value items. Add_Burns
 * exports the burn files and emits one checksummed section per known image. Add_Debug dumps a
 * readable setup report, design hashes, variable state and per-bank plan details. The Burns field
 * is shared state: Add_Burns fills it and Add_Debug reads its Plans, so Add_Burns has to run
 * before Add_Debug.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public class Si55xxPTEFileGenerator : PyPTEFileGenerator
    {
        private readonly Si55xxDesign Design;
        /// <summary>
        /// Null until Add_Burns exports the burn files; Add_Debug dereferences it to reach the bank
        /// A and B plans.
        /// </summary>
        private Si55xxBurnfiles Burns = null;

        public Si55xxPTEFileGenerator( Si55xxDesign design )
        {
            Design = design;
        }

        protected override void Ready_Design()
        {
            // design must have freq plan calculated before reporting
            Design.Compute_Freq_Plan();
            // Validation follows Compute_Freq_Plan so that it checks the plan just computed,
            // against DeviceTarget.Current.
            Design.Validate_Ready_For_DUT_Write( DeviceTarget.Current );
        }

        //////////////////////////////////////////////////////

        protected override void Add_Header()
        {
            Add_Comment( "********************************************************************" );
            Add_Comment( "" );
            Add_Comment( "Factory Preload Design Informational Dump" );
            Add_Comment( "Part number: {0}", Design.Part_Number );
            Add_Comment( "Clock source.................. {0}", Design.Py.Source_Type );
            // Only crystal sources get this extra line; every other source type prints just the
            // source type.
            if ( Design.Py.Source_Type == PyFreqPlannerCodeSource.Crystal )
                Add_Comment( "Clock period.................. {0}", Design.Py.Source_Dir );
            Add_Comment( "Firmware version.............. {0}", Design.Firmware_Version.ToString() );
            Add_Comment( "Planner version............... {0}", Design.Planner_Version_And_Date );
            Add_Comment( "PTE File...................... {0}", Design.Filename );
            // A null, empty or whitespace-only design ID is printed as "-" so the field is never
            // blank.
            Add_Comment( "Design ID().............. {0}", String.IsNullOrWhiteSpace( Design.Design_ID ) ? "-" : Design.Design_ID );
            Add_Comment( "");
            // Stamps the local generation time, so two runs on the same design give different
            // headers.
            Add_Comment( DateTime.Now + EOL );

        }

        //////////////////////////////////////////////////////

        protected override IEnumerable<MetaDataItem> Define_Metadata()
        {
            // Items are produced lazily by yield, so each Design property is read only when the
            // caller enumerates that item.
            yield return new MetaDataItem( "DEVICE_IDENTIFIER", Design.Part_Number );
            yield return new MetaDataItem( "DEVICE_PART_NAME", Design.Part_Name_Ungraded );
            yield return new MetaDataItem( "DEVICE_GRADE_ID", Design.Device_Grade );
            yield return new MetaDataItem( "DEVICE_MASK_VERSION", Design.Device_Revision_For_Write );
            yield return new MetaDataItem( "PACKAGE_AND_TEMP", Design.Part_Package_And_Temp );
            yield return new MetaDataItem( "HOST_DEVICE_REVISION", Design.Die_Revision_For_Write );
            // Without an OPN, both ROM fields take the base class's nr value instead of reading
            // OPN_ID or OPN_Revision.
            yield return new MetaDataItem( "ROM_OPN", Design.Has_OPN ? Design.OPN_ID : nr );
            yield return new MetaDataItem( "ROM_OPN_REV", Design.Has_OPN ? Design.OPN_Revision.ToString() : nr );
            yield return new MetaDataItem( "HOST_DEVICE_MODE", Design.Config.Host.Mode.ToString().ToUpperInvariant() );
            // Formats the address as at least two uppercase hex digits, so 104 becomes "0x68".
            yield return new MetaDataItem( "HOST_I2C_CMD_BASE_ADDRESS", String.Format( "0x{0:X2}", Design.Config.Host.I2C_Base_Address ) );

            Version fv = Design.Firmware_Version;
            yield return new MetaDataItem( "FIRMWARE_VERSION_MAJOR", fv.Major );
            yield return new MetaDataItem( "FIRMWARE_VERSION_MINOR", fv.Minor );
            // System.Version gives -1 for Revision or Build when the version was created without
            // them, and that -1 is written as it is.
            yield return new MetaDataItem( "FIRMWARE_VERSION_RELEASE", fv.Revision );
            yield return new MetaDataItem( "FIRMWARE_VERSION_BUILD", fv.Build );

            Version pv = Design.Planner_Version;
            // A null planner version makes each field "n/r" through Value_Or_NR instead of throwing.
            yield return new MetaDataItem( "PLANNER_VERSION_MAJOR", Value_Or_NR( pv?.Major ) );
            yield return new MetaDataItem( "PLANNER_VERSION_MINOR", Value_Or_NR( pv?.Minor ) );
            yield return new MetaDataItem( "PLANNER_VERSION_BUILD", Value_Or_NR( pv?.Build ) );
            yield return new MetaDataItem( "PLANNER_VERSION_REVISION", Value_Or_NR( pv?.Revision ) );
        }

        /// <summary>
        /// Turns null into the literal "n/r" and anything else into its ToString, so 3 gives "3".
        /// </summary>
        internal static string Value_Or_NR( object o ) { return o == null ? "n/r" : o.ToString(); }

        //////////////////////////////////////////////////////

        protected override void Add_Debug()
        {
            // Produces a setup-style report with settings and summary turned off, but with
            // confidential details and the unrestricted config included.
            const DesignTextReportOpts.ReportMode mode = DesignTextReportOpts.ReportMode.CSharpSetup;
            DesignTextReportOpts dto = new DesignTextReportOpts()
            {
                Report_Mode = mode,
                Include_Settings = false,
                Include_Summary = false,
                Include_Customer_Confidential_Details = true,
                Limit_Config_To_Plan_Related = false
            };

            // The report text is built before any section is added and becomes the first debug
            // section.
            string s = Design.ToDetailedString( dto);

            base.Add_Debug_Section( "Readable OpCode Source", "Target device programmable configuration in readable format, built from the same source used for programming device.", s );
            string temp = null;
            // The header hash and the two bank hashes reuse temp, and each is written to its own
            // section before temp is overwritten.
            temp = Design.Create_Part_Metadata_Hash();
            base.Add_Debug_Section( "Hash of Design - Header Section", "Frequency plan design - header portion ", temp );
            temp = Design.Create_Design_Hash( PyBank.A );
            base.Add_Debug_Section( "Hash of Design - PLL A Portion with General Frequency Plan", "Frequency plan design for PLL A. ( with high level frequency plan calculations datum -- ROM:0x4EA3 ) ", temp );
            temp = Design.Create_Design_Hash( PyBank.B );
            base.Add_Debug_Section( "Hash of Design - PLL B Portion with General Frequency Plan", "Frequency plan design for PLL B. ( with high level frequency plan calculations datum -- ROM:0x4EA3 ) ", temp );            
            string x = Design.Export_Variable_State();
            
            base.Add_Debug_Section( "Equation Variable State", "Dictionary of key parameters and their values.  This view is intentionally unsorted.", x );

            // Reads the plans from Burns, so Add_Burns must already have run or this throws a
            // NullReferenceException.
            base.Add_FPB_Calc_Plan_Debug( this.Burns.Plans[ PyBank.A ], "A" );
            base.Add_FPB_Calc_Plan_Debug( this.Burns.Plans[ PyBank.B ], "B" );
        }

        //////////////////////////////////////////////////////

        protected override void Add_Burns()
        {
            // Keeps the export in the Burns field so that Add_Debug can later reach the per-bank
            // plans.
            Burns = Design.Export_Burnfiles( true );

            // This fixed list sets the order of burn sections in the file, and images not listed
            // here are never written even if exported.
            List<Si55xxProgrammingFileID> ids = new List<Si55xxProgrammingFileID>() 
            { 
                Si55xxProgrammingFileID.ZalvolixPlan, 
                Si55xxProgrammingFileID.Bootloader001Patch, 
                Si55xxProgrammingFileID.Application, 
                Si55xxProgrammingFileID.UserPlan 
            };

            foreach ( Si55xxProgrammingFileID id in ids )
            {
                Si55xxProgrammingFileInfo header = Si55xxGlobals.Progfile( id );

                // An image missing from the exported data is skipped silently, so a design may
                // produce fewer than four burn sections.
                if ( Burns.Data.ContainsKey( header.ID ) )
                {
                    byte[] data = Burns.Data[ header.ID ];
                    // The checksum is computed over the raw image using that image's length
                    // position from its header info, then passed with the bytes to the base
                    // section writer.
                    uint gooduintval = PyDesignUtils.Calc_Burnfile_Checksum( data, header.Length_Position_In_Burnfile );
                    base.Add_Burn_Section( header.Basename, header.Description_For_PTE_File, data, gooduintval ) ;
                }
            }
        }

        protected override void Add_Metadata()
        {
            // Blank lines and star banners come before the legend, and base.Add_Metadata runs
            // last, so its output follows them.
            this.SB.AppendLine();
            this.Add_Comment( "********************************************************************" );
            this.Add_Comment( "" );
            this.Add_Comment( "********************************************************************" );
            this.Add_Comment( "********************************************************************" );
            this.Add_Comment( "" );

            this.SB.AppendLine();
            this.Add_Comment( "********************************************************************" );
            this.Add_Comment( "" );

            // The X, Y and Z legend lines are fixed text, not values computed from the design.
            this.Add_Comment( "PLL Freq...................X" );
            this.Add_Comment( "Synth Freq.................Y" );
            this.Add_Comment( "(PLL Freq X / Synth Freq Y)(Z)" );
            this.Add_Comment( "" );
            this.Add_Comment( "********************************************************************" );

            base.Add_Metadata();
        }

    }
}
