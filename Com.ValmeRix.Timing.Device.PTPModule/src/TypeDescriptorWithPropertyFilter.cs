/*
 * Builds the property list for a property grid from the declared properties of T, hiding some and
 * marking others read-only through two hooks that subclasses supply. Both GetProperties overloads
 * return the same list and ignore any attribute filter.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public abstract class TypeDescriptorWithPropertyFilter<T> : TypeDescriptorNotifyPropertyChanged
    {
        /// <summary>
        /// This class does not list ICustomTypeDescriptor again, so these abstract members are
        /// reached only when called on the type directly, not through the interface.
        /// </summary>
        public abstract AttributeCollection GetAttributes();

        public abstract string GetClassName();

        public abstract string GetComponentName();

        public abstract TypeConverter GetConverter();

        public abstract EventDescriptor GetDefaultEvent();

        public abstract PropertyDescriptor GetDefaultProperty();

        public abstract object GetEditor(Type editorBaseType);

        public abstract EventDescriptorCollection GetEvents();

        public abstract EventDescriptorCollection GetEvents(Attribute[] attributes);

        public abstract object GetPropertyOwner(PropertyDescriptor pd);

        /// <summary>
        /// Returning true hides the property; returning false keeps it.
        /// </summary>
        protected abstract bool Filter(PropertyDescriptor item);

        protected abstract bool Read_Only(PropertyDescriptor item);

        public override PropertyDescriptorCollection GetProperties()
        {
            return Props();
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return Props();
        }

        private PropertyDescriptorCollection Props()
        {

            var r = new PropertyDescriptorCollection(null);

            // Properties come from the type T, not from this instance, so their order and
            // attributes are those TypeDescriptor reports for T.
            foreach (PropertyDescriptor item in TypeDescriptor.GetProperties(typeof(T)))
            {
                if (!Filter(item))
                {
                    // Read_Only runs only for properties that passed Filter, so hidden properties
                    // are never asked about.
                    var ro = Read_Only(item);
                    item.Set_Read_Only(ro);
                    r.Add(item);
                }
            }

            return r;
        }
    }
}
