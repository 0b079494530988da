namespace A
{
	using System.ComponentModel;
	using Com.ValmeRix.Timing.WPF.Misc;

	/// <summary>
	/// The framework's bound-property helper under the name that the enum, pin and register editors use.
	/// </summary>
	public class EGL : GenericBinding
	{
		public EGL(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
		// The frequency list's form, with a handler of the generic kind. The unused last parameter keeps a
		// method group passed by the other callers on the constructor above.
		public EGL(object obj, string property, System.EventHandler<PropertyChangedEventArgs> handler, bool unused = false) : base(obj, property, (s, e) => handler(s, e)) { }
	}
}

namespace Com.ValmeRix.Timing.WPF
{
	using System.ComponentModel;

	/// <summary>
	/// The same helper for the framework's own files, which see it without the A namespace.
	/// </summary>
	public class EGL : A.EGL
	{
		public EGL(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
	}
}
