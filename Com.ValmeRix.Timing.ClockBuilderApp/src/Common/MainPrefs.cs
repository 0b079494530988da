/*
 * Holds the app's main preferences, read from and written to XML. It keeps nested preference
 * objects for windows and tools, the updater settings, per-family UI preferences and per-family
 * Python source folders, plus two flags held in the base class's key-based store. Each nested
 * object is created by its property on first read, so a missing XML element leaves its field null
 * until then. After loading, Post_Deserialize hands saved family preferences to their
 * PartFamilyUIServices and records preferences those services create later. It also copies enabled
 * Python folders into PyCBProEngine, but only when the protected-features password carries
 * Advanced_Debug.
 */
using System;
using System.Xml.Serialization;
using A;
using Com.ValmeRix.Timing.ClockBuilderApp.Windows;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using ClockBuilderAppEngui = Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    [Serializable]
    [VT]
    public class MainPrefs : TimingAppWindowWithProtectedFeaturesPasswordPrefs, ICBProPrefs
    {
        //-----------------------------------------------------------------------
        #region Storage

        [XmlElement("Misc")]            public CBProMiscPrefs                                                      _Misc;
        /// <summary>
        /// Like _Misc, these public fields are read and written by XmlSerializer under the given
        /// element names. If an element name changes, values saved under the old name go unread,
        /// and the property below then creates a fresh default.
        /// </summary>
        [XmlElement("Design_Debug")]    public DesignDebugWindow.DesignDebugWindowPrefs                            _Design_Debug;
        [XmlElement("Export")]          public ExportWindowPrefs                                                   _Export;
        [XmlElement("Temp_OPN_Helper")] public OPNHelperPrefs                                                      _Temp_OPN_Helper;
        [XmlElement("Base_Part_Creator")] public BasePartCreatorPrefs                                              _Base_Part_Creator;
        [XmlElement("Eng_GUI")]         public ClockBuilderAppEngui.EVBGUIPrefs                                    _EVB_GUI;
        /// <summary>
        /// Element name OPN differs from the field name; files saved so far hold this data under
        /// OPN.
        /// </summary>
        [XmlElement("OPN")]             public ServicePrefs                                                        _Service;
        [XmlElement("Frac_Calc")]       public RationalFractionExpressionCalculatorPrefs                           _Frac_Calc;
        [XmlElement("FP2")]             public FieldProgrammerInterfacePrefs                                       _FP;
        [XmlElement("FP_Burn_Tool")]    public Device.Common1.WPF.EngGUI.FieldProgrammer.FieldProgrammerNVMBurnWindow.FieldProgrammerNVMBurnPrefs _FP_Burn_Tool;
		[XmlElement("Embedded_Project_Review")] public Device.WPF.Windows.EmbeddedProjectReviewWindow.ToolPrefs   _Embedded_Project_Review;


        /// <summary>
        /// Created at construction, unlike the fields above, so it needs no lazy property.
        /// </summary>
        public SoftwareUpdaterUserPreferences Updater = new SoftwareUpdaterUserPreferences();

        /// <summary>
        /// Values are typed Object so any family's preferences type fits. They are cast to
        /// IPartFamilyUIPrefs when pushed into services and when warnings are reset.
        /// </summary>
        public ZGL<PartFamilyID, Object> Family_Prefs = new ZGL<PartFamilyID,Object>();

        /// <summary>
        /// Filled on demand by Python_Custom_Source and read by
        /// Setup_Service_From_Python_Custom_Sources.
        /// </summary>
        public ZGL<PartFamilyID,PythonCustomSourcePref> Python_Custom_Sources = new ZGL<PartFamilyID, PythonCustomSourcePref>();
        #endregion

        //-----------------------------------------------------------------------
        #region Keys

        public static readonly String Enable_Other_Polling_Key              = "8M2K/F04tl2VK7nwn5xnUg==";

        #endregion

        //-----------------------------------------------------------------------
        #region Construction 

        public MainPrefs()
            : base()
        {
            // XmlSerializer runs this constructor before applying stored values, so these settings
            // are only defaults for files that lack the elements.
            this.Enable_Other_Polling = true;
            this.Dont_Show_LabAPI_Installer_Explorer_Notice = false;
        }

        #endregion

        //-----------------------------------------------------------------------
        #region IPrefs

        ///--------------------------------------------------------------------------
        [XmlElement("Enable_Other_Polling2")]
        public bool Enable_Other_Polling                                { get { return base.SLZ<Boolean>(Enable_Other_Polling_Key       ); } set { base.TLZ(Enable_Other_Polling_Key       , value); } }

        
        #endregion

        /// <summary>
        /// Use this to accelerate Family() for Si538x.
        /// </summary>
        public Si538xUIPrefs Si538x
        {
            // Casts whatever the service holds for Si538x_4x. A null Prefs comes back as null, and
            // a Prefs of another type throws InvalidCastException.
            get { return (Si538xUIPrefs)Family(PartFamilyID.Si538x_4x); }
        }

        //---------------------------------------------------------------------
        #region Properties

        public   IPartFamilyUIPrefs Family(PartFamilyID family_id)
        {
            // Reads the service's current Prefs on each call rather than Family_Prefs. There is no
            // null check on the service here, so the family must have one registered.
            return PartFamilyUIServices.Service(family_id).Prefs;
        }

        /// <summary>
        /// Each property below follows one pattern: if deserialization left the backing field null,
        /// create it on first read. The getter then never returns null, and the new object is saved
        /// with the rest.
        /// </summary>
        public CBProMiscPrefs Misc
        {
            get 
            {
                if (_Misc == null) { _Misc = new CBProMiscPrefs(); }
                return _Misc;
            }
        }

        public DesignDebugWindow.DesignDebugWindowPrefs Design_Debug
        {
            get
            {
                if (_Design_Debug == null) { _Design_Debug = new DesignDebugWindow.DesignDebugWindowPrefs(); }
                return _Design_Debug;
            }
        }

        public ExportWindowPrefs Export
        {
            get
            {
                if (_Export == null) { _Export = new ExportWindowPrefs(); }
                return _Export;
            }
        }

        public OPNHelperPrefs Temp_OPN_Helper
        {
            get
            {
                if (_Temp_OPN_Helper == null) { _Temp_OPN_Helper = new OPNHelperPrefs(); }
                return _Temp_OPN_Helper;
            }
        }

        public BasePartCreatorPrefs Base_Part_Creator
        {
            get
            {
                if (_Base_Part_Creator == null) { _Base_Part_Creator = new BasePartCreatorPrefs(); }
                return _Base_Part_Creator;
            }
        }
		
		public ClockBuilderAppEngui.EVBGUIPrefs EVB_GUI
        {
            get 
            {
                if (_EVB_GUI == null) { _EVB_GUI = new ClockBuilderAppEngui.EVBGUIPrefs(); }
                return _EVB_GUI;
            }
        }

		public ServicePrefs Service
		{
			get
			{
				if (_Service == null) { _Service = new ServicePrefs(); }
				return _Service;
			}
		}

        public RationalFractionExpressionCalculatorPrefs Frac_Calc
        {
            get
            {
                if (_Frac_Calc == null)
                {
                    _Frac_Calc = new RationalFractionExpressionCalculatorPrefs();
                }
                return _Frac_Calc;
            }
        }

        public FieldProgrammerInterfacePrefs FP
        {
            get
            {
                if (this._FP == null)
                {
                    this._FP = new FieldProgrammerInterfacePrefs();
                }
                return this._FP;
            }
        }

        public Device.Common1.WPF.EngGUI.FieldProgrammer.FieldProgrammerNVMBurnWindow.FieldProgrammerNVMBurnPrefs FP_Burn_Tool
        {
            get
            {
                if (this._FP_Burn_Tool == null)
                {
                    this._FP_Burn_Tool = new Device.Common1.WPF.EngGUI.FieldProgrammer.FieldProgrammerNVMBurnWindow.FieldProgrammerNVMBurnPrefs();
                }
                return this._FP_Burn_Tool;
            }
        }

        public Device.WPF.Windows.EmbeddedProjectReviewWindow.ToolPrefs Embedded_Project_Review
        {
            get
            {
                if (this._Embedded_Project_Review == null)
                {
                    this._Embedded_Project_Review = new Device.WPF.Windows.EmbeddedProjectReviewWindow.ToolPrefs();
                }
                return this._Embedded_Project_Review;
            }
        }

        #endregion

        /// <summary>
        /// Intended to run after testing fails after setting a probably inappropriate property,
        /// to reset property so tester can quickly recover after failure.
        /// 
        /// So users of EVBGUI Test 0 can set these values to Standard during the test
        /// and be free to interrupt the test and continue manually.
        /// </summary>
        public void Enable_Standard_Warnings()
        {
            // Uses backing fields rather than properties, so objects never created are not created
            // just to be reset.
            if ( this._EVB_GUI != null )
            {
                this._EVB_GUI.Enable_Standard_Warnings();
            }

            // The as-cast skips entries that are null or don't implement IPartFamilyUIPrefs.
            foreach ( var prefs in this.Family_Prefs.Values )
            {
                (prefs as IPartFamilyUIPrefs)?.Enable_Standard_Warnings();
            }

            foreach ( var prefs in this.Family_Prefs.Values )
            {
                (prefs as IPartFamilyUIPrefs)?.Enable_Standard_Warnings();
            }

            if ( this._Misc != null )
            {
                this._Misc.Enable_Standard_Warnings();
            }

        }

        ///Use this to remember what the user said about the LabAPI Installer Explorer notice.
        public static String Show_LabAPI_Installer_Explorer_Notice_Key;

        public Boolean Dont_Show_LabAPI_Installer_Explorer_Notice
        {
            // Stored in the base store under a fixed key string; the constructor defaults it to
            // false.
            get { return base.SLZ<Boolean>("zF1WhSWS7kuZ10G3thQu1Q=="    ); }
            set { base.TLZ("zF1WhSWS7kuZ10G3thQu1Q=="    , value); }
        }

        /// <summary>
        /// Reading a family with no entry adds a default one, which is then saved. The same stored
        /// instance is returned, so callers' edits persist.
        /// </summary>
        public PythonCustomSourcePref Python_Custom_Source( PartFamilyID family_id )
        {
            if (!this.Python_Custom_Sources.ContainsKey(family_id))
            {
                this.Python_Custom_Sources[family_id] = new PythonCustomSourcePref();
            }

            return this.Python_Custom_Sources[family_id];
        }

        /// <summary>An entry's key and value.</summary>
        static void Decompose<TKey, TValue>(System.Collections.Generic.KeyValuePair<TKey, TValue> entry, out TKey key, out TValue value)
        {
            // Lets the loop below name the key and value of each pair in one statement.
            key = entry.Key;
            value = entry.Value;
        }

        public void Setup_Service_From_Python_Custom_Sources()
        {
            // Clears first so folders from an earlier call or from now-disabled entries don't
            // linger. This also runs when the password check below fails, which leaves no custom
            // folders at all.
            PyCBProEngine.Custom_Source_Dir.Clear();

            if (!this.Protected_Features_Password.Has_Flags((ProtectedFeatureList.Advanced_Debug )))
            {                             
                return;
            }
            
            foreach (var keyvalue in this.Python_Custom_Sources)
            {
                Decompose(keyvalue, out var family_id, out var pref);
            
                // Disabled entries keep their saved folder but are not handed to the engine.
                if (pref.Enable)
                {
                    PyCBProEngine.Custom_Source_Dir[family_id] = pref.Folder;
                }
            }
        }


        protected override void Post_Deserialize()
        {
            base.Post_Deserialize();

            // Only applies when the loaded prefs carry no App_Version. Reading Export creates it
            // if missing, so only a null Registers can skip this.
            if (this.App_Version == null && this.Export != null && this.Export.Registers != null)
            {
                this.Export.Registers.Include_Config_Load_Writes = true;
            }

            // Uses the field, not the property, so FP gets its post-load step only if it was
            // actually loaded.
            this._FP?.Post_Deserialize();

            foreach (var kv in this.Family_Prefs)
            {
                var fam = kv.Key;
                var pref = kv.Value;
                // Families with no registered service are skipped, and their entry stays in
                // Family_Prefs unchanged.
                var service = PartFamilyUIServices.Service(fam);
                if (service != null)
                {
                    // Throws InvalidCastException if a stored value doesn't implement
                    // IPartFamilyUIPrefs.
                    service.Prefs = (IPartFamilyUIPrefs)pref;
                }
            }

            foreach (var service in PartFamilyUIServices.Services.Values)
            {
                // Preferences a service creates after loading are copied into Family_Prefs, so
                // they are saved next time.
                service.PrefsCreated += (x, y) =>
                {
                    trap.msgf("adding tu Family_Prefs", service.Part_Family_ID);
                    this.Family_Prefs[service.Part_Family_ID] = service.Prefs;
                };
            }

            // Runs last, after the base step and the family hand-off, so Python_Custom_Sources is
            // fully loaded when folders are copied.
            this.Setup_Service_From_Python_Custom_Sources();
        }
    }
}
