using System;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.WPF.Controls {
    using Com.ValmeRix.Timing.WPF.DepProp;
    using Com.ValmeRix.Timing.WPF.Misc;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>
    /// Alternative to TextEdit. Adds the ability to bind to a property that must be uniquely specified.
    /// </summary>
    public class SiTextEdit : TextEdit, ISimpleBinding, IInputNeeded{
        //------------------------------ Public interface

        public bool Input_Needed { get => UIElementDepProps.GetInput_Needed(this); set => UIElementDepProps.SetInput_Needed(this, value); }


        // Only for use with binding:
        public object Bound_Value {
            get {
                // At design time it returns an empty string so the designer can render without a
                // bound object.
                if (Misc.UIUtils.Is_Design_Time(this)) return "";
                // Outside design time, reading or writing before Bind, or after Unbind, throws.
                if (obj_prop == null) throw new Exception("Error: Wrong usage. Attempt to access Bound_Value when nothing is bound.");
                return obj_prop.Value;
            }

            set {
                if (Misc.UIUtils.Is_Design_Time(this)) return;
                if (obj_prop == null) throw new Exception("Error: Wrong usage. Attempt to access Bound_Value when nothing is bound.");
                // Writes go through ObjProp rather than EditValue, so they skip the binding's
                // validation.
                obj_prop.Set_With_Catch(value);
            }
        }


        /// <summary>
        /// Get or set the bound value if this control is bound, otherwise the edit value ...
        /// </summary>
        public object Bound_Value_Or_Edit_Value {
            get { return obj_prop != null ? obj_prop.Value : EditValue; }
            set { if (obj_prop != null) obj_prop.Set_With_Catch(value); else EditValue = value; }
        }


        /// <summary>
        /// Bind the edit value to the specified property of the given object. If the specified property is currently being modified, no updates are made.
        /// This is somewhat less effeicient than EditValuePostMode = PostMode.Immediate. However, it works also with controls that do not support immediate behavior.
        /// </summary>
        public void Bind(object obj, string property, bool immediate_updates) {
            // ObjProp holds the object and property separately from the WPF binding. It backs
            // Bound_Value and Bound_Value_Or_Edit_Value.
            obj_prop = new ObjProp(obj, property); // This bind works only for static properties where obj doesn't change

            // Without immediate updates the source is written on lost focus, and PostMode is set
            // to match below.
            Binding binding = new Binding(property) { Source = obj, Mode = BindingMode.TwoWay, ValidatesOnDataErrors = true, NotifyOnValidationError = true, UpdateSourceTrigger = immediate_updates ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.LostFocus };
            EditValuePostMode = immediate_updates ? PostMode.Immediate : PostMode.Delayed;

            BindingExpressionBase b; b = SetBinding(EditValueProperty, binding);
        }


        /// <summary>
        /// Bind the edit value to the specified property of the given object. If the specified property is currently being modified, no updates are made.
        /// This is somewhat less effeicient than EditValuePostMode = PostMode.Immediate. However, it works also with controls that do not support immediate behavior.
        /// </summary>
        public void Bind(object obj, string property) { Bind(obj, property, false); }


        /// <summary>
        /// Disconnect from the bound object and property. The value of the object remains the last bound value.
        /// </summary>
        public void Unbind() {
            // Clearing EditValueProperty removes the binding. Nothing happens if the control was
            // never bound.
            if (obj_prop != null) { ClearValue(EditValueProperty); obj_prop = null; }
        }


        //------------------------------------------------------ Implementation

        public SiTextEdit() {
            // Applies the TextEdit style so this subclass looks like a plain TextEdit rather than
            // having no style.
            Misc.UIUtils.Copy_Style(this, typeof(TextEdit));
        }

        ObjProp obj_prop;
    }
}
