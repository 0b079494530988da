/*
 * Turns a spreadsheet of status definitions into a sorted list of status groups, each tied to the
 * live, flag and enable settings of a register map, and uses those groups to drive a DUT. Rows
 * come from a CSV stream or the first sheet of an Excel workbook and go through Load_From_Rows,
 * which builds a StatusGroupInfo per data row via Define_Setting_Info and the Make_*_Info helpers.
 * Load then sorts the groups and gathers their settings by type. Alias rows fill a dictionary that
 * later rows read, so row order matters. Set_Enables, Clear_Flags and ToString walk the loaded
 * groups; subclasses supply Take_Snapshot and may override the virtual parsing hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using FlexCel.Core;
using FlexCel.XlsAdapter;

using A;


namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Generic status map whose register map and snapshot types are fixed by a subclass; the nested
    /// StatusGroupInfo holds one parsed spreadsheet row, and the non-generic interface members
    /// forward to the typed members by casting.
    /// </summary>
    public abstract class StatusMap< TRegmap, TStatusSnapshot > : StatusMap, IStatusMap where TRegmap : IDUTRegisterMap where TStatusSnapshot : IStatusSnapshot
    {
        //-----------------------------------------------------------------------
        public class StatusGroupInfo : IStatusGroupInfo
        {
            //-------------------------------------------------------------------

            public string                   Section_Name { get; internal set; }
            /// <summary>
            /// Section numbers count up from 1 as header rows with new names appear; groups read
            /// before any header row get section 0 and an empty section name.
            /// </summary>
            public int                      Section_Num { get; internal set; }
            public StatusMap.StatusLevel    Level { get; internal set; }
            public string                   Prefix { get; internal set; }

            /// <summary>
            /// Live may hold several settings or bits; Num_Items is its item count and Index_Label
            /// indexes its IDs. Flag is null when the flag column is blank or marked as never
            /// present.
            /// </summary>
            public StatusMap.SettingInfo    Live { get; internal set; }
            public StatusMap.SettingInfo    Flag { get; internal set; }
            /// <summary>
            /// Null when the group has no enable settings; otherwise one entry per
            /// semicolon-separated item of the "Enabled By" column.
            /// </summary>
            public StatusMap.WhenSettingInfo[] When { get; internal set; }

            //-------------------------------------------------------------------

            public int                      Num_Items { get { return ( this.Live.Num_Values ); } }

            /// <summary>
            /// Only set from the spreadsheet when When has two or more entries; with fewer it keeps
            /// the enum's default value.
            /// </summary>
            public StatusMap.WhenCondition  When_Condition { get; internal set; }
            /// <summary>
            /// Builds text such as "EN_A=1 OR EN_B=0 ANY" for two enables with condition Any; a
            /// single enable gives "EN_A=1" with no condition word.
            /// </summary>
            public string                   When_Description { get {
                if ( this.When == null ) return ( "always" );
                string crd = this.When.Select( p => p.Pattern + "=" + p.When_Value.ToString() ).Join(" OR ");
                if ( this.When.Count() > 1 ) crd += ( this.When_Condition == WhenCondition.Any ? " ANY" : " ALL" );
                return ( crd );
            } }

            //-------------------------------------------------------------------

            public bool                     Factory_Only { get; internal set; }
            public string                   Description { get; internal set; }
            public string                   Notes { get; internal set; }

            //-------------------------------------------------------------------

            public StatusMap.ValueMode      Value_Mode { get; internal set; }
            /// <summary>
            /// Null for a multi-bit live field with an empty values column and no bit-flag mode;
            /// otherwise at least two entries.
            /// </summary>
            public StatusMap.ValueInfo[]    Values { get; internal set; }

            //-------------------------------------------------------------------

            public string Index_Label(SettingType type, int index)
            {
                // With more than one live item the label is the prefix plus that item's ID, e.g.
                // prefix "LOS_" and ID "3" give "LOS_3"; the Enable case reads IDs from the first
                // When entry only, so index must be valid for it and for Live's item count.
                switch ( type )
                {
                    case SettingType.LiveStatus:
                        if ( this.Num_Items > 1 ) return ( this.Prefix + this.Live.Mutli_IDs[ index ] );
                        return ( this.Live.Pattern );
                    case SettingType.FlagStatus:
                        if ( this.Num_Items > 1 ) return ( this.Prefix + this.Flag.Mutli_IDs[ index ] );
                        return ( this.Flag.Pattern );
                    case SettingType.Enable:
                        if ( this.Num_Items > 1 ) return ( this.Prefix + this.When[ 0 ].Mutli_IDs[ index ] );
                        return ( this.When.Select( p => p.Pattern ).Join( ", " ) );
                    default:
                        throw ( new ArgumentOutOfRangeException( nameof( type ) ) );
                }
            }

            //-------------------------------------------------------------------

            public bool Matches(string live_or_flag_setting_pattern_or_setting_name)
            {
                // Text is trimmed and upper-cased, then looked for as a substring of the live and
                // flag patterns (also upper-cased) and finally of the setting names; empty text
                // matches every group and null text throws.
                string upper = live_or_flag_setting_pattern_or_setting_name.Trim().ToUpper();

                if ( ! this.Live.Pattern.ToUpper().Contains( upper ) )
                {
                    if ( ! ( this.Flag?.Pattern.ToUpper().Contains( upper ) ?? false ) )
                    {
                        // Setting names are not upper-cased here, so this last check only matches
                        // where the name holds the text in upper case.
                        if ( ! this.Live.Settings.Any( S => S.Name.Contains( upper ) ) &&
                             ! ( this.Flag?.Settings.Any( S => S.Name.Contains( upper ) ) ?? false ) ) return ( false );
                    }
                }

                return ( true );
            }

            //-------------------------------------------------------------------

            public void Set_Enables(IDUT dut, bool enable)
            {
                // Enabling writes each When_Value as given; disabling writes its inverse, which is
                // only defined for 0 and 1, so a When_Value of 2 throws once disabling reaches it,
                // after earlier settings have already been written.
                if ( this.When != null )
                    foreach ( var item in this.When )
                        foreach ( var setting in item.Settings )
                        {
                            // Every setting of a When entry gets the same value, so a
                            // multi-setting enable is switched as one unit.
                            ulong value;
                            if ( enable ) value = item.When_Value;
                            else if ( item.When_Value == 0 ) value = 1;
                            else if ( item.When_Value == 1 ) value = 0;
                            else throw ( new NotSupportedException( string.Format( "Cannot invert an enable setting {0}!", item.When_Value ) ) );

                            dut.Write_Setting( setting.Name, value );
                        }
            }

            //-------------------------------------------------------------------

            public void Clear_Flags(IDUT dut)
            {
                // Writes zero to every whole register holding any flag setting, not just the
                // setting's bits; groups without a flag setting are skipped.
                if ( this.Flag == null ) return;
                foreach ( var setting in this.Flag.Settings )
                    foreach ( var register in setting.Registers )
                        dut.Write_Register( register.Addr, 0 );
            }

            //-------------------------------------------------------------------
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------

        private ReadOnlyCollection< StatusGroupInfo > groups;

        //-----------------------------------------------------------------------

        [ JsonIgnore ] public readonly TRegmap Regmap;

        //-----------------------------------------------------------------------

        private Dictionary< StatusMap.SettingType, List< IRegmapSetting > > settings;

        //-----------------------------------------------------------------------

        private Dictionary< string, string > Aliases = new Dictionary< string, string >();

        //-----------------------------------------------------------------------

        protected            StatusMap( IDUTRegisterMap regmap )
        {
            // A register map of a type other than TRegmap makes this cast throw, so a subclass
            // must pass the matching map.
            this.Regmap = (TRegmap) regmap;
        }

        //-----------------------------------------------------------------------

        public ReadOnlyCollection< StatusGroupInfo > 
            Groups { get { return ( this.groups ); } protected set { this.groups = value; } }

        //-----------------------------------------------------------------------

        public Dictionary< StatusMap.SettingType, List< IRegmapSetting > > 
            Settings { get { return ( this.settings ); } private set { this.settings = value; } }

        //-----------------------------------------------------------------------

        IEnumerable< IStatusGroupInfo > IStatusMap.Groups { get { return ( this.Groups ); } }

        //-----------------------------------------------------------------------

        IDUTRegisterMap IStatusMap.Regmap { get { return ( this.Regmap ); } }

        //-----------------------------------------------------------------------

        public override string ToString()
        {
            // Output is one block per group in the sorted Groups order; Values lines appear only
            // when the group has values.
            StringBuilder sb = new StringBuilder();

            sb.AppendLine( "Regmap: " + this.Regmap.Part_Family.Label );
            sb.AppendLine();

            foreach ( var H in this.Groups )
            {
                sb.AppendLine( $"Level: {H.Level}" );
                sb.AppendLine(     "Name:  " + H.Section_Name );
                sb.AppendLine( $"FacOnly:  {H.Factory_Only}" );
                sb.AppendLine(     "Live:  " + Null_Safe_String( H.Live ) );
                sb.AppendLine(     "Flag:  " + Null_Safe_String( H.Flag ) );
                sb.Append(         "When:  " );
                if ( H.When != null )
                {
                    for ( int i = 0; i < H.When.Length; i++ )
                    {
                        // Each When entry goes on its own line; entries after the first start with
                        // "; ".
                        if ( i != 0 ) sb.Append( "; " );
                        sb.AppendLine( H.When[ i ].ToString() );
                    }
                    if ( H.When.Length > 1 ) sb.AppendLine( $"RowToEnableCondition:    {H.When_Condition}" );
                }
                else
                {
                    sb.AppendLine();
                }

                if ( H.Values != null )
                {
                    sb.Append( "Values:  " );
                    for ( int i = 0; i < H.Values.Length; i++ )
                    {
                        if ( i != 0 ) sb.Append( "; " );
                        sb.AppendLine( H.Values[i].ToString() );
                    }
                    sb.AppendLine( $"  HexBoX?     {H.Value_Mode}" );
                }

                sb.AppendLine( "Descr:  " + H.Description );
                sb.AppendLine( "Notes:  " + H.Notes );
                sb.AppendLine();
            }

            return ( sb.ToString() );
        }

        //-----------------------------------------------------------------------

        public void Set_Enables(IDUT dut, bool enable)
        {
            // Calls each group in sort order, so enable writes reach the DUT in section, level and
            // live-pattern order.
            foreach ( var H in this.Groups ) H.Set_Enables( dut, enable );
        }

        //-----------------------------------------------------------------------

        IStatusSnapshot IStatusMap.Take_Snapshot(IDUT dut)
        {
            // Forwards to the typed abstract Take_Snapshot, which each subclass implements.
            return ( Take_Snapshot( dut ) );
        }

        //-----------------------------------------------------------------------

        public abstract TStatusSnapshot Take_Snapshot(IDUT dut);

        //-------------------------------------------------------------------

        public void Clear_Flags(IDUT dut)
        {
            // Needs Groups to be loaded first; before any Load the collection is null and this
            // throws.
            foreach ( var status_info in this.Groups )
            {
                status_info.Clear_Flags( dut );
            }
        }

        //-----------------------------------------------------------------------

        public StatusMap.ValueBreakoutScheme Bitflag_Value_Label_Scheme(StatusMap<TRegmap, TStatusSnapshot>.StatusGroupInfo group_info)
        {
            // A one-bit live setting is labelled inside its status widget; wider or multi-bit
            // settings are labelled outside it.
            if ( group_info.Live.Num_Bits == 1 )
                return ( StatusMap.ValueBreakoutScheme.IdentiferInsideStatusWidget );
            else
                return ( StatusMap.ValueBreakoutScheme.IdentiferOutsideStatusWidget );
        }

        //-----------------------------------------------------------------------

        StatusMap.ValueBreakoutScheme IStatusMap.Bitflag_Value_Label_Scheme(IStatusGroupInfo status_info)
        {
            // Throws InvalidCastException if given a group info not created by this generic
            // StatusMap type.
            return ( Bitflag_Value_Label_Scheme( (StatusMap< TRegmap, TStatusSnapshot>.StatusGroupInfo) status_info ) );
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------

        /// <summary>
        /// Loads/Reloads the "Groups" info and the settings they use
        /// </summary>
        /// <param name="groups"></param>
        protected void Load(IEnumerable<StatusGroupInfo> groups)
        {
            // Sorts by section number, then level, then live pattern; every group needs a non-null
            // Live or this sort throws.
            this.Groups = groups.OrderBy( H => H.Section_Num ).ThenBy( H => H.Level ).ThenBy( H => H.Live.Pattern ).ToList().AsReadOnly();

            #region Define Settings

            // Rebuilt from scratch on each load so settings from a previous load do not linger; no
            // duplicates are removed, so a setting used by two groups appears twice.
            this.Settings = new Dictionary< StatusMap.SettingType, List< IRegmapSetting > >();
            this.Settings[ SettingType.Enable ] = new List< IRegmapSetting >();
            this.Settings[ SettingType.FlagStatus ] = new List< IRegmapSetting >();
            this.Settings[ SettingType.LiveStatus ] = new List< IRegmapSetting >();
            foreach ( var H in this.Groups )
            {
                this.Settings[ SettingType.LiveStatus ].AddRange( H.Live.Settings );
                if ( H.Flag != null ) this.Settings[ SettingType.FlagStatus ].AddRange( H.Flag.Settings );
                if ( H.When != null ) this.Settings[ SettingType.Enable ].AddRange( H.When.SelectMany( W => W.Settings ) );
            }

            #endregion Define Settings
        }

        //-----------------------------------------------------------------------

        protected void Load_From_CSV(string csv_filename)
        {
            // The file stream is disposed as soon as the rows are loaded.
            using ( var csv_stream = File.OpenRead( csv_filename ) )
                this.Load_From_CSV( csv_stream );
        }

        //-----------------------------------------------------------------------

        protected void Load_From_CSV(Stream csv_stream)
        {
            CsvFile csv = new CsvFile( csv_stream );
            this.Load_From_Rows( csv.Load() );
        }

        //-----------------------------------------------------------------------

        protected void Load_From_XLS(string xls_filename)
        {
            using ( var xls_stream = File.OpenRead( xls_filename ) )
                this.Load_From_XLS( xls_stream );
        }

        //-----------------------------------------------------------------------

        protected void Load_From_XLS(Stream xls_stream)
        {
            // Opens the workbook from the stream and reads only sheet 1.
            XlsFile xls = new XlsFile( false );
            xls.Open( xls_stream );
            xls.ActiveSheet = 1;
            this.Load_From_Rows( xls.Rows() );
        }

        //-----------------------------------------------------------------------
        
        /// <summary>
        /// Loads a Status Settings “Spreadsheet” from rows of Status definitions.
        /// 
        /// The rows have the following columns:
        ///      A: "//" for a comment row, "alias" for an alias row, "factory only" for a factory-only status;
        ///         a row holding nothing but this value starts a new section
        ///      B: Status Level (alias rows: the alias name)
        ///      C: Setting-ID Prefix (alias rows: the alias value)
        ///      D: Live Setting Pattern
        ///      E: Flag Setting Pattern
        ///      F: Description
        ///      G: Enabled By (more than one possible)
        ///      H: Enable Condition (Any, All)
        ///      I: Values
        ///      J: Notes
        /// 
        /// </summary>
        /// <param name="rows"></param>
        protected void Load_From_Rows(IEnumerable< IList< object > > rows)
        {
            // Rows are handled one at a time; a bad row adds an error and later rows still run, so
            // every problem in the sheet is reported in one go.
            List< StatusGroupInfo > loaded = new List<StatusGroupInfo>();

            List<string> errors = new List<string>();

            // dvalue and dsname carry the current section number and name to every data row that
            // follows a header row.
            int dvalue = 0;
            string dsname = "";
            foreach ( var row in rows )
            {
                try
                {
                    int j = 0;
                    // j advances across the row as each column is read, so the columns must be
                    // read in sheet order.
                    string factory_only = ReadString( row, ref j );

                    // Ignore Comment Rows
                    if ( factory_only.StartsWith( "//" ) ) continue;

                    // Counts cells that are not null; empty-string cells still count, so a data
                    // row is any row with at least two non-null cells.
                    int num_values = row.Count( S => S != null );

                    // Empty Row
                    if ( num_values == 0 ) continue;
                    // Header/Divider Row
                    else if ( num_values == 1 )
                    {
                        // Only increment the header-number when the section-name changes
                        var scurr = factory_only;
                        // Repeated header names do not advance the number: headers "Power",
                        // "Power", "Clock" give sections 1, 1, 2.
                        if ( dsname != scurr )
                        {
                            dvalue++;
                            dsname = scurr;
                        }
                    }
                    else
                    {
                        // Missing trailing cells come back as empty strings, so a short row is
                        // read as if its last columns were blank.
                        string level = ReadString( row, ref j );
                        string prefix = ReadString( row, ref j );
                        string live_pattern = ReadString( row, ref j ), flag_pattern = ReadString( row, ref j );
                        string description = ReadString( row, ref j );
                        string enable_pattern_values = ReadString( row, ref j );
                        string enable_condition = ReadString( row, ref j ); // Any, All
                        string values = ReadString( row, ref j );
                        string notes = ReadString( row, ref j );

                        // Handle Alias Rows
                        if ( factory_only.ToLower() == "alias" )
                        {
                            // Alias names are stored upper-cased and kept across loads; because
                            // rows are read in order, an alias row must come before any row whose
                            // pattern uses it.
                            this.Aliases[ level.ToUpper() ] = prefix;
                            continue;
                        }

                        // Parse this row's Group properties
                        StatusGroupInfo info = new StatusGroupInfo
                        {
                            Section_Name = dsname,
                            Section_Num = dvalue,
                            Factory_Only = IS_FACTORY_ONLY(factory_only),
                            Level = level.EK< StatusLevel >(),

                            Prefix = prefix,
                            Live = Make_Live_Or_Flag_Info( SettingType.LiveStatus, prefix, live_pattern ),
                            Flag = Make_Live_Or_Flag_Info( SettingType.FlagStatus, prefix, flag_pattern ),
    
                            Description = description,
                            Notes = notes
                        };
                        // When and Values are built after the initializer because both read the
                        // group's Live setting and Prefix, which must already be set.
                        info.When = Make_When_Info( info, enable_pattern_values );
                        info.Values = Make_Value_Info( info, values );

                        // Column H is only read when there are at least two enables; for zero or
                        // one it is ignored.
                        if ( info.When?.Count() >= 2 ) info.When_Condition = enable_condition.EK< WhenCondition >();

                        loaded.Add( info );
                        continue;
                    }
                }
                catch ( Exception E )
                {
                    // The message includes all of the row's cells and the full exception text so
                    // the bad row can be found in the sheet.
                    errors.Add( "Status row '" + row.Join( ", " ) + "'caused an error: " + E.Full_Message() );
                }
            }

            if ( errors.Count > 0 )
            {
                UTIL.Error( "Status Map loaded with these errors:" );
                foreach ( string error in errors )
                    UTIL.Error( "     {0}", error );

                // On any error the groups are not replaced, so a map keeps whatever it held before
                // this load.
                throw ( new Exception( errors.Join( Environment.NewLine ) ) );
            }

            // Only reached with no errors; Load sorts the groups and rebuilds the settings table.
            Load( loaded );
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------

        protected virtual SettingInfo Make_Live_Or_Flag_Info(SettingType type, string prefix, string pattern)
        {
            // Returns null for a blank or never-present pattern, which leaves Live or Flag null
            // for that group.
            if ( IS_NEVER( pattern ) ) return ( null );

            SettingInfo info = new SettingInfo();
            Define_Setting_Info( null, info, type, prefix, pattern );
            return ( info );
        }

        //-----------------------------------------------------------------------

        protected virtual WhenSettingInfo[] Make_When_Info(StatusGroupInfo group, string when_patterns_values)
        {
            // Null means the group is always enabled, as shown by When_Description.
            if ( IS_NEVER( when_patterns_values ) ) return ( null );

            List<WhenSettingInfo> when_infos = new List<WhenSettingInfo>();
            // Items are split on semicolons with surrounding spaces, e.g. "EN_A?1; EN_B??0" gives
            // two items.
            foreach ( string wvp in Regex.Split( when_patterns_values, @"\s*;\s*" ) )
            {
                UTIL.Message( "Processing when_patterns_values '" + wvp );

                // Group 1 is the text before the first question mark and group 3 the text after
                // one or two question marks; "EN_A?1" gives pattern "EN_A" and value "1".
                var m = Regex.Match( wvp, @"([^\?\??]+)(\?\??(.*))?" );
                if ( ! m.Success ) throw ( new Exception( "While processing enable/'when' patterns '" + wvp + "'" ) );

                // When no question mark is present, group 3 is empty and that empty text goes to
                // PARSE.
                string when_pattern = m.Result( "$1" ), when_value = m.Result( "$3" );
                WhenSettingInfo info = new WhenSettingInfo();
                // The group is passed in so Include_In_Pattern_Match_Results can read the group's
                // Live mode when choosing enable settings.
                Define_Setting_Info( group, info, SettingType.Enable, group.Prefix, when_pattern );
                info.When_Value = when_value.PARSE();
                when_infos.Add( info );
            }

            return ( when_infos.ToArray() );
        }

        //-----------------------------------------------------------------------

        protected virtual ValueInfo[] Make_Value_Info(StatusGroupInfo info, string svalues)
        {
            // Width comes from the first live setting only and is used to choose between the
            // one-bit and multi-bit rules.
            int num_bits = info.Live.Settings.First().Num_Bits;
            info.Value_Mode = ValueMode.Discrete;
            // Value_Mode starts as Discrete and only becomes Bits if the bit-flag prefix is found.
            if ( string.IsNullOrWhiteSpace( svalues ) )
            {
                // With no values text, a one-bit or bit-flag live field gets the default pair 0 =
                // None and 1 = Error.
                if ( num_bits == 1 || info.Live.Multi_Mode == MultiMode.Bits )
                    return (
                        new ValueInfo[]
                        {
                            new ValueInfo { Value_Or_Bit_Index = 0, Meaning = ValueMeaning.None },
                            new ValueInfo { Value_Or_Bit_Index = 1, Meaning = ValueMeaning.Error },
                        });

                return ( null );
            }
            else
            {
                List< ValueInfo > values = new List<ValueInfo>();
                try
                {
                    // One-bit fields take exactly two "bit:meaning" pairs, e.g. "0: None; 1:
                    // Error"; this branch keeps the order as written and does no sorting.
                    if ( num_bits == 1 )
                    {
                        // Only the first two pairs are used, and each bit text must be exactly "0"
                        // or "1" or Parse_Bit_Value throws.
                        var m = Regex.Match( svalues, @"(0?1?|1?0?)\s*:\s*([^;]+)\s*;\s*(0?1?|1?0?)\s*:\s*([^;]+)" );
                        if ( ! m.Success ) throw ( new Exception( "bad values spec" ) );

                        values.Add( new ValueInfo() { Value_Or_Bit_Index = Parse_Bit_Value( m.Result( "$1" ) ), Meaning = Parse_Meaning( m.Result( "$2" ) ) } );
                        values.Add( new ValueInfo() { Value_Or_Bit_Index = Parse_Bit_Value( m.Result( "$3" ) ), Meaning = Parse_Meaning( m.Result( "$4" ) ) } );
                    }
                    else
                    {
                        // "Use bit-flag values" at the start of any line, in any case, switches to
                        // bit mode; the text after it and its following non-word characters
                        // becomes the list of pairs.
                        var mo = Regex.Match( svalues, @"^Use\s*bit-flag\s*values\W*(?<val>.*)", RegexOptions.IgnoreCase | RegexOptions.Multiline );
                        if ( mo.Success )
                        {
                            svalues = mo.Result( "${val}" );
                            info.Value_Mode = ValueMode.Bits;
                        }

                        foreach ( string pair in Regex.Split( svalues, @"\s*;\s*" ) )
                        {
                            values.Add( Parse_Value_Info( pair ) );
                        }

                        // Both modes need at least two pairs.
                        if ( values.Count == 0 )
                            throw ( new Exception( "no value items." ) );
                        else if ( values.Count == 1 )
                            throw ( new Exception( "missing enumeration, need at least 2 value items, right? i mean wtf would one value be.. lol" ) );

                        // Check that we have helpful values for all "Disrete" values
                        if ( info.Value_Mode == ValueMode.Bits )
                        {
                            // In bit mode there must be one pair per live bit: a live field of 4
                            // bits needs exactly 4 pairs.
                            if ( values.Count != info.Live.Num_Bits )
                                throw ( new Exception(
                                    $@"We don't have exactly the same number of values as there are bits in the live settings. {info.Live.Num_Bits} Bits in [Live Setting]({info.Live.Pattern}) Num Value Items = {values.Count}." ) );
                        }
                        if ( info.Value_Mode == ValueMode.Discrete )
                        {
                            // In discrete mode there must be one pair per possible value: a 2-bit
                            // field with Live.Max_Value 3 needs exactly 4 pairs.
                            if ( values.Count - 1 != ( (long) info.Live.Max_Value ) )
                                throw ( new Exception( 
                                    $"We don't have exactly enough values for all values the live setting can hold: {info.Live.Max_Value + 1}, {info.Live.Num_Bits} Bits in {info.Live.Pattern}. Num Value Items = {values.Count}." ) );
                        }

                        // Sorting by value or bit index means the stored array is ordered
                        // regardless of the sheet's order.
                        values = values.OrderBy( D => D.Value_Or_Bit_Index ).ToList();

                        // Check that there are no missing discrete values: the orderby means everything appears to count up in order since they count up from 0
                        if ( info.Value_Mode == ValueMode.Discrete )
                        {
                            // The count check alone lets duplicates through; this loop catches
                            // them, e.g. pairs for 0, 1, 2, 2 on a 2-bit field pass the count but
                            // fail here for 3.
                            for ( ulong i = 0; i <= info.Live.Max_Value; i++ )
                            {
                                if ( ! values.Any( D => D.Value_Or_Bit_Index == i ) )
                                    throw ( new Exception( $"No value definition for {i}. Missing this number." ) );
                            }
                        }
                    }
                }
                catch ( Exception E )
                {
                    // Any parse or check failure is rethrown with the values text so
                    // Load_From_Rows can report it against the row; in bit mode this is the text
                    // after the prefix.
                    throw ( new Exception( "Could not parse this Value Column '" + svalues + "'" + "--> " + E.Message ) );
                }

                return ( values.ToArray() );
            }
        }

        //-----------------------------------------------------------------------

        private ValueInfo Parse_Value_Info(string svalue)
        {
            ValueInfo ret = new ValueInfo();

            // The value must be upper-case hex digits with an optional "0b" in front, then a colon
            // and the rest of the item up to a semicolon.
            var m = Regex.Match( svalue, @"((0b)?[0-9A-F]+)\s*:\s*([^;]+)" );
            if ( ! m.Success ) throw ( new Exception( "Malformed value spec '" + svalue + "'" ) );

            ret.Value_Or_Bit_Index = m.Result( "$1" ).PARSE();
            string crd = m.Result( "$3" );
            // Fields are split on commas: two give label and meaning, three give label,
            // description and meaning, and four add a "factory only" note; e.g. "2: LOCKED,
            // Locked, None" gives label "LOCKED", description "Locked" and meaning None.
            string[] stuff = crd.Split( new char[] { ',' } );
            if ( stuff.Length == 2 )
            {
                ret.Label = stuff[ 0 ].Trim();
                ret.Meaning = Parse_Meaning( stuff[ 1 ] );
            }
            else if ( stuff.Length == 3 || stuff.Length == 4 )
            {
                ret.Label = stuff[ 0 ].Trim();
                ret.Description = stuff[ 1 ].Trim();
                ret.Meaning = Parse_Meaning( stuff[ 2 ] );
                if ( stuff.Length == 4 )
                {
                    // The fourth field may only be "factory only", in any case; any other text
                    // throws.
                    string s = stuff[ 3 ].Trim();
                    if ( s.ToLowerInvariant() == "factory only" ) ret.Factory_Only = true;
                    else throw ( new Exception( "Unrecognized suffic note '" + s + "'" ) );
                }
            }
            else throw ( new Exception( "value spec '" + crd + "' is malformed, it must be a comma-separated list of 2 or 3 items..." ) );

            // A blank label, e.g. "3: , None", is rejected.
            if ( string.IsNullOrEmpty( ret.Label ) ) throw ( new Exception( "status item has no label so it cannot exist lolol Have you even tried the camera.." + ret.Label + " hihihi" ) );

            return ( ret );
        }

        //-----------------------------------------------------------------------

        private ValueMeaning Parse_Meaning(string s) { return ( s.EK< ValueMeaning >( ignore_case: true ) ); }

        //-----------------------------------------------------------------------

        private ulong Parse_Bit_Value(string s)
        {
            // Only the exact strings "0" and "1" are accepted; spaces or other digits throw.
            if ( s == "0" ) return ( 0ul );
            if ( s == "1" ) return ( 1ul );
            throw ( new Exception( "Only exactly enable_value strings '0' and '1' recognized: '" + s + "'" ) );
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------

        
        protected virtual void Define_Setting_Info(StatusGroupInfo group, SettingInfo info, SettingType type, string prefix, string orig_pattern)
        {
            // Pattern starts as the sheet text and is rewritten only for the trailing-parentheses
            // form, while Orig_Pattern always keeps the sheet text.
            info.Orig_Pattern = info.Pattern = orig_pattern;

            // BIT_FLAG(NAME) names one setting whose bits are treated as separate items.
            var m = Regex.Match( orig_pattern, @"BIT_FLAG\((.*)\)" );
            if ( m.Success )
            {
                info.Settings = new IRegmapSetting[] { Lookup_Setting( m.Result( "$1" ) ) };
                info.Multi_Mode = MultiMode.Bits;
                // Items come from Bit_Positions and their IDs from Define_Multi_Bit_ID; for a
                // 4-bit setting these default to bits 0 to 3 with IDs "0" to "3".
                info.Multi_Bits = Bit_Positions( info.Settings[ 0 ] ).ToArray();
                info.Mutli_IDs = info.Multi_Bits.Select( bit_index => Define_Multi_Bit_ID( info, prefix, bit_index ) ).ToArray();
            }
            else
            {
                // Group 1 is an optional STATUS(...) part, group 2 its argument, group 3 the name
                // text and group 4 the trailing parenthesised ID or range.
                m = Regex.Match( orig_pattern, @"^\s*(STATUS\((0x0?0?A|0?0?0?10)\))?(.*)\s+\((([0-9A-F\?']+)\s*((-|:)\s*([0-9A-F\?']+))?)\)$" );
                // A pattern of only upper-case letters and underscores is matched as a whole name
                // against every setting, so a name with a digit falls through to the single-name
                // lookup instead.
                bool quick_prefix = Regex.IsMatch( orig_pattern, "^[A-Z_]+$" );
                if ( m.Success || quick_prefix )
                {
                    // Parse each discrete setting associated with this separate info
                    string pattern_regex;
                    if ( m.Success )
                    {
                        string id;
                        string sfrom = m.Result( "$3" );
                        // With a name in group 3 the ID part of the built regex is a fixed hex or
                        // quote-prefixed form; with no name it comes from the alias table.
                        if ( ! string.IsNullOrWhiteSpace( sfrom ) )
                        {
                            id = sfrom == "?" ? @"[0-9A-F]+" : @"(0x|'[a-z]td?|')?[0-9a-f]+";
                        }
                        else
                        {
                            // The STATUS(...) argument, upper-cased, must have been defined by an
                            // earlier alias row, and the alias value is used as regex text.
                            string crd = m.Result( "$2" ).ToUpper();
                            if ( ! Aliases.ContainsKey( crd ) ) throw ( new Exception( "Cannot find address-register-type alias for '" + crd + "' in this alias dictionary!" ) );
                            id = Aliases[ crd ];
                        }

                        pattern_regex = @"^" + m.Result( "$1" ) + "\\(" + id + @"\)" + m.Result( "$3" ) + "$";
                        // Pattern becomes a display form with "(x)" in place of the varying ID,
                        // which Matches and Index_Label then use.
                        info.Pattern = m.Result( "$1" ) + "(x)" + m.Result( "$3" );
                    }
                    else
                    {
                        pattern_regex = @"^" + orig_pattern + "$";
                    }

                    var regex = new Regex( pattern_regex );
                    var selected_settings = new List< IRegmapSetting >();
                    var selected_settings_id = new List<string>();
                    // Every setting in the regmap is tested, so the items keep the regmap's
                    // setting order.
                    foreach ( var setting in this.Regmap.Settings )
                    {
                        m = regex.Match( setting.Name );
                        if ( m.Success )
                        {
                            // Group 1 of the built regex is kept as the item's ID and ends up in
                            // Mutli_IDs, which Index_Label uses for labels.
                            string id = m.Result( "$1" );
                            if ( Include_In_Pattern_Match_Results( group, info, type, prefix, orig_pattern, id, setting ) )
                            {
                                selected_settings.Add( setting );
                                selected_settings_id.Add( id );
                            }
                        }
                    }

                    // A pattern matching no settings fails the whole row, so typos in the sheet do
                    // not silently produce empty groups.
                    if ( selected_settings.Count == 0 )
                        throw ( new Exception( string.Format(
                            "No settings found in regmap matching pattern {1}. Collected from information in original pattern {0}.", orig_pattern, regex ) ) );

                    // Settings mode is used even when only one setting matched, so Settings and
                    // Mutli_IDs always have the same length here.
                    info.Multi_Mode = MultiMode.Settings;
                    info.Settings = selected_settings.ToArray();
                    info.Mutli_IDs = selected_settings_id.ToArray();
                }
                else
                {
                    // Text such as "FOO BAR" has two name-like tokens and fits no known form, so
                    // it is rejected instead of being looked up as one name.
                    if ( Regex.Matches( orig_pattern, @"([A-Z0-9_]+)" ).Count > 1 )
                        throw ( new Exception( "Found multiple possible register settings in pattern \"" + orig_pattern + "\" but none of the recognized patterns." ) );

                    info.Settings = new IRegmapSetting[] { Lookup_Setting( orig_pattern ) };
                    info.Multi_Mode = MultiMode.None;
                }
            }
        }

        //-----------------------------------------------------------------------

        protected virtual bool Include_In_Pattern_Match_Results(
            StatusGroupInfo group, SettingInfo setting_info, SettingType setting_type, string prefix, string orig_pattern,
                string matched_id,
                IRegmapSetting matched_setting)
        {
            // For an enable of a bit-flag live group, a matched setting is kept only when its ID
            // is plain hex digits with an optional "0b"; subclasses can override this filter.
            if ( setting_type == SettingType.Enable && group.Live.Multi_Mode == MultiMode.Bits )
            {
                return ( Regex.IsMatch( matched_id, @"^((0b)?[0-9A-F]+)$" ) );
            }

            return ( true );
        }

        //----------------------------------------------------------------------

        protected IRegmapSetting
                        Lookup_Setting(string setting_name)
        {
            // Lookup is by engineering name and throws instead of returning null, so callers
            // always get a setting.
            var setting = this.Regmap.Find_By_Engineering_Name( setting_name );
            if ( setting == null ) throw ( new Exception( "Couldd not find the register setting '" + setting_name + "' in this register map!" ) );

            return ( setting );
        }

        //----------------------------------------------------------------------
        //----------------------------------------------------------------------
        //----------------------------------------------------------------------

        private static bool IS_FACTORY_ONLY(string s) { return ( s.ToLowerInvariant() == "factory only" ); }

        /// <summary>
        /// Blank text counts as never present, as does text containing "N/A", "N/Active", "not
        /// triggered" or "doesn't have" anywhere, in any case.
        /// </summary>
        private static bool IS_NEVER(string s)
        {
            if ( string.IsNullOrWhiteSpace( s ) ) return ( true );
            return ( Regex.IsMatch( s, @"\s*(N/A(ctive)?|not triggered|doesn't have)\s*", RegexOptions.IgnoreCase ) );
        }

        //-----------------------------------------------------------------------

        protected virtual StatusGroupInfo
                        Create_Setting_Info()
        {
            return ( new StatusGroupInfo() );
        }

        //-----------------------------------------------------------------------

        protected virtual IEnumerable< int >
                        Bit_Positions(IRegmapSetting setting)
        {
            // Default yields every bit index from 0 up to the setting's width minus 1; subclasses
            // may yield fewer or other bits.
            for ( int i = 0; i < setting.Num_Bits; i++ )
                yield return ( i );
        }

        //-----------------------------------------------------------------------

        protected virtual string
                        Define_Multi_Bit_ID(SettingInfo setting_info, string prefix, int bit_index)
        {
            // Default ID is the bit index as text, e.g. "5"; the group prefix is passed for
            // overrides but not used here.
            return ( bit_index.ToString() );
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        //----------------------------------------------------------------------------

        internal static string
                        Null_Safe_String(object o) { return ( o?.ToString() ?? "<null>" ); }

        //----------------------------------------------------------------------------

        private static string ReadString(IList< object > row, ref int column)
        {
            // The column always advances even past the row's end, and null or missing cells read
            // as an empty string, so callers never get null.
            var crd = ( column >= row.Count ? null : row[ column ] ); column++;
            return ( crd?.ToString() ?? "" );
        }
    }
}
