/*
 * Tracks an evaluation board as a pair of typed parts, an EVB (also exposed as the board and
 * register programmer) and a DUT, and derives part identity, labels and a unique ID from them.
 * While polling runs, a DUT that supports NVM reload detection is armed once when polling starts,
 * then checked on each poll. A detected reload is reported through the static DeviceNVMReload
 * event, so one handler sees reloads from every device. Target driver boards skip both steps and
 * take their part ID from the DUT instead of the board.
 */
using System;
using System.Text;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.API
{
	#region CommonDeviceAPI1

	   public static class CommonDeviceAPI1
	   {
			public static event EventHandler<DeviceNVMReloadEventArgs> DeviceNVMReload;
			/// <summary>
			/// The handler list is copied into a local first, so a handler that unsubscribes
			/// between the null check and the call cannot cause a null reference. The sender is
			/// null because the event is static, and the reporting device travels in the arguments.
			/// </summary>
			internal static void Raise_DeviceNVMReload(IDeviceAPI api)
			{
				var r = DeviceNVMReload;
				if (r != null)
				{
					var args = new DeviceNVMReloadEventArgs { API = api };
					r(null, args);
				}
			}
		}

	public abstract class CommonDeviceAPI1<TMCU, TEVB, TDUT, TRegMap> : 
		DeviceAPI<TMCU>, 
        ICommonDeviceAPI1
		where TMCU : CommonMCU1
		where TEVB : ICommonEVB1
		where TDUT : IDUT
		where TRegMap : IDUTRegisterMap
	{
		private TEVB _EVB;
		private TDUT _DUT;
		private readonly IStatusMap _Status_Map;

		protected CommonDeviceAPI1()
		{}


		public override string Board_Label_Long
		{
			get { return ToString(); }
		}

		#region Poll

		#region NVM Reload Detect

		/// <summary>
		/// Failures are logged as warnings and not rethrown, so a DUT that cannot be armed does not
		/// stop polling from starting.
		/// </summary>
		private void Poll_Setup_NVM_Reload_Detect()
		{
			try
			{
				var rrr = DUT as INVMReloadDetectDUT;
				if (rrr != null)
				{
					rrr.Setup_For_NVM_Reload_Detect();
				}
			}
			catch (Exception EX)
			{
				Log.WARN("Device, {0}.  Problem.  {1}", ToString(), EX.Full_Message());
			}
		}

		#endregion NVM Reload Detect

		/// <summary>
		/// Returns the callback for the caller of Poll to run rather than raising the event itself,
		/// and returns null when there is nothing to report. The USB polling counter is raised and
		/// lowered inside try/finally, so it is restored even when the DUT read throws.
		/// </summary>
		protected override Action Poll()
		{
			if (Board_Type != BoardTypeID.Target_Driver)
			{
				var rr = DUT as INVMReloadDetectDUT;
				if (rr != null)
				{
					try
					{
						++DUT.USB.In_Polling_Activity;
						if (rr.Is_NVM_Reloaded())
						{
							rr.Setup_For_NVM_Reload_Detect();
							/* NOTE:  While the above line may seem to be unneeded redundancy, it is here to protect against an NVM reload happening in between the two calls, which would leave the DUT such that the event handler 
							   is not raised at all. */
							return Poll_CB_NVM_Reload_Detect;
						}
					}
					finally
					{
						--DUT.USB.In_Polling_Activity;
					}
				}
			}
			return null;
		}

		#region NVM Reload

		private void Poll_CB_NVM_Reload_Detect()
		{
			CommonDeviceAPI1.Raise_DeviceNVMReload(this);
		}

		#endregion NVM Reload
		#endregion Poll
		
		public TEVB EVB
		{
			get { return _EVB; }
			protected set { _EVB = value; }
		}
		public TDUT DUT
		{
			get { return _DUT; }
			protected set { _DUT = value; }
		}

		#region ICommonEVB1 Members

		public virtual IBoard Board
		{
			get { return EVB; }
		}

		public virtual IRegisterProgrammerMultiByte RP
		{
			get { return EVB; }
		}

		public virtual PartID Board_ID
		{
			get { return Board.Board_ID; }
		}

		/// <summary>
		/// A target driver board is identified by its DUT. Every other board type is identified by
		/// the board.
		/// </summary>
		public virtual PartID Part_ID
		{
			get
			{
				if (Board_Type == BoardTypeID.Target_Driver)
					return DUT.Part_ID;
				else
					return Board.Part_ID;
			}
		}

		/// <summary>
		/// Unlike Part_ID, this falls back to the board when the DUT has not been set yet.
		/// </summary>
		public virtual PartID Part_ID_Or_Fallback
		{
			get
			{
				if (Board_Type == BoardTypeID.Target_Driver && DUT != null)
					return DUT.Part_ID;
				else
					return Board.Part_ID_Or_Fallback;
			}
		}

		/// <summary>
		/// Returns null when the fallback part ID has no entry in the global part table.
		/// </summary>
		public Part Part_Or_Fallback
		{
			get
			{
				if (!TimingDeviceGlobals.Parts.ContainsKey(Part_ID_Or_Fallback))
					return null;
				return TimingDeviceGlobals.Parts[Part_ID_Or_Fallback];
			}
		}

		#endregion ICommonEVB1 Members
		#region IDUTEVBDeviceAPI Members
		public override string Board_Label_Short
		{
			get { return Part_ID_Or_Fallback + "EVB"; }
		}

		#region IDUTEVBDeviceAPI Members

		ICommonEVB1 ICommonDeviceAPI1.EVB
		{
			get { return EVB; }
		}

		IDUT IDUTEVBDeviceAPI.DUT
		{
			get { return DUT; }
		}

		CommonMCU1 ICommonDeviceAPI1.MCU
		{
			get { return MCU; }
		}

		IEVB IDUTEVBDeviceAPI.EVB
		{
			get { return EVB; }
		}

		IDUTRegisterMap IDUTEVBDeviceAPI.Reg_Map
		{
			get { return DUT.Reg_Map; }
		}

		#endregion IDUTEVB Members
		#endregion IDUTEVBDeviceAPI Members
		#region IDUT Members

		/// <summary>
		/// The cast throws if the DUT's register map is not a TRegMap.
		/// </summary>
		public TRegMap Reg_Map
		{
			get { return (TRegMap)DUT.Reg_Map; }
		}

		public IStatusMap Status_Map
		{
			get { return _Status_Map; }
		}

		#endregion IDUT Members
		#region IDeviceAPI Members

		public override string Unique_ID
		{
			get { return _Unique_ID; }
		}
		protected string _Unique_ID;

		/// <summary>
		/// True only for a known part that lacks in-system programming. An unknown part reads as
		/// writable.
		/// </summary>
		public override bool Is_Mostly_Read_Only
		{
			get
			{
				return Part_Or_Fallback != null && !Part_Or_Fallback.Supports_In_System_Programming;
			}
		}

		#endregion IDeviceAPI Members

		/// <summary>
		/// Produces labels such as "XEVB", "UnknownEVB" (for Unknown or Unknown_Eval), "EEPROM EVB
		/// (DUT:X)" or "XEVB Daughter Board", followed by " (SN:n)" when USB is attached. If
		/// reading the serial number fails, the label is returned without it and a warning is
		/// logged.
		/// </summary>
		public override string ToString()
		{
			var r = new StringBuilder();
			var unknown_eval_board = Part_ID_Or_Fallback == PartID.Unknown || Part_ID_Or_Fallback == PartID.Unknown_Eval;
			switch (Board_Type)
			{
			case BoardTypeID.Target_Primary:
				 if (unknown_eval_board)
					r.Append("Unknown");
				else
					r.Append(Part_ID_Or_Fallback);
				r.Append("EVB");
				break;
			case BoardTypeID.EEPROM_Primary:
				r.Append("EEPROM EVB");
				if (Board_ID != PartID.Unknown_Eval)
					r.AppendFormat(" (DUT:{0})", Part_ID_Or_Fallback);
				break;
			case BoardTypeID.Target_Driver:
				r.Append("Target Driver");
				break;
			case BoardTypeID.Target_Secondary:
				if (unknown_eval_board)
					r.Append("Unknown");
				else
					r.Append(Part_ID_Or_Fallback);
				r.Append("EVB Daughter Board");
				break;
			case BoardTypeID.Target_Unknown:
				break;
			}
			if (USB.Is_Attached)
			{
				try
				{
					r.AppendFormat(" (SN:{0})", Board.MCU_Board_Serial_Number);
				}
				catch (Exception EX)
				{
					Log.WARN("A problem occurred reading from the board.  {0}", EX.Message);
				}
			}
			return r.ToString();
		}
		
		#region Construction

		protected override void Construct(USBXpressDevice usb)
		{
			base.Construct(usb);

			// With no USB serial number a random GUID is used, so such a device still has a
			// distinct ID, though a new one on each construction.
			_Unique_ID = USB.Strings.SerialNumber;
			if (string.IsNullOrEmpty(_Unique_ID))
				_Unique_ID = Guid.NewGuid().ToString();

			/* Note: Don't call any read methods here (for example, Part_ID).  Those virtual methods are not overridable at this point because the most derived constructor has not run yet.  Use USB class methods.  */
		}

		/// <summary>
		/// The base start runs first, then the DUT is armed once, so the first poll compares
		/// against a fresh state.
		/// </summary>
		protected override void Polling_Starting()
		{
			base.Polling_Starting();
			if (Board_Type != BoardTypeID.Target_Driver)
				Poll_Setup_NVM_Reload_Detect();
		}

		#endregion Construction
	}

	public abstract class CommonDeviceAPIFactory1<TDeviceAPI> :
		DeviceAPIFactory<TDeviceAPI>
		where TDeviceAPI : ICommonDeviceAPI1
	{
	}

	#endregion CommonDeviceAPI1
	#region Events

	/// <summary>
	/// Only this assembly can set the API, so handlers receive it read-only.
	/// </summary>
	public class DeviceNVMReloadEventArgs : EventArgs
	{
		private IDeviceAPI _API;
		public IDeviceAPI API
		{
			get { return _API; }
			internal set { _API = value; }
		}

	}

	#endregion Events
	#region ICommonDeviceAPI1

	public interface ICommonDeviceAPI1 : 
		IDUTEVBDeviceAPI
    {
		PartID Board_ID { get; }
		ICommonEVB1 EVB { get; }
		IRegisterProgrammerMultiByte RP { get; }
		CommonMCU1 MCU { get; }
    }

	#endregion ICommonDeviceAPI1

	#region ICommonEEVBAPI1

	public interface ICommonEEVBAPI1 : 
		ICommonDeviceAPI1
	{
		ICommonEEVB1 EEVB { get; }
	}

	#endregion ICommonEEVBAPI1
}
