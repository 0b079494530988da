/*
 * Ties one named property of one object to this binding's own PropertyChanged event. It first
 * checks through HRL.SZ that the property exists. When the object implements
 * INotifyPropertyChanged, it listens through PropertyChangedListener and re-raises only changes
 * whose name matches the property. Reads and writes go through HRL by name. For an object without
 * that interface, Set_Value raises the change itself when IBL.DA, given the old and new values,
 * returns true. Dispose disposes whichever of the two kept listeners was created.
 */
using System;
using System.ComponentModel;

namespace A
{
    public class PropertyBinding : IDisposable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public PropertyBinding(object Obj, string Prop, EventHandler<PropertyChangedEventArgs> OnObjChanged = null)
        {
            // A null object fails before the name is checked.
            if (Obj == null) 
            {
                throw new ArgumentNullException("Obj");
            }

            // A null result from HRL.SZ is taken as "no such property", and construction fails
            // with AGL naming both the property and the type.
            if (HRL.SZ(Obj, Prop) == null) {
                throw new AGL("Unknown Property: '{0}' does not exist for type {1}.", new object[] { Prop, Obj.GetType() });
            }

            Object = Obj;
            Property = Prop;

            INotifyPropertyChanged inpc = Object as INotifyPropertyChanged;

            if (inpc !=  null)
            {
                // Object_Changed filters by name, so changes to the object's other properties
                // raise nothing here.
                obj_event = PropertyChangedListener.Create(inpc, new EventHandler<PropertyChangedEventArgs>(Object_Changed));

                // This subscription is kept in inpc_event and the Object_Changed subscription in
                // obj_event, so Dispose removes both.
                if (OnObjChanged != null) 
                {
                    // The caller's handler is attached to this binding's own event, so it only
                    // fires for the bound property. Keeping the listener in inpc_event lets
                    // Dispose remove it.
                    inpc_event = PropertyChangedListener.Create((INotifyPropertyChanged)this, OnObjChanged);
                }
            }

            else if (Object is MAL) 
            {
                obj_event = PropertyChangedListener.Create(inpc, new EventHandler<PropertyChangedEventArgs>(Object_Changed));

                if (OnObjChanged != null) 
                {
                    inpc_event = PropertyChangedListener.Create((INotifyPropertyChanged)this, OnObjChanged);
                }
            }
        }

        public object Object { get; private set; }
        public string Property { get; private set; }

        public Type Property_Type {
            get { return HRL.HZ(Object, Property); }
        }

        public void Set_Value(object value)
        {
            // notify has to be worked out before the write because it compares the value read now
            // with the new one. Objects with INotifyPropertyChanged skip this, since their own
            // event reaches Object_Changed and a second raise would duplicate it.
            bool notify = false;
            if (!(this.Object is INotifyPropertyChanged))
            {
                notify = IBL.DA(this.Get_Value(), value);
            }

            HRL.XZ(this.Object, this.Property, value);
            
            if (notify)
                this.OnObjectChanged();
        }

        public object Get_Value()
        {
            return HRL.VZ(this.Object, this.Property);
        }

        public T Get_Value<T>()
        {
            return HRL.VZ<T>(this.Object, this.Property);
        }

        private PropertyChangedListener inpc_event;
        private PropertyChangedListener obj_event;

        public void OnValueChanged(EventHandler<PropertyChangedEventArgs> valueUpdated) 
        {
            PropertyChangedListener.Create(this.Object as INotifyPropertyChanged, valueUpdated);
        }

        void Object_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == this.Property) 
            {
                this.OnObjectChanged();
            }
        }

        protected virtual void OnObjectChanged() 
        {
            if (this.PropertyChanged != null)
            {

                this.PropertyChanged(this, new PropertyChangedEventArgs(this.Property));
            }
        }

        public void Dispose() 
        {
            // Either listener may be null, for example when no handler was passed to the
            // constructor. Each one is disposed through its WeakEventListenerBase type.
            if (inpc_event != null) 
            {
                ((WeakEventListenerBase<INotifyPropertyChanged, PropertyChangedEventArgs>)inpc_event).Dispose();
            }

            if (obj_event != null) 
            {
                ((WeakEventListenerBase<INotifyPropertyChanged, PropertyChangedEventArgs>)obj_event).Dispose();
            }
        }
    }
}
