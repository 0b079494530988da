/*
 * Gives each page typed access to its wizard as a PNWizardEngine.
 */
using A;
using Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages
{

	/// <summary>
	/// Base class for page content.
	/// </summary>
	public class PNWizardPageControl : ServiceWizardPageControl
	{
		/// <summary>
		/// The cast throws InvalidCastException if Wizard is not a PNWizardEngine.
		/// </summary>
		public PNWizardEngine Wizard2
		{
			get
			{
				return (PNWizardEngine)base.Wizard;
			}
		}
	}
}
