/*
 * Holds the editable configuration of a PTP timing module: child setting objects, per-board module
 * items, conditions that hide properties or enum values, and defaults that depend on the profile
 * and board. A new design builds everything in its constructor through Set_Defaults. A config read
 * from XML uses the parameterless constructor and must then run Post_XML_Setup to rebuild the
 * board, bind the children and re-register conditions. Hide conditions in Prop_Condition_Dict
 * drive both the property grid (through ICustomTypeDescriptor) and Prop_Disabled. Conditional
 * defaults in Prop_Default_Dict are applied by Reset_To_Default, which runs again when Role_Config
 * changes the clock role or profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using System.Collections;
using Com.ValmeRix.Timing.Device.LimitedDesign;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data {
    [Serializable]
    public class PTPModuleConfig : LimitedDesignConfig<PTPModuleDesign>, IDataErrorInfo, ICustomTypeDescriptor, IAccuTimeDesignCheck {

        [XmlIgnore]
        public static bool Standalone_Mode = false;

        /// <summary>
        /// Maps a property or category name to a condition. When the condition evaluates true the
        /// property is treated as disabled and is dropped from the property grid; see Prop_Disabled
        /// and Do_Get_Props.
        /// </summary>
        [XmlIgnore]
        public AccuTimePropertyConditionalDictionary Prop_Condition_Dict;

        /// <summary>
        /// Assigned in both constructors. Enum_Disabled consults it per enum value, and a value
        /// with no entry counts as enabled.
        /// </summary>
        [XmlIgnore]
        public readonly ConditionalDictionary<Enum>
            Enum_Condition_Dict;

        /// <summary>
        /// Maps a property name to candidate default values, each guarded by a condition.
        /// Get_Conditional_Default returns the first candidate whose condition holds. A property is
        /// matched only when its own Name equals the key string.
        /// </summary>
        [XmlIgnore]
        public readonly Dictionary<string, ConditionalDictionary<object>>
            Prop_Default_Dict = new Dictionary<string, ConditionalDictionary<object>>();

        /// <summary>
        /// One entry in the result of Differing_Props_From_Default: the owning object, the
        /// property, and the two values that were compared.
        /// </summary>
        public class ChangedPropertyInfo {
            public object Parent_Obj;
            public PropertyInfo Prop_Info;
            public object Default_Value;
            public object Current_Value;
        }

        public static readonly Type[] Validation_Attributes = new Type[]{
            typeof(RequiredAttribute),
            typeof(RangeAttribute),
            typeof(RegularExpressionAttribute)
        };

        [XmlIgnore]
        public PTPModuleConfigDynamicPropertyValidator Validator;

        // The settings' accessors name their property by a lambda; the store keys it by its name.
        private T Get<T>(System.Linq.Expressions.Expression<Func<T>> property) {
            // The lambda body must be a plain member access such as () => this.Ports; any other
            // expression makes the cast throw InvalidCastException.
            return GetVal<T>(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        private bool Set<T>(System.Linq.Expressions.Expression<Func<T>> property, T value) {
            return SetVal<T>(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name, value);
        }

        /// <summary>
        /// Besides naming grid categories, several of these strings serve as keys in
        /// Prop_Condition_Dict (PPSOut, GNSS, Port) and Prop_Default_Dict (Profiles, Osc, Clock).
        /// </summary>
        public static string Category_Inputs = Utils.Input + " " + Utils.Frequencies;
        public static string Category_Outputs = Utils.Output + " " + Utils.Frequencies;
        public static string Category_GNSS = "GNSS";
        public static string Category_SyncE = Utils.Sync_E;
        public static string Category_PPSOut = "PPS/TOD-" + Utils.Output + " " + Utils.Settings;
        public static string Category_PLL = UtilsExt.PLL_Category;
        public static string Category_Profiles = Utils.Profiles;
        public static string Category_Clock = Utils.Clock;
        public static string Category_Port = "Ports";
        public static string Category_Osc = Utils.Oscillator;
        public static string Category_Network = "Network";
        public static string Category_Role = "Clock Role & Profile";

        private bool Should_Use_Cache;
        private IEnumerable<object> Cached_Objects;

        //
        // PUBLIC METHODS
        //

        public PTPModuleConfig() {
            // This constructor is the one XmlSerializer needs. It creates no Module and no child
            // objects, so Post_XML_Setup must run after loading.
            this.Prop_Condition_Dict = new AccuTimePropertyConditionalDictionary(this);
            this.Enum_Condition_Dict = new AccuTimeEnumConditionalDictionary(this);
            this.Validator = new PTPModuleConfigDynamicPropertyValidator(this);

            base.PropertyChanged += Instance_Change;
        }

        public PTPModuleConfig(PTPModuleDesign design) : base(design) {
            this.Prop_Condition_Dict = new AccuTimePropertyConditionalDictionary(this);
            this.Enum_Condition_Dict = new AccuTimeEnumConditionalDictionary(this);
            this.Validator = new PTPModuleConfigDynamicPropertyValidator(this);

            // The design is linked back to this config before any child is built, so code reached
            // from Set_Defaults can already see design.Config.
            design.Config = this;

            // The part ID must match one of these cases. Otherwise Module stays null and the
            // Board_Type read just below throws.
            switch (design.Part.ID) {
                case PartID.M88: {
                        this.Module = new M88BoardInfo();
                        break;
                    }
                case PartID.M64: {
                        this.Module = new M64BoardInfo();
                        break;
                    }
                case PartID.M68: {
                        this.Module = new M68BoardInfo();
                        break;
                    }
            }

            // Module is XmlIgnore, so the board type is stored here as well; Post_XML_Setup
            // recreates Module from it after loading.
            this.Module_Selection = this.Module.Board_Type;

            this.Module.Bind(this);

            // Set_Module is skipped inside Set_Defaults here, because the switch above has already
            // set Module.
            this.Set_Defaults();
        }

        //
        // CHILD CONFIGURATION PROPERTIES
        //

        [XmlIgnore]
        [Browsable(false)]
        public IMxxBoardInfo Module {
            get;
            set;
        }

        /// <summary>
        /// The getter and setter store the value through the base class's name-keyed store, like
        /// every setting below.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Select Module", Description = "The M88 is used for... The M6x is used for...")]
        [Browsable(false)]
        [Category("Debug")]
        public MxxBoardType Module_Selection {
            get {
                return this.Get<MxxBoardType>(() => this.Module_Selection);
            }
            set {
                this.Set(() => this.Module_Selection, value);
            }
        }

        [Category("Debug"), RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Display(Name = "Advanced Mode", Description = "Shows more detailed options throughout all sections of the configuration.")]
        [Browsable(false)]
        public bool Advanced_Mode_Enabled {
            get {
                return this.Get<bool>(() => this.Advanced_Mode_Enabled);
            }
            set {
                this.Set(() => this.Advanced_Mode_Enabled, value);
            }
        }

        [Browsable(false)]
        public PTPModuleRevisionConfig Device_Revision_Config {
            get {
                return this.Get<PTPModuleRevisionConfig>(() => this.Device_Revision_Config);
            }
            set {
                this.Set(() => this.Device_Revision_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Clock Role & Profile"), ReadOnly(true)]
        [Display(Name = "Clock Role & Profile", Description = "The main settings for how the clock will behave in the network.")]
        public PTPClockRoleConfig Role_Config {
            get {
                return this.Get<PTPClockRoleConfig>(() => this.Role_Config);
            }
            set {
                this.Set(() => this.Role_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Profile Settings"), ReadOnly(true)]
        [Display(Name = "Profile Settings", Description = "Settings related to the profile you chose for this device.")]
        public PTPModuleProfileSettingsConfig Profile_Config {
            get {
                return this.Get<PTPModuleProfileSettingsConfig>(() => this.Profile_Config);
            }
            set {
                this.Set(() => this.Profile_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Network"), ReadOnly(true)]
        [Display(Name = "Network", Description = "High-level PTP network settings for the device.")]
        public PTPModuleNetworkEnvironmentConfig Network_Config {
            get {
                return this.Get<PTPModuleNetworkEnvironmentConfig>(() => this.Network_Config);
            }
            set {
                this.Set(() => this.Network_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Oscillator"), ReadOnly(true)]
        [Display(Name = "Oscillator Settings", Description = "The settings for the OCXO, TCXO, or custom oscillator that you will use on the module.")]
        public PTPModuleOscillatorConfig Oscillator_Config {
            get {
                return this.Get<PTPModuleOscillatorConfig>(() => this.Oscillator_Config);
            }
            set {
                this.Set(() => this.Oscillator_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All), DisplayAttribute(Name = "Clock Settings")]
        [Category("Clock"), ReadOnly(true)]
        public PTPModuleClockConfig Clock_Config {
            get {
                return this.Get<PTPModuleClockConfig>(() => Clock_Config);
            }
            set {
                this.Set(() => this.Clock_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Ports"), ReadOnly(true)]
        [Display(Name = "Ports", Description = "This contains the configuration settings for the port interfaces on the device.")]
        public MxxPortConfigList Ports {
            get {
                return this.Get<MxxPortConfigList>(() => this.Ports);
            }
            set {
                this.Set(() => this.Ports, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("SyncE"), ReadOnly(true)]
        [Display(Name = "SyncE", Description = "Settings for the synchronous ethernet feature on this module.")]
        public PTPModuleSyncEConfig SyncE_Config {
            get {
                return this.Get<PTPModuleSyncEConfig>(() => this.SyncE_Config);
            }
            set {
                this.Set(() => this.SyncE_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("PPS/TOD-Input"), ReadOnly(true)]
        [Display(Name = "PPS/TOD-Input Settings", Description = "Settings for the management of the PPS/TOD-Input signals.")]
        public PTPModulePPSInputConfig PPSInput_Config {
            get {
                return this.Get<PTPModulePPSInputConfig>(() => this.PPSInput_Config);
            }
            set {
                this.Set(() => this.PPSInput_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("PPS/TOD-Output"), ReadOnly(true)]
        [Display(Name = "PPS/TOD-Output Settings", Description = "Settings for the management of the PPS/TOD-Output signals.")]
        public PTPModulePPSOutConfig PPSOut_Config {
            get {
                return this.Get<PTPModulePPSOutConfig>(() => this.PPSOut_Config);
            }
            set {
                this.Set(() => this.PPSOut_Config, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Input Frequencies"), ReadOnly(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Display(Name = "Input Pins", Description = "This contains the input frequency pins that need to be configured for this module.")]
        public MxxInputConfigList Input_Pins {
            get {
                return this.Get<MxxInputConfigList>(() => this.Input_Pins);
            }
            set {
                this.Set(() => this.Input_Pins, value);
            }
        }

        [RefreshProperties(RefreshProperties.All), PTPAdvancedFeature]
        [Category("PLLs"), ReadOnly(true)]
        [Display(Name = "PLLs", Description = "This contains the DSPLLs that need to be configured for this module.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public MxxPLLConfigList PLLs {
            get {
                return this.Get<MxxPLLConfigList>(() => this.PLLs);
            }
            set {
                this.Set(() => this.PLLs, value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Output Frequencies"), ReadOnly(true)]
        [Display(Name = "Outputs", Description = "Settings for the outputs of the device.")]
        public PTPModuleOutputConfig Outputs_Config {
            get {
                return this.Get<PTPModuleOutputConfig>(() => this.Outputs_Config);
            }
            set {
                this.Set(() => this.Outputs_Config, value);
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public string Design_Error_Category {
            // Always reports an empty category, and the setter discards any value assigned.
            get {
                return "";
            }
            set {
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        PTPModuleConfigDynamicPropertyValidator IAccuTimeDesignCheck.Validator {
            get {
                return this.Validator;
            }
            set {
            }
        }

        //
        // IDataErrorInfo
        //
        [Browsable(false)]
        public string Error => this.Validator.Error;
        /// <summary>
        /// Errors for the whole object and for each property come from Validator, which was created
        /// against this instance in the constructor.
        /// </summary>
        public string this[string prop_name] => this.Validator[prop_name];

        //
        // ICustomTypeDescriptor
        //
        public AttributeCollection GetAttributes() {
            return new AttributeCollection();
        }

        public string GetClassName() {
            return "";
        }

        public string GetComponentName() {
            return "";
        }

        public TypeConverter GetConverter() {
            return new TypeConverter();
        }

        public EventDescriptor GetDefaultEvent() {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty() {
            return null;
        }

        /// <summary>
        /// Returns a new plain object rather than null for any requested editor type.
        /// </summary>
        public object GetEditor(Type editorBaseType) => new object();

        public EventDescriptorCollection GetEvents() {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes) {
            return null;
        }

        public object GetPropertyOwner(PropertyDescriptor pd) {
            return this;
        }

        public PropertyDescriptorCollection GetProperties() {
            // Both overloads return the same filtered set; the attribute filter passed by the
            // caller is ignored.
            return this.Do_Get_Props();
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            return this.Do_Get_Props();
        }

        private PropertyDescriptorCollection Do_Get_Props() {
            PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);

            // Uses the Type overload, which reads the declared properties without calling back
            // into this instance's ICustomTypeDescriptor. Passing the instance would re-enter
            // GetProperties.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(typeof(PTPModuleConfig))) {
                // Each property whose name has a hide condition currently evaluating true is left
                // out. For example, PPSInput_Config disappears whenever the clock role is not GM.
                if (!this.Filter(prop)) {
                    props.Add(prop);
                }
            }

            return props;
        }

        public object[] Recursive_Objects_In_Namespace(object obj) {
            Func<object, PropertyInfo, bool> filter = this.Should_Filter;

            // The walk recurses through every property value reachable from obj, except those
            // Should_Filter rejects, and returns each object it visits.
            var search = new ReflectionHelper.RecursiveSearch {
                Roots = new object[] { obj },
                Recursive = true,
                Exclude = filter
            };

            return ReflectionHelper.Find_Objects(search).ToArray();
        }

        public bool Prop_Disabled(string prop_name) {
            // Gives null when the name has no entry. Only an explicit true counts as disabled, so
            // a missing entry means enabled.
            bool? is_disabled = this.Prop_Condition_Dict.Eval_If_Present(prop_name);
            return is_disabled == true;
        }

        public bool Sub_Props_Disabled(string prop) {
            // Looks up a public property on this config by name. If it is missing, or its value is
            // not a type descriptor, the method answers false.
            PropertyInfo info = this.GetType().GetProperty(prop);

            if (info == null) {
                return false;
            }

            ICustomTypeDescriptor descriptor = info.GetValue(this) as ICustomTypeDescriptor;

            if (descriptor == null) {
                return false;
            }

            // True when the child exposes no browsable properties at all, which includes a child
            // with zero properties.
            return descriptor.GetProperties().Cast<PropertyDescriptor>().Where(_ => _.IsBrowsable).Count() == 0;
        }

        public string Design_Report() {
            // Builds the report in text mode with no excluded names.
            return PTPModuleUtils.Design_Report(this, Enumerable.Empty<string>(), PTPModuleUtils.DesignReportMode.Text, 0, true);
        }

        public object Get_Conditional_Default(string prop) {
            if (!this.Prop_Default_Dict.ContainsKey(prop)) {
                return null;
            }

            // Evaluates each candidate key's condition and returns the first that holds, or null
            // when none does. More than one can hold at once: a GM clock on the G.8275.2 profile
            // matches both UnicastMaster and UnicastBoth for Transfer_Mode, so the result then
            // depends on the order in which the dictionary yields its keys.
            return this.Prop_Default_Dict[prop].Keys.FirstOrDefault(_ => this.Prop_Default_Dict[prop].Eval(_));
        }

        public override void OnPropertyChanged(string property) {
            base.OnPropertyChanged(property);
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
            // Design checking is delegated, and ignore_incomplete_data_entry is passed through
            // unchanged.
            return PTPModuleUtils.Check(this, ignore_incomplete_data_entry);
        }

        public void Set_Module(MxxBoardType board, bool construct_module_items = false) {
            // A board value outside these cases keeps the previous Module. If none was set, the
            // Bind call below throws.
            switch (board) {
                case MxxBoardType.M88: {
                        this.Module = new M88BoardInfo();
                        break;
                    }
                case MxxBoardType.M68: {
                        this.Module = new M68BoardInfo();
                        break;
                    }
                case MxxBoardType.M64: {
                        this.Module = new M64BoardInfo();
                        break;
                    }
            }

            this.Module.Bind(this);

            // Only rebuilds inputs, PLLs, outputs and ports when asked. Post_XML_Setup leaves this
            // false so the lists loaded from XML are kept.
            if (construct_module_items) {
                this.Add_Module_Items();
            }
        }

        public void Reset_To_Default(string[] exclusions = null, object root = null, bool top_level_only = false) {
            object target = root ?? this;
            // Defaults are applied to every object reachable from the target, not just the target
            // itself.
            object[] objects = this.Recursive_Objects_In_Namespace(target);
            string type_name = target.GetType().Name;

            foreach (object element in objects) {
                foreach (PropertyInfo prop in element.GetType().GetProperties()) {
                    // Exclusions match on bare property name, so excluding a name skips it on
                    // every object in the walk.
                    if (exclusions != null && exclusions.Contains(prop.Name)) {
                        continue;
                    }

                    // Keeps only properties declared directly on the root's type. Inherited
                    // properties declared on a base type are skipped.
                    if (top_level_only && prop.DeclaringType.Name != type_name) {
                        continue;
                    }

                    this.Set_Default(prop, element);
                }
            }
        }

        public void Set_Default(PropertyInfo p, object o) {
            object default_ = this.Get_Conditional_Default(p.Name);

            // A conditional default wins. Otherwise the value comes from the property's attribute
            // default via ReflectionHelper. A null candidate cannot win, because null means no
            // match.
            if (default_ != null) {
                p.SetValue(o, default_);
                return;
            }

            ReflectionHelper.Set_Attribute_Default(o, p);
        }

        public bool Enum_Disabled<T>(T val) {
            // Collects the values of T that are not disabled; a value with no condition is
            // enabled.
            IEnumerable<Enum> enabled = Enum.GetValues(typeof(T)).Cast<Enum>().Where(_ => this.Enum_Condition_Dict.Eval_If_Present(_) != true);
            string[] enabled_names = enabled.Select(_ => _.ToString()).ToArray();

            // Compares by name, so the answer is true only when val's name is missing from the
            // enabled list.
            return !enabled_names.Contains(val.ToString());
        }

        //
        // PRIVATE METHODS
        //

        private bool Use_Cached => this.Should_Use_Cache && this.Cached_Objects != null && !this.Cached_Objects.Are_Any_Empty();

        protected bool Filter(PropertyDescriptor item) {
            return this.Item_Should_Be_Filtered(item);
        }

        /// <summary>
        /// Names of Role_Config's own exposed properties. High_Level_Change excludes them from
        /// resets so the user's role and profile choices survive.
        /// </summary>
        private IEnumerable<string> High_Level_Filters => this.Role_Config.GetProperties().Cast<PropertyDescriptor>().Select(_ => _.Name);

        private bool Should_Filter(object _, PropertyInfo f) {
            // Excludes properties declared outside this class's namespace (a substring match, so
            // nested namespaces pass), and any property whose name equals Category_Role.
            if (!f.DeclaringType.Namespace.Contains(this.GetType().Namespace) || (f.Name == Category_Role)) {
                return true;
            }

            return false;
        }

        private void Instance_Change(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof(Module_Selection)) {

            }
        }

        private void Config_Change(object sender, PropertyChangedEventArgs e) {

            if (e.PropertyName == Utils.Network_Config) {
                    // Acts only when a master port is chosen and the clock role is BC; any other
                    // role leaves the ports untouched.
                    if ((this.Network_Config.Master_Port == null) || (this.Role_Config.Clock_Role != PTPClockRole.BC)) {
                        return;
                    }
                    PTPTransferMode mode = PTPTransferMode.UnicastMaster;
                    PTPTransferMode slaveMode = PTPTransferMode.UnicastSlave;
                    MxxPort port = this.Network_Config.Master_Port.Value;
                    MxxPortConfig activePort = this.Ports.Get_Port(port);

                    // Example: with Master_Port set to Port2, Port2 becomes UnicastMaster and
                    // Port1 becomes UnicastSlave. A master port other than Port1 or Port2 changes
                    // nothing.
                    if (port == MxxPort.Port1) {
                        activePort.Transfer_Mode = mode;

                        MxxPortConfig inActivePort = this.Ports.Get_Port(MxxPort.Port2);

                        inActivePort.Transfer_Mode = slaveMode;
                    }

                    if (port == MxxPort.Port2) {
                        activePort.Transfer_Mode = mode;

                        MxxPortConfig inActivePort = this.Ports.Get_Port(MxxPort.Port1);

                        inActivePort.Transfer_Mode = slaveMode;
                    }
            }
        }

        private void High_Level_Change(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                // A role change resets every default except the role and profile settings
                // themselves, then rebuilds the telecom port settings for the new role.
                case Utils.Clock_Role: {
                        this.Reset_To_Default(exclusions: High_Level_Filters.ToArray());
                        this.Set_Profile_Port_States();
                        break;
                    }
                // A profile change only re-applies defaults, so profile-dependent values such as
                // the Clock category value follow the new profile.
                case Utils.Clock_Profile: {
                        this.Reset_To_Default(exclusions: High_Level_Filters.ToArray());
                        return;
                    }
            }
        }

        internal void Recursive_Bind() {
            foreach (object element in this.Recursive_Objects_In_Namespace(this)) {
                var bindable = element as IAccuTimeBindableProperty;

                // Only objects implementing the bindable interface are bound; other objects found
                // in the walk are passed over.
                if (bindable != null) {
                    bindable.Bind(this);
                }
            }

            // List containers and their elements are bound explicitly afterwards. The elements are
            // list entries rather than properties, so the property walk above can miss them.
            this.Bind_Key_Objects();
        }

        private void Bind_Key_Objects() {
            this.Ports.Bind(this);
            this.PLLs.Bind(this);
            this.Input_Pins.Bind(this);
            // The pins and PLLs read from a file are bound as a new design binds them when it adds them.
            foreach (MxxInputConfig pin in this.Input_Pins) {
                pin.Bind(this);
            }
            foreach (MxxOutputConfig pin in this.Outputs_Config.Output_Pins) {
                pin.Bind(this);
            }

            foreach (MxxPLLConfig pll in this.PLLs) {
                pll.Bind(this);
                pll.Input_Pin_Priority.Bind(this);
            }
        }

        internal void Post_XML_Setup() {
            // Module is rebuilt first because the conditions registered below read Module, for
            // example for SyncE support and the board type.
            this.Set_Module(this.Module_Selection);

            // Each item is bound to its container's parent
            this.Recursive_Bind();

            // Conditions are held in XmlIgnore dictionaries and are not saved, so they are
            // registered again on every load.
            this.Add_Config_Property_Change_Conditions();

            this.Add_Hide_Conditions();

            // Subscribing last lets the earlier setup steps run without triggering
            // High_Level_Change.
            this.Subscribe_To_Children();
        }

        //
        // Add any hide conditions for element properties
        //
        protected void Add_Hide_Conditions() {
            // Each condition is a lambda evaluated on every lookup, so it tracks the current
            // profile and role rather than their values at registration.
            Func<bool> is_default = () => this.Role_Config.Clock_Profile == PTPClockProfile.Default;
            Func<bool> is_g8265_1 = () => this.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8265_1;

            // SyncE settings are hidden when the board lacks SyncE, or when SyncE is turned off in
            // the network settings.
            this.Prop_Condition_Dict.Add(nameof(SyncE_Config), () => !this.Module.Supports_SyncE || !this.Network_Config.SyncE);
            // Profile settings are hidden for the Default profile, when no profile is chosen, and
            // for G.8265.1.
            this.Prop_Condition_Dict.Add(nameof(Profile_Config), () => is_default() || this.Role_Config.Clock_Profile == null || is_g8265_1());
            this.Prop_Condition_Dict.Add(nameof(PPSInput_Config), () => this.Role_Config.Clock_Role != PTPClockRole.GM);

            // The entries below hide their names unconditionally.
            this.Prop_Condition_Dict.Add(Category_PPSOut, () => true);

            this.Prop_Condition_Dict.Add(Utils.Clock_Description, () => true);
            this.Prop_Condition_Dict.Add(Utils.Telecom_Settings, () => true);

            this.Prop_Condition_Dict.Add(Category_GNSS, () => true);

            this.Prop_Condition_Dict.Add(Category_Port, () => true);
        }

        //
        // Set source values for config elements
        //
        protected void Conditional_Set<T>(string name, T value, string prompt_msg, bool reset_defaults, bool always_set_if_null = true) {
            // Reads the current value by name through the base store before deciding whether to
            // overwrite it.
            T cur_val = this.Get<T>(name);

            // Because of short-circuiting, the yes/no prompt appears only when the current value
            // is non-null or the null rule is turned off.
            if ((always_set_if_null && cur_val == null) || UIUtils.Prompt_Yes_No(prompt_msg)) {
                this.Set(name, value);

                if (reset_defaults) {
                    // Unlike Reset_To_Default, this pass applies only conditional defaults.
                    // Properties with no matching condition keep their values rather than falling
                    // back to attribute defaults.
                    foreach (object element in this.Recursive_Objects_In_Namespace(this)) {
                        foreach (PropertyInfo prop in element.GetType().GetProperties()) {
                            object default_ = this.Get_Conditional_Default(prop.Name);

                            if (default_ != null) {
                                prop.SetValue(element, default_);
                            }
                        }
                    }
                }
            }
        }

        //
        // Profile and module dependent defaults for config elements
        //
        private void Add_Config_Property_Change_Conditions() {
            Func<bool> is_default = () => this.Role_Config.Clock_Profile == PTPClockProfile.Default;
            Func<bool> is_power_2011 = () => this.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2011;
            Func<bool> is_power_2017 = () => this.Role_Config.Clock_Profile == PTPClockProfile.PowerC37_238_2017;
            Func<bool> is_g8265_1 = () => this.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8265_1;
            Func<bool> is_g8275_1 = () => this.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_1;
            Func<bool> is_g8275_2 = () => this.Role_Config.Clock_Profile == PTPClockProfile.ITUT_G_8275_2;
            Func<bool> is_power = () => is_power_2011() || is_power_2017();
            Func<bool> is_telecom = () => is_g8265_1() || is_g8275_1() || is_g8275_2();
            // True for either of the two M6x board types.
            Func<bool> is_m6x = () => this.Module.Board_Type == MxxBoardType.M64 || this.Module.Board_Type == MxxBoardType.M68;

            this.Add_Config_Property_Change_Condition(name: Utils.Timestamping_Mode, value: true, condition: is_g8275_1);
            this.Add_Config_Property_Change_Condition(name: Category_Profiles, value: PTPNetworkEnvironment.Generic, condition: is_power);
            this.Add_Config_Property_Change_Condition(name: Category_Profiles, value: PTPNetworkEnvironment.FullPathSupport, condition: () => is_g8275_1());
            this.Add_Config_Property_Change_Condition(name: Category_Osc, value: MxxOscillator.OnboardTCVCX, condition: is_m6x);
            // Example: on PowerC37_238_2017 the 0 candidate fails and 254 matches, so
            // Get_Conditional_Default("Clock") yields 254.
            this.Add_Config_Property_Change_Condition(name: Category_Clock, value: 0, condition: () => is_power_2011() || is_default());
            this.Add_Config_Property_Change_Condition(name: Category_Clock, value: 254, condition: is_power_2017);
            this.Add_Config_Property_Change_Condition(name: Category_Clock, value: 4, condition: is_g8265_1);
            this.Add_Config_Property_Change_Condition(name: Category_Clock, value: 24, condition: is_g8275_1);

            // Ports must already hold at least one entry here, or the indexer throws;
            // Add_Module_Items runs before this in Set_Defaults.
            var port1 = this.Ports[0];

            string portDS_Type = "PortDS.type";

            this.Add_Config_Property_Change_Condition(name: Utils.Transfer_Mode, value: PTPTransferMode.Multicast, condition: () => is_power() || is_g8275_1());
            // UnicastMaster applies to G.8265.1 for any role except OCSlave, and to a GM clock on
            // any profile other than power, G.8275.1 or Default.
            this.Add_Config_Property_Change_Condition(name: Utils.Transfer_Mode, value: PTPTransferMode.UnicastMaster, condition: () => (is_g8265_1() && this.Role_Config.Clock_Role != PTPClockRole.OCSlave) || (this.Role_Config.Clock_Role == PTPClockRole.GM && !is_power() && !is_g8275_1() && !is_default()));
            this.Add_Config_Property_Change_Condition(name: Utils.Transfer_Mode, value: PTPTransferMode.UnicastBoth, condition: is_g8275_2);
            this.Add_Config_Property_Change_Condition(name: Utils.Transfer_Mode, value: PTPTransferMode.UnicastSlave, condition: () => this.Role_Config.Clock_Role == PTPClockRole.OCSlave);
            this.Add_Config_Property_Change_Condition(name: Utils.Connection_Rate, value: PTPTransport.IPv4, condition: () => is_g8265_1() || is_g8275_2());
            this.Add_Config_Property_Change_Condition(name: Utils.Connection_Rate, value: PTPTransport.ETH, condition: () => is_power() || is_g8275_1());
            this.Add_Config_Property_Change_Condition(name: Utils.Delay_Measurement_Method, value: PTPDelayMethod.E2E, condition: is_telecom);
            this.Add_Config_Property_Change_Condition(name: Utils.Delay_Measurement_Method, value: PTPDelayMethod.P2P, condition: is_power);
            // Example: on G.8275.1 this candidate's condition fails, so the -3 entry registered
            // below supplies Log_Sync_Interval.
            this.Add_Config_Property_Change_Condition(name: Utils.Log_Sync_Interval, value: 1, condition: () => is_power() || is_g8265_1() || is_g8275_2() || is_default());
            this.Add_Config_Property_Change_Condition(name: portDS_Type, value: 0, condition: () => is_power() || is_g8265_1() || is_g8275_2() || is_default());
            this.Add_Config_Property_Change_Condition(name: Utils.Log_Min_Delay_Req_Interval, value: 0, condition: () => is_g8265_1() || is_g8275_2() || is_default());
            this.Add_Config_Property_Change_Condition(name: UtilsExt.Register_Count, value: 0, condition: is_power);
            this.Add_Config_Property_Change_Condition(name: Utils.Log_Sync_Interval, value: -3, condition: is_g8275_1);
            this.Add_Config_Property_Change_Condition(name: portDS_Type, value: -4, condition: is_g8275_1);
            this.Add_Config_Property_Change_Condition(name: Utils.Log_Min_Delay_Req_Interval, value: -4, condition: is_g8275_1);
        }


        /// <summary>
        /// Several values may be registered under one name; each has its own condition, and lookup
        /// picks one that evaluates true.
        /// </summary>
        private void Add_Config_Property_Change_Condition(string name, object value, Func<bool> condition) {

            // The dictionary for a name is created on first use with the OneOrMoreTrue strategy.
            if (!this.Prop_Default_Dict.ContainsKey(name)) {
                this.Prop_Default_Dict.Add(name, new ConditionalDictionary<object>(ConditionalDictionary<object>.EvaluationStrategy.OneOrMoreTrue));
            }

            this.Prop_Default_Dict[name].Add(value, condition);
        }

        private void Set_Defaults() {
            // Only the parameterless path can arrive here without a Module; the design constructor
            // has already set it.
            if (this.Module == null) {
                this.Set_Module(this.Module_Selection);
            }

            // Module items come before the conditions, because the condition setup indexes
            // Ports[0].
            this.Add_Module_Items();

            // Role_Config must exist before Reset_To_Default evaluates the profile conditions,
            // which read Role_Config.Clock_Profile.
            this.Bind_Top_Level_Properties();

            this.Add_Config_Property_Change_Conditions();

            // Runs after the conditions are registered, so profile- and board-dependent values are
            // applied on the first pass.
            this.Reset_To_Default();

            this.Add_Hide_Conditions();

            this.Subscribe_To_Children();
        }

        private void Bind_Top_Level_Properties() {

            // Each call replaces every top-level child with a fresh instance, discarding earlier
            // settings.
            this.Device_Revision_Config = new PTPModuleRevisionConfig();
            this.Device_Revision_Config.Bind(this);

            this.Clock_Config = new PTPModuleClockConfig();
            // Some nested objects are created here explicitly because the child constructors are
            // not relied on to build them.
            this.Clock_Config.Clock_Quality = new PTPClockQuality();
            this.Clock_Config.Bind(this);

            this.Network_Config = new PTPModuleNetworkEnvironmentConfig();
            this.Network_Config.Bind(this);

            this.Role_Config = new PTPClockRoleConfig();
            this.Role_Config.Bind(this);

            this.Oscillator_Config = new PTPModuleOscillatorConfig();
            this.Oscillator_Config.Bind(this);

            this.SyncE_Config = new PTPModuleSyncEConfig();
            this.SyncE_Config.Bind(this);

            this.PPSInput_Config = new PTPModulePPSInputConfig();
            this.PPSInput_Config.Bind(this);
            this.PPSInput_Config.Clock_State_Class_Map = new PTPStateClassMap();

            this.PPSOut_Config = new PTPModulePPSOutConfig();
            this.PPSOut_Config.Bind(this);

            this.Profile_Config = new PTPModuleProfileSettingsConfig();
            this.Profile_Config.Bind(this);

            // The TOD output date starts at the local time when the config is built.
            this.PPSOut_Config.TOD_Output_Date = DateTime.Now;

        }

        //
        // Make sure top-level complex property sub-objects are bound to config
        //
        private void Subscribe_To_Children() {
            // Each call adds one more delegate per event, so calling this twice makes the handlers
            // run twice.
            base.PropertyChanged += Instance_Change;

            this.Role_Config.PropertyChanged += High_Level_Change;
            this.Network_Config.PropertyChanged += Config_Change;

        }

        private void Add_Advanced_Feature_Hide_Conditions() {
            var dict = this.Prop_Condition_Dict;

            foreach (object element in this.Recursive_Objects_In_Namespace(this)) {

                foreach (PropertyInfo prop in element.GetType().GetProperties()) {

                    // Only properties marked as advanced features get a condition that hides them
                    // unless advanced mode is on.
                    var attrib = prop.GetCustomAttribute<PTPAdvancedFeature>();
                    if (attrib != null) {
                        Type t = element.GetType();
                        // The object's own condition dictionary is found through a property named
                        // Utils.Prop_Cond_Dict. Objects without one are skipped.
                        var obj = element.GetType().GetProperty(Utils.Prop_Cond_Dict)?.GetValue(element) as ConditionalDictionary<string>;
                        if (obj == null) {
                            continue;
                        }

                        obj.Add(prop.Name, () => !this.Advanced_Mode_Enabled);
                    }
                }
            }
        }


        private IEnumerable<ChangedPropertyInfo> Differing_Props_From_Default() {
            // The body runs lazily; nothing is walked until the result is enumerated.
            var objects = this.Recursive_Objects_In_Namespace(this);

            foreach (var obj in objects) {
                PropertyInfo[] props = obj.GetType().GetProperties();

                foreach (var prop in props) {
                    var attrib = prop.GetCustomAttribute<PTPAdvancedFeature>();

                    if (attrib == null) {
                        continue;
                    }

                    // Only advanced-feature properties are compared against their conditional
                    // default.
                    object current_val = this.Get_Conditional_Default(prop.Name);
                    object default_val = prop.GetValue(obj);

                    // The comparison is object ==, which is a reference comparison on boxed
                    // values.
                    if (current_val == prop.GetValue(obj)) {
                        continue;
                    }

                    var new_item = new ChangedPropertyInfo{
                        Default_Value = current_val,
                        Current_Value = default_val,
                        Parent_Obj = obj,
                        Prop_Info = prop
                    };

                    yield return new_item;
                }
            }
        }

        private void Add_Missing_Inputs() {
            // Replaces any existing pins with Num_Inputs new ones.
            this.Input_Pins = new MxxInputConfigList();

            this.Input_Pins.Bind(this);

            for (int i = 0; i < this.Module.Num_Inputs; i++) {
                int id = i + 1;

                // Pins are numbered from 1. With three inputs the categories end in 1, 2 and 3.
                MxxInputConfig temp = new MxxInputConfig(){Design_Error_Category = Utils.Input + id.ToString()};

                temp.Bind(this);

                this.Input_Pins.Add(temp);
            }
        }

        private void Add_Outputs() {
            this.Outputs_Config = new PTPModuleOutputConfig();
            this.Outputs_Config.Bind(this);
        }

        private void Add_Missing_Ports() {
            this.Ports = new MxxPortConfigList();

            int id = 1;

            // Ports get consecutive IDs from 1 in the board's order, skipping None. Example:
            // supported [None, Port1, Port2] gives Port1 ID 1 and Port2 ID 2.
            foreach (MxxPort port in this.Module.Supported_Ports.Where(_ => _ != MxxPort.None)) {
                var temp = new MxxPortConfig(this){
                    Design_Error_Category = port.ToString(),

                    ID = id
                };
                temp.Port = port;

                this.Ports.Add(temp);
                id++;
            }

            this.Ports.Bind(this);
        }

        private void Add_Missing_PLLs() {
            this.PLLs = new MxxPLLConfigList();

            this.PLLs.Bind(this);

            foreach (MxxPLL pll in this.Module.Supported_PLLs) {
                MxxPLLConfig temp = new MxxPLLConfig(){Design_Error_Category = pll.ToString()};
                // Every PLL gets one priority entry per input, numbered 1 to Num_Inputs. Zero
                // inputs leaves the list empty.
                temp.Input_Pin_Priority = new MxxInputPinPriorityList();

                // Possible enabled backup sources
                // For each input frequency sources that is possible to bind to this pll
                foreach (int id in Enumerable.Range(1, this.Module.Num_Inputs)) {

                    var new_item = new MxxInputPinPriority();

                    // Each entry is bound to its input number and its PLL before the PLL itself is
                    // bound below.
                    new_item.Bind(this, id, temp);

                    temp.Input_Pin_Priority.Add(new_item);
                }

                temp.Bind(this, pll);

                this.PLLs.Add(temp);
            }
        }

        /// <summary>
        /// Each call replaces all four collections, discarding earlier entries.
        /// </summary>
        private void Add_Module_Items() {
            this.Add_Missing_Inputs();
            this.Add_Missing_PLLs();
            this.Add_Outputs();
            this.Add_Missing_Ports();
        }

        //
        // Vectors to get data from components
        //
        [Browsable(false)]
        public IEnumerable<string> Frequencies_Input(int pin_id) {

            // The null-conditional operator makes the whole chain return null when Module is null.
            return this.Module?.Fixed_Input_Frequencies(pin_id).Select(_ => _.ToFreqString());
        }

        [Browsable(false)]
        public IEnumerable<string> Frequencies_Output(MxxPLL pll) {
            // Unlike the input variant, this one requires Module to be set.
            return this.Module.Fixed_Output_Frequencies(pll).Select(_ => _.ToFreqString());
        }

        [XmlIgnore]
        [Browsable(false)]
        public IEnumerable<string> Frequencies_FREQOUT => this.Module?.FREQOUT_Frequencies.Select(_ => _.ToFreqString());

        [Browsable(false)]
        [XmlIgnore]
        public IEnumerable<string> Input_Pin_Priorities {
            get {
                if (this.Module != null) {
                    foreach (var pin_id in Enumerable.Range(1, this.Module.Num_Inputs)) {
                        // Single throws unless exactly one pin carries this ID.
                        if (!this.Input_Pins.Single(_ => _.ID == pin_id).Enabled)   {
                            continue;
                        }

                        yield return pin_id.ToString();
                    }
                }

                // When no pin is enabled, a single empty string is yielded so the choice list is
                // never empty. Example: pins 1 to 3 with only pin 2 enabled yields just "2".
                if (this.Input_Pins.Any(_ => _.Enabled) == false) {
                    yield return string.Empty;
                }
            }
        }

        /// <summary>
        /// Check whether it makes sense to validate the setup
        /// </summary>
        public bool Should_Check() {
            return true;
        }

        #region Private methods

        private void Set_Profile_Port_States() {
            // When "Port_0" is hidden, the existing telecom port list is kept and only reset.
            if (!this.Prop_Disabled("Port_0")) {
                this.Profile_Config.Telecom_Port_Settings = new PTPTelecomProfilePortSettingsList();

                // Adds one settings entry per supported port; this loop does not skip
                // MxxPort.None. The list is bound again on each pass.
                foreach (MxxPort port in this.Module.Supported_Ports) {
                    var temp = new PTPTelecomProfilePortSettings();

                    temp.Bind(this);

                    this.Profile_Config.Telecom_Port_Settings.Add(temp);

                    this.Profile_Config.Telecom_Port_Settings.Bind(this);
                }
            }

            // Only objects reachable from the telecom port list get their defaults reset.
            this.Reset_To_Default(root: this.Profile_Config.Telecom_Port_Settings);
        }

        private bool Item_Should_Be_Filtered(PropertyDescriptor item) {
            // A descriptor is dropped from the grid exactly when its name is disabled.
            return this.Prop_Disabled(item.Name);
        }

        #endregion
    }
}
