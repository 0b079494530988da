/*
 * Gives its subclasses the ICustomTypeDescriptor plumbing so a property grid asks the object
 * itself which properties to show. The property lists are left to subclasses, while every other
 * descriptor query returns a fixed answer: no attributes, empty names, a plain TypeConverter, no
 * default event or property and no events. Two protected helpers forward to the two-argument TLZ:
 * one drops its three flags, the other passes its key and value through unchanged.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public abstract class TypeDescriptorNotifyPropertyChanged : NotifyPropertyChanged, ICustomTypeDescriptor
    {

        // The Mxx settings pass TLZ three more flags.
        protected bool TLZ<T>(string key, T value, bool flag1, bool flag2, bool flag3) { return TLZ(key, value); }
        // Object-valued settings (a class map, an output list) are written the same way.
        protected bool Set_Object_Prop<T>(string key, T value) { return TLZ(key, value); }

        /// <summary>
        /// These public abstract members implicitly implement the interface's GetProperties, so
        /// TypeDescriptor reaches subclass overrides through them.
        /// </summary>
        public abstract PropertyDescriptorCollection GetProperties();
        public abstract PropertyDescriptorCollection GetProperties(Attribute[] attributes);
        /// <summary>
        /// These members are explicit, so calls made through ICustomTypeDescriptor land here even
        /// when a subclass declares public methods with the same names.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return new AttributeCollection(new Attribute[] { });
        }
        string ICustomTypeDescriptor.GetClassName()
        {
            return "";
        }
        string ICustomTypeDescriptor.GetComponentName()
        {
            return "";
        }
        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return new TypeConverter();
        }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }
        object ICustomTypeDescriptor.GetEditor(Type type)
        {
            return new object();
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return null;
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] a)
        {
            return null;
        }
        /// <summary>
        /// Returns this object, so property descriptors read and write their values on this
        /// instance.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
