using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// This class is specifically intended to be used by PropertyGrid, which inevitably means dynamic customization of types.
    /// </summary>
    public class AccuTimePropertyGridCollection<T> : TypeDescriptorNotifyPropertyChanged, IList<T>, IAccuTimeDesignCheck, IAccuTimeBindableProperty where T : Com.ValmeRix.Timing.Misc.NotifyPropertyChanged
    {
        public AccuTimePropertyGridCollection()
        {
            // Every instance starts with an empty list, so Count, the indexer and enumeration
            // never meet a null list unless List is later set to null.
            this.List = new FullyObservableTransferredCollection<T>();
        }

        /// <summary>
        /// Indicating that collection-type properties will be visible to
        /// property grid i.e., to AccuTime UI.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public FullyObservableTransferredCollection<T> List
        {
            // The value is held in the base class's property store, so assigning List raises
            // change notification.
            get { return this.Get_Property_Value<FullyObservableTransferredCollection<T>>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Indicate the collection is read-only or not
        /// </summary>
        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// Indicating the number of objects in the collection
        /// </summary>
        public int Count { get { return this.List.Count; } }

        /// <summary>
        /// Design Check Category gets set by design checker class.
        /// </summary>
        private String design_error_category;
        public virtual String Design_Error_Category 
        { 
            get
            {
                return this.design_error_category;
            }
            set
            {
                this.design_error_category = value;
            }
        }

        /// <summary>
        /// This property is used to access the dynamic data error validator instance of the parent PTPModuleConfig class.
        /// </summary>
        [Browsable(false)]
        public PTPModuleConfigDynamicPropertyValidator Validator
        {
            get { return this.Config?.Validator; }
            // The setter ignores its value, since the validator always comes from the bound
            // config; before Bind it returns null.
            set { }
        }

        /// <summary>
        /// Returns an item at a specified index.
        /// </summary>
        /// <param name="index">Zero-based index</param>
        /// <returns>
        /// Item at specified index.
        /// </returns>
        public T this[int index]
        {
            // An out-of-range index throws the underlying collection's exception.
            get { return this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// Keep a reference to the PTPModuleConfig instance so that this instance of TypeDescriptor can access its properties.
        /// </summary>
        [XmlIgnore]
        protected PTPModuleConfig Config;

        public virtual bool Should_Check()
        {
            return true;
        }

        public virtual bool Prop_Disabled(string prop_name)
        {
            return false;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// This method must be called after this instance has acquired a reference to the containing PTPModuleConfig object.
        /// Namely, it must be called after reading object from XML file since the object reference will be set to null by XML serializer.
        /// </summary>
        public virtual void Bind(PTPModuleConfig config)
        {
            this.Config = config;

            // Only items already in the list are hooked; items added after Bind do not forward
            // their changes to the config.
            foreach(var item in this.List)
            {
                // Weak handlers forward each item change to the config as a change of the same
                // property name, so the config sees item edits without the items keeping a strong
                // reference back to this collection.
                item.Add_PropertyChanged_Weak_Handler((sender, e) => { ((Com.ValmeRix.Timing.Misc.NotifyPropertyChanged)this.Config).OnPropertyChanged(e.PropertyName); });
            }

            // This is called after Config is set, so hide conditions may rely on it.
            Add_Hide_Conditions();
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            // Calling TypeDescriptor.GetProperties on this instance goes through the instance's
            // own descriptor, so a derived override must not call back into this method in a way
            // that recurses.
            return TypeDescriptor.GetProperties(this);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        private object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes() { return new AttributeCollection(); }

        public int IndexOf(T item)
        {
            return this.List.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            this.List.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.List.RemoveAt(index);
        }

        public void Add(T item)
        {
            this.List.Add(item);
        }

        public void Clear()
        {
            this.List.Clear();
        }

        public bool Contains(T item)
        {
            return this.List.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.List.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return this.List.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        protected virtual void Add_Hide_Conditions()
        {
        }
    }

    /// <summary>
    /// A bindable list whose items each receive the same config when the list itself is bound.
    /// </summary>
    public class FullyObservableAccuTimeCollection<T> : FullyObservableTransferredCollection<T>
        where T : AccuTimeConfigurableProperty<T>, IAccuTimeDesignCheck, IAccuTimeBindableProperty, ICustomTypeDescriptor
    {
        public FullyObservableAccuTimeCollection()
            : base()
        {
        }

        /// <summary>
        /// Design Check Category gets set by design checker class.
        /// </summary>
        private String design_error_category;

        public virtual String Design_Error_Category
        {
            get
            {
                return this.design_error_category;
            }
            set
            {
                this.design_error_category = value;
            }
        }

        /// <summary>
        /// This property is used to access the dynamic data error validator instance of the parent PTPModuleConfig class.
        /// </summary>
        [Browsable(false)]
        public PTPModuleConfigDynamicPropertyValidator Validator
        {
            get { return this.Config?.Validator; }
        }

        /// <summary>
        /// Keep a reference to the PTPModuleConfig instance so that this instance of TypeDescriptor can access its properties.
        /// </summary>
        [XmlIgnore]
        protected PTPModuleConfig Config;

        public virtual void Bind(PTPModuleConfig config)
        {
            this.Config = config;
            
            // Bind cascades to every current item; items added later must be bound separately.
            foreach (var item in this)
            {
                item.Bind(config);
            }
        }

        public virtual bool Should_Check()
        {
            return true;
        }

        public virtual bool Prop_Disabled(string prop_name)
        {
            return false;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        #region ICustomTypeDescriptor (GetProperties should be over-ridden for PropertyGrid to generates proper property list.)

        public AttributeCollection GetAttributes() { return new AttributeCollection(); }

        public string GetClassName() { return ""; }

        public string GetComponentName() { return ""; }

        public TypeConverter GetConverter() { return new TypeConverter(); }

        public EventDescriptor GetDefaultEvent() { return null; }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return new object();
        }

        public EventDescriptorCollection GetEvents()
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return null;
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public virtual PropertyDescriptorCollection GetProperties()
        {
            return Get_Filtered_Properties();
        }

        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return Get_Filtered_Properties();
        }

        public virtual PropertyDescriptorCollection Get_Filtered_Properties()
        {
            PropertyDescriptorCollection filtered = new PropertyDescriptorCollection(null);
            // The descriptors come from PTPModuleConfig's type, not from this collection's type,
            // so the grid shows config-level properties minus those that are filtered out.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(typeof(PTPModuleConfig)))
            {
                if (Filter(prop) == false)
                    filtered.Add(prop);
            }

            return filtered;
        }

        /// <summary>
        /// This method filters out the properties that are disabled.
        /// </summary>
        protected bool Filter(PropertyDescriptor item)
        {
            // The base Prop_Disabled returns false, so nothing is filtered unless a subclass
            // overrides it.
            return Prop_Disabled(item.Name);
        }
        #endregion
    }
}
