using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// This class serves as the base class for all inner objects within PTPModuleConfig.
    /// It provides a default implementation of the ICustomTypeDescriptor interface for PropertyGrid
    /// and the IDataErrorInfo interface for property validation through WPF bindings.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class AccuTimeConfigurableProperty<T> : TypeDescriptorWithPropertyFilter<T>,
        IAccuTimeDesignCheck, IAccuTimeBindableProperty, IDataErrorInfo
    {
        /// <summary>
        /// This dictionary holds property names that should be disabled in PropertyGrid based on evaluation of the conditions associated with them.
        /// It is usually composed of PTPModuleConfig path via bindings.
        /// </summary>
        [XmlIgnore]
        public readonly ConditionalDictionary<string> Prop_Condition_Dict;

        // This dictionary holds property names that should be read-only in PropertyGrid based on evaluation of the conditions associated with them.
        /// It is usually composed of PTPModuleConfig path via bindings.
        [XmlIgnore]
        public readonly ConditionalDictionary<string> Prop_Read_Only_Dict;
        

        [XmlIgnore]
        protected bool Deserializing;
        [XmlIgnore]
        protected HashSet<string> Deserialized_Props;

        /// <summary>
        /// Default constructor that sets up the condition dictionaries and records the names of changed properties.
        /// </summary>
        public AccuTimeConfigurableProperty()
        {
            // OneOrMoreTrue means a name is disabled as soon as any one of its registered
            // conditions is true, so subclasses can add further conditions without overriding
            // earlier ones.
            this.Prop_Condition_Dict = new ConditionalDictionary<string>(ConditionalDictionary<string>.EvaluationStrategy.OneOrMoreTrue);
            this.Prop_Read_Only_Dict = new ConditionalDictionary<string>(ConditionalDictionary<string>.EvaluationStrategy.OneOrMoreTrue);
            this.Deserialized_Props = new HashSet<string>();
            // Every PropertyChanged name is recorded, so the set holds each property assigned
            // since construction, including those set while reading XML; Bind later passes this
            // set to Reset_To_Default.
            this.PropertyChanged += (object sender, PropertyChangedEventArgs args) => { this.Deserialized_Props.Add(args.PropertyName); };
        }

        /// <summary>
        /// Keep a reference to the PTPModuleConfig instance so that this instance of TypeDescriptor can access its properties.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public PTPModuleConfig Config { get; set; }

        /// <summary>
        /// Design Check Category gets set by design checker class.
        /// </summary>
        [Browsable(false)]
        public virtual string Design_Error_Category { get; set; }

        /// <summary>
        /// This property is used to access the dynamic data error validator instance of the parent PTPModuleConfig class.
        /// It has to be XmlIgnore'd since it will cause the serializer to crash due to reference loop.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public PTPModuleConfigDynamicPropertyValidator Validator { get; set; }

        /// <summary>
        /// DataErrorInfo IDataErrorInfo implementation provides validation for each property.
        /// </summary>
        [Browsable(false)]
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// DataErrorInfo IDataErrorInfo indexer provides validation message for specified property.
        /// </summary>
        public string this[string prop]
        {
            // Returns null while no config is bound, which WPF binding treats as no error for the
            // property.
            get { return this.Validator?[prop]; }
        }

        /// <summary>
        /// Returns whether the property of the given property name is supposed to be disabled based on the constraints.
        /// </summary>
        /// <param name="prop_name">Name of the property</param>
        /// <returns>Value that indicates whether the property is to be disabled. </returns>
        public bool Prop_Disabled(string prop_name)
        {
            // A name with no registered condition is never disabled; comparing to true also treats
            // a null result from Eval_If_Present as not disabled.
            return this.Prop_Condition_Dict.Eval_If_Present(prop_name) == true;
        }

        /// <summary>
        /// Over-ride to always give a custom description that will be used as the display text
        /// for a composite view of the multiple properties.
        /// </summary>
        /// <returns>Empty string.</returns>
        public override string ToString()
        {
            // An empty string keeps the expandable row in PropertyGrid from showing the type name
            // as its summary text.
            return string.Empty;
        }

        /// <summary>
        /// This is the only method used in PropertyGrid by default.
        /// To make things compatible with Visual Studio editor (for Intellisense), everything
        /// needs to be provided by the designer on the fly.
        /// </summary>
        /// <returns>A collection of Attribute objects usually to be used in GetPropertyOwner().</returns>
        public override AttributeCollection GetAttributes()
        {
            return new AttributeCollection();
        }

        public override string GetClassName()
        {
            return "";
        }

        public override string GetComponentName()
        {
            return "";
        }

        public override TypeConverter GetConverter()
        {
            return new TypeConverter();
        }

        public override EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public override PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public override Object GetEditor(Type editorBaseType)
        {
            return new object();
        }

        public override EventDescriptorCollection GetEvents()
        {
            return null;
        }

        public override EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return null;
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// This method must be called after this instance has acquired a reference to the containing PTPModuleConfig object.
        /// Namely, it must be called after reading object from XML file since the object reference will be set to null by XML serializer.
        /// </summary>
        public virtual void Bind(PTPModuleConfig config)
        {
            // Config must be set first, because the condition lambdas added below read this.Config
            // whenever they are evaluated.
            Config = config;
            Validator = new PTPModuleConfigDynamicPropertyValidator(config);

            // Hide and read-only conditions are only added here and never cleared, so calling Bind
            // more than once registers duplicate conditions; with OneOrMoreTrue the outcome stays
            // the same, but each evaluation does more work.
            Add_Hide_Conditions();
            Add_Read_Only_Conditions();
            // This walks the child objects through this.Config, so it depends on Config having
            // been assigned above.
            Add_Advanced_Feature_Hide_Conditions();

            // Only during deserialization are the properties read from the file passed to
            // Reset_To_Default, together with this instance and the flag true.
            if(Config.Design.Is_Deserializing)
            {
                Config.Reset_To_Default(Deserialized_Props.ToArray(), this, true);
            }
        }

        /// <summary>
        /// This method filters out the properties that are disabled based on the constraints.
        /// </summary>
        protected override bool Filter(PropertyDescriptor item)
        {
            // A true result removes the descriptor from the grid, so "disabled" here means hidden
            // rather than greyed out.
            return this.Prop_Disabled(item.Name);
        }

        /// <summary>
        /// This method sets a property to a new value with user confirmation.
        /// Use this method if the user must confirm to irreversibly change a property value.
        /// </summary>
        /// <param name="always_set_if_null">This flag specifies whether to set the specified property to a new value if it's currently null. </param>
        public void Conditional_Set<T>(string name, T value, string prompt_msg, bool reset_defaults, bool always_set_if_null = true)
        {
            // Without a bound config there is neither a prompt nor a change.
            if(this.Config == null)
                return;

            T prop_value = this.Get_Property_Value<T>(name);

            // Short-circuit: when the current value is null and always_set_if_null is set, the
            // value is assigned without asking the user.
            if ((always_set_if_null && prop_value == null) || UIUtils.Prompt_Yes_No(prompt_msg))
            {
                bool BLOCK = this.Set_Property_Value(name, value);

                if (reset_defaults)
                {
                    // Every object in the whole config namespace gets its conditional defaults
                    // reapplied, not only this object, because the new value can change the
                    // defaults of other settings.
                    foreach (object obj_in_parent_namespace in this.Config.Recursive_Objects_In_Namespace(this.Config))
                    {
                        foreach (PropertyInfo propinfo in obj_in_parent_namespace.GetType().GetProperties())
                        {
                            object conditional_default = this.Config.Get_Conditional_Default(propinfo.Name);
                            // A null conditional default means there is no rule for that property
                            // name, so its current value is kept.
                            if (conditional_default != null)
                                propinfo.SetValue(obj_in_parent_namespace, conditional_default);
                        }
                    }
                }
            }
        }

        protected void Add_Advanced_Feature_Hide_Conditions()
        {
            ConditionalDictionary<string> prop_cond_dict = this.Prop_Condition_Dict;
            // Conditions are registered by bare property name on this object's dictionary, so an
            // advanced-feature property anywhere in the child graph also hides any same-named
            // property on this object.
            foreach(object obj_in_child_namespace in this.Config.Recursive_Objects_In_Namespace(this))
            {
                foreach (PropertyInfo propinfo in obj_in_child_namespace.GetType().GetProperties())
                {
                    if(propinfo.GetCustomAttribute<PTPAdvancedFeature>() != null)
                    {
                        // The lambda reads Advanced_Mode_Enabled each time it is evaluated, so
                        // toggling advanced mode takes effect without calling Bind again.
                        prop_cond_dict.Add(propinfo.Name, () => { return this.Config.Advanced_Mode_Enabled == false; });
                    }
                }
            }
        }

        protected virtual void Add_Hide_Conditions()
        {
        }

        protected virtual void Add_Read_Only_Conditions()
        {
        }

        public virtual bool Should_Check()
        {
            return true;
        }

        protected override bool Read_Only(PropertyDescriptor item)
        {
            // As with Filter, a name with no registered condition is never read-only.
            return this.Prop_Read_Only_Dict.Eval_If_Present(item.Name) == true;
        }
    }
}
