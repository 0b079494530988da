using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB
{
	/// <summary>
	/// Base for the Si55xx CEVB screens (as Si538xCEVBUserControl is for Si538x): holds the board
	/// and, when bound through the device interface, that interface too.
	/// </summary>
	public class Si55xxCEVBUserControl : EVBUserControl
	{
		public Si55xxCEVB EVB { get; private set; }

		public ICommonEEVBAPI1 API { get; private set; }

		public IEVBGUI EVB_GUI => EVBGUIs.Find(API);

		public virtual void Bind(ICommonEEVBAPI1 api)
		{
			Unbind ();

			API = api;
			EVB = (API as Si55xxAPI).CEVB;
		}

		public override void Bind(IEVB evb)
		{
			Unbind ();

			EVB = (Si55xxCEVB) evb;
		}
	}
}
