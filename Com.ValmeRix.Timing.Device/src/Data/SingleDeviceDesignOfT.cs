using Container = Com.ValmeRix.Timing.Device.Data.TimingProject;
using ProjectContainer = Com.ValmeRix.Timing.Device.Data.TimingProject;
using DUTRegisterScriptComponent = A.RegisterScriptItem;
using DUTRegisterScriptRegister = A.RegisterScriptWrite;
using DUTRegisterScript = A.RegisterScript;
using MiniStringBuilder = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;
using ReflectionHelper = A.ReflectionHelper;
using LogLevel = Com.ValmeRix.Timing.Logging.LogLevel;
#region Using directives

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

#endregion

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public abstract class SingleDeviceDesign<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision,
            TSetting, TPart, TRegmapSetting, TRegmapRegister> :
        SingleDeviceDesign, ISingleDeviceDesign, ICloneable, IDisposable, IPostDeserializeDesign
        where TPartFamilyService : PartFamilyService, new()
        where TDesign : class, ISingleDeviceDesign
        where TConfig : IDesignConfig
        where TMeta : IDesignMeta
        where TDUTRegisterMap : DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
        where TRegmapRevision : struct
        where TDeviceRevision : struct
        where TSetting : struct
        where TPart : Part
        where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
        where TRegmapRegister : RegmapRegister, new()
    {

        #region Data members & initialization

        protected TDesign _Multiprofile_Parent;
        static readonly Dictionary<string, DUTSinglePartBaselineArchive> _Baselines_Via_Single_Part_Archive;
        static readonly Dictionary<string, DUTBaseline> _Baselines_Via_SingleVersionPerPartMode;
        public static readonly PartFamilyService Family_Service;
        bool disposedValue;

        public SingleDeviceDesign()
            : base()
        {
            Setting_Overrides = new DUTSettingOverrideList();
            Check_Result = new DesignCheckResultSaved();
            Phase_Noise_Estimate = new PhaseNoiseEstimatePrefs();
        }

        public SingleDeviceDesign(PartID part_id)
            : this()
        {
            // Is_Constructing stays true while the initial values are set, so change handlers can
            // tell these apart from user edits.
            Is_Constructing = true;
            Part_ID = part_id;
            Version = Current_Version;
            Treat_DRC_Errors_As_Warnings = false;
            if (!Has_Configurable_Device_Revisions)
            {
                // Designs with a single supported revision get it set at construction, so their
                // OPN never shows the revision as not set.
                Device_Revision = Supported_Device_Revisions[0];
            }
            Is_Constructing = false;
        }

        static SingleDeviceDesign()
        {
            _Baselines_Via_Single_Part_Archive = new Dictionary<string, DUTSinglePartBaselineArchive>();
            _Baselines_Via_SingleVersionPerPartMode = new Dictionary<string, DUTBaseline>();
            TimingUtils.Init();
            // The family service is registered once per closed generic type, when the static
            // constructor runs.
            Family_Service = PartFamilyServices.Register<TPartFamilyService>();
        }

        #endregion

        #region Abstract members

        public abstract TPart Part { get; }

        public abstract string Design_ID { get; set; }

        public abstract TDeviceRevision Default_Device_Revision { get; }

        public abstract TDUTRegisterMap Reg_Map { get; }

        public abstract void Export_For_PTE(string outfile);

        public abstract void Write(IOfflineDUT edut, DeviceTarget target);

        public abstract void Write(IOfflineDUT edut, DesignWriteOptions opts);

        public abstract IOfflineDUT Create_Offline_DUT(IDUT dut);

        public abstract string ToDetailedString(DeviceTarget target = DeviceTarget.CustomerVolatile);

        public abstract string ToDetailedString(DesignTextReportOpts opts);

        protected abstract DesignCheckResult Do_Check(bool ignore_incomplete_data_entry, bool ignore_plan_state);

        #endregion

        #region Properties

        public TConfig Config
        {
            get { return Get<TConfig>(Config_Key); }
            set { Set(Config_Key, value); }
        }

        IDesignConfig ISingleDeviceDesign.Config
        {
            get { return (IDesignConfig)Config; }
        }

        [XmlIgnore]
        public TMeta Meta { get; protected set; }

        IDesignMeta ISingleDeviceDesign.Meta
        {
            get { return (IDesignMeta)Meta; }
        }

        public PartID Part_ID
        {
            get { return Get<PartID>(Part_ID_Key); }
            set { Set_Notify(Part_ID_Key, value); }
        }

        Part ISingleDeviceDesign.Part
        {
            get { return (Part)Part; }
        }

        public PartFamilyID Family_ID
        {
            get
            {
                return Part.Family.ID;
            }
        }

        public PartFamily Family
        {
            get { return Part.Family; }
        }

        IUserScratchBasedDesignID ISingleDeviceDesign.User_Scratch
        {
            get { return User_Scratch; }
        }

        public string Notes
        {
            get { return Get<string>(SingleDeviceDesign.Notes_Key); }
            set { Set_Notify(SingleDeviceDesign.Notes_Key, value); }
        }

        [XmlIgnore]
        public IEnumerable<DesignReportOverviewExtra> Report_Overview_Extra
        {
            get;
            set;
        }

        [XmlArrayItem("Override")]
        public DUTSettingOverrideList Setting_Overrides
        {
            get
            {
                return Get<DUTSettingOverrideList>(Setting_Overrides_Key);
            }
            set
            {
                Set(Setting_Overrides_Key, value);
            }
        }

        /// <summary>
        /// User can use this property to force the device revision, which will override any default values from the DUT or the design.
        /// It will also be stored in the design. This is for import and export only features only.
        /// DUT write and other features will still use the DUT value or the design value.
        /// This allows importing designs that are for a different device revision. This is useful when updating given designs to a different revision.
        /// </summary>
        public TDeviceRevision? Device_Revision
        {
            get { return Get<TDeviceRevision?>(Device_Revision_Key); }
            set { Set_Notify(Device_Revision_Key, value); }
        }

        string ISingleDeviceDesign.Device_Revision
        {
            get { return Device_Revision == null ? "" : Device_Revision.ToString(); }
            set { Device_Revision = string.IsNullOrEmpty(value) ? (TDeviceRevision?)null : value.ToEnum<TDeviceRevision>(); }
        }

        public virtual TDeviceRevision[] Supported_Device_Revisions
        {
            get { return new TDeviceRevision[] { Default_Device_Revision }; }
        }

        public bool Has_Configurable_Device_Revisions
        {
            get { return Supported_Device_Revisions.Length > 1; }
        }

        string ISingleDeviceDesign.Default_Device_Revision
        {
            get { return Default_Device_Revision.ToString(); }
        }

        /// <summary>
        /// Device revision code on the generic DUT.
        /// This field is auto-populated when writing to a DUT, if the design revision and the DUT revision agree then it will be set to the DUT revision.
        /// If they do not, then an exception will be thrown.
        /// </summary>
        [XmlIgnore]
        public TDeviceRevision? DUT_Device_Revision { get; private set; }

        string ISingleDeviceDesign.DUT_Device_Revision
        {
            get
            {
                if (DUT_Device_Revision == null) return "";
                else return DUT_Device_Revision.ToString();
            }
        }

        /// <summary>
        /// This property is the device revision to use when writing to an offline DUT or an online DUT.
        /// If the DUT_Device_Revision is set (which means we are writing to an online DUT), the we use it by convention.
        /// Otherwise we use the Device_Revision (which is for imports and exports only) if it is set,
        /// or use the default device revision for the design if not in either of the Offline or Online case.
        /// </summary>
        [XmlIgnore]
        public TDeviceRevision Device_Revision_For_Write
        {
            get
            {
                // Precedence is the revision read from the DUT during an online write, then the
                // design's own revision, then the default. DUT_Device_Revision is set only inside
                // the online Write and cleared in its finally block.
                return DUT_Device_Revision ?? Device_Revision ?? Default_Device_Revision;
            }
        }

        string ISingleDeviceDesign.Device_Revision_For_Write
        {
            get { return Device_Revision_For_Write.ToString(); }
        }

        /// <summary>
        /// Some classes need to override the OPN_Grade when doing API testing since sample grades are sold to customers so they can't export the factory grades cert style sample grades.
        /// </summary>
        public virtual string OPN_Grade_For_API_Test
        {
            get { return this.OPN_Sample_Grade; }
        }

        [XmlElement("OPN_Grade2")]
        public string OPN_Grade { get; set; }

        public virtual string OPN_Sample_Grade
        {
            get
            {
                // Grade schemes not listed above, including NVM-based grading, throw.
                switch (Part.Grading_Scheme)
                {
                    case DeviceGradeScheme.OPN_Only_Default_Grade: return OPN_Grade_Placeholder;
                    case DeviceGradeScheme.OPN_Grade_Required: return OPN_Grade_Placeholder;
                    case DeviceGradeScheme.NoGrade: return string.Empty;
                    case DeviceGradeScheme.NVMBasedGrade: break;
                    default: break;
                }
                throw new NotImplementedException();
            }
        }

        public virtual string Device_Grade
        {
            get
            {
                if (!string.IsNullOrEmpty(OPN_Grade)) return OPN_Grade;
                else return OPN_Sample_Grade;
            }
        }

        public virtual string OPN_Part_Code
        {
            get
            {
                return Part_Name_Ungraded + OPN_Grade + "-" + Part_Package_And_Temp;
            }
        }

        /// <summary>
        /// Part number to use on the web site.
        /// Comparison is done with StringComparer.Ordinal which is case sensitive.
        /// </summary>
        public virtual string OPN_Web_Part_Num
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Includes non-production OPNs that may be released/revised in the future.
        /// </summary>
        public virtual string OPN
        {
            get
            {
                var ID = string.IsNullOrEmpty(OPN_ID) ? "-XX" : OPN_ID;
                // A missing OPN ID shows as "-XX" and a missing revision as a bracketed marker, so
                // the OPN is always built.
                return Part_Name_Graded + "-" + (Device_Revision == null ? "[Dev Rev Not Set]" : Device_Revision.ToString()) + ID + "-" + Part_Package_And_Temp;
            }
        }

        /// <summary>
        /// Does not include device revision, so could be sub-optimal for P4, P5 designs which need to differentiate P4/P5 for device revision.
        /// </summary>
        public virtual string OPN_Short { get { return ""; } }

        /// <summary>
        /// Yields true of OPN_ID is set.
        /// </summary>
        public bool Has_OPN { get { return !string.IsNullOrEmpty(OPN_ID); } }

        /// <summary>
        /// Three digit user facing identifier used at almost any time a part number is put into text representation.
        /// </summary>
        public string OPN_ID
        {
            get { return Get<string>(OPN_ID_Key); }
            set { Set_Notify(OPN_ID_Key, value); }
        }

        public byte OPN_Revision
        {
            get { return Get<byte>(OPN_Revision_Key); }
            set { Set_Notify(OPN_Revision_Key, value); }
        }

        public string Wizard_Pages_Visited { get; set; }

        public IEnumerable<TPageID> Wizard_Page_IDs_Visited<TPageID>()
            where TPageID : struct
        {
            return Wizard_Pages_Visited.SplitEnum<TPageID>(',');
        }

        [XmlIgnore]
        public bool Wizard_Dashboard_Visited { get; set; }

        public virtual string Part_Name
        {
            get
            {
                return Part.Name;
            }
        }

        /// <summary>
        /// Matches dashboard display.
        /// Returns Part_Name plus profile number if this is a profile design for a multiprofile design.
        /// </summary>
        public string Part_Name_Profiled
        {
            get
            {
                if (!Is_Profile) return Part_Name;
                else return Part_Name + "-" + Profile.Number.ToString();
            }
        }

        /// <summary>
        /// True part name stripped of any grade component.
        /// Override for parts with variable length names.
        /// </summary>
        public virtual string Part_Name_Ungraded { get { return PartAndGradeInfo.Strip_Grade(Part.Name); } }

        /// <summary>
        /// Grade appended to part_name.
        /// </summary>
        public string Part_Name_Graded
        {
            get
            {
                if (Part.Grading_Scheme == DeviceGradeScheme.NoGrade)
                {
                    return Part_Name_Ungraded;
                }
                else if (string.IsNullOrEmpty(OPN_Grade))
                {
                    // See Si5310 for where there is a "-" in the plan.
                    return Part_Name_Ungraded + OPN_Grade_Placeholder;
                }
                else
                {
                    return Part_Name_Ungraded + OPN_Grade.ToString();
                }
            }
        }

        /// <summary>
        /// Matches the digits in the Part_Name_Ungraded.
        /// </summary>
        public string Part_Digits
        {
            get
            {
                // Only a lower-case or digit prefix ending in a dash is removed. A part name in
                // capitals is returned as is.
                return Regex.Replace(Part_Name_Ungraded, @"^[a-z0-9]+\-", "");
            }
        }

        /// <summary>
        /// Includes device revision, even if it is not set, and not necessarily unique (see OPN_Base in Si5392 or Si5395).
        /// </summary>
        /// <returns></returns>
        public string Part_Number
        {
            get { return Has_OPN ? OPN : Part_Name_Base; }
        }

        public virtual string Part_Package_And_Temp
        {
            get { return "GM"; }
        }

        /// <summary>
        /// Use for placing part ID format in a screenshots for excel.
        /// Includes grade.
        /// </summary>
        public virtual string Part_Name_Base
        {
            get { return Part_Name_Graded + "-" + (Device_Revision == null ? "[Dev Rev Not Set]" : Device_Revision.ToString()) + "-" + Part_Package_And_Temp; }
        }

        public virtual DeviceGradeScheme Part_Grading_Scheme { get { return Part.Grading_Scheme; } }

        public bool Has_Fixed_Grade
        {
            get
            {
                return !string.IsNullOrEmpty(Part_Grade_Fixed);
            }
        }

        public virtual string Part_Grade_Fixed { get { return ""; } }

        public virtual IEnumerable<string> Part_Grades_No_Plan
        {
            get
            {
                if (!string.IsNullOrEmpty(Part_Grade_Fixed))
                {
                    yield return Part_Grade_Fixed;
                }
            }
        }

        /// <summary>
        /// Returns all supported grades for the current device revision.
        /// </summary>
        public virtual IEnumerable<string> Part_Grades_Supported
        {
            get
            {
                return Part_Grades_No_Plan;
            }
        }

        /// <summary>
        /// Returns all supported grades for all radio revisions for this design.
        /// You probably should use Part_Grades_Suppored instead.
        /// </summary>
        public virtual IEnumerable<string> Part_Grades
        {
            get
            {
                return Part_Grades_No_Plan;
            }
        }

        /// <summary>
        /// Replace with list of plans if multiple plans based on grade (Ex: Both Si5395A and Si5395C have seperate design trees, but are both in the Si5395 part as an OPN)
        /// </summary>
        public virtual IEnumerable<string> Part_Grades_All
        {
            get
            {
                return Part_Grades_No_Plan;
            }
        }

        public virtual string OPN_Grade_Placeholder
        {
            get
            {
                if (!string.IsNullOrEmpty(Part_Grade_Fixed)) return Part_Grade_Fixed;
                return "-";
            }
        }

        public virtual string Part_Name_Price_Ref_Material
        {
            get { return Part_Name_Graded + "-" + Part_Package_And_Temp + "-BULK"; }
        }

        public virtual string Part_Name_Web
        {
            get { throw new NotImplementedException(); }
        }

        public string Other_Filename
        {
            get { return TimingUtils.Other_Filename(Default_Project_Filename); }
        }

        public bool Is_Valid
        {
            get
            {
                return Check(DeviceTarget.CustomerVolatile).Num_Errors == 0;
            }
        }

        #region filename and Default_Project_Filename

        [XmlIgnore]
        public string Filename { get; set; }
        /// <summary>
        /// Last saved Design ID used when renaming project file to match Design ID when clicking save.
        /// </summary>
        public string Last_Saved_Design_ID { get; set; }

        /// <summary>
        /// <para>
        /// <see cref="Filename"/> contains the full path and file name.
        /// </para>
        /// <para>
        /// This property returns the file name without path.
        /// </para>
        /// </summary>
        public string Default_Project_Filename
        {
            get
            {
                string filename = Filename, design_id = Design_ID;


                // For a saved file the old name is rewritten; for a new design a name is built as
                // Part_Name[-R<rev>][-<design id>].cbpro.
                if (!string.IsNullOrEmpty(filename))
                {
                    // Remove device revision if it already exists and we will re-add it.  The project wasn't properly renamed previously for some reason.
                    if (this.Add_Device_Revision_To_Default_Project_Filename)
                    {
                        if (null != this.Device_Revision)
                        {
                            // Any existing revision-like token ending in a digit plus "R" is
                            // replaced with "-R" plus the current revision, so it is not added
                            // twice.
                            filename = Regex.Replace(filename, @"\-N?P?[0-9A-Z]+[0-9]R", @"-R" + this.Device_Revision.ToString());
                        }
                    }

                    // Remove grade if we will re-add it.
                    string ungraded = Regex.Replace(Part_Name, @"[A-Z]+$", "");
                    // Part_Name with its trailing capital letters stripped is matched with up to
                    // two trailing characters and replaced by the full Part_Name. The separator
                    // captured after it is kept.
                    filename = Regex.Replace(filename, ungraded + @"[a-zA-Z0-9]{0,2}([^a-zA-Z0-9])", Part_Name.Replace("$", "$$") + "${1}");

                    if (!string.IsNullOrWhiteSpace(design_id))
                    {
                        if (!string.IsNullOrWhiteSpace(this.Last_Saved_Design_ID))
                        {
                            // A design ID change since the last save is carried into the name by
                            // plain text replacement of the old ID.
                            filename = filename.Replace(this.Last_Saved_Design_ID, design_id);
                        }

                        if (!filename.Contains(design_id))
                        {
                            filename = filename.Replace(" ", "-");
                            filename = Regex.Replace(filename, @"\-(Plan-v[0-9]+|Esterel)", "-");
                            filename = filename.Replace("_config", "-config");
                            filename = filename.Replace("plan-v1.csv", "plan-v1");
                            filename = filename.Replace("plan-v2", "plan-v2");
                            if (filename.Contains("-config-v2.2.7.csv"))
                            {
                                filename = filename.Replace("-config-v2.2.7.csv", "-" + design_id + "-config-v2.2.7.csv");
                            }
                            else
                            {
                                // Without the fixed config-v2.2.7 suffix, "-<id>" is inserted
                                // before every "config_" or "config-" match.
                                filename = Regex.Replace(filename, @"(config[_\-])", new MatchEvaluator(m => { return "-" + design_id + m.Result("$1"); }));
                            }
                        }
                    }
                }
                else
                {
                    filename = Part_Name;

                    // Add device revision
                    if (this.Add_Device_Revision_To_Default_Project_Filename)
                    {
                        if (null != this.Device_Revision)
                        {
                            filename = filename + "-R" + this.Device_Revision.ToString();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(design_id))
                    {
                        filename = filename + "-" + design_id;
                    }
                    filename += ".cbpro"; 
                }

                if (this.Is_Profile)
                {
                    if (!Regex.IsMatch(filename, @"\-Profile[0-9]+", RegexOptions.IgnoreCase))
                    {
                        // The profile suffix is added only to .xml names, before any "-Plan-vN" or
                        // "-YCD" tail. A .cbpro name gets no profile number.
                        Match m = Regex.Match(filename, @"^(.+)(\-Plan\-v[0-9]+|\-YCD|)\.xml$", RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            filename = m.Result("$1") + "-Profile" + Profile.Number.ToString() + m.Result("$2.xml");
                        }
                    }
                }
                return filename;
            }
        }

        #endregion

        public DesignCheckResultSaved Check_Result
        {
            get { return Get<DesignCheckResultSaved>(Check_Result_Key); }
            set { Set(Check_Result_Key, value); }
        }

        IDUTRegisterMap ISingleDeviceDesign.Reg_Map
        {
            get { return (IDUTRegisterMap)Reg_Map; }
        }

        /// <summary>
        /// This property is the regmap revision to use when writing to an offline DUT or an online DUT.
        /// Note that most parts (other than Si5332) do not have a regmap revision. Use Device_Revision_For_Write to device parts that have one.
        /// </summary>
        [XmlIgnore]
        public virtual TRegmapRevision Regmap_Revision_For_Write { get { return default(TRegmapRevision); } }

        string ISingleDeviceDesign.Regmap_Revision_For_Write
        {
            get { return Regmap_Revision_For_Write.ToString(); }
        }

        /// <summary>
        /// Updated in Check when running Check so that the Meta methods can evaluate the check rules
        /// than need the actual check target rather than the dashboard target that might be different.
        /// </summary>
        [XmlIgnore]
        public DeviceTarget Target
        {
            get { return _Target; }
            protected set { _Target = value; }
        }
        private DeviceTarget _Target = DeviceTarget.CustomerVolatile;

        public virtual int Current_Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Version of DeviceDesign when deserializing an old design.
        /// This allows us to carry-over any behaviors of old versions to new versions defined by an upgrade path.
        /// </summary>
        public int Version { get; set; }

        public bool Is_Current_Version
        {
            get { return Version == Current_Version; }
        }

        /// <summary>
        /// e.g. 2.3.29
        /// </summary>
        [XmlIgnore]
        public Version CBPro_Version { get; private set; }

        [XmlArrayItem("Setting")]
        public List<DUTSetting> Settings { get; set; }

        [XmlIgnore]
        public bool Treat_DRC_Errors_As_Warnings { get; set; }

        /// <summary>
        /// Service object used for accessing services that operate/relate to an ISingleDeviceDesign instance.
        /// </summary>
        public PartFamilyService Service { get { return PartFamilyServices.Service(this.Part_ID); } }

        [XmlIgnore]
        public virtual InternetDocumentList Documents
        {
            get { return this.Part.Documents; }
        }

        public virtual bool Include_NVM_Type_Column_In_Setting_Dumps
        {
            get { return false; }
        }

        public virtual bool Is_OPN_Only_Derivative_Part
        {
            get
            {
                return Family_Service.OPN_Only_Derivative_Designs.Find_Base_By_Derivative(Part_ID) != null;
            }
        }

        public virtual FieldProgrammerDeviceFamilyID Field_Programmer_Family_ID
        {
            get
            {
                IEnumerable<FieldProgrammerDeviceFamily> families = TimingDeviceGlobals.Field_Programmer_Device_Families.Values.Where(family => family.Part_Family_ID == this.Family_ID);
                // Zero matches mean no field programmer, and more than one is treated as an error.
                if (families.Count() == 0) return FieldProgrammerDeviceFamilyID.None;
                else if (families.Count() == 1) return families.First().ID;
                throw new AGException("One or zero MCU_Device_Family for a given part family ID is currently expected.");
            }
        }

        public PhaseNoiseEstimatePrefs Phase_Noise_Estimate
        {
            get { return Get<PhaseNoiseEstimatePrefs>("Phase_Noise_Estimate"); }
            set { Set("Phase_Noise_Estimate", value); }
        }

        [XmlIgnore]
        public bool Is_Constructing { get; set; }

        /// <summary>
        /// If this design was imported from a 3rd party file at any point, this property will indicate what the import source was.
        /// This value will stay at its last value following an import, there is no mechanism to set back to null.
        /// E.g. if you import TICS pro, and then export, this property will indicate TICS pro.  You'd need to do save an cbpro first then start from the cbpro.
        /// This property is intentionally only in the base classes and not made virtual.
        /// </summary>
        public string Imported_From { get; set; }

        /// <summary>
        /// <para>
        /// If this design has multiprofile enabled, then this property is either null for master designs (Is_Master set to true), or the master profile for this specific profile design.
        /// </para>
        /// <para>
        /// The master design does reference all it's child profile designs on the <see cref="Profile"/> navigation property.
        /// </para>
        /// </summary>
        public TDesign Multiprofile_Parent
        {
            get
            {
                // A non-profile design is its own parent, so callers can always use
                // Multiprofile_Parent.
                if (Is_Profile) return _Multiprofile_Parent;
                else return (TDesign)(object)this;
            }
        }

        ISingleDeviceDesign ISingleDeviceDesign.Multiprofile_Parent
        {
            get
            {
                return (ISingleDeviceDesign)this.Multiprofile_Parent;
            }
        }

        public bool Is_Profile
        {
            get { return _Multiprofile_Parent != null; }
        }

        public bool Is_Master
        {
            get { return Meta.Multiprofile_Mode == MultiprofileMode.Master; }
        }

        /// <summary>
        /// Returns true for 5319/5359 class designs when they are a master design.  For those devices, the output configurations must be manipulated from within profile designs even though Multiprofile_Mode == Master
        /// All else return the same as Is_Master
        /// </summary>
        public virtual bool Is_Master_And_Outputs_In_Profile
        {
            get { return Is_Master; }
        }

        /// <summary>
        /// If this is a profile design in a multiprofile design, then this property has a reference to the profile entry in the parent master's Profile property.
        /// </summary>
        [XmlIgnore]
        public IDesignProfile Profile { get; protected set; }

        /// <summary>
        /// Only for use by Write and operation called from write.
        /// </summary>
        protected bool Is_Writing_Online { get; private set; }

        protected virtual bool Add_Device_Revision_To_Default_Project_Filename
        {
            get { return true; }
        }
        #endregion

        #region Deep Copy

        object ICloneable.Clone()
        {
            return Clone();
        }
        public TDesign Clone()
        {
            var clone = this.Deep_Clone<SingleDeviceDesign<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision,
                TSetting, TPart, TRegmapSetting, TRegmapRegister>>();
            // A clone is stamped as current version. Post_Deserialize then runs with a new empty
            // project, which also clears OPN_Grade on the clone.
            clone.Version = this.Current_Version;
            IPySingleDeviceDesignWithPlan pyclone = this as IPySingleDeviceDesignWithPlan;
            if (pyclone != null)
            {
                // The plan objects are set by reflection after the deep copy. Plan is shared by
                // reference, while Plan_Overrides is cloned.
                ReflectionHelper.Set_Member(clone, "Plan", pyclone.Py);
                ReflectionHelper.Set_Member(clone, "Plan_Overrides", pyclone.Py_Overrides.Clone());
            }
            clone.Post_Deserialize(new TimingProject(), true);
            return (TDesign)(object)clone;
        } 

        #endregion

        #region Save, Restore, Read

        public static TDesign Restore(string project_file, EncryptionMode decrypt_mode = EncryptionMode.AutoDecrypt)
        {
            return Restore(XmlSerializableClass<TimingProject>.Load(project_file, decrypt_mode), project_file);
        }

        public static TDesign Restore(Stream stream, EncryptionMode decrypt_mode = EncryptionMode.AutoDecrypt)
        {
            return Restore(XmlSerializableClass<TimingProject>.Load(stream, decrypt_mode), "stream");
        }

        private static TDesign Restore(TimingProject project, string filename)
        {
            if (project.Devices == null || project.Devices.Count == 0)
            {
                throw new AGException("Project {0} is not a valid design.  No devices are present in the file.", filename);
            }

            // Only the first device in the project is used; any others are ignored.
            SingleDeviceDesign design = project.Devices[0];
            if (!(design is TDesign))
            {
                // The format arguments are passed as type name first, then filename, so {0}
                // receives the type and {1} the file.
                throw new AGException("Project {0} is not the expected {1} device.  Instead found {2} device in the project.",
                        typeof(TDesign).Name, filename, design.GetType().Name);
            }
            return (TDesign)(object)design;
        }

        /// <summary>
        /// Returns a bundled default design for the given design ID.
        /// </summary>
        /// <param name="design_id"></param>
        /// <returns></returns>
        public static TDesign Bundled(string design_id)
        {
            using (var stream = Bundled_Project_Stream(design_id))
            {
                return SingleDeviceDesign<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPart, TRegmapSetting, TRegmapRegister>.Restore(stream);
            }
        }

        public static TDesign Sample()
        {
            return (TDesign)Family_Service.Create_Sample_Design();
        }
        #endregion

        #region Validate

        public static TDesign CEVB_Default_Plan(PartID part_id)
        {
            BundledProject project = CEVB_Bundled_Project(part_id);
            if (project == null) return null;
            return (TDesign)project.Design();
        }

        public static BundledProject CEVB_Bundled_Project(PartID part_id)
        {
            // The first bundled project for the part whose board targets include Customer is used.
            return Family_Service.Bundled_Projects.FirstOrDefault(project => project.Part_ID == part_id && (project.Board_Targets & BoardTypeID.Customer) != 0);
        }

        public static bool Has_CEVB_Default_Plan(PartID part_id)
        {
            return CEVB_Bundled_Project(part_id) != null;
        }

        #endregion

        public void Save(string project_file)
        {
            Save(project_file, true);
        }

        /// <summary>
        /// This function can't throw any exceptions.  They need to be logged and information saved to put the view in the save failed state.
        /// </summary>
        /// <param name="encrypt"></param>
        public void Save(string project_file, bool encrypt)
        {
            TimingProject.Save(project_file, this, encrypt);
        }

        public string To_Unencrypted_XML()
        {
            return TimingProject.To_Unencrypted_XML(this);
        }

        /// <summary>
        /// Allows devices the ability to update any of the design after deserialization, including the ability to disallow future
        /// changes using IGUI_Control if there are fields present in an XML that should not be changed.
        /// Disallowing change should not be a front line line of defense for ensuring a design is valid, though.
        /// It is also allowed to replace the entire Design_Root object with a new Design_Root object.
        /// </summary>
        protected virtual void Post_Deserialize(Container container, bool for_plan_calc = false)
        {
            if (container != null)
            {
                Load_CBPro_Version(((ProjectContainer)container).Creator);
            }

            // Grade field serves no purpose other than to package with design.
            // Save in OPN_Grade2 for backward compat.
            this.OPN_Grade = null;
        }

        void IPostDeserializeDesign.Post_Deserialize(Container container)
        {
            Post_Deserialize(container, false);
        }

        private void Load_CBPro_Version(string text)
        {
            // The version is taken from the creator text as "v" plus three dotted numbers followed
            // by a space or the end. For example, "App v2.3.29 build" gives 2.3.29. The first
            // digit must be 1–9, and with no match the version is null.
            Match m = Regex.Match(text, @"v([1-9]+\.[0-9]+\.[0-9]+)( |$)");
            CBPro_Version = m.Success ? new Version(m.Result("$1")) : null;
        }

        #region Check

        /// <summary>
        /// Runs the design check for the given target.
        /// </summary>
        public DesignCheckResult Check(DeviceTarget target, bool add_to_check_result)
        {
            return Check(target, false, false, add_to_check_result);
        }

        /// <summary>
        /// Runs the design check for the given target without updating the saved check result.
        /// </summary>
        public DesignCheckResult Check(DeviceTarget target)
        {
            return Check(target, false);
        }

        public DesignCheckResult Check(DeviceTarget target, bool ignore_incomplete_data_entry, bool ignore_plan_state, bool add_to_check_result)
        {
            DesignCheckResult drc_result;

            // Target must be set the first thing done in Check as Meta methods may rely on it like Register_Map
            Target = target;

            // Any exception from Do_Check is turned into a result with one error, so Check never
            // throws and Is_Valid reads false on failure.
            try
            {
                drc_result = Do_Check(ignore_incomplete_data_entry, ignore_plan_state);

                if (Treat_DRC_Errors_As_Warnings)
                {
                    foreach (DesignCheckIssue di in drc_result.Issues)
                    {
                        if (di.Category == DesignCheckCategory.Error)
                        {
                            di.Category = DesignCheckCategory.Warning;
                        }
                    }
                }

                // "Note" type issues are not issues designs should actually show the user in errors.  They are notes.
                drc_result.Issues.RemoveAll(
                    new Predicate<DesignCheckIssue>(
                        issue =>
                        {
                            // Notes are dropped only when the result has at least one error; with
                            // zero errors they stay in the issue list. Num_Errors is read after
                            // the error-to-warning downgrade, so with Treat_DRC_Errors_As_Warnings
                            // set the count is zero and notes are kept.
                            return issue.Category == DesignCheckCategory.Note && drc_result.Num_Errors > 0;
                        }
                        )
                    );
            }
            catch (Exception exc)
            {
                drc_result = new DesignCheckResult();
                EPack.Report(exc, "Operation to check design failed.");
                DesignCheckIssue di = drc_result.Add_Error(
                    PlanCalc.NotApplicable,
                    "Check operation on design failed with exception {0}.  Check Log for exception details.",
                    exc.To_Full_String());
            }

            // The saved result is updated only on request, so plain Check calls leave Check_Result
            // as it was.
            if (add_to_check_result)
            {
                Check_Result.Update(drc_result);
                Check_Result_Updated(drc_result);
            }

            return drc_result;
        }
        #endregion

        #region Save

        /// <summary>
        /// Override this method to run logic as last thing done immediately before serialization.
        /// This method can't fail, exceptions should be handled internally.
        /// </summary>
        public virtual void Before_Save()
        {
            // Version and creator version are stamped to the current values on each save, so a
            // reloaded design reports as current.
            Version = this.Current_Version;
            Load_CBPro_Version(AppGlobals.Version_String);
            try
            {
                // Master designs whose outputs live in profiles save no settings; the profiles
                // carry them.
                if (Is_Master_And_Outputs_In_Profile)
                {
                    // No settings for 5319 and 5359 parts.  All the settings are in the profile child designs.
                    Settings = null;
                }
                else
                {
                    Settings = Export_Registers_And_Settings(new DUTRegisterExportOptions()
                    {
                        Target = DeviceTarget.CustomerVolatile,
                        Settings_Order = DUTSettingOrder.ByAddress,
                        Include_Internal = true,
                        Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                        Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false,
                        Include_Config_Load_Writes = false
                    }).Settings;
                }
            }
            catch (Exception exc)
            {
                EPack.Report(exc, "Failed to update design with current settings", new object[] { });
            }
        }
        #endregion

        #region Write

        public virtual bool Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api)
        {
            return Part_ID == api.Part_ID_Or_Fallback;
        }

        public virtual void Write(IDUTEVBDeviceAPI api, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.None, DeviceTarget target = DeviceTarget.EVB)
        {
            Before_DUT_Write(api);
            Write(api.DUT, target, validation_mode);
            After_DUT_Write(api);
            Sync_EVB_To_Design(api);
        }

        /// <summary>
        /// Write design to the online device.
        /// </summary>
        /// <param name="dut"></param>
        public virtual void Write(IDUT dut, DeviceTarget target = DeviceTarget.EVB)
        {
            Write(dut, DesignWriteMode.AllRegisters, target, DUTWriteValidationMode.None);
        }

        public virtual void Write(IDUT dut, DeviceTarget target, DUTWriteValidationMode validation_mode)
        {
            Write(dut, DesignWriteMode.AllRegisters, target, validation_mode);
        }

        public virtual void Write(IDUT dut, DesignWriteMode mode, DeviceTarget target = DeviceTarget.EVB, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.None)
        {
            DUT<TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TRegmapSetting, TRegmapRegister> edut;
            try
            {
                Is_Writing_Online = true;
                // This cast yields null for a DUT of another generic shape, and the next line
                // would then throw. The finally block still resets the write state.
                edut = dut as DUT<TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TRegmapSetting, TRegmapRegister>;
                // The DUT revision must be read before validation and writing, because
                // Device_Revision_For_Write and the baseline cache key depend on it for the rest
                // of the write.
                DUT_Device_Revision = edut.Read_Device_Revision();
                Validate_DUT_Design_Write_Compatability(dut, mode, target, (TDeviceRevision)DUT_Device_Revision);
                switch (mode)
                {
                    case DesignWriteMode.AllRegisters:
                        {
                            Write_All_Registers(dut, target, validation_mode);
                            return;
                        }
                    case DesignWriteMode.SettingBySetting:
                        {
                            // The flow is a bit different in this case.  We want to write the defaults just like the DUT,
                            // However, we don't want to write everthing register per register with Dev.Write_Register_Bytes.
                            // We want to use DUT.Write to write everthing in an optimized fashion setting by setting.
                            // So we can't just call in to Write_All_Registers(Dev_DUT edut, DeviceTarget target).
                            // Instead, we need to write defaults without leaving the offline DUT.  So we call Create_Offline_DUT
                            // and do the writes and reads just like Write_All_Registers would.
                            // Then we call write with edut at the end.

                            if (validation_mode != DUTWriteValidationMode.None)
                            {
                                throw new Exception("Current algo is not parameterized for Validate_DUT_Regs_And_Settings.  Should service to ignore when writing one setting at a time.");
                            }
                            // Setting-by-setting mode builds the full image in an offline DUT
                            // first, then pushes it setting by setting instead of register by
                            // register.
                            IOfflineDUT odut = Create_Offline_DUT(dut);
                            this.Write(odut, target);
                            odut.Write(dut, OfflineDUT.WriteMode.SettingBySetting);
                            break;
                        }
                    default: throw new Exception("Unsupported result for DesignWriteMode");
                }
            }
            finally
            {
                Is_Writing_Online = false;
                DUT_Device_Revision = default(TDeviceRevision?);
            }

        }

        public virtual void Validate_Ready_For_DUT_Write(DeviceTarget target)
        {
            DesignCheckResult result = Check(target, false);
            if (result.Num_Errors > 0)
            {
                throw new AGException("Design has errors and can not be written to the device.{0}{1}", Environment.NewLine, result.To_Errors_Only_Bullet_String());
            }
        }

        public virtual void Before_DUT_Write(IDUTEVBDeviceAPI api)
        {
        }

        public virtual void Sync_EVB_To_Design(IDUTEVBDeviceAPI api)
        {
        }

        public virtual void After_DUT_Write(IDUTEVBDeviceAPI api)
        {
        }

        #endregion

        #region Export Writes and Settings and Registers

        /// <summary>
        /// <para>
        /// Matches behavior of EVB Control Panel when using the Export Settings command and "Complete Script" mode.
        /// exports same form as Export_Settings_Dump.  This is the default export mode for the v3 design.
        /// Files can be provided directly to customers, and can be imported back in by applications for programming a DUT.
        /// </para>
        /// <para>
        /// This function is used, for example, to export a CSV of a design's register writes.
        /// </para>
        /// </summary>
        /// <param name="target"></param>
        public virtual string Export_Writes_Dump(OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined)
        {
            IOfflineDUT odut = Create_Offline_DUT(null);
            Write(odut, target);
            return odut.Export(type, order);
        }

        public void Export_Writes_File(string outfile, OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined)
        {
            string dump = Export_Writes_Dump(type, target, order);
            File.WriteAllText(outfile, dump, Encoding.ASCII);
        }

        /// <summary>
        /// Matches behavior of EVB Control Panel when using the Export Settings command and "Complete Script" mode.
        /// 
        /// This function is used, for example, to export a CSV of a design's settings.
        /// 
        /// When called in response to calling Write on a design, should reflect the design write in an exact sense.
        /// </summary>
        /// <param name="target"></param>
        public virtual string Export_Settings_Dump(OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined)
        {
            IOfflineDUT odut = Create_Offline_DUT(null);
            Write(odut, target);
            return odut.Export(type, order);
        }

        public void Export_Settings_File(string outfile, OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined)
        {
            // This calls the writes dump and not the settings dump; both currently produce the
            // same offline export.
            string dump = Export_Writes_Dump(type, target, order);
            File.WriteAllText(outfile, dump, Encoding.ASCII);
        }

        public string Export_Settings_Dump(ExportSettingsOptions options)
        {
            return Export_Registers_And_Settings(options).Dump_Settings(options);
        }

        public void Export_Settings_File(ExportSettingsOptions options, string outfile)
        {
            string dump = Export_Settings_Dump(options);
            File.WriteAllText(outfile, dump);
        }

        public string Export_Registers_Dump(ExportRegistersOptions options)
        {
            return Export_Registers_And_Settings(options).Dump_Registers(options);
        }

        public void Export_Registers_File(ExportRegistersOptions options, string outfile)
        {
            string dump = Export_Registers_Dump(options);
            File.WriteAllText(outfile, dump);
        }

        public string Export_Registers_C_Code_Dump(ExportRegistersOptions options)
        {
            var dut = Export_Registers_And_Settings(options);

            var numWrites = new MiniStringBuilder();
            foreach (string s in Registers_C_Code_Struct_Address_Fields())
            {
                numWrites.AppendLine("{0} regs to write", s);
            }

            var sb_registers = new StringBuilder();
            foreach (var reg in dut.Register_Script)
            {
                switch (reg.Type)
                {
                    case DUTRegisterScriptComponent.RScriptType.Annotation:
                        if (string.IsNullOrEmpty(reg.Annotation_Text))
                        {
                            sb_registers.AppendLine();
                        }
                        else
                        {
                            sb_registers.AppendLine(@"//" + reg.Annotation_Text + @" = ");
                        }
                        break;
                    case DUTRegisterScriptComponent.RScriptType.Plan_Setting:
                        sb_registers.AppendLine(@"//" + reg.Setting_Name + @" = ");
                        break;
                    case DUTRegisterScriptComponent.RScriptType.Register:
                        IEnumerable<string> addresses = Registers_C_Code_Array_Address_Fields((DUTRegisterScriptRegister)reg);
                        sb_registers.AppendLine(@"regs[" + addresses.To_Comma_Delim_String() + @"] = ");
                        break;
                    default: throw new NotImplementedException();
                }
            }

            DesignTextReportOpts opts = new DesignTextReportOpts
            {
                Include_Customer_Confidential_Details = true,
                Include_Settings = true,
                Report_Mode = DesignTextReportOpts.ReportMode.Customer,
                Report_Use = DesignTextReportOpts.ReportUse.Standard,
                Show_Filename = true
            };

            // Every non-empty report line is prefixed with "// " so the design report can sit
            // inside the C header as comments.
            string commented_design_report = Regex.Replace(this.ToDetailedString(opts), @"^(.+)$", @"// $1", RegexOptions.Multiline);

            string device_label = Part_Name;
            string device_part_num = ((ISingleDeviceDesign)this).Device_Revision;
            string device_part_num_long = Part_Name;
            if (!string.IsNullOrEmpty(device_part_num))
            {
                device_label = device_label + " (Revision" + device_part_num + ")";
                device_part_num_long = device_part_num_long + "-Revision" + device_part_num;
            }
            device_label += ", ";

            // The template placeholders are replaced as literal text. The device label is
            // upper-cased for the type name and lower-cased for the struct name.
            string code = TS.Customer_Register_C_Header_Template
                .Replace("{REVISION-STRING}", device_part_num_long)
                .Replace("{PLAN-ID}", this.Design_ID)
                .Replace("{IS_PROG_ON_COMPLETE_REGS}", options.Include_Config_Load_Writes.To_C_sharp_Logical())
                .Replace("{CONFIG-VERSION}", AppGlobals.Version_String)
                .Replace("{DATETIME}", DateStamp.Now_String())
                .Replace("{CLOCK-OBJECT-TYPENAME}", device_label.ToUpper() + "CLOCK")
                .Replace("{NUM-FUNCTIONS}", numWrites.ToString())
                .Replace("{NUM-REGISTERS}", dut.Registers().Count().ToString())
                .Replace("{STRUCTNAME}", device_label.ToLower())
                .Replace("{FUNCTIONS}", sb_registers.ToString())
                .Replace("{CBPRO_DESIGN_REPORT}", commented_design_report);

            return code;
        }

        public void Export_Registers_C_Code_File(ExportRegistersOptions options, string outfile)
        {
            string dump = Export_Registers_C_Code_Dump(options);
            File.WriteAllText(outfile, dump);
        }

        public virtual DUTRegistersAndSettingsExport Export_Registers_And_Settings(IDUTRegistersAndSettingsExportOptions opts)
        {
            // Target is set before validation because Check and Meta rules read it, and
            // Validate_Ready_For_DUT_Write throws when there are errors, so no export is made from
            // an invalid design.
            Target = opts.Target;
            Validate_Ready_For_DUT_Write(opts.Target);

            var exprt = new DUTRegistersAndSettingsExport((ISingleDeviceDesign)this, opts);
            // Two offline DUTs are filled. edut_full gets the baseline plus the design, and
            // edut_design_only gets only what the design writes. Comparing the two tells which
            // settings the design itself touches.
            IOfflineDUT edut_full = Create_Offline_DUT(opts.DUT);
            IOfflineDUT edut_design_only = Create_Offline_DUT(opts.DUT);

            // The baseline goes only into edut_full, so a setting present in edut_design_only was
            // written by the design and not by the defaults.
            foreach (KeyValuePair<string, ulong> baseline_setting in Baseline().Settings)
            {
                if (Include_Baseline_Setting(opts.Mode, baseline_setting.Key, baseline_setting.Value))
                {
                    edut_full.Set(baseline_setting.Key, baseline_setting.Value);
                }
            }

            // Pre-write tasks are added before the register writes and post-write tasks after
            // them, so the script keeps the device's load order.
            if (opts.Include_Config_Load_Writes && Meta.Has_Register_Export_Pre_Post_Write_Sequence)
            {
                exprt.Register_Script.AddRange(Create_Pre_Project_Write_Tasks(edut_full));
            }

            Add_Other_To_Offline_And_Online(edut_design_only, opts);
            Add_Other_To_Offline_And_Online(edut_full, opts);

            var write_opts = new DesignWriteOptions()
            {
                Target = opts.Target,
                Freq_Plan_Update_Mode = opts.Freq_Plan_Update_Mode
            };
            // Both DUTs are written with the same options so that the register images differ only
            // by the baseline.
            Write(edut_full, write_opts);
            Write(edut_design_only, write_opts);

            // Registers are emitted in ascending address order whatever the settings order is.
            foreach (uint addr in edut_full.Bytes.Keys.OrderBy(address => address))
            {
                if (Include_Register_In_Export(addr, edut_full, edut_design_only, opts))
                {
                    exprt.Register_Script.Add(new DUTRegisterScriptRegister() { Address = addr, Value = edut_full.Bytes[addr] });
                }
            }

            if (opts.Include_Config_Load_Writes && Meta.Has_Register_Export_Pre_Post_Write_Sequence)
            {
                exprt.Register_Script.AddRange(Create_Post_Project_Write_Tasks(edut_full));
            }

            foreach (DUTSetting setting in edut_full.Ordered_Settings(opts.Settings_Order))
            {
                bool include = Include_Setting_In_Export(setting.Name, edut_full, edut_design_only, opts);
                // A setting that would be skipped is still listed when any register it spans is
                // already in the export, so the registers and the settings stay consistent.
                if (!include && opts.Always_Include_Setting_If_Register_In_Export)
                {
                    foreach (TRegmapRegister register in Reg_Map[setting.Name].Registers)
                    {
                        TRegmapRegister reg = register;
                        if (exprt.Registers().Any(item => ((DUTRegisterScriptRegister)item).Address == reg.Addr))
                        {
                            include = true;
                            break;
                        }
                    }
                }

                if (include)
                {
                    exprt.Settings.Add(setting);
                }
            }

            exprt.EDUT_Full = edut_full;
            return exprt;
        }

        public string Gen_File_Header(StandardExportID export_id, string file_label, string description, string prefix, bool make_labels_same_width, FileHeaderEntryList extra_headers = null)
        {
            var sb = new MiniStringBuilder();
            // Trailing whitespace on the prefix collapses to one space. An empty prefix stays
            // empty.
            prefix = Regex.Replace(prefix, @"\s+$", " ");
            if (!string.IsNullOrWhiteSpace(file_label))
            {
                sb.AppendLine("{0}{1}", prefix, file_label);
                sb.AppendLine(prefix);
            }

            if (!string.IsNullOrWhiteSpace(description))
            {
                // The description is wrapped so that each line, prefix included, fits within 78
                // columns.
                description = Format.Word_Wrap(description, 78 - prefix.Length);
                description = Regex.Replace(description, "^", prefix, RegexOptions.Multiline);
                sb.AppendLine(description);
                sb.AppendLine(prefix);
            }

            var headers = new FileHeaderEntryList();
            headers.Add("Part", Part_ID);
            headers.Add("Project File", string.IsNullOrEmpty(Filename) ? "[Unsaved]" : Filename);
            if (Meta.Supports_Design_ID)
            {
                headers.Add("Design ID", string.IsNullOrWhiteSpace(Design_ID) ? "[None]" : Design_ID);
            }

            if (extra_headers != null)
            {
                headers.AddRange(extra_headers);
            }

            FileHeaderEntryList additional = Additional_File_Headers(export_id);
            if (additional != null)
            {
                headers.AddRange(additional);
            }

            headers.Add("Created By", AppGlobals.Version_String);
            headers.Add("Timestamp", DateStamp.Now_String());

            if (make_labels_same_width)
            {
                // Labels are padded to the longest one so the "=" signs line up. The list is never
                // empty because Part and the creator entries are always added.
                int width = headers.Max(entry => entry.Label.Length);
                foreach (FileHeaderEntry entry in headers)
                {
                    sb.AppendLine("{0}{1}{2} = {3}", prefix, entry.Label, Format.Repeat(" ", width - entry.Label.Length), entry.Value);
                }
            }
            else
            {
                foreach (FileHeaderEntry entry in headers)
                {
                    sb.AppendLine("{0}{1} = {2}", prefix, entry.Label, entry.Value);
                }
            }

            return sb.ToString();
        }

        public List<DUTRegisterScriptRegister> Registers_For_Setting(string setting_name, ulong value)
        {
            IOfflineDUT odut = Create_Offline_DUT(null);
            odut.Set(setting_name, value);
            return odut.Registers(OfflineDUT.DUTRegisterOrder.ByAddress).Select(r => new DUTRegisterScriptRegister(r.Address, r.Value)).ToList();
        }

        public SettingNameMode Real_Settings_Name_Mode(SettingNameMode name_mode)
        {
            return Reg_Map.Real_Settings_Name_Mode(Part_ID, name_mode);
        }

        public virtual bool Include_Baseline_Setting(ExportRegistersModeID mode, string setting_id, ulong setting_value)
        {
            return true;
        }

        public virtual DUTRegisterScript Create_Pre_Project_Write_Tasks(IOfflineDUT odut)
        {
            return new DUTRegisterScript();
        }

        public virtual DUTRegisterScript Create_Post_Project_Write_Tasks(IOfflineDUT odut)
        {
            return new DUTRegisterScript();
        }
        #endregion

        #region Export PlanRegSetting Registers

        /// <summary>
        /// Matches the behavior of the same method in the Timing Control Panel.
        /// Returns contents of what would be a plan reg setting file that matches all writes needed to program the current settings and design state.
        /// I.e. (use_state  *== Use_Current_Plan* )
        /// Developed for requirements on Si524X new device developments and characterization.
        /// </summary>
        /// <param name="prefs"></param>
        /// <returns></returns>
        public virtual string Export_Registers_Dump(ExportRegistersPrefs prefs)
        {
            ExportRegistersOptions opts = new ExportRegistersOptions()
            {
                Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                Include_Internal = true,
                Target = DeviceTarget.CustomerVolatile,
                Include_Config_Load_Writes = prefs.Include_Config_Load_Writes,
                Include_Header = prefs.Include_Header,
                Always_Include_Internal_Baseline_Patch_Writes = prefs.Include_Pre_Production_Baseline_Patch
            };
            switch (prefs.Mode)
            {
                case ExportRegistersMode.CSV: return this.Export_Registers_Dump(opts);
                case ExportRegistersMode.CCode: return this.Export_Registers_C_Code_Dump(opts);
                default: break;
            }
            throw new Exception("Unsupported case");
        }

        public void Export_Registers_Dump(ExportRegistersPrefs prefs, string outfile)
        {
            string dump = Export_Registers_Dump(prefs);
            File.WriteAllText(outfile, dump);
        }

        /// <summary>
        /// Matches the behavior of the same method in the Timing Control Panel.
        /// Returns contents of what would be a plan reg setting file that matches all writes needed to program the current settings and design state.
        /// I.e. (use_state  *== Use_Current_Plan* )
        /// Developed for requirements on Si524X new device developments and characterization.
        /// </summary>
        /// <param name="prefs"></param>
        /// <returns></returns>
        public virtual string Export_Settings_Dump(ExportSettingsPrefs prefs)
        {
            ExportSettingsOptions opts = new ExportSettingsOptions
            {
                Setting_Name = AppGlobals.Is_Log_Level(LogLevel.Swinfo) ? SettingNameMode.FirmwareName : SettingNameMode.Engineering,
                Include_Internal = true,
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                Always_Include_Internal_Baseline_Patch_Writes = prefs.Mode != ExportRegistersModeID.DesignManagedOnly && prefs.Include_Pre_Production_Baseline_Patch,
                Target = DeviceTarget.CustomerVolatile,
                Include_Header = prefs.Include_Header,
                Mode = prefs.Mode
            };

            return Export_Settings_Dump(opts);
        }

        /// <summary>
        /// This function is used for the mode that is exported to csv for the customer design report attachment.
        /// </summary>
        /// <returns></returns>
        public DUTRegistersAndSettingsExport Export_Registers_And_Settings_For_Customer_Design_Report()
        {
            var opts = new DUTRegisterExportOptions()
            {
                Settings_Order = DUTSettingOrder.ByAddress,
                Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                Include_Internal = true,
                Always_Include_Internal_Baseline_Patch_Writes = false,
                Target = DeviceTarget.CustomerVolatile
            };

            return Export_Registers_And_Settings(opts);
        }
        #endregion

        #region Reports

        public void Save_Report(string text_filename, DeviceTarget target = DeviceTarget.CustomerVolatile)
        {
            File.WriteAllText(text_filename, ToDetailedString(target));
        }

        public string ToFactoryReportString(DeviceTarget target = DeviceTarget.CustomerVolatile)
        {
            DesignTextReportOpts opts = new DesignTextReportOpts()
            {
                Report_Mode = DesignTextReportOpts.ReportMode.Engineering,
                Report_Use = DesignTextReportOpts.ReportUse.Standard,
                Target = target
            };
            return ToDetailedString(opts);
        }

        public void Save_Factory_Report(string text_filename, DeviceTarget target = DeviceTarget.CustomerVolatile)
        {
            File.WriteAllText(text_filename, ToFactoryReportString(target));
        }

        #endregion

        #region Baseline

        /// <summary>
        /// Returns the baseline settings for this design according to its baseline scheme,
        /// after giving the design the opportunity to customize them.
        /// </summary>
        /// <returns></returns>
        public virtual DUTBaseline Baseline()
        {
            DUTBaseline ret;
            switch (this.Baseline_Method)
            {
                case BaselineScheme.SingleVersionPerPart:
                    ret = Baseline_Via_SingleVersionPerPartMode();
                    break;
                case BaselineScheme.SinglePartMultiVersion:
                    ret = Baseline_Via_SinglePartMultiVersion_Mode();
                    break;
                default:
                    throw new Exception("Unsupported mode.");
            }
            // Customization runs on the object from the static cache, so changes made there in
            // place are shared by every design with the same key.
            ret = Customize_Baseline(ret);
            return ret;
        }

        [SerializableAttribute]
        protected enum BaselineScheme
        {
            SingleVersionPerPart,
            SinglePartMultiVersion,
            // Members that callers name, with values of their own.
            Completely_Embed_Driver,
            Part_And_Version,
            Per_Revision,
            Standard

        }
        protected abstract BaselineScheme Baseline_Method { get; }

        public DUTSinglePartBaselineArchive Baseline_Archive_For_Part()
        {
            string cache_key = this.Baseline_Cache_Key();
            // Archives are cached statically per part and revision key for the process lifetime. A
            // load failure is not cached, so the next call retries.
            if (_Baselines_Via_Single_Part_Archive.ContainsKey(cache_key)) return _Baselines_Via_Single_Part_Archive[cache_key];

            try
            {
                DUTSinglePartBaselineArchive ret = this.Get_Baseline_Archive();
                _Baselines_Via_Single_Part_Archive[cache_key] = ret;
                return ret;
            }
            catch (Exception exc)
            {
                throw new AGException(exc, "Failed to load baseline for part {0}.", this.Part_ID);
            }
        }

        #endregion

        #region OPN Support

        /// <summary>
        /// Returns the part IDs of the OPN-only derivatives of this part.
        /// </summary>
        public virtual IEnumerable<PartID> OPN_Only_Derivative_Part_IDs()
        {
            return Family_Service.OPN_Only_Derivative_Designs.Find_Derivatives_By_Base(Part_ID);
        }

        /// <summary>
        /// <para>
        /// This function is used by the OPN plan calc WIZ.
        /// </para>
        /// <para>
        /// The current design is the basis for the new design, but the partID is set to something different from before.
        /// </para>
        /// <para>
        /// Gives each design (both base and derivative) the opportunity to customize their derivative designs.
        /// Base devices may override this function to provide addition customization such as selecting capacitor banks.
        /// </para>
        /// </summary>
        /// <returns></returns>
        public virtual ISingleDeviceDesign Create_OPN_Only_Derivative_Design(PartID part_id)
        {
            TDesign converted = this.Clone();
            converted.Part_ID = part_id;
            return converted;
        }
        #endregion

        #region Results Reports

        /// <summary>
        /// Returns whether the settings are included in the design report for the given report use.
        /// </summary>
        public virtual bool Include_Settings_In_CBPro_Design_Report(DesignReportUse use)
        {
            switch (use)
            {
                case DesignReportUse.PublicOPNDataSheetAddendum: return false;
                case DesignReportUse.PrivateOPNOrDraftDataSheetAddendum: return this.Part.Supports_In_System_Programming;
                case DesignReportUse.BasePartDataSheetAddendum: return this.Part.Supports_In_System_Programming;
                case DesignReportUse.PlanWidgetAndDashboard: return this.Part.Supports_In_System_Programming || AppGlobals.Is_Log_Level(LogLevel.Swinfo);
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        #region application

        /// <summary>
        /// Phase noise calculator interface.
        /// See Meta.Create_Phase_Noise_Simulator for information on purpose and function usage.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public PhaseNoiseSimulator.Result Compute_Phase_Noise(PhaseNoiseSimulator.SimConfig config)
        {
            return this.Meta.Create_Phase_Noise_Simulator().Calc(config);
        }

        #endregion

        #region Write, Other
        public void Write_Setting_Overrides(IOfflineDUT edut, DesignWriteOptions opts)
        {
            foreach (DUTSettingOverride ovrd in Setting_Overrides)
            {
                // Locked settings are skipped unless the options include locked ones. Each
                // override is also filtered by whether its target applies to the write target.
                if (Reg_Map[ovrd.Name].Is_Locked)
                {
                    if (!opts.Include_Locked)
                    {
                        continue;
                    }
                }

                if (TimingUtils.Apply_Override(ovrd.Target, opts.Target))
                {
                    edut.Set(ovrd.Name, ovrd.Value);
                }
            }
        }
        #endregion

        #region Multiprofile & OPN

        /// <summary>
        /// Returns a clone of this design with the multiprofile state cleared.
        /// </summary>
        public virtual TDesign Create_Non_Multiprofile_Clone()
        {
            TDesign ret = Clone();
            ret.Clear_Multiprofile_From_Profile_Design();
            return ret;
        }

        ISingleDeviceDesign ISingleDeviceDesign.Create_Non_Multiprofile_Clone()
        {
            return (ISingleDeviceDesign)Create_Non_Multiprofile_Clone();
        }

        /// <summary>
        /// Does not affect the Profile property, Is_Profile, Is_Master and Is_Default properties are all readonly and derived off of the state of Multiprofile_Mode enum and Profiles list.
        /// </summary>
        /// <returns></returns>
        public virtual void Clear_Multiprofile_From_Profile_Design()
        {
        }
        #endregion
        #region Simple Overrides

        /// <summary>
        /// Just returns Part_Name
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public virtual string Description(DescriptionMode mode)
        {
            return Part_Name;
        }

        #endregion
        #region Virtual Helpers

        /// <summary>
        /// Returns the embedded bundled project stream for the given project file base name.
        /// </summary>
        /// <param name="project_file_basename"></param>
        /// <returns></returns>
        protected static Stream Bundled_Project_Stream(string project_file_basename)
        {
            // Resources are looked up in the assembly that defines TConfig, under the default
            // projects folder with the .cbpro extension.
            return typeof(TConfig).Assembly.Embedded_Resource_Stream("/Resources/Default_Projects/" + project_file_basename + ".cbpro");
        }

        /// <summary>
        /// Standard implementation of baseline when using baseline policy SinglePartMultiVersion.
        /// </summary>
        protected DUTBaseline Baseline_Via_SinglePartMultiVersion_Mode()
        {
            var archive = this.Baseline_Archive_For_Part();
            DUTSinglePartBaselineArchive.VersionDictionary baselines = archive.Baselines;
            if (baselines == null || baselines.Count == 0)
                throw new Exception("No baselines for part");

            // The latest version defaults to the last entry of Versions, so it relies on that list
            // being in ascending order.
            int baselineNum = Latest_Baseline_Version_Number();
            if (!baselines.ContainsKey(baselineNum))
            {
                throw new AGException("Baseline {0} not defined for latest part baseines for part {1}", baselineNum, Part_ID);
            }
            return new DUTBaseline() { Version = baselineNum, Settings = baselines[baselineNum] };
        }

        protected virtual int Latest_Baseline_Version_Number()
        {
            return this.Baseline_Archive_For_Part().Versions.Last();
        }

        DUTBaseline Baseline_Via_SingleVersionPerPartMode()
        {
            string cache_key = Baseline_Cache_Key();
            if (_Baselines_Via_SingleVersionPerPartMode.ContainsKey(cache_key)) return _Baselines_Via_SingleVersionPerPartMode[cache_key];

            try
            {
                DUTBaseline ret = this.Get_Baseline_For_SingleVersionPerPart_Mode();
                _Baselines_Via_SingleVersionPerPartMode[cache_key] = ret;
                return ret;
            }
            catch (Exception exc)
            {
                throw new AGException(exc, "Failed to load baseline for part {0}.", this.Part_ID);
            }
        }

        protected virtual DUTSinglePartBaselineArchive Get_Baseline_Archive()
        {
            using (var stream = this.XML_Stream_For_Baseline_Via_Single_Part_Archive())
            {
                return new XmlFileSerializer<DUTSinglePartBaselineArchive>(false) { Can_Deserialize_Derived_Classes = true }.Load(stream);
            }
        }

        protected virtual DUTBaseline Get_Baseline_For_SingleVersionPerPart_Mode()
        {
            using (var stream = this.XML_Stream_For_Baseline_Via_Single_Version_Per_Part())
            {
                var xml = new XmlFileSerializer<DesignTeamRegisterMapExport>(false).Load(stream);
                var baseline = new DUTBaseline();
                foreach (DesignTeamRegisterMapSetting setting in xml.Settings)
                {
                    baseline.Settings[setting.ID] = setting.Plan_Value;
                }
                return baseline;
            }
        }

        protected virtual Stream XML_Stream_For_Baseline_Via_Single_Version_Per_Part()
        {
            throw new Exception("Not supported for design type prior to P4 production.");
        }

        protected virtual Stream XML_Stream_For_Baseline_Via_Single_Part_Archive()
        {
            throw new Exception("Not supported for design type prior to P4 production.");
        }

        protected virtual void Adjust_Write_Design_Export_Options(IDUT dut, IDUTRegistersAndSettingsExportOptions opts)
        {
        }

        protected virtual void Write_All_Registers(IDUT dut, DeviceTarget target, DUTWriteValidationMode validation_mode)
        {
            TimingLogger.OnStartBatchProcess(LogSource.DUT, dut.USB, false, "Writing design to device", new object[0]);

            try
            {
                var opts = new DUTRegisterExportOptions()
                {
                    Target = target,
                    Settings_Order = DUTSettingOrder.ByAddress,
                    Include_Internal = true,
                    Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                    Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false,
                    Include_Config_Load_Writes = true,
                    DUT = dut
                };

                Adjust_Write_Design_Export_Options(dut, opts);
                DUTRegistersAndSettingsExport exprt = Export_Registers_And_Settings(opts);

                TimingLogger.OnProgressBarStart(LogSource.DUT, dut.USB, 0,
                    exprt.Register_Script.Count, "Writing design settings to device");

                int i = 0;
                foreach (var item in exprt.Register_Script)
                {
                    // The progress bar is updated on every fifth item and only for register items;
                    // annotations do not move it.
                    if (++i % 5 == 0)
                    {
                        if (item.Type == DUTRegisterScriptComponent.RScriptType.Register)
                        {
                            TimingLogger.OnProgressBarUpdate(dut.USB, i, Format.Invariant("Writing register 0x{0:X2}", ((DUTRegisterScriptRegister)item).Address));
                        }
                    }

                    dut.Process_Register_Script_Item(item);
                }

                // Optionally read back the settings to validate the write.
                if (validation_mode == DUTWriteValidationMode.FullReadback)
                {
                    TimingLogger.OnProgressBarStart(LogSource.DUT, dut.USB, 0,
                        exprt.Settings.Count, "Validating DUT settings.");

                    // Full readback stops at the first mismatch and throws, so later settings go
                    // unchecked.
                    for (int n = 0; n < exprt.Settings.Count; n++)
                    {
                        var expectation = exprt.Settings[n];
                        ulong value = dut.Read_Setting(expectation.Name);
                        if (value != expectation.Value)
                        {
                            throw new AGException("Failed to properly validate setting '{0}' value {1:X}, read value {2:X}.",
                                expectation.Customer_Or_Engineering_Name, expectation.Value, value);
                        }

                        if (n % 5 == 0)
                        {
                            TimingLogger.OnProgressBarUpdate(dut.USB, n, "Verifying settings");
                        }
                    }
                }
                else if (validation_mode == DUTWriteValidationMode.PartialReadback)
                {
                    // Partial readback samples about ten settings evenly. For example, 47 settings
                    // give a step of 4, so indexes 0, 4, 8 … 44 are read. Math.Max keeps the step
                    // at least 1 when there are fewer than 10 settings, which avoids an endless
                    // loop.
                    for (int n = 0; n < exprt.Settings.Count; n += Math.Max(1, exprt.Settings.Count / 10))
                    {
                        var expectation = exprt.Settings[n];
                        ulong value = dut.Read_Setting(expectation.Name);
                        if (value != expectation.Value)
                        {
                            throw new AGException("Failed to properly validate setting '{0}' value {1:X}, read value {2:X}.",
                                expectation.Customer_Display_Name, expectation.Value, value);
                        }
                    }
                }
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(dut.USB);

            }
        }

        protected virtual FileHeaderEntryList Additional_File_Headers(StandardExportID export_id)
        {
            return null;
        }

        /// <summary>
        /// For DUTs that setting_by_setting writes do not populate the entire addressing space during the writes,
        /// but we want the registers to be present in the export and existing to be used in the calculation.
        /// By default, nothing is added to the export.
        /// </summary>
        /// <param name="odut"></param>
        /// <param name="export_opts"></param>
        protected virtual void Add_Other_To_Offline_And_Online(IOfflineDUT odut, IDUTRegistersAndSettingsExportOptions export_opts)
        {
            return;
        }

        /// <summary>
        /// By default, anything that has the same plan value as the DUT default value gets skipped.  Note that we still have to write everything in creating a complete script because
        /// we are not guarenteed that the IOfflineDUT object is populated with default values before we get the defaults in the file.  Thus, we still need to write everything in the nessisary
        /// order and allow the final result of the logic in creating those settings to tell us what to export.
        /// </summary>
        /// <param name="setting_id"></param>
        /// <param name="edut_full"></param>
        /// <param name="edut_design_only"></param>
        /// <param name="opts"></param>
        /// <returns></returns>
        protected virtual bool Include_Setting_In_Export(string setting_id, IOfflineDUT edut_full, IOfflineDUT edut_design_only, IDUTRegistersAndSettingsExportOptions opts)
        {
            string _setting_id = setting_id;

            IDUTRegisterMap map = edut_full.Reg_Map;

            // Internal registers should be the same any time another register is read.  They are not like "Step 3 Stage 5" program registers.
            // We are guarenteed to read them back consistently.
            // Dev.EVB_v1 Optionally includes hiding some Internal registers from the customer when applying a user plan onto an EVB.
            if (map[_setting_id].NVM_Type == NVMType.Internal)
            {
                // The non-short-circuit '|' evaluates both sides; the result matches '||' here
                // because Has_Setting has no side effect visible in this code.
                if (!opts.Include_Internal | !edut_design_only.Has_Setting(_setting_id))
                {
                    if (!map[_setting_id].Is_Locked)
                    {
                        // If we have programmed an override then we are fixed in custom mode, and don't have a choice but to export it.
                        return Setting_Overrides.Count(ovrd => ovrd.Name == _setting_id) > 0;
                    }
                    else return false;
                }
                else return true;

            }
            else if (opts.Mode == ExportRegistersModeID.DesignManagedOnly)
            {
                //If we are in design based export mode and we see something for this register, then it is guarenteed different so we'll output it
                return edut_design_only.Has_Setting(_setting_id);
            }
            else
            {
                // We are in a mode that includes everything, but we can still do some trimming on our exported settings:

                // If setting is in design, then it should always be exported.
                if (edut_design_only.Has_Setting(_setting_id))
                    return true;

                // Exclude settings not written unless they are shown to the customer for this mode.

                if (edut_full.Has_Setting(_setting_id))
                {
                    // A setting that is written only by the baseline is exported unless the hide
                    // option is set and the register map hides it from the customer.
                    return !opts.Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer || map.Show_To_Customer(Part_ID, _setting_id);
                }
            }

            // A setting found in neither DUT is never exported.
            return false;
        }

        /// <summary>
        /// This function is used to determine if a given register should be included in an export.
        /// The default implementation checks each register setting exported in the current paradigm.
        /// This approach makes sense for register spaces where settings are well defined and always present.
        /// In more flexible/larger memory map contexts, then it helps to use other devices
        /// in the family to determine what to export, and thus some subclasses may override this function.
        /// </summary>
        /// <returns></returns>
        protected virtual bool Include_Register_In_Export(uint addr, IOfflineDUT edut_full, IOfflineDUT edut_design_only, IDUTRegistersAndSettingsExportOptions opts)
        {
            // A register is included as soon as any setting mapped to its address qualifies. An
            // address with no mapped settings is excluded.
            foreach (IRegmapSetting setting in edut_full.Reg_Map.Settings_For_Address(addr))
            {
                if (Include_Setting_In_Export(setting.Name, edut_full, edut_design_only, opts))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Called after Baseline() operation on the resultant DUTBaseline object as a last step before returning the baseline as the final result.
        /// Default implementation simply returns the argument unaltered.
        /// </summary>
        /// <param name="baseline"></param>
        /// <returns></returns>
        protected virtual DUTBaseline Customize_Baseline(DUTBaseline baseline)
        {
            return baseline;
        }

        #endregion

        #region To_C_Code

        protected virtual IEnumerable<string> Registers_C_Code_Struct_Address_Fields()
        {
            // The width is given in bits; for example, 2 address bytes give "<uint32, 16>".
            yield return @"<uint32, " + (Part.Num_Address_Bytes * 8).ToString() + @">";
            yield return "CBC_STATUS_REGWRITE_NOERROR";
        }

        protected virtual IEnumerable<string> Registers_C_Code_Array_Address_Fields(DUTRegisterScriptRegister reg)
        {
            yield return Reg_Map.Format_Address(reg.Address);
            yield return Format.Invariant("0x{0:X2}", reg.Value);
        }
        #endregion

        protected virtual string Baseline_Cache_Key()
        {
            // The key includes the write revision, so the same part at another device revision
            // loads its own baseline. For example, part "X" at revision "B" gives "X-B".
            return this.Part_ID.ToString() + "-" + this.Device_Revision_For_Write.ToString();
        }

        protected virtual IUserScratchBasedDesignID User_Scratch { get { return null; } }

        protected virtual void Validate_DUT_Design_Write_Compatability(IDUT dut, DesignWriteMode mode, DeviceTarget target, TDeviceRevision device_rev_on_dut)
        {
            if (this.Is_Master)
            {
                // Master designs are refused for online writes; only their profile designs may be
                // written.
                throw new Exception("A master design can not be written directly without a profile design for profile stored outputs, they must have settings fully overriden by a profile design, after which the customized profile design is written.");
            }
        }

        #region Add_To_Report
        protected void Add_To_Report(MiniStringBuilder sb, CheckPair items, bool append_blank_line_if_not_null_item)
        {
            if (items != null)
            {
                sb.AppendLine(items.Title + @":");
                foreach (string item in items.Items)
                {
                    sb.AppendLine(@"{0}", item);
                }
                if (append_blank_line_if_not_null_item) sb.AppendLine();
            }
        }
        #endregion

        protected virtual void Check_Result_Updated(DesignCheckResult drc_result)
        {
        }

        #region Memory Management
        protected void Dispose(bool disposing)
        {
            // Do_Dispose runs at most once, and its failures are reported, never thrown, so
            // disposal from the finalizer cannot crash the process.
            if (!this.disposedValue)
            {
                try
                {
                    this.Do_Dispose();
                }
                catch (Exception exc)
                {
                    EPack.Report(exc, "Failed to dispose design.");
                }
                this.disposedValue = true;
            }
        }

        ~SingleDeviceDesign()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            this.Dispose(disposing: false);
        }

        protected virtual void Do_Dispose()
        {
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
        #endregion
    }
}
