/*
 * Drives a device under test (DUT) through an evaluation board's MCU over one of several
 * transports (MCU SPI, three-wire SPI, SPI and I2C drivers, bridged I2C and SPI, C1 and C2 over
 * I2C), and switches the board's output regulators. Each mode setter saves the previous mode,
 * stores the new one in _DUT_Communication_Mode (and, for I2C, an address in DUT_I2C), raises
 * DUTModeUpdated and then calls the DUT_Communication_Mode_Changed hook. Public register reads and
 * writes go through Run_And_Log_*, which hold Lock() and log, into Do_* methods. In API command
 * mode these hand the request to MCU.Reg_Read or Reg_Write; otherwise they switch on the
 * transport, usually writing the page register first through Set_DUT_Page_And_Address. Construct
 * must supply the MCU before any call is forwarded to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.QA;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	#region CommonEVB1<TDesign, TRegulatorID, TRegulatorVoltageID> Class

	/// <summary>
	/// Abstract base that subclasses complete with regulator control, the DUT I2C primitives, the
	/// address width and the regulator power-on and power-off orders. Supply_Regulator only works
	/// when TRegulatorID is an enum with members named like Supply1.
	/// </summary>
	public abstract class CommonEVB1<TDesign, TRegulatorID, TRegulatorVoltageID> : EVB<TDesign>, ICommonEVB1, IEVBWithOutputRegulators, IEVB, IRequestAPIBase, IRegisterProgrammerMultiByte, IRegisterProgrammer, IBoard, II2CBridgeCapableBoard, II2CDriver, IBridgedRegisterProgrammer
		where TDesign : ISingleDeviceDesign
		where TRegulatorID : struct
		where TRegulatorVoltageID : struct
	{
		#region Private Members

		/// <summary>
		/// Helper for SPIBridged mode, created only by the SPI bridged setter while the board is
		/// online; it stays null until then.
		/// </summary>
		private BridgedSPIHelper m_bspi;

		/// <summary>
		/// Driver used in SPI mode, created by Set_DUT_To_MCU_SPI_Mode only while the board is
		/// online.
		/// </summary>
		private MCUDeviceSPIDriver m_dutspi;

		/// <summary>
		/// Driver used in I2C mode, created by Set_DUT_To_MCU_I2C_Mode whether or not the board is
		/// online.
		/// </summary>
		private MCUDeviceI2CDriver m_dutI2C;

		private CommonMCU1 m_mcu;

		/// <summary>
		/// Backing value for Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming; it
		/// is only stored and returned here.
		/// </summary>
		private Boolean m_maintain;

		/// <summary>
		/// When true, multi-byte writes in MCU_SPI or three-wire mode go out as one SPI burst, and
		/// API-mode writes pass the flag on to MCU.Reg_Write.
		/// </summary>
		private Boolean m_use_spi_burst_write;

		#endregion Private Members

		#region Protected Members

		/// <summary>
		/// Null until a mode setter runs, and while null the DUT_Communication_Mode getter reports
		/// MCU_SPI.
		/// </summary>
		protected DUTCommunicationMode? _DUT_Communication_Mode;

		/// <summary>
		/// RegisterCommands makes the Do_* methods drive the transport themselves; API hands every
		/// access to the MCU's Reg_Read or Reg_Write.
		/// </summary>
		protected DUTCommandMode _DUT_Command_Mode = DUTCommandMode.RegisterCommands;

		/// <summary>
		/// Register that Set_DUT_Page_And_Address writes the page number to in MCU_I2C, SPI and
		/// C1M2 modes; subclasses may change it.
		/// </summary>
		protected Byte PAGE_Register_Address = 0x01;

		#endregion Protected Members

		#region CommonEVB1<TDesign, TRegulatorID, TRegulatorVoltageID> Construction

		/// <summary>
		/// Construct asks the MCU for its firmware version and serial number, so building the board
		/// needs a reachable MCU.
		/// </summary>
		public CommonEVB1(CommonMCU1 mcu)
			: base(mcu.USB)
		{
			this.Construct(mcu);
		}

		public CommonEVB1(CommonMCU1 mcu, PartID part_id)
			: base(mcu.USB)
		{
			this.Construct(mcu);
		}

		/// <summary>
		/// Skips Construct, so MCU stays null and every Supports_* flag stays false; members that
		/// forward to MCU cannot be used on such an instance.
		/// </summary>
		public CommonEVB1(PartID part_id)
			: base(true)
		{
		}

		#endregion CommonEVB1<TDesign, TRegulatorID, TRegulatorVoltageID> Construction

		#region Public Types

		/// <summary>
		/// Latest measurement per regulator, filled by OnMeasuredRegulator; a new reading replaces
		/// the old one for the same regulator.
		/// </summary>
		public class LastRegulatorMeasurements : Dictionary<TRegulatorID, RegulatorMeasurement>
		{
			/// <summary>
			/// Adds each regulator's Current and Power to a fresh total, skipping NaN for each
			/// field separately: currents 1.5 and NaN add only 1.5, while the second regulator's
			/// power can still count.
			/// </summary>
			public RegulatorTotalMeasurement Total()
			{
				RegulatorTotalMeasurement total = new RegulatorTotalMeasurement();

				foreach (RegulatorMeasurement measurement in this.Values)
				{
					if (!Double.IsNaN(measurement.Current))
					{
						total.Current += measurement.Current;
					}

					if (!Double.IsNaN(measurement.Power))
					{
						total.Power += measurement.Power;
					}
				}

				return total;
			}
		}

		#endregion Public Types

		#region Events

		public event EventHandler<RegulatorEnableChangedEventArgs<TRegulatorID>> RegulatorEnableChanged;

		public event EventHandler<RegulatorLevelChangedEventArgs<TRegulatorID, TRegulatorVoltageID>> RegulatorLevelChanged;

		/// <summary>
		/// Raised by OnMeasuredRegulator after Last_Regulator_Measurements has been updated.
		/// </summary>
		public event EventHandler<MeasuredRegulatorEventArgs<TRegulatorID>> MeasuredRegulator;

		/// <summary>Invoked when the DUT communication or command mode changes.</summary>
		public event EventHandler DUTModeUpdated;

		#endregion Events

		#region IEVBWithOutputRegulators Members

		/// <summary>
		/// The reference is readonly, but the dictionary's contents change with every measurement.
		/// </summary>
		public readonly LastRegulatorMeasurements Last_Regulator_Measurements = new LastRegulatorMeasurements();

		public abstract Boolean DUT_Board_Has_I2C_SEL { get; }

		#endregion IEVBWithOutputRegulators Members

		#region IEVB Members

		public abstract PartID Board_ID { get; }

		/// <summary>
		/// Not set by the constructors here; Adjust_Part_ID_And_Set_DUT_ID may copy Board_ID into
		/// it.
		/// </summary>
		public PartID Part_ID { get; set; }

		/// <summary>
		/// Looks up Part_ID_Or_Fallback, not Part_ID, in TimingDeviceGlobals.Parts and throws when
		/// no entry exists. The pin and MCU I2C setters read this property, so they fail for an
		/// unregistered part.
		/// </summary>
		public virtual PartFamilyID Part_Family_ID
		{
			get
			{
				if (!TimingDeviceGlobals.Parts.ContainsKey(Part_ID_Or_Fallback))
				{
					throw new Exception("No Part definition found for Part ID: " + Part_ID_Or_Fallback.ToString());
				}

				return TimingDeviceGlobals.Parts[Part_ID_Or_Fallback].Family_ID;
			}
		}

		#endregion IEVB Members

		public virtual PartID Part_ID_Or_Fallback { get; protected set; }

		public DUTI2CConfig DUT_I2C
		{
			get;
			protected set;
		}

		/// <summary>
		/// Defaults to MCU_SPI while no setter has run, so register access before any mode is
		/// chosen goes over four-wire MCU SPI.
		/// </summary>
		public virtual DUTCommunicationMode DUT_Communication_Mode
		{
			get
			{
				if (!this._DUT_Communication_Mode.HasValue)
				{
					return DUTCommunicationMode.MCU_SPI;
				}

				return this._DUT_Communication_Mode.Value;
			}
		}

		/// <summary>
		/// Raises DUTModeUpdated only when the value actually changes.
		/// </summary>
		public Boolean DUT_Use_SPI_Burst_Write
		{
			get
			{
				return m_use_spi_burst_write;
			}
			set
			{
				if (value != m_use_spi_burst_write)
				{
					m_use_spi_burst_write = value;
					OnDUTModeUpdated();
				}
			}
		}

		/// <summary>
		/// Assigning the current value again raises nothing; only a real change raises
		/// DUTModeUpdated.
		/// </summary>
		public DUTCommandMode DUT_Command_Mode
		{
			get
			{
				return this._DUT_Command_Mode;
			}
			set
			{
				if (value != this._DUT_Command_Mode)
				{
					this._DUT_Command_Mode = value;
					OnDUTModeUpdated();
				}
			}
		}

		/// <summary>
		/// When set, overrides the pin-decoded address in the I2C setters. It is required by
		/// I2CBridged register access and by the parameterless Set_DUT_To_I2C_Mode.
		/// </summary>
		public Byte? Forced_DUT_I2C_Address
		{
			get;
			set;
		}

		public Boolean Supports_DUT_SPI
		{
			get;
			protected set;
		}

		public Boolean Supports_DUT_I2C
		{
			get;
			protected set;
		}

		public Boolean Supports_DUT_GPIO
		{
			get;
			protected set;
		}

		public Boolean Supports_DUT_Mode_Config
		{
			get;
			protected set;
		}

		public Boolean Supports_DUT_C1
		{
			get;
			protected set;
		}

		public Boolean Supports_DUT_C2OverI2C
		{
			get;
			protected set;
		}

		/// <summary>
		/// True when any of SPI, I2C or C1 is supported; GPIO and mode-config support do not count.
		/// </summary>
		public virtual Boolean Supports_DUT_Register_Read_Write { get { return (this.Supports_DUT_SPI || this.Supports_DUT_I2C || this.Supports_DUT_C1); } }

		public virtual Byte DUT_Target
		{
			get;
			set;
		}

		/// <summary>
		/// Returns a new one-element array on every call.
		/// </summary>
		public virtual Byte[] DUT_Target_Values
		{
			get
			{
				return new Byte[1];
			}
		}

		public virtual IEnumerable<TRegulatorID> VDDO_Regulators
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public virtual Boolean Is_I2C_Indirect_Based
		{
			get
			{
				return false;
			}
		}

		public virtual Boolean Is_SPI_Indirect_Based
		{
			get
			{
				return false;
			}
		}

		public BridgedSPIHelper BSPI
		{
			get
			{
				return this.m_bspi;
			}
			protected set
			{
				this.m_bspi = value;
			}
		}

		public MCUDeviceSPIDriver MSPI
		{
			get
			{
				return this.m_dutspi;
			}
			protected set
			{
				this.m_dutspi = value;
			}
		}

		public MCUDeviceI2CDriver MI2C
		{
			get
			{
				return this.m_dutI2C;
			}
			protected set
			{
				this.m_dutI2C = value;
			}
		}

		public virtual Boolean Skip_Regulator_Setup_In_Design_Sync
		{
			get { return false; }
		}

		public abstract TRegulatorID[] Regulator_Power_On_Order { get; }

		public abstract TRegulatorID[] Regulator_Power_Off_Order { get; }

		/// <summary>
		/// Sets the hex width used by Format_Address, at two digits per byte.
		/// </summary>
		protected abstract Int32 Num_Address_Bytes { get; }

		public CommonMCU1 MCU
		{
			get
			{
				return this.m_mcu;
			}
			private set
			{
				this.m_mcu = value;
			}
		}

		public Version MCU_Firmware_Version
		{
			get;
			private set;
		}

		public String MCU_Board_Serial_Number
		{
			get;
			private set;
		}

		#region II2CDriver Members

		/// <summary>
		/// Forwards to the MCU, so it needs MCU to have been set by Construct.
		/// </summary>
		public Int32 Timeout_I2C
		{
			get
			{
				return MCU.Timeout_I2C;
			}
			set
			{
				MCU.Timeout_I2C = value;
			}
		}

		#endregion II2CDriver Members

		public Boolean Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming
		{
			get
			{
				return m_maintain;
			}
			set
			{
				m_maintain = value;
			}
		}

		/// <summary>
		/// Called by both MCU-taking constructors. It turns on GPIO, I2C, SPI and mode-config
		/// support and sets C1 support false, leaving C2OverI2C at false. It reads the firmware
		/// version and serial number from the MCU once. Overrides can change the flags.
		/// </summary>
		protected virtual void Construct(CommonMCU1 mcu)
		{
			MCU = mcu;
			Supports_DUT_GPIO = true;
			Supports_DUT_I2C = true;
			Supports_DUT_SPI = true;

			Supports_DUT_C1 = false;
			Supports_DUT_Mode_Config = true;

			MCU_Firmware_Version = MCU.Firmware_Version;
			MCU_Board_Serial_Number = MCU.Read_Motherboard_Serial_Number(HexFormat.Compact);
		}

		#region IEVB Members

		#region Set Modes

		/// <summary>
		/// Pin-based I2C entry, accepted only for the Sage family. The address comes from
		/// Forced_DUT_I2C_Address, or else from the A0/A1 pins through Decode_I2C_Address.
		/// </summary>
		public virtual void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state)
		{
			if (!Supports_DUT_I2C)
			{
				throw new NotSupportedException("This board does not support DUT I2C.");
			}

			if (this.Part_Family_ID != PartFamilyID.Sage)
			{
				throw new NotSupportedException("This board does not support the EVB pins based I2C method to put the DUT in I2C mode.");
			}

			// With Fast_Mode above zero the log text is empty and the String.Format work is
			// skipped; the logged calls below follow the same pattern.
			String expr_89 = (this.Fast_Mode > 0) ? "" : String.Format(
				"Called Set_DUT_To_I2C_Mode(SignalState A0 = {0}, SignalState A1 = {1})", a0_pin_state, a1_pin_state);

			Run_And_Log_Void(expr_89, () =>
			{
				Byte address = (this.Forced_DUT_I2C_Address.HasValue) ? this.Forced_DUT_I2C_Address.Value
					: Decode_I2C_Address(a0_pin_state, a1_pin_state);
				// When offline, only the recorded mode and address change, so the object can still
				// be configured without hardware.
				if (Is_Online)
				{
					MCU.Enable_DUT_I2C_Mode(a0_pin_state, a1_pin_state, address);
				}

				// The old mode is read before the field is overwritten so the hook receives the
				// mode that was in effect; DUTModeUpdated fires before the hook.
				DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
				this._DUT_Communication_Mode = DUTCommunicationMode.MCU_I2C;
				this.DUT_I2C = new DUTI2CConfig
				{
					Address = address,
					A0 = a0_pin_state,
					A1 = a1_pin_state
				};
				DUT_I2C_Address_Changed(address);

				OnDUTModeUpdated();
				DUT_Communication_Mode_Changed(orig_mode);
			});
		}

		/// <summary>
		/// MCU-based I2C entry for every family except Sage; OnSet_DUT_To_I2C_Mode requires
		/// Forced_DUT_I2C_Address.
		/// </summary>
		public virtual void Set_DUT_To_I2C_Mode()
		{
			if (!this.Supports_DUT_I2C)
			{
				throw new NotSupportedException("This board does not support DUT I2C.");
			}

			if (this.Part_Family_ID == PartFamilyID.Sage)
			{
				throw new NotSupportedException("This board does not support the MCU based I2C method to put the DUT in I2C mode.");
			}

			String expr_148 = (this.Fast_Mode > 0) ? "" :
				"Called Set_DUT_To_I2C_Mode()";

			Run_And_Log_Void(expr_148, OnSet_DUT_To_I2C_Mode);
		}

		/// <summary>
		/// Stores i2c_address as Forced_DUT_I2C_Address, so later register access in I2CBridged
		/// mode goes through the indirect block commands at that address.
		/// </summary>
		public virtual void Set_DUT_To_I2C_Bridged_Mode(Byte i2c_address)
		{
			String expr_1B5 = (this.Fast_Mode > 0) ? "" : String.Format(
				"Called Set_DUT_To_I2C_Bridged_Mode(i2c_address={0})", i2c_address);

			Run_And_Log_Void(expr_1B5, () =>
			{
				Forced_DUT_I2C_Address = i2c_address;
				MCU.Enable_DUT_I2C_Mode(SignalState.Logic1, SignalState.Logic1, i2c_address);
				// The command mode changes before the communication mode, so if it was API, the
				// DUTModeUpdated raised here still reports the previous transport.
				DUT_Command_Mode = DUTCommandMode.RegisterCommands;

				DUTCommunicationMode orig_mode = DUT_Communication_Mode;
				this._DUT_Communication_Mode = DUTCommunicationMode.I2CBridged;
				DUT_I2C = new DUTI2CConfig() { Address = i2c_address, A0 = SignalState.Logic0, A1 = SignalState.Logic0 };
				DUT_I2C_Address_Changed(i2c_address);

				OnDUTModeUpdated();
				DUT_Communication_Mode_Changed(orig_mode);
			});
		}

		public virtual void Set_DUT_To_SPI_Bridged_Mode()
		{
			String expr_299 = (this.Fast_Mode > 0) ? "" : "Called Set_DUT_To_SPI_Bridged_Mode()";

			Run_And_Log_Void(expr_299, OnDUT_To_SPI_Bridged_Mode);
		}

		/// <summary>
		/// While offline, MSPI is not replaced and keeps whatever it held before, although the mode
		/// still becomes SPI.
		/// </summary>
		public virtual void Set_DUT_To_MCU_SPI_Mode(SPIMode spi_mode)
		{
			String expr_2AF = (this.Fast_Mode > 0) ? "" : string.Format("Called {0}(spi_mode={1})", "Set_DUT_To_MCU_SPI_Mode", spi_mode);

			Run_And_Log_Void(expr_2AF, () =>
			{
				if (Is_Online)
				{
					MSPI = new MCUDeviceSPIDriver(MCU);
					MCU.Enable_DUT_SPI_Any_Mode(new CommonMCU1.EnableSPIConfig
					{
						Mode = spi_mode,
						Phase = SPIPhase.Rising_Trailing,
						Polarity = SPIPolarity.Normal
					});
				}
				DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
				this._DUT_Communication_Mode = DUTCommunicationMode.SPI;
				this.DUT_I2C = null;
				OnDUTModeUpdated();
				DUT_Communication_Mode_Changed(orig_mode);
				// Command mode is forced to RegisterCommands after the hook, which raises a second
				// DUTModeUpdated only if it was API.
				DUT_Command_Mode = DUTCommandMode.RegisterCommands;
			});
		}

		/// <summary>
		/// Only the Jade family is accepted.
		/// </summary>
		public virtual void Set_DUT_To_MCU_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state)
		{
			if (!this.Supports_DUT_I2C)
			{
				throw new NotSupportedException("This board does not support DUT I2C.");
			}

			if (this.Part_Family_ID != PartFamilyID.Jade)
			{
				throw new NotSupportedException("The DUT Jade supports MCU based I2C method to put the DUT in I2C mode.");
			}

			String expr_3AD = (this.Fast_Mode > 0) ? "" : String.Format(
				"Called {0}({1}={2}, {3}={4})", "Set_DUT_To_MCU_I2C_Mode", "a0_pin_state", a0_pin_state, "a1_pin_state", a1_pin_state);

			// MI2C is replaced before logging and outside the lock, even when the board is
			// offline.
			MI2C = new MCUDeviceI2CDriver(MCU);

			Run_And_Log_Void(expr_3AD, () =>
			{
				Byte address = (this.Forced_DUT_I2C_Address.HasValue) ? this.Forced_DUT_I2C_Address.Value
					: Decode_I2C_Address(a0_pin_state, a1_pin_state);
				if (Is_Online)
				{
					MCU.Enable_DUT_I2C_Mode(a0_pin_state, a1_pin_state, address);
				}

				DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
				this._DUT_Communication_Mode = DUTCommunicationMode.I2C;
				this.DUT_I2C = new DUTI2CConfig
				{
					Address = address,
					A0 = a0_pin_state,
					A1 = a1_pin_state
				};
				DUT_I2C_Address_Changed(address);

				OnDUTModeUpdated();
				DUT_Communication_Mode_Changed(orig_mode);
			});
		}

		/// <summary>
		/// Selects three-wire or four-wire MCU SPI; every mode other than SPI3Wire selects
		/// four-wire. Both branches log fixed strings regardless of Fast_Mode.
		/// </summary>
		public virtual void Set_DUT_To_SPI_Mode(SPIMode mode)
		{
			if (!Supports_DUT_SPI)
			{
				throw new NotSupportedException("This board does not support DUT SPI.");
			}

			if (mode == SPIMode.SPI3Wire)
			{
				this.Run_And_Log_Void("Set_DUT_To_SPI_Mode(ThreeWire)", Set_DUT_To_SPI_Mode_3Wire);
			}
			else
			{
				this.Run_And_Log_Void("Set_DUT_To_SPI_Mode(FourWire)", Set_DUT_To_SPI_Mode_4Wire);
			}
		}

		#endregion Set Modes

		/// <summary>
		/// Toggles between four-wire (MCU_SPI) and three-wire MCU SPI and returns true; in any
		/// other mode nothing changes and it returns false. With no mode set yet, the default
		/// MCU_SPI counts, so the first swap goes to three-wire.
		/// </summary>
		public Boolean Swap_SPI_Mode()
		{
			DUTCommunicationMode mode = this.DUT_Communication_Mode;

			if (mode == DUTCommunicationMode.MCU_SPI)
			{
				Set_DUT_To_SPI_Mode(SPIMode.SPI3Wire);
				return true;
			}
			else if (mode == DUTCommunicationMode.SPI_MCU_ThreeWire)
			{
				Set_DUT_To_SPI_Mode(SPIMode.SPI4Wire);
				return true;
			}

			return false;
		}

		#region Miscellaneous

		/// <summary>
		/// Needs Supports_DUT_C2OverI2C, which Construct does not set, so a subclass has to enable
		/// it first.
		/// </summary>
		public virtual void Set_DUT_To_C2OverI2C_Mode()
		{
			if (Supports_DUT_C2OverI2C == false)
			{
				throw new NotSupportedException("This board does not support C2OverI2C.");
			}

			Run_And_Log_Void("Set_DUT_To_C2OverI2C_Mode()", OnDUT_To_C2OverI2C_Mode);
		}

		public void Set_I2C_Speed(I2CSpeed speed)
		{
			String expr_59 = (this.Fast_Mode > 0) ? "" : String.Format(
				"Called Set_I2C_Speed(speed={0})", speed);

			Run_And_Log_Void(expr_59, () => this.MCU.Set_I2C_Speed(speed));
		}

		public I2CSpeed Get_I2C_Speed()
		{
			String expr_16 = "Called Get_I2C_Speed()";

			return Run_And_Log_And_Return(expr_16, () => this.MCU.Get_I2C_Speed());
		}

		/// <summary>
		/// Rejects speeds above 31000000 Hz; accepted values are truncated to whole hertz by the
		/// cast, so 1000000.9 is sent as 1000000.
		/// </summary>
		public void Set_SPI_Speed(Double speed)
		{
			if (speed > 31000000.0)
			{
				throw new ArgumentException(
					"Speed must not be greater than 31000000 Hz or the EVB's SPI module will stop functioning until the EVB is completely power cycled.");
			}

			String expr_6C = (this.Fast_Mode > 0) ? "" : String.Format(
				"Called Set_SPI_Speed(speed={0})", speed.To_String());

			Run_And_Log_Void(expr_6C, () => this.MCU.Set_SPI_Speed((UInt32)speed));
		}

		public UInt32 Get_SPI_Speed()
		{
			String expr_16 = "Called Get_SPI_Speed()";

			return Run_And_Log_And_Return(expr_16, () => this.MCU.Get_SPI_Speed());
		}

		/// <summary>
		/// Builds one line naming the mode, then mode-specific detail, then the command mode. For
		/// example, MCU_I2C at address 0x68 adds "DUT I2C Address: 104 (0x68)". OnDUTModeUpdated
		/// logs this text.
		/// </summary>
		public String DUT_Modes_Summary()
		{
			StringBuilder summary = new StringBuilder();
			summary.AppendLine(TimingUtils.ToString(this.DUT_Communication_Mode));
			switch (this.DUT_Communication_Mode)
			{
				case DUTCommunicationMode.MCU_I2C:
					// Field programmers and non-Sage parts show only the address; other parts also
					// show the recorded A0/A1 pin states.
					if ((this is IFieldProgrammer) || this.Part_Family_ID != PartFamilyID.Sage)
					{
						summary.AppendFormat("DUT I2C Address: {0} (0x{0:X2})", this.DUT_I2C.Address);
					}
					else
					{
						summary.AppendFormat("A0={0} A1={1} DUT I2C Address: {2} (0x{2:X2})", this.DUT_I2C.A0, this.DUT_I2C.A1, this.DUT_I2C.Address);
					}
					break;

				case DUTCommunicationMode.SPI_MCU_ThreeWire:
				case DUTCommunicationMode.MCU_SPI:
					if (this.DUT_Use_SPI_Burst_Write)
					{
						summary.AppendLine("Using SPI burst write");
					}
					break;

				case DUTCommunicationMode.C1M2:
					summary.AppendLine("C1 Target: " + this.DUT_Target.ToString());
					break;

				case DUTCommunicationMode.ODC:
					summary.AppendLine("DUT is in ODC mode");
					break;
			}

			if (this.DUT_Command_Mode == DUTCommandMode.API)
			{
				summary.AppendLine("Using API");
			}
			else
			{
				summary.AppendLine("Using Register");
			}

			return summary.ToString();
		}

		#endregion Miscellaneous

		#endregion IEVB Members

		#region II2CDriver Members

		/// <summary>
		/// These are raw I2C pass-throughs to the MCU, with no logging and no Lock().
		/// </summary>
		public void I2C_Write(I2CBus bus, Byte address, params Byte[] data)
		{
			this.MCU.I2C_Write(bus, address, data);
		}

		public Byte[] I2C_Read(I2CBus bus, Byte address, Byte number_bytes_to_read)
		{
			return this.MCU.I2C_Read(bus, address, number_bytes_to_read);
		}

		public Byte[] I2C_Read_Register(I2CBus i2c_bus, Byte i2c_slave_address, Byte command_or_register,
			Byte number_bytes_to_read)
		{
			return this.MCU.I2C_Read_Register(i2c_bus, i2c_slave_address, command_or_register,
				number_bytes_to_read);
		}

		#region I2CBridge 'Legacy methods' (pre I2CBus)

		/// <summary>
		/// Overloads without a bus argument always use I2CBus.Primary.
		/// </summary>
		public void I2C_Write(Byte address, params Byte[] data)
		{
			I2C_Write(I2CBus.Primary, address, data);
		}

		public Byte[] I2C_Read(Byte address, Byte number_bytes_to_read)
		{
			return I2C_Read(I2CBus.Primary, address, number_bytes_to_read);
		}

		public Byte[] I2C_Read_Register(Byte i2c_slave_address, Byte command_or_register, Byte number_bytes_to_read)
		{
			return I2C_Read_Register(I2CBus.Primary, i2c_slave_address, command_or_register, number_bytes_to_read);
		}

		public Byte[] Read_DUT_Bytes_Indirect_I2C(Byte i2c_address, UInt16 reg_address, Byte count)
		{
			return Read_DUT_Bytes_Indirect_I2C(I2CBus.Primary, i2c_address, reg_address, count);
		}

		public void Write_DUT_Bytes_Indirect_I2C(Byte i2c_address, UInt16 reg_address, Byte write_mode, params Byte[] data)
		{
			Write_DUT_Bytes_Indirect_I2C(I2CBus.Primary, i2c_address, reg_address, write_mode, data);
		}


		#endregion I2CBridge 'Legacy methods' (pre I2CBus)

		#endregion II2CDriver Members

		#region Read and Write Methods

		public Byte Read_DUT_Byte(UInt32 address)
		{
			String expr_7C = (this.Fast_Mode > 0) ? "" :
				string.Format("Called Read_DUT_Byte(address={0})", Format_Address(address));

			return Run_And_Log_And_Return(expr_7C, () => Do_Read_DUT_Byte(address));
		}

		/// <summary>
		/// Indirect register read. It writes a four-byte block (0x30, page, register, control) and
		/// then reads count bytes back through register 0x33. The control byte keeps bit 0 set and
		/// puts count minus one in the high nibble: count 4 gives 0x01 | 0x30 = 0x31, and count 8
		/// gives 0x71.
		/// </summary>
		public Byte[] Read_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, Byte i2c_address, UInt16 reg_address, Byte count)
		{
			if (count < 1 || count > 8)
			{
				throw new ArgumentException("Register block reads must be between 1 and 8 bytes.");
			}

			PagedAddress16 addr16 = new PagedAddress16(reg_address, 256);
			Byte[] set_block = new Byte[4] { 0x30, addr16.Page, addr16.Reg, (Byte)(0x01 | (((count - 1) & 0x0F) << 4)) };
			this.I2C_Write(i2c_bus, i2c_address, set_block);

			Byte[] bytes = this.I2C_Read_Register(i2c_bus, i2c_address, 0x33, count);
			return bytes;
		}

		public void Write_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, Byte i2c_address, UInt16 reg_address, Byte write_mode,
			params Byte[] data)
		{
			// Everything is validated before anything is sent. Null data, zero bytes, more than 8
			// bytes, or a mode outside 1 to 15 all throw.
			if (data == null || data.Length < 1 || data.Length > 8)
			{
				throw new ArgumentException("Register block writes must be between 1 and 8 bytes.");
			}
			else if (write_mode < 1 || write_mode > 15)
			{
				throw new ArgumentException(
					"The write_mode must be between 1 and 15 as the wregd bit is not exposed in this method.");
			}

			PagedAddress16 addr16 = new PagedAddress16(reg_address, 256);
			// Fixed 12-byte block: command 0x20, page, register, eight data slots left as zero
			// when fewer bytes are given, and a control byte last.
			Byte[] set_block = new Byte[12];
			set_block[0] = 0x20;
			set_block[1] = addr16.Page;
			set_block[2] = addr16.Reg;

			for (Int32 i = 0; i < data.Length; i++)
			{
				set_block[i + 3] = data[i];
			}

			// Mode goes in the low nibble and length minus one in the high nibble: two bytes with
			// mode 1 give 0x11, and eight bytes with mode 1 give 0x71.
			set_block[11] = (Byte)(write_mode | (((data.Length - 1) & 0x0F) << 4));

			this.I2C_Write(i2c_bus, i2c_address, set_block);
		}

		/// <summary>
		/// Relies on the caller having already positioned the DUT through Set_DUT_Page_And_Address;
		/// it sends command byte 0x07 and then reads count bytes.
		/// </summary>
		protected Byte[] Read_DUT_Bytes_C2OverI2C(UInt32 reg_address, Byte count)
		{
			this.DUT_I2C_Write(new Byte[] { 0x07 });
			return this.DUT_I2C_Read(count);
		}

		/// <summary>
		/// Sends one three-byte message per data byte while stepping the address. Address 0x10 with
		/// three bytes sends {0xFA,0x10,d0}, {0xFA,0x11,d1} and {0xFA,0x12,d2}. The byte cast makes
		/// a step past 0xFF wrap to 0x00.
		/// </summary>
		protected void Write_DUT_Bytes_C2OverI2C(UInt32 address, params Byte[] data)
		{
			Byte[] to_send = new Byte[3];

			to_send[0] = 0xFA;
			int b_count = 0;

			foreach (Byte b in data)
			{
				to_send[1] = (Byte)(address + b_count);
				to_send[2] = b;

				this.DUT_I2C_Write(to_send);
				b_count++;
			}
		}

		public virtual Byte[] Read_DUT_Bytes(UInt32 address, Int32 num_bytes)
		{
			String expr_B5 = (this.Fast_Mode > 0) ? "" :
			string.Format("Called Read_DUT_Bytes(address={0}, num_bytes={1})", Format_Address(address), num_bytes);

			return Run_And_Log_And_Return(expr_B5, () => Do_Read_DUT_Bytes(address, num_bytes));
		}

		public void Write_DUT_Byte(UInt32 address, Byte data)
		{
			String expr_B9 = (this.Fast_Mode > 0) ? "" :
				string.Format("Called Write_DUT_Byte(address={0}, data=0x{1:X2})", Format_Address(address), data);

			Run_And_Log_Void(expr_B9, () => Do_Write_DUT_Byte(address, data));
		}

		/// <summary>
		/// The log shows the data reversed, so {0x12, 0x34} logs as 0x3412; the write itself uses
		/// the original order.
		/// </summary>
		public virtual void Write_DUT_Bytes(UInt32 address, params Byte[] data)
		{
			String expr_BD = (this.Fast_Mode > 0) ? "" :
				string.Format("Called Write_DUT_Bytes(address={0}, data={1})", Format_Address(address), BytesToString(data.Reverse().ToArray()));

			Run_And_Log_Void(expr_BD, () => Do_Write_DUT_Bytes(address, data));
		}

		#endregion Read and Write Methods

		#region Protected Members

		protected abstract void DUT_I2C_Write(params Byte[] data);

		protected abstract Byte[] DUT_I2C_Read(Byte num_bytes);

		/// <summary>
		/// Adds twice A0's integer value and once A1's to the part's base address. Base 0x68 with
		/// A0 worth 1 and A1 worth 0 gives 0x6A. For parts with no listed base, the result is just
		/// the pin offset.
		/// </summary>
		public Byte Decode_I2C_Address(SignalState a0_pin_state, SignalState a1_pin_state)
		{
			return (Byte)(Get_Base_I2C_Address() + (Byte)(Int32)a0_pin_state * 2 + (Byte)(Int32)a1_pin_state);
		}

		/// <summary>
		/// Enables each regulator in Regulator_Power_On_Order, or disables each one in
		/// Regulator_Power_Off_Order, one call each with no per-regulator pause. The optional
		/// single pause afterwards uses Regulator_Settle_Time for the direction taken.
		/// </summary>
		public virtual void Set_Voltage_Regulators_Enable(Boolean enable, Boolean pause_for_settle_time = false)
		{
			String expr_11 = (this.Fast_Mode > 0) ? "" : String.Format(
				"Called Set_Voltage_Regulators_Enable(enable = {0})", enable);

			Run_And_Log_Void(expr_11, () =>
			{
				new Unlocker(true);

				if (enable)
				{
					foreach (var regulator in Regulator_Power_On_Order)
					{
						this.Set_Voltage_Regulator_Enable(regulator, true);
					}
				}
				else
				{
					foreach (var regulator in Regulator_Power_Off_Order)
					{
						this.Set_Voltage_Regulator_Enable(regulator, false);
					}
				}
				if (pause_for_settle_time)
				{
					Pause(this.Regulator_Settle_Time(enable), "Waiting after changing regulator(s) enable");
				}
			});
		}

		public virtual void Set_Output_Regulator_Level(Int32 supply_index, Double voltage, Boolean enable_after_set = true, Boolean pause_for_settle_time = false)
		{
			Set_Voltage_Regulator_Level(this.Supply_Regulator(supply_index), voltage, enable_after_set, pause_for_settle_time);
		}

		public virtual void Set_Output_Regulator_Enable(Int32 supply_index, Boolean enabled, Boolean pause_for_settle_time = false)
		{
			Set_Voltage_Regulator_Enable(this.Supply_Regulator(supply_index), enabled, pause_for_settle_time);
		}

		/// <summary>
		/// Maps an index to the enum member named "Supply" plus the index, so 3 becomes Supply3.
		/// Any parse failure, including a missing member, is rethrown as ArgumentException.
		/// </summary>
		public virtual TRegulatorID Supply_Regulator(Int32 supply_index)
		{
			try
			{
				return (TRegulatorID)Enum.Parse(typeof(TRegulatorID), "Supply" + supply_index.ToString());
			}
			catch
			{
				throw new ArgumentException(string.Format("Failed to parse regulator for {0}", supply_index));
			}
		}

		public abstract void Set_Voltage_Regulator_Enable(TRegulatorID regulator, Boolean enabled, Boolean pause_for_settle_time = false);

		public abstract Boolean Read_Voltage_Regulator_Enable(TRegulatorID regulator);

		public abstract void Set_Voltage_Regulator_Level(TRegulatorID regulator, TRegulatorVoltageID voltage, Boolean enable_after_set = true, Boolean pause_for_settle_time = false);

		public abstract void Set_Voltage_Regulator_Level(TRegulatorID regulator, Double voltage, Boolean enable_after_set = true, Boolean pause_for_settle_time = false);

		public abstract Int32 Regulator_Settle_Time(Boolean turned_on);

		/// <summary>
		/// The C1 methods pass the byte target through C1_Target, which returns it unchanged unless
		/// overridden.
		/// </summary>
		public virtual void C1_Set_Address(Byte c1_target, Byte address, Boolean enable_auto_increment)
		{
			String expr_155 = (Fast_Mode > 0) ? "" : String.Format("Called C1_Set_Address(c1_target={0}, address=0x{1:X2}, enable_auto_increment={2})", c1_target, address, enable_auto_increment);

			Run_And_Log_Void(expr_155, () => this.MCU.C1_Write(C1Target.Address, this.C1_Target(c1_target), address, enable_auto_increment));
		}

		public virtual Byte C1_Read_Data(Byte c1_target)
		{
			String expr_6E = (Fast_Mode > 0) ? "" : String.Format("Called C1_Read_Data(c1_target={0})", c1_target);

			return Run_And_Log_And_Return(expr_6E, () => this.MCU.C1_Read(C1Target.Data, this.C1_Target(c1_target)));
		}

		public virtual void C1_Write_Data(Byte c1_target, Byte data)
		{
			String expr_E6 = (Fast_Mode > 0) ? "" : String.Format("Called C1_Write_Data(c1_target={0}, data={1})", c1_target, data);

			Run_And_Log_Void(expr_E6, () => this.MCU.C1_Write(C1Target.Data, this.C1_Target(c1_target), data, false));
		}

		public virtual void Set_DUT_Signal(IDUTSignal signal, Boolean state)
		{
			throw new NotImplementedException();
		}

		public virtual void Set_DUT_Signal(IDUTSignal signal, SignalState state)
		{
			throw new NotImplementedException();
		}

		public virtual SignalState Read_DUT_Signal(IDUTSignal signal)
		{
			throw new NotImplementedException();
		}

		#endregion Protected Members

		#region Private Members

		/// <summary>
		/// Base I2C address chosen by Part_ID_Or_Fallback; any part not listed gives 0x00.
		/// </summary>
		private Byte Get_Base_I2C_Address()
		{
			switch (Part_ID_Or_Fallback)
			{
				case (PartID)26:
				case (PartID)27:
				case (PartID)28:
				case (PartID)29:
				case (PartID)30:
				case (PartID)41:
				case (PartID)42:
				case (PartID)50:
				case (PartID)51:
				case (PartID)56:
				case (PartID)60:
				case (PartID)61:
				case (PartID)62:
					return 0x68;

				case (PartID)33:
				case (PartID)34:
				case (PartID)35:
				case (PartID)36:
				case (PartID)37:
				case (PartID)39:
				case (PartID)40:
				case (PartID)54:
				case (PartID)55:
				case (PartID)57:
				case (PartID)58:
				case (PartID)63:
				case (PartID)64:
				case (PartID)65:
				case (PartID)66:
					return 0x6C;

				case (PartID)25:
				case (PartID)59:
					return 0x74;

				default:
					return 0x00;
			}
		}

		#endregion Private Members

		/// <summary>Sets the page register.</summary>
		/// <param name="write_reg_byte">False to not set the address register.</param>
		/// <returns>The reg_address portion that would be used.</returns>
		protected virtual Byte Set_DUT_Page_And_Address(UInt32 address, Boolean write_reg_byte)
		{
			// Only the low 16 bits of the address are used, split into Page and Reg with a page
			// size of 256.
			PagedAddress16 paged_address = new PagedAddress16((UInt16)address, 256);

			switch (this.DUT_Communication_Mode)
			{
				// I2C sends one write of {page register, page}, then optionally a lone register
				// byte to set the read pointer.
				case DUTCommunicationMode.MCU_I2C:
					this.DUT_I2C_Write(new Byte[] { this.PAGE_Register_Address, paged_address.Page });
					if (write_reg_byte)
					{
						this.DUT_I2C_Write(new Byte[] { paged_address.Reg });
					}
					break;

				// SPI points at the page register, writes the page, and then optionally points at
				// the target register.
				case DUTCommunicationMode.SPI_MCU_ThreeWire:
				case DUTCommunicationMode.MCU_SPI:
					this.MCU.SPI_Set_Address(this.PAGE_Register_Address);
					this.MCU.SPI_Write_Byte(paged_address.Page);
					if (write_reg_byte)
					{
						this.MCU.SPI_Set_Address(paged_address.Reg);
					}
					break;

				// C1 writes the page register address and then the page as data, and then
				// optionally the register address.
				case DUTCommunicationMode.C1M2:
					this.MCU.C1_Write(C1Target.Address, this.C1_Target(this.DUT_Target),
						this.PAGE_Register_Address, false);
					this.MCU.C1_Write(C1Target.Data, this.C1_Target(DUT_Target), paged_address.Page, false);
					if (write_reg_byte)
					{
						this.MCU.C1_Write(C1Target.Address, C1_Target(DUT_Target), paged_address.Reg, false);
					}
					break;

				// C2 over I2C returns its own offset, which differs from Reg inside the range that
				// ODC_Page_And_Address handles specially.
				case DUTCommunicationMode.C2OverI2C:
					return ODC_Page_And_Address(address, write_reg_byte);

				case DUTCommunicationMode.ODC:
					throw new Exception("This mode should not utilize the register programmer interface.");

				default:
					throw new NotImplementedException();
			}

			return paged_address.Reg;
		}

		#region ODC Commands

		/// <summary>
		/// Inside 0x4000 to 17365 inclusive, the distance from 0x4000 is split into a high part and
		/// a low part. Example: 0x4085 is 133 above the base, so 133 &gt;&gt; 6 = 2 is written
		/// after {0xF8,0x03} as {0x06,2}, and the offset is (133 &amp; 0x3F) + 0x40 = 0x45. Outside
		/// that range the low address byte is used directly.
		/// </summary>
		private Byte ODC_Page_And_Address(uint ebase, Boolean write_reg_byte)
		{
			if (ebase >= 0x4000 && ebase <= 17365)
			{
				uint preloaderBase = ebase - 0x4000;
				Byte registerValue = (byte)((preloaderBase >> 6) & 0xFF);
				Byte offset = (byte)((preloaderBase & 0x3F) + 0x40);
				this.DUT_I2C_Write(0xF8, 0x03);
				this.DUT_I2C_Write(0x06, registerValue);
				if (write_reg_byte)
				{
					this.DUT_I2C_Write(0xFA, offset);
				}
				return offset;
			}
			else
			{
				if (write_reg_byte)
					this.DUT_I2C_Write(0xFa, (Byte)ebase);
			}
			return (byte)ebase;
		}

		#endregion ODC Commands

		private Byte Decode_Page(UInt32 address)
		{
			return new PagedAddress16((UInt16)address, 256).Page;
		}

		/// <summary>
		/// Throws when the first byte (address) and the last byte (address + num_bytes - 1) decode
		/// to different pages; both addresses are cut to 16 bits before decoding.
		/// </summary>
		private void Check_Address_Page_Range(String calling_method, UInt32 address, Int32 num_bytes)
		{
			UInt32 high = (UInt32)(address + num_bytes - 1);

			Byte low_page = Decode_Page((UInt16)address);
			Byte high_page = Decode_Page((UInt16)high);

			if (low_page != high_page)
			{
				throw new ArgumentException(calling_method + ": Reads (" + num_bytes.ToString() + ") must be only within one page.");
			}
		}

		#region IRequestAPI Methods

		/// <summary>
		/// Every logged call runs inside Lock(), which the using block releases even when the
		/// action throws.
		/// </summary>
		protected override T Run_And_Log_And_Return<T>(String debug, Func<T> action)
		{
			using (Lock())
			{
				return base.Run_And_Log_And_Return(debug, action);
			}
		}

		protected override void Run_And_Log_Void(String debug, Action action)
		{
			using (Lock())
			{
				base.Run_And_Log_Void(debug, action);
			}
		}

		#endregion IRequestAPI Methods

		#region Protected Virtual Methods

		/// <summary>
		/// Logs the mode summary and then raises DUTModeUpdated. The handler is copied first, so an
		/// unsubscribe between the check and the call cannot cause a null invocation.
		/// </summary>
		protected virtual void OnDUTModeUpdated()
		{
			Com.ValmeRix.Timing.Misc.Log.Debug("OnDUTModeUpdated {0}", DUT_Modes_Summary());

			EventHandler handler = DUTModeUpdated;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Copies Board_ID into Part_ID only when Board_ID is (PartID)67; otherwise Part_ID is left
		/// untouched.
		/// </summary>
		protected virtual void Adjust_Part_ID_And_Set_DUT_ID()
		{
			if (this.Board_ID == (PartID)67)
			{
				this.Part_ID = Board_ID;
			}
		}

		#region Events

		protected virtual void OnRegulatorLevelChanged(RegulatorLevelChangedEventArgs<TRegulatorID, TRegulatorVoltageID> e)
		{
			EventHandler<RegulatorLevelChangedEventArgs<TRegulatorID, TRegulatorVoltageID>> handler = RegulatorLevelChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnRegulatorEnableChanged(RegulatorEnableChangedEventArgs<TRegulatorID> e)
		{
			EventHandler<RegulatorEnableChangedEventArgs<TRegulatorID>> handler = RegulatorEnableChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Stores the measurement first, whether or not anyone subscribes, so
		/// Last_Regulator_Measurements stays current even with no handler.
		/// </summary>
		protected virtual void OnMeasuredRegulator(TRegulatorID regulator_id, RegulatorMeasurement measurement)
		{
			Last_Regulator_Measurements[regulator_id] = measurement;
			var handler = MeasuredRegulator;
			if (handler != null)
			{
				MeasuredRegulatorEventArgs<TRegulatorID> args = new MeasuredRegulatorEventArgs<TRegulatorID>
				{
					Regulator_ID = regulator_id,
					Measurement = measurement
				};
				handler(this, args);
			}
		}

		#endregion Events
		#endregion Protected Virtual Methods

		#region Register Programming

		/// <summary>
		/// The width comes from Num_Address_Bytes: with 2 address bytes, address 26 gives "0x001A
		/// (26)".
		/// </summary>
		protected virtual String Format_Address(UInt32 address)
		{
			Int32 digits = Num_Address_Bytes * 2;
			return "0x" + address.ToString("X" + digits.ToString()) + " (" + address.ToString() + ")";
		}

		/// <summary>The bytes as one hex number, first byte first: { 0x12, 0x34 } gives "0x1234".</summary>
		protected static String BytesToString(Byte[] data)
		{
			return "0x" + String.Concat(data.Select(b => b.ToString("X2")));
		}

		/// <summary>
		/// API mode returns the first byte from MCU.Reg_Read and skips both the lock and the
		/// transport switch; the other modes position the DUT and read through the current
		/// transport.
		/// </summary>
		protected virtual Byte Do_Read_DUT_Byte(UInt32 address)
		{
			if (this.DUT_Command_Mode == DUTCommandMode.API)
			{
				return MCU.Reg_Read(DUT_Communication_Mode, (UInt16)address, 1)[0];
			}

			using (Lock())
			{
				switch (DUT_Communication_Mode)
				{
					// Reads one byte through the indirect block at the forced address; without
					// that address it throws.
					case DUTCommunicationMode.I2CBridged:
						if (Forced_DUT_I2C_Address == null)
						{
							throw new Exception("Forced_DUT_I2C_Address must be set.");
						}
						return this.Read_DUT_Bytes_Indirect_I2C(I2CBus.Primary, Forced_DUT_I2C_Address.Value, (UInt16)address, 1)[0];

					case DUTCommunicationMode.SPIBridged:
						return this.BSPI.Read((UInt16)address, 1)[0];

					case DUTCommunicationMode.C2OverI2C:
						Byte offset = this.Set_DUT_Page_And_Address((UInt32)address, true);
						return this.Read_DUT_Bytes_C2OverI2C(address, 1)[0];

					case DUTCommunicationMode.MCU_I2C:
						Byte offset2 = this.Set_DUT_Page_And_Address((UInt32)address, true);
						return this.DUT_I2C_Read(1)[0];

					// SPI sets the page and register pointer, then reads one byte.
					case DUTCommunicationMode.SPI_MCU_ThreeWire:
					case DUTCommunicationMode.MCU_SPI:
						this.Set_DUT_Page_And_Address((UInt32)address, true);
						return MCU.SPI_Read_Byte();

					case DUTCommunicationMode.C1M2:
						Byte offset4 = this.Set_DUT_Page_And_Address((UInt32)address, true);
						return MCU.C1_Read(C1Target.Data, this.C1_Target(DUT_Target));

					case DUTCommunicationMode.ODC:
						throw new Exception("This mode should not utilize the register programmer interface.");

					case DUTCommunicationMode.SPI:
						return MSPI.Read(address, 1)[0];

					case DUTCommunicationMode.I2C:
						return MI2C.Read(address, 1)[0];

					default:
						throw new NotImplementedException();
				}
			}
		}

		protected virtual Byte[] Do_Read_DUT_Bytes(UInt32 address, Int32 num_bytes)
		{
			if (this.DUT_Command_Mode == DUTCommandMode.API)
			{
				// API reads are limited to 256 bytes and skip the page check.
				if (num_bytes > 256)
				{
					throw new ArgumentException("The API only supports reading up to 256 bytes at a time for this mode.");
				}
				return MCU.Reg_Read(DUT_Communication_Mode, (UInt16)address, (Byte)num_bytes);
			}

			using (Lock())
			{
				switch (this.DUT_Communication_Mode)
				{
					case DUTCommunicationMode.I2CBridged:
						// The page check runs before anything is sent, so a read that crosses a
						// page boundary fails without any bus traffic.
						Check_Address_Page_Range("Read_DUT_Bytes", address, num_bytes);
						if (Forced_DUT_I2C_Address == null)
						{
							throw new Exception("Forced_DUT_I2C_Address must be set.");
						}
						// More than 8 bytes is rejected here; fewer than 1 is rejected inside
						// Read_DUT_Bytes_Indirect_I2C.
						if (num_bytes > 8)
						{
							throw new ArgumentException(
								"EVB boards can only indirectly read up to 7 bytes via I2C given the register block uses four of the available eight bytes.");
						}
						return this.Read_DUT_Bytes_Indirect_I2C(I2CBus.Primary, Forced_DUT_I2C_Address.Value, (UInt16)address, (Byte)num_bytes);

					case DUTCommunicationMode.SPIBridged:
						Check_Address_Page_Range("Read_DUT_Bytes", address,
							num_bytes);
						return this.BSPI.Read((UInt16)address, (Byte)num_bytes);

					case DUTCommunicationMode.C2OverI2C:
						Check_Address_Page_Range("Read_DUT_Bytes", address, num_bytes);
						this.Set_DUT_Page_And_Address((UInt32)address, true);
						return this.Read_DUT_Bytes_C2OverI2C(address, (Byte)num_bytes);

					case DUTCommunicationMode.MCU_I2C:
						Check_Address_Page_Range("Read_DUT_Bytes", address, num_bytes);
						this.Set_DUT_Page_And_Address((UInt32)address, true);
						return this.DUT_I2C_Read((Byte)num_bytes);

					case DUTCommunicationMode.SPI_MCU_ThreeWire:
					case DUTCommunicationMode.MCU_SPI:
						Check_Address_Page_Range("Read_DUT_Bytes", address, num_bytes);
						this.Set_DUT_Page_And_Address((UInt32)address, true);
						// After one pointer setup, each byte comes from
						// SPI_Read_Byte_And_Increment, and the page check keeps the run within one
						// page.
						Byte[] bytes_spi = new Byte[num_bytes];
						for (Int32 i = 0; i < num_bytes; i++)
						{
							bytes_spi[i] = MCU.SPI_Read_Byte_And_Increment();
						}
						return bytes_spi;

					case DUTCommunicationMode.C1M2:
						Check_Address_Page_Range("Read_DUT_Bytes", address, num_bytes);
						// C1M2 sets the page and address again for every byte, so n bytes cost n
						// address setups.
						Byte[] bytes_c1m2 = new Byte[num_bytes];
						for (Int32 i = 0; i < num_bytes; i++)
						{
							this.Set_DUT_Page_And_Address((UInt32)(address + i), true);
							bytes_c1m2[i] = MCU.C1_Read(C1Target.Data, C1_Target(DUT_Target));
						}
						return bytes_c1m2;

					// The SPI and I2C driver modes skip the page check and pass the full address
					// to the driver.
					case DUTCommunicationMode.SPI:
						return MSPI.Read(address, num_bytes);

					case DUTCommunicationMode.I2C:
						return MI2C.Read(address, num_bytes);

					case DUTCommunicationMode.ODC:
						throw new Exception("This mode should not utilize the register programmer interface.");

					default:
						throw new NotImplementedException();
				}
			}
		}

		protected virtual void Do_Write_DUT_Byte(UInt32 address, Byte data)
		{
			// The allow check runs first in every mode, including API.
			Check_DUT_Write_Allowed(address);

			if (DUT_Command_Mode == DUTCommandMode.API)
			{
				MCU.Reg_Write(DUT_Communication_Mode, false, (UInt16)address, new Byte[] { data });
				return;
			}

			using (Lock())
			{
				switch (DUT_Communication_Mode)
				{
					case DUTCommunicationMode.I2CBridged:
						if (Forced_DUT_I2C_Address == null)
						{
							throw new Exception("Forced_DUT_I2C_Address must be set.");
						}
						this.Write_DUT_Bytes_Indirect_I2C(I2CBus.Primary, Forced_DUT_I2C_Address.Value, (UInt16)address, 0x01, data);
						return;

					case DUTCommunicationMode.SPIBridged:
						this.BSPI.Write((UInt16)address, data);
						return;

					case DUTCommunicationMode.C2OverI2C:
						// C2 over I2C and MCU_I2C pass false, so no separate register byte is
						// sent; the returned offset travels in the same message as the data.
						Byte offset = this.Set_DUT_Page_And_Address((UInt32)address, false);
						this.Write_DUT_Bytes_C2OverI2C((UInt32)offset, data);
						return;

					case DUTCommunicationMode.MCU_I2C:
						Byte offset2 = this.Set_DUT_Page_And_Address((UInt32)address, false);
						this.DUT_I2C_Write(new Byte[] { offset2, data });
						return;

					case DUTCommunicationMode.SPI_MCU_ThreeWire:
					case DUTCommunicationMode.MCU_SPI:
						// SPI sets the register pointer (true) and then writes the byte.
						this.Set_DUT_Page_And_Address((UInt32)address, true);
						MCU.SPI_Write_Byte(data);
						return;

					case DUTCommunicationMode.C1M2:
						Byte offset4 = this.Set_DUT_Page_And_Address((UInt32)address, true);
						MCU.C1_Write(C1Target.Data, C1_Target(DUT_Target), data, false);
						return;

					case DUTCommunicationMode.SPI:
						MSPI.Write(address, data);
						return;

					case DUTCommunicationMode.I2C:
						MI2C.Write(address, data);
						return;

					case DUTCommunicationMode.ODC:
						throw new Exception("This mode should not utilize the register programmer interface.");

					default:
						throw new NotImplementedException();
				}
			}
		}

		/// <summary>Returns false if the write is not allowed for the dut.
		/// Can be used this to filter unwanted register writes, for example.</summary>
		protected virtual Boolean Allow_DUT_Write_To_Address(UInt32 address)
		{
			return true;
		}

		/// <summary>
		/// Turns a false from Allow_DUT_Write_To_Address into an ArgumentException that names the
		/// address in decimal.
		/// </summary>
		private void Check_DUT_Write_Allowed(UInt32 address)
		{
			if (!Allow_DUT_Write_To_Address(address))
			{
				throw new ArgumentException(string.Format("Writing to DUT address {0} is not allowed.", address));
			}
		}

		protected virtual void Do_Write_DUT_Bytes(UInt32 address, params Byte[] data)
		{
			// Every target address is checked before anything is written, so one refused address
			// aborts the whole write with nothing sent.
			for (int i = 0; i < data.Length; i++)
			{
				Check_DUT_Write_Allowed((UInt32)(address + i));
			}

			if (DUT_Command_Mode == DUTCommandMode.API)
			{
				// API writes pass the burst flag along and skip the page check.
				MCU.Reg_Write(this.DUT_Communication_Mode, m_use_spi_burst_write, (UInt16)address, data);
				return;
			}

			using (Lock())
			{
				switch (DUT_Communication_Mode)
				{
					case DUTCommunicationMode.I2CBridged:
						if (Forced_DUT_I2C_Address == null)
						{
							throw new Exception("Forced_DUT_I2C_Address must be set.");
						}
						Check_Address_Page_Range("Write_DUT_Bytes", address, data.Length);
						this.Write_DUT_Bytes_Indirect_I2C(I2CBus.Primary, Forced_DUT_I2C_Address.Value, (UInt16)address, 0x01, data);
						return;

					case DUTCommunicationMode.SPIBridged:
						Check_Address_Page_Range("Write_DUT_Bytes", address, data.Length);
						this.BSPI.Write((UInt16)address, data);
						return;

					case DUTCommunicationMode.C2OverI2C:
						Check_Address_Page_Range("Write_DUT_Bytes", address, data.Length);
						Byte reg_address = this.Set_DUT_Page_And_Address((UInt32)address, false);
						this.Write_DUT_Bytes_C2OverI2C((UInt32)reg_address, data);
						return;

					case DUTCommunicationMode.MCU_I2C:
						Check_Address_Page_Range("Write_DUT_Bytes", address, data.Length);
						Byte reg_address2 = this.Set_DUT_Page_And_Address((UInt32)address, false);
						// The register offset and the data go out in one I2C write: offset 0x23
						// with data {0x01, 0x02} sends {0x23, 0x01, 0x02}.
						Byte[] optimizedData = new Byte[data.Length + 1];
						optimizedData[0] = reg_address2;
						Array.Copy(data, 0, optimizedData, 1, data.Length);
						this.DUT_I2C_Write(optimizedData);
						return;

					case DUTCommunicationMode.SPI_MCU_ThreeWire:
					case DUTCommunicationMode.MCU_SPI:
						Check_Address_Page_Range("Write_DUT_Bytes", address, data.Length);
						// Burst mode sets only the page and hands the offset to SPI_Burst_Write;
						// otherwise the pointer is set and each byte is written with
						// auto-increment.
						if (m_use_spi_burst_write)
						{
							Byte reg_address4 =
								this.Set_DUT_Page_And_Address((UInt32)address, false);

							MCU.SPI_Burst_Write(reg_address4, data);
						}
						else
						{
							Byte reg_address4 = Set_DUT_Page_And_Address((UInt32)address, true);

							foreach (Byte value in data)
							{
								MCU.SPI_Write_Byte_And_Increment(value);
							}
						}
						return;

					case DUTCommunicationMode.C1M2:
						Check_Address_Page_Range("Write_DUT_Bytes", address, data.Length);
						Byte reg_address5 = this.Set_DUT_Page_And_Address((UInt32)address, true);
						// C1 data writes pass true for the last argument, unlike the single-byte
						// path.
						foreach (Byte value in data)
						{
							MCU.C1_Write(C1Target.Data, C1_Target(DUT_Target), value, true);
						}
						return;

					case DUTCommunicationMode.SPI:
						MSPI.Write(address, data);
						break;

					case DUTCommunicationMode.I2C:
						MI2C.Write(address, data);
						break;

					case DUTCommunicationMode.ODC:
						throw new Exception("This mode should not utilize the register programmer interface.");

					default:
						throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// Returns the target unchanged by default; overrides can map DUT_Target to another C1
		/// target.
		/// </summary>
		protected virtual Byte C1_Target(Byte dut_target)
		{
			return dut_target;
		}

		#endregion Register Programming

		#region Set Modes

		/// <summary>
		/// Switches to MCU_I2C before checking Forced_DUT_I2C_Address, so when that address is
		/// unset the exception leaves the mode field already changed and no event raised. A0 and A1
		/// stay at their defaults in the new DUT_I2C.
		/// </summary>
		private void OnSet_DUT_To_I2C_Mode()
		{
			DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
			this._DUT_Communication_Mode = DUTCommunicationMode.MCU_I2C;

			if (!Forced_DUT_I2C_Address.HasValue)
				throw new InvalidOperationException("To use i2C it is necessary to set Forced_DUT_I2C_Address");

			Byte address = Forced_DUT_I2C_Address.Value;
			this.DUT_I2C = new DUTI2CConfig { Address = address };

			OnDUTModeUpdated();
			DUT_Communication_Mode_Changed(orig_mode);
		}

		/// <summary>
		/// Creates BSPI and enables four-wire SPI only when online; the mode change, the events and
		/// the reset to RegisterCommands happen regardless.
		/// </summary>
		private void OnDUT_To_SPI_Bridged_Mode()
		{
			if (Is_Online)
			{
				BSPI = new BridgedSPIHelper(MCU);

				MCU.Enable_DUT_SPI_Any_Mode(new CommonMCU1.EnableSPIConfig
				{
					Mode = SPIMode.SPI4Wire,
					Phase = SPIPhase.Rising_Trailing,
					Polarity = SPIPolarity.Normal
				});
			}

			DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
			this._DUT_Communication_Mode = DUTCommunicationMode.SPIBridged;
			this.DUT_I2C = null;

			OnDUTModeUpdated();
			DUT_Communication_Mode_Changed(orig_mode);
			DUT_Command_Mode = DUTCommandMode.RegisterCommands;
		}

		/// <summary>
		/// The three-wire and four-wire setters differ only in the MCU call and the mode they
		/// record.
		/// </summary>
		private void Set_DUT_To_SPI_Mode_3Wire()
		{
			if (Is_Online)
			{
				MCU.Enable_DUT_SPI_3WIRE_Mode();
			}

			DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
			this._DUT_Communication_Mode = DUTCommunicationMode.SPI_MCU_ThreeWire;
			this.DUT_I2C = null;
			OnDUTModeUpdated();
			DUT_Communication_Mode_Changed(orig_mode);
		}

		private void Set_DUT_To_SPI_Mode_4Wire()
		{
			if (Is_Online)
			{
				MCU.Enable_DUT_SPI_4WIRE_Mode();
			}

			DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
			this._DUT_Communication_Mode = DUTCommunicationMode.MCU_SPI;
			this.DUT_I2C = null;
			OnDUTModeUpdated();
			DUT_Communication_Mode_Changed(orig_mode);
		}

		/// <summary>
		/// Records C2OverI2C and calls the hook, but raises no DUTModeUpdated and sends nothing to
		/// the MCU.
		/// </summary>
		private void OnDUT_To_C2OverI2C_Mode()
		{
			DUTCommunicationMode orig_mode = this.DUT_Communication_Mode;
			this._DUT_Communication_Mode = DUTCommunicationMode.C2OverI2C;

			DUT_Communication_Mode_Changed(orig_mode);
		}

		#endregion Set Modes

		#region Miscellaneous

		/// <summary>
		/// Hook called by each I2C setter after DUT_I2C has been recorded.
		/// </summary>
		protected virtual void DUT_I2C_Address_Changed(Byte address)
		{
			// INTENTIONALLY LEFT BLANK
		}

		/// <summary>
		/// EVBs should call this when the mode is set so that ODC/C1 special cases can be handled.
		/// </summary>
		protected virtual void DUT_Communication_Mode_Changed(DUTCommunicationMode old_mode)
		{
			// INTENTIONALLY LEFT BLANK ON PURPOSE!
		}

		#endregion Miscellaneous
	}

	#endregion CommonEVB1<TDesign, TRegulatorID, TRegulatorVoltageID> Class
}
