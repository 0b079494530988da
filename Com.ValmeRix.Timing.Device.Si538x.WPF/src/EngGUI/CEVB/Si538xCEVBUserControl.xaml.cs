/*
 * Base control for Si538x board panels that holds the bound board and its API. Each Bind overload
 * calls Unbind first, then stores the board, either taken from the API or cast from the given
 * board.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB
{
	public class Si538xCEVBUserControl : EVBUserControl
	{
		Si538xCEVB cevb;

		public Si538xCEVB EVB
		{
			get { return cevb; }
			private set { cevb = value; }
		}

		ICommonEEVBAPI1 boardApi;

		public ICommonEEVBAPI1 API
		{
			get { return boardApi; }
			private set { boardApi = value; }
		}

		public IEVBGUI EVB_GUI => EVBGUIs.Find (API);

		public virtual void Bind(ICommonEEVBAPI1 api)
		{
			Unbind ();

			API = api;
			// The board is read from the API's CEVB property, so EVB and API refer to the same
			// board.
			EVB = (API as Si538xAPI).CEVB;
		}

		public override void Bind(IEVB evb)
		{
			Unbind ();

			EVB = (Si538xCEVB) evb;
		}
	}
}
