using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	/// <summary>
	/// A zero-delay-mode view that shows and edits the configuration it is bound to.
	/// </summary>
	public interface IBindZDBFull
	{
		void Bind(Si538xConfig config);
	}
}
