using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    [A.VT]
    public
    abstract class DesignClockOutputConfig<TDesign,TFormat,TPLLID>
        :DesignClockIndexedConfig<TDesign>
        ,IDesignClockOutputConfig
    where TDesign : class,ISingleDeviceDesign
    where TFormat : IClockOutputFormat
    where TPLLID : struct
    {
        public static readonly string   Format_Key              = @"Format";
        public static readonly string   PLL_Key                 = @"PLL";

        private static readonly System.Text.RegularExpressions.Regex    Supply_Number_Regex     = new System.Text.RegularExpressions.Regex(@"[0-9]+$");

        public
        DesignClockOutputConfig()
        :this(default(TDesign),0,null)
        {
        }

        public
        DesignClockOutputConfig(TDesign design,int index,string name)
        :base(design,index)
        {
            // -1 marks "no supply yet" until a name is assigned and parsed.
            Supply_Index    = -1;
            Name            = name;
        }

        public
        override
        ClockType
        Type
        {
            get {return ClockType.Output;}
        }

        /// <summary>
        /// True when at least one other output of the design shares this supply number. Without a
        /// design it is false.
        /// </summary>
        public
        bool
        Is_Common_Supply_Output
        {
            get
            {
                var design  = Design as ISingleDeviceDesign;
                if(design == null)              return(false);

                return design.Config.Outputs.Count(output => output.Supply_Index == this.Supply_Index) > 1;
            }
        }

        /// <summary>
        /// The list includes this output only when include_self is true.
        /// </summary>
        public IEnumerable<DesignClockOutputConfig<TDesign,TFormat,TPLLID>> Common_Supply_Outputs(bool include_self)
        {
            var design  = Design as ISingleDeviceDesign;
            var cb      = design == null
                                ? null
                                : design
                                    .Config
                                    .Outputs
                                    .Where(output => output.Supply_Index == this.Supply_Index)
                                    ;

            // With no design, cb is null and the non-self branch throws. The include_self branch
            // passes a null on to Cast, which throws as well.
            var a       = include_self
                                ? cb
                                : cb.Where(output => output != this);

            return a.Cast<DesignClockOutputConfig<TDesign,TFormat,TPLLID>>();
        }

    #region Driver

        public virtual int          Driver_Index        {get {return Design.Part.Outputs[Name].Driver_Index;}}
        public          string      Driver_Name         {get {return Design.Part.Outputs[Name].Driver_Name;}}

    #endregion

    #region Supply

        [System.Xml.Serialization.XmlIgnore]
        public  virtual int Supply_Index        {get;private set;}

        /// <summary>
        /// Built from the parsed supply number, so an unnamed output reads "V-1".
        /// </summary>
        public  virtual string  Supply_Name         {get {return @"V"+Supply_Index.ToString();}}

    #endregion

    #region Output Format

        public  virtual TFormat     Format
        {
            get {return Get<TFormat>(Format_Key);}
            set {Set(Format_Key,value);}
        }

        IClockOutputFormat  IDesignClockOutputConfig.Format
        {
            get {return (IClockOutputFormat)Format;}
        }

    #endregion

    #region PLL

        public virtual  TPLLID?     PLL
        {
            get {return Get<TPLLID?>(PLL_Key);}
            set {Set(PLL_Key,value);}
        }

        Object  IDesignClockOutputConfig.PLL
        {
            get {return PLL;}
            // Null clears the selection. Any other value must unbox to TPLLID exactly, or the cast
            // throws.
            set
            {
                if(value == null)       PLL = null;
                else                    PLL = (TPLLID)value;
            }
        }

        /// <summary>
        /// The XmlSerializer convention method: PLL is written only when the part has more than one
        /// PLL.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual  bool    ShouldSerializePLL()
        {
            return Design.Part.Num_PLLs > 1;
        }

    #endregion

        public virtual
        bool
        Supports_Phase_Noise_Sim
        {
            get {return false;}
        }

        public
        override
        A.FrequencyRangeList
        Frequency_Ranges()
        {
            // The part's output frequency ranges take priority over the base ranges whenever a
            // part is attached.
            if(Design != null && Design.Part != null)   return Design.Part.Freq_Out_Ranges.Clone();
            return base.Frequency_Ranges();
        }

        protected
        internal
        override
        void
        Post_Deserialize(TDesign design,int index)
        {
            base.Post_Deserialize(design,index);

            //For now, output Name is REQUIRED to be unmodifiable and equal the output ordinal
            if(index < Design.Part.Outputs.Count)       Name    = Design.Part.Outputs[index].Name;
        }

        /// <summary>
        /// Every name must end in digits. Those digits become Supply_Index, so "OUT12" gives supply
        /// 12. A name without trailing digits throws, which also applies to null-free names that
        /// are empty.
        /// </summary>
        protected
        override
        void
        Name_Changed(string new_name)
        {
            base.Name_Changed(new_name);

            var m   = Supply_Number_Regex.Match(new_name);
            if(m.Success)
            {
                Supply_Index = int.Parse(m.Value);
            }
            else
            {
                throw new A.AGL("Output name {0} does not fit V# pattern.",new_name);
            }
        }

        IClockPairConfig    IDesignClockOutputConfig.Pair
        {
            get {return Get_Pair_Config();}
        }

        IClockPairConfig    IDesignClockOutputConfig.JESD204
        {
            get {return Get_JESD204_Config();}
        }

        IClockPairConfig    IDesignClockOutputConfig.One_PPS
        {
            get {return Get_One_PPS_Config();}
        }

        protected   virtual IClockPairConfig    Get_Pair_Config          (                    ) {return null;}
        protected   virtual IClockPairConfig    Get_JESD204_Config      (                    ) {return null;}
        protected   virtual IClockPairConfig    Get_One_PPS_Config      (                    ) {return null;}
    }

    public
    abstract class DesignConfig<TDesign,TInputList,TOutputList>
        :DesignNotifyPropertyChanged<TDesign>
        ,IDesignConfig
    where TDesign : class,ISingleDeviceDesign
    where TInputList : IDesignClockInputConfigList
    where TOutputList : IDesignClockOutputConfigList
    {
        public static
        string
        Enable_Multiprofile_Key;

        public abstract DesignCheckResult Check(bool ignore_incomplete_data_entry);

        protected
        DesignConfig()
        :this(default(TDesign))
        {
        }

        public
        DesignConfig(TDesign design)
        :base(design)
        {
        }

        public static readonly  string      Inputs_Key      = @"Inputs";
        public static readonly  string      Outputs_Key     = @"Outputs";

        [System.Xml.Serialization.XmlArrayItem(ElementName="Input",IsNullable=true)]
        public  TInputList      Inputs
        {
            get {return Get<TInputList>(Inputs_Key);}
            // Set's return value is discarded; change notification depends only on Set itself.
            set {var b = Set(Inputs_Key,value);}
        }
        IDesignClockInputConfigList IDesignConfig.Inputs
        {
            get {return (IDesignClockInputConfigList)Inputs;}
        }

        [System.Xml.Serialization.XmlArrayItem(ElementName="Output",IsNullable=true)]
        public  TOutputList     Outputs
        {
            get {return Get<TOutputList>(Outputs_Key);}
            set {var b = Set(Outputs_Key,value);}
        }
        IDesignClockOutputConfigList IDesignConfig.Outputs
        {
            get {return (IDesignClockOutputConfigList)Outputs;}
        }

        /// <summary>
        /// Runs a full check each time it is read, so it can be expensive.
        /// </summary>
        public bool Is_Valid
        {
            get {return Check(false).Num_Errors == 0;}
        }

        public  bool        Enable_Multiprofile     {get {return Get<bool>(@"Enable_Multiprofile");}set {Set(@"Enable_Multiprofile",value);}}

        protected virtual   IDesignProfiles Get_Profiles()  {return null;}
        IDesignProfiles IDesignConfig.Profiles  {get {return Get_Profiles();}}

        class ProfileIssue
        {
            public IDesignProfile   Profile;
            public DesignCheckIssue Issue;
            public ProfileIssue(IDesignProfile profile, DesignCheckIssue issue) {this.Profile = profile; this.Issue = issue;}

            /// <summary>
            /// The grouping key; two issues merge only if category, message and footnote all agree.
            /// </summary>
            public string Key {get {return Issue.Category.ToString()+@", "+Issue.Message+@", "+Issue.Footnote;}}
        }

        protected
        enum    CollectProfileDRCMode
        {
            Use_Profile_Cached_DRC_Results
        ,   Run_Profile_DRCs
        }

        /// <summary>
        /// Merges findings from every enabled profile into one result. Identical issues (same
        /// category, message and footnote) are reported once, listing the profile numbers that
        /// raised them.
        /// </summary>
        /// <summary>The Si5332 config's form: the mode by its number.</summary>
        protected
        DesignCheckResult
        Collect_Profile_DRC_Results(int mode,DeviceTarget target)
        {
            return Collect_Profile_DRC_Results((CollectProfileDRCMode)mode, target);
        }

        protected
        DesignCheckResult
        Collect_Profile_DRC_Results(CollectProfileDRCMode mode,DeviceTarget target)
        {
            var results         = new DesignCheckResult();
            var profile_issues  = new List<ProfileIssue>();
            var profiles        = Design.Config.Profiles.Enabled().ToList();
            foreach(var profile in profiles)
            {
                var profile_design  = (ISingleDeviceDesign)profile.Design;
                // Running fresh checks always uses CustomerNonVolatile, whatever target was passed
                // in.
                var issues  =   mode == CollectProfileDRCMode.Run_Profile_DRCs
                                    ?   (IEnumerable<DesignCheckIssue>)profile_design.Check(DeviceTarget.CustomerNonVolatile).Issues
                                    :   profile_design.Check_Result.Saved_Issues;

                foreach(var issue in issues)
                {
                    // An issue is dropped when that profile's saved results already hold an
                    // ignored issue with the same message. The match is on message alone, not on
                    // category or footnote.
                    var ignored = profile_design.Check_Result.Saved_Issues.Any(saved => saved.Ignore && saved.Message == issue.Message);
                    if(!ignored)        profile_issues.Add(new ProfileIssue(profile,issue));
                }
            }

            foreach(var g in profile_issues.GroupBy(pi => pi.Key))
            {
                // Does the same thing as g.Select(...), because the group key and this filter use
                // the same Key. A profile that raises one issue twice is counted twice here.
                var g_numbers   = profile_issues.Where(pi => pi.Key == g.First().Key).Select(pi => pi.Profile.Number).ToList();
                // "All profiles" is used only when there is more than one profile and the count
                // matches. With a single profile the header reads "Profiles N: ".
                var header      = g_numbers.Count == profiles.Count && profiles.Count > 1
                                ?   @"All profiles: "+g.First().Issue.Message
                                :   @"Profiles "+string.Join(@", ",g_numbers)+@": "+g.First().Issue.Message
                                ;
                results.Add(g.First().Issue.Category,g.First().Issue.Plan_Calc,header).Footnote = g.First().Issue.Footnote;
            }

            return results;
        }

        /// <summary>
        /// Any config property change marks the Python variables of a plan-capable design as stale.
        /// </summary>
        public override
        void
        OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            var py_design   = Design as IPySingleDeviceDesignWithPlan;
            if(py_design != null)   py_design.Py_Vars_Out_Of_Date = true;
        }
    }

    public
    class DesignConfigHash
    :IEquatable<DesignConfigHash>
    {
        byte[]              hash;

        public DesignConfigHash(ISingleDeviceDesign design,ExportRegistersOptions export_options)
        {
            var export  = design.Export_Registers_And_Settings(export_options);
            Initialize(export.Register_Script);
        }

        public DesignConfigHash(DUTRegistersAndSettingsExport export)
        {
            Initialize(export.Register_Script);
        }

        public DesignConfigHash(A.RegisterScript register_script)
        {
            Initialize(register_script);
        }

        public  byte[]              Hash                {get {return this.hash;} private set {this.hash = value;}}
        public  string              Hash_String_Long    {get {return A.VXK.KZ(Hash);}}

        /// <summary>
        /// Derived from the long hash string, so it stays consistent with Equals.
        /// </summary>
        public
        override
        int
        GetHashCode()
        {
            return Hash_String_Long.GetHashCode();
        }

        /// <summary>
        /// Equality rests on comparing string hash codes of the long hash string, not the bytes, so
        /// two different fingerprints can compare equal when their hash codes collide.
        /// </summary>
        public
        bool
        Equals(DesignConfigHash other)
        {
            if(other == null)       return(false);

            var h           = other.GetHashCode();
            return h.Equals(GetHashCode());
        }

        /// <summary>
        /// Builds an MD5 digest over the Execute words only, so the fingerprint changes only with
        /// the register writes a script performs. Each word adds 5 bytes: 4 from WZ in BitConverter
        /// (machine) byte order, then ZZ. With 3 Execute words, 15 bytes are hashed.
        /// </summary>
        void
        Initialize(List<A.RegisterScriptItem> words)
        {
            // Filtering comes first so that words of other kinds never shift the byte layout of
            // the Execute words.
            words               = words.Where(word => word.AZ == A.RegisterScriptItem.ItemKind.Execute).ToList();

            const int b_len     = 4;
            const int total     = 1 + b_len;

            var bytes           = new byte[words.Count*total];
            for(int i = 0; i < words.Count; ++i)
            {
                var word    = (A.RegisterScriptWrite)words[i];
                var reg     = BitConverter.GetBytes(word.WZ);

                var ix      = i*total;

                // Copies only the first 4 bytes from GetBytes, so WZ must be a 4-byte value or the
                // layout breaks.
                for(int j = 0; j < b_len; ++j)      bytes[ix+j] = reg[j];

                bytes[ix + b_len]   = word.ZZ;
            }

            var crypto      = new System.Security.Cryptography.MD5CryptoServiceProvider();
            Hash            = crypto.ComputeHash(bytes);
        }
    }

    public
    static
    class DesignCrosstalkativeClockOutputConfig
    {
        public static readonly string   Jitter_Sensitivity_Key          = @"Jitter_Sensitivity";
        public static readonly string   Crosstalk_State_Key             = @"Crosstalk_State";
        public static readonly string   Crosstalk_Score_Key             = @"Crosstalk_Score";
        public static readonly string   Integration_Bandwidth_Mode_Key  = @"Integration_Bandwidth_Mode";
        public static readonly string   Integration_Bandwidth_Key       = @"Integration_Bandwidth";
        public static readonly string   Anchored_To_Pin_Key             = @"Anchored_To_Pin";
        public static readonly string   Crosstalk_Warnings              = @"Crosstalk_Warnings";
    }
}
