/*
 * Clone creates a new object of the runtime type and fills it through the overridable Copy_From.
 */
using System;
using System.Linq;



namespace A {
	// Base class for objects cloned by copying from a new instance of the same type
    public class Cloneable : ICloneable {
        public object Clone() {
            
            // Needs a parameterless constructor on the runtime type.
            var copy = Activator.CreateInstance(this.GetType());
            ((Cloneable)copy).Copy_From(this);
            return copy;
        }

        protected virtual void Copy_From(object source) {

        }

    }

}
