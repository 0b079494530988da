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
