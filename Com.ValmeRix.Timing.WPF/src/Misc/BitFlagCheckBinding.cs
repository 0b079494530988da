/*
 * Keeps one property of an object and a set of check editors in two-way sync, treating each
 * editor's value as a bit flag. A change of the property re-evaluates every check. A user change
 * to any check rebuilds the property by OR-ing the values of all checked editors. The updating
 * counter stops each direction from triggering the other while it writes.
 */
using System;
using A;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    public class BitFlagCheckBinding : IDisposable
    {
        private class Item
        {
            public CheckEdit Check_Edit;
            public object Value;
        }

        private GenericBinding property_binding;
        private PelsaRel<Item> items = new PelsaRel<Item>();
        private int updating = 0;

        public BitFlagCheckBinding(object obj, string property)
        {
            property_binding = new GenericBinding(obj, property, Property_Changed);
            // Construction throws when HRL.CZ returns false for the property type, so no editor is
            // ever attached to such a binding.
            if (HRL.CZ(property_binding.Property_Type) == false)
            {
                throw new AGL(A.HJL.ZZ(7015), property_binding.Property_Type);
            }
        }

        public void Add(CheckEdit check_edit, object value)
        {
            var T = new Item() { Check_Edit = check_edit, Value = value };
            T.Check_Edit.EditValueChanged += Check_Edit_Value_Changed;
            items.Add(T);

            // The new editor is synced with the current property value at once, before any change
            // event arrives.
            Update_Check(property_binding.OZ(), T);
        }

        public void Add(SiCheckEdit check_edit, object value)
        {
            Add(check_edit.Editor, value);
        }

        public void Dispose()
        {
            foreach (var p in items)
            {
                p.Check_Edit.EditValueChanged -= Check_Edit_Value_Changed;
            }
        }

        private void Property_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (updating > 0) return;
            Update_Checks();
        }

        private void Check_Edit_Value_Changed(object sender, EditValueChangedEventArgs e)
        {
            if (updating > 0) return;
            Update_Property();
        }

        private void Update_Checks()
        {
            var current_value = property_binding.OZ();
            foreach (var T in items)
            {
                Update_Check(current_value, T);
            }
        }

        private void Update_Check(object current_value, Item item)
        {
            // prevent recursion
            updating++;
            item.Check_Edit.IsChecked = VXK.WZ(current_value, item.Value);
            updating--;
        }

        private void Update_Property()
        {
            // prevent recursion
            updating++;
            // The result starts from zero, so with no editor checked the property is set to 0. For
            // example, checked items with values 1 and 4 give 5, which is then converted back to
            // the property type before it is set.
            ulong new_int = 0UL;

            foreach (var p in items)
            {
                if (p.Check_Edit.GetChecked())
                {
                    new_int |= PZL.FZ<ulong>(p.Value);
                }
            }

            property_binding.Set_With_Catch(PZL.FZ((object)new_int, property_binding.Property_Type));
            updating--;
        }
    }
}
