namespace A
{
	using System.ComponentModel;
	using Com.ValmeRix.Timing.WPF.Misc;

	/// <summary>
	/// The framework's bound-property helper under the name that the enum radio editors use.
	/// </summary>
	public class EGL : GenericBinding
	{
		public EGL(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
	}
}
