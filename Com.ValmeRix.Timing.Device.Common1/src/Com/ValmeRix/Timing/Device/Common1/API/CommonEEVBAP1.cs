using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.API
{
	/// <summary>
	/// A board API that may carry an EEPROM EVB (EEVB): the family's API sets EEVB, and EVB with
	/// it, when it finds that board type; on other board types EEVB stays null.
	/// </summary>
	public abstract class CommonEEVBAP1<TMCU, TEVB, TEEVB, TDUT, TRegMap> :
		CommonDeviceAPI1<TMCU, TEVB, TDUT, TRegMap>,
		ICommonEEVBAPI1
		where TMCU : CommonMCU1
		where TEVB : ICommonEVB1
		where TEEVB : class, ICommonEEVB1
		where TDUT : IDUT
		where TRegMap : IDUTRegisterMap
	{
		protected CommonEEVBAP1()
		{}

		public TEEVB EEVB { get; protected set; }

		ICommonEEVB1 ICommonEEVBAPI1.EEVB
		{
			get { return EEVB; }
		}
	}
}
