/*
 * Converts per-version baseline spreadsheets or CSV files into archived baseline workbooks. Create
 * scans the source folder for files named like v12.xlsx and parses each one with the XLS or CSV
 * reader chosen by Source_Format. It keeps only NVM-backed settings per target and checks every
 * target against a register map resolved once per run. It then saves one multi-part archive of all
 * versions and targets in the source folder, and one workbook per target in the destination
 * folder. Derived classes supply the folders, the format, the minimum version and, for XLS, the
 * sheet layout, and may override target parsing and skipping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using FlexCel.Core;
using FlexCel.XlsAdapter;

namespace Com.ValmeRix.Timing.Device.IO
{
    public abstract class DUTBaselineUtil
    {
        /// <summary>
        /// Passed unchanged to the family service's Reg_Map in Create; null when the constructor
        /// got none.
        /// </summary>
        public readonly object Regmap_Version;

        public abstract  string Baseline_Source_Folder { get; }
        public abstract  string Baseline_Dest_Folder   { get; }

        /// <summary>Where the program's source tree lies (the baseline folders are in it).</summary>
        protected static string Repo_Top_Dir { get { return A.GeneralUtils.Repo_Top_Dir; } }

        // Determines how the source files are parsed.
        public abstract FormatID Source_Format { get; }

        /// <summary>
        /// Family service resolved once from the constructor's family ID; Create asks it for the
        /// register map.
        /// </summary>
        private readonly PartFamilyService Dut;

        public DUTBaselineUtil( PartFamilyID family_id, object regmap_version = null )
        {
            Regmap_Version  = regmap_version;
            Dut             = PartFamilyServices.Service( family_id );
        }

        #region Parse Settings

        /// <summary>
        /// Sheet layout for the XLS reader: the header row of target names, the column holding
        /// setting names, and the inclusive range of target columns. These defaults throw, so a
        /// derivation using FormatID.XLS must override all four.
        /// </summary>
        protected virtual int XLS_Start_Row       => throw new NotSupportedException();
        protected virtual int XLS_Setting_ID_Col  => throw new NotSupportedException();
        protected virtual int XLS_Part_Start_Col  => throw new NotSupportedException();
        protected virtual int XLS_Part_End_Col    => throw new NotSupportedException();

        #endregion

        /// <summary>
        /// Read in Create for every file that passes the name and extension filters, so a
        /// derivation whose source folder holds such a file must override it; versions below it are
        /// logged and skipped.
        /// </summary>
        protected virtual int Min_Baseline_ID_To_Process => throw new NotSupportedException();


        /// <summary>
        /// Create handles only XLS and CSV; any other Source_Format gets past the extension filters
        /// and then throws in the parser switch.
        /// </summary>
        public enum FormatID
        {
            XLS,
            CSV,
            // Members that callers name, with values of their own.
            DUT_Baseline_3,
            HEX8,
            PSNV,
            Project_File,
            WorkingFolder,
            XML,

        }

        /// <summary>
        /// Builds the archives from the whole source folder in one pass. It throws if the folder
        /// yields no version, if a parsed file yields no target, if a setting is unknown to the
        /// register map, or if a target lacks an NVM-backed setting.
        /// </summary>
        public void Create()
        {
            var baseline_by_version  = new DUTMultiPartBaselineArchive.VersionDictionary();
            var all_targets          = new HashSet<BaselineTarget>();
            var regmap               = Dut.Reg_Map( Regmap_Version );

            foreach( var file in Directory.GetFiles( Baseline_Source_Folder ) )
            {
                // A name counts only if it is a 'v', digits, a dot and a word-character extension.
                // For example, v12.xlsx gives version 12, while v12.backup.xlsx and notes.txt are
                // ignored.
                var m = Regex.Match( Path.GetFileName( file ), @"^v(\d+)\.\w+$" );
                if( m.Success )
                {
                    var version = int.Parse(m.Result( "$1" ));
                    var ext     = Path.GetExtension( file ).ToLower();

                    // CSV sources must carry a .txt extension, and XLS sources any extension
                    // starting with .xls (.xls, .xlsx, .xlsm); both checks use the lower-cased
                    // extension.
                    if( Source_Format == FormatID.CSV && ext != ".txt" ) continue;

                    if( Source_Format == FormatID.XLS &&!ext.StartsWith( ".xls" ) ) continue;

                    if( version < Min_Baseline_ID_To_Process )
                    {
                        TimingLogger.OnMiscMessage( null, "Baseline version {0} is < Min_Baseline_ID_To_Process = {0}.  Version is being skipped...  This is for forward compatibility with XI tools.  This may need resolved if unexpected.", version );
                        continue;
                    }

                    TimingLogger.OnMiscMessage( null, "Converting version {0} baselines from formatted data \"{1}\".", version, file );

                    // The version entry is created before parsing, so a version whose targets are
                    // all skipped still counts toward the non-empty check below and is written
                    // with no targets.
                    baseline_by_version[version] = new DUTMultiPartBaselineArchive.PartDictionary();

                    var baseline_src_file = file;

                    var baseline_by_target_for_version = Source_Format switch {
                        FormatID.XLS =>  Get_XLS_Baseline_For_Version( baseline_src_file ),
                        FormatID.CSV =>  Get_CSV_Baseline_For_Version( baseline_src_file ),
                        _            =>  throw new Exception( $"Unknown {nameof( DUTBaselineUtil )}.{nameof( Source_Format )}." ),
                    };

                    if( baseline_by_target_for_version.Keys.Count == 0 )
                        throw new ApplicationException( "Unable to extract any baselines from mandatory workbook \"{0}\".", file );

                    foreach( var target in baseline_by_target_for_version.Keys )
                    {
                        // Skipped targets get no entry in this version and are not added to
                        // all_targets, so they get no single-part workbook unless another version
                        // keeps them.
                        if( Skip_Target( target ) )
                        {
                            TimingLogger.OnMiscMessage( null, "Skipping target \"{0}\".", target );
                            continue;
                        }

                        all_targets.Add( target );

                        baseline_by_version[version][target] = new DUTSettingsDictionary();

                        foreach( var setting_name in baseline_by_target_for_version[target].Keys )
                        {
                            // Every setting in the source must be known to the register map,
                            // NVM-backed or not, but only NVM-backed values are stored.
                            if( !regmap.Has_Setting( setting_name ) )
                                throw new ApplicationException( "DUT setting named \"{0}\" isn't a known setting for this version of the regmap.  " +
                                                                "Unable to process firmware baselines.", setting_name );

                            if( regmap[setting_name].Is_NVM_Backed )
                                baseline_by_version[version][target][setting_name] = baseline_by_target_for_version[target][setting_name];
                        }

                        // The reverse check: each NVM-backed regmap setting must have a value in
                        // the source for this target, and all gaps are reported together in one
                        // exception.
                        var missing_settings = new StringList();
                        foreach( var setting in regmap.Settings )
                        {
                            if( !setting.Is_NVM_Backed ) continue;

                            if( !baseline_by_target_for_version[target].ContainsKey( setting.Name ) )
                                missing_settings.Add( setting.Name );
                        }

                        if( missing_settings.Length > 0 )
                            throw new ApplicationException( "Missing baseline for the following settings: {0}.", ArrayUtils.Join( missing_settings, ", " ) );
                    }
                }

            }

            if( baseline_by_version.Count == 0 )
                throw new ApplicationException( "Unable to find any firmware baseline data in \"{0}\".", Baseline_Source_Folder );


            // create new multi-part archive

            var multi_part_archive = new DUTMultiPartBaselineArchive();

            multi_part_archive.Baselines = baseline_by_version;
            // Targets are ordered by their text form and versions ascending, so the archive lists
            // them the same way whatever order the directory returns files in.
            multi_part_archive.Targets   = all_targets.OrderBy( ( t ) => t.ToString() ).ToArray();
            multi_part_archive.Versions  = baseline_by_version.Keys.OrderBy( ( v ) => v ).ToArray();
            // The multi-part archive goes into the source folder, under the archive type's default
            // file name.
            string file_path             = Get_Multi_Part_Archive_File_Path();

            FileUtils.Ensure_Parent_Directory_Exists( Path.GetDirectoryName( file_path ) );
            multi_part_archive.XLS_Save( file_path );

            TimingLogger.OnMiscMessage( null, "Wrote firmware baselines in multi-part archive to \"{0}\"", file_path );


            foreach (var target in multi_part_archive.Targets)
            {
                var single_part_archive = new DUTSinglePartBaselineArchive();

                single_part_archive.Target     = target;
                single_part_archive.Baselines  = new DUTSinglePartBaselineArchive.VersionDictionary();

                // Collects, per target, each version that has a non-empty baseline for it;
                // versions where the lookup returns null or an empty dictionary are left out of
                // that target's workbook.
                foreach ( var version in multi_part_archive.Versions)
                {
                    var baseline = baseline_by_version[version].Get_From_Target( target );

                    if ( baseline == null || baseline.Count == 0 ) continue;

                    single_part_archive.Baselines[version] = baseline;
                }

                single_part_archive.Versions = single_part_archive.Baselines.Keys.OrderBy( ( v ) => v ).ToArray();

                // Each target's workbook is named from the target's text form plus .xlsx, in the
                // destination folder.
                file_path = Get_Single_Part_Archive_File_Path( target );
                FileUtils.Ensure_Parent_Directory_Exists( Path.GetDirectoryName( file_path ) );
                single_part_archive.XLS_Save( file_path );

                TimingLogger.OnMiscMessage( null, "Wrote available baselines for {0} to \"{1}\"", target, file_path );
            }
        }

        private string Get_Multi_Part_Archive_File_Path() => Path.Combine( Baseline_Source_Folder, DUTMultiPartBaselineArchive.SOURCE_FILE_NAME_DEFAULT );

        private string Get_Single_Part_Archive_File_Path( BaselineTarget target ) => Path.Combine( Baseline_Dest_Folder, target + ".xlsx" );

        /// <summary>
        /// Allows derivations to skip specific parts based upon potential aliasing/ambiguity in a multi part package.
        /// </summary>
        protected virtual bool Skip_Target( BaselineTarget target ) => false;

        /// <summary>
        /// Reads the first sheet. A header row holds target names across the configured columns,
        /// and each row below it holds one setting, until the setting-name cell is empty.
        /// </summary>
        protected virtual DUTMultiPartBaselineArchive.PartDictionary Get_XLS_Baseline_For_Version( string baseline_xls_filename )
        {
            var return_me = new DUTMultiPartBaselineArchive.PartDictionary();

            var xls = new XlsFile(false);

            xls.Open( baseline_xls_filename );
            xls.ActiveSheet = 1;

            var col_map     = new Dictionary<BaselineTarget, int>();
            int row         = XLS_Start_Row;

            for( int col = XLS_Part_Start_Col; col <= XLS_Part_End_Col; col++ )
            {
                string target;
                // A header cell that is not a string fails the cast and is skipped, as is a blank
                // one.
                try
                {
                    target = ( string )xls.GetCellValue( row, col );
                    if( string.IsNullOrWhiteSpace( target ) ) continue;
                }
                catch
                {
                    continue;
                }

                try
                {
                    // Headers that Parse_Target rejects are dropped silently; a target named in
                    // two columns keeps the later column and a fresh dictionary.
                    var BaselineTarget = Parse_Target( target );
                    col_map[BaselineTarget]           = col;
                    return_me[BaselineTarget] = new DUTSettingsDictionary();
                }
                catch { }
            }

            while( true )
            {
                ++row;

                // A non-string cell in the setting-name column throws here uncaught; an empty one
                // ends the sheet.
                var setting_name = ( string )xls.GetCellValue( row, XLS_Setting_ID_Col );
                if( string.IsNullOrEmpty( setting_name ) ) break;

                foreach( var BaselineTarget in col_map.Keys )
                {
                    var col = col_map[BaselineTarget];

                    var value = xls.GetCellValue( row, col );
                    try
                    {
                        // Unboxing needs a numeric cell stored as double, so text or empty cells
                        // fail here and are rethrown with their row and column. A value such as
                        // 3.7 passes the range check and is truncated to 3 by the ulong cast; -1
                        // is rejected.
                        var double_val = ( double )value;
                        if( ( double_val < 0 ) || ( double_val > ulong.MaxValue ) )
                            throw new Exception( "Value must be >= 0 and <= ulong.MaxValue" );

                        return_me[BaselineTarget][setting_name] = ( ulong )double_val;
                    }
                    catch( Exception ex )
                    {
                        throw new ApplicationException( ex, "Unable to process XLS file cell at row {0}, column {1} containing value \"{2}\"", row, col, value );
                    }
                }
            }

            return return_me;
        }

        /// <summary>
        /// Reads a header line of column names and finds the setting-name column by one of two
        /// exact titles. Every other column whose title Parse_Target accepts becomes a target.
        /// </summary>
        protected virtual DUTMultiPartBaselineArchive.PartDictionary Get_CSV_Baseline_For_Version( string baseline_csv_filename )
        {
            var return_me = new DUTMultiPartBaselineArchive.PartDictionary();

            var reader = new CSVReader( baseline_csv_filename );

            var col_map = new Dictionary<BaselineTarget, int>();
            var fields  = reader.ReadLine();
            var setting_name_col = ArrayUtils.IndexOf( fields, "Regmap Setting" );
            if( setting_name_col == -1 ) setting_name_col = ArrayUtils.IndexOf( fields, "Regmap isSetting" );

            if( setting_name_col == -1 )
                throw new ApplicationException( "Baseline CSV file \"{0}\" is missing a \"Regmap Setting\" column...", baseline_csv_filename );

            for( int i = 0; i < fields.Length; i++ )
            {
                if( setting_name_col == i ) continue;

                try
                {
                    var BaselineTarget = Parse_Target( fields[i] );
                    col_map[BaselineTarget]   = i;
                    return_me[BaselineTarget] = new DUTSettingsDictionary();
                }
                catch { }
            }

            int row = 1;
            // Each further line is one setting. A line too short to reach a target's column leaves
            // that setting unset for that target, and Create's missing-settings check then reports
            // it if the setting is NVM-backed.
            while( ( fields = reader.ReadLine() ) != null )
            {
                ++row;

                var setting_name = fields[setting_name_col];

                foreach( var BaselineTarget in col_map.Keys )
                {
                    var col = col_map[BaselineTarget];
                    if( col >= fields.Length ) continue;
                    return_me[BaselineTarget][setting_name] = NumberUtils.Parse_Number( fields[col] );
                }
            }

            return return_me;
        }

        /// <summary>
        /// Allows derivations to parse part names based upon different rules.
        /// </summary>
        protected virtual BaselineTarget Parse_Target(string target )
        {
            // Any exception thrown here is swallowed by both header scans, which is how columns
            // that are not part names get ignored.
            return new BaselineTarget
            {
                Part_ID       = EnumUtils.To_Enum< PartID >( false, target )
            };
        }
    }

}
