/*
 * Property-change event arguments that also carry an arbitrary object Value.
 */
using System.ComponentModel;

namespace A {
    public class PropertyChangedValueEventArgs : PropertyChangedEventArgs {
        public readonly object Value;

        public PropertyChangedValueEventArgs(object value, string property_name) : base(property_name) {
            this.Value = value;
        }
    }
}
