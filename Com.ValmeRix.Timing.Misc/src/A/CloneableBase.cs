/*
 * Clones by creating an instance of the runtime type and letting subclasses copy their state in
 * CopyFrom.
 */
namespace A {
	using System;

public class CloneableBase : ICloneable {
	public CloneableBase () {
	}
	public object Clone() {
		// Activator.CreateInstance needs the subclass to have a public parameterless constructor.
		object copy = Activator.CreateInstance (GetType());
		((CloneableBase)copy).CopyFrom (this);
		return copy;
	}
	protected virtual void CopyFrom (object source) {}
}
}
