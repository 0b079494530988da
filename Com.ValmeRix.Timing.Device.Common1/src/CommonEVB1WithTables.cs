using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

// For EVB table-driven implementations:
namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
    /// Implements CommonEVB1, adding generic "tables" that data-drive.
    /// The tables are expected to be in single table or devices one differentiator per
    /// table.
	/// </summary>
    public abstract class CommonEVB1WithTables
        <TDesign, TTables, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, 
        TDUTSignalID, TDUTSignal, TDUTSignalDictionary>
			: CommonEVB1<TDesign, TRegulatorID, TRegulatorVoltageID>, ICommonEVB1WithTables
        where TDesign : ISingleDeviceDesign
        where TTables : CommonEVB1WithTables<TDesign, TTables, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.EVBInfoTables
        
        where TI2CDeviceID : struct
        
        where TRegulatorID : struct
        
        where TRegulatorVoltageID : struct
        
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>
    {
        private TTables m_Tables;

        // --------------------------------------------------------------------
        #region I2C

        /// <summary>
        /// Addresses/registers for one I2C device on this EVB.
        /// </summary>
        public class I2CDeviceInfo : I2CDeviceInfo<TI2CDeviceID>
        {
        }

        /// <summary>
        /// Base dictionary class for the kind of TI2CDevice keyed by TI2CDeviceID
        /// and containing TInfo objects.
        /// </summary>
        public abstract class I2CDeviceDictionaryBase :
            I2CDeviceDictionary<TI2CDeviceID, I2CDeviceInfo>
        {
            protected I2CDeviceDictionaryBase()
            {
            }
        }

        #endregion // I2C
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
	    #region EVBInfoTables

        public abstract class EVBInfoTables : ICommonEVB1Tables
        {
            public TDUTSignalDictionary DUT_Signals;

            private I2CDeviceDictionaryBase m_Devices;

            protected EVBInfoTables()
            {
            }

            IEnumerable<ICommonDUTSignal1> ICommonEVB1Tables.DUT_Signals
            {
                get
                {
                    // Exposes the typed dictionary through the untyped interface. DUT_Signals must
                    // be assigned before this is read.
                    return this.DUT_Signals.Values;
                }
            }

            /// <summary>
            /// Gets/sets the dictionary of all I2C devices provided by this EVB.
            /// </summary>
            public I2CDeviceDictionaryBase Devices
            {
                get
                {
                    return m_Devices;
                }
                set
                {
                    m_Devices = value;
                }
            }
        }

        #endregion // EVBInfoTables
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
		#region Construction/Initialization
		
		public CommonEVB1WithTables(CommonMCU1 mcu)
			: base(mcu)
		{
        }

		public CommonEVB1WithTables(CommonMCU1 mcu, PartID part_id)
			: base(mcu, part_id)
		{
        }

		public CommonEVB1WithTables(PartID part_id)
			: base(part_id)
		{
        }

		#endregion // Construction/Initialization
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
        #region Properties
        
        public TTables Tables
        {
            get
            {
                return this.m_Tables;
            }

            // This is really a construction/initialization method.  This property setter
            // is only provided so that derived targets can configure it in the constructor.
            protected set
            {
                // Tables stays null until a derived constructor assigns it. Every signal method
                // dereferences it, so it must be set before any of them is called.
                this.m_Tables = value;
            }
        }

        /// <summary>
        /// Lets callers that only know ICommonEVB1WithTables reach the same tables object.
        /// </summary>
        ICommonEVB1Tables ICommonEVB1WithTables.Tables
        {
            get
            {
                return this.Tables;
            }
        }

        #endregion // Properties
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
        #region DUT Signal Methods

        /// <summary>
        /// Sets the logic value of a DUT Signal.
        /// </summary>
        /// <param name="signal">Info about the DUT Signal to be set.  The
        /// info contains the GPIO port/bit info.</param>
        /// <param name="state">HIGH or LOW</param>
        public void Set_DUT_Signal(IDUTSignal signal, bool state)
        {
            // true maps to H and false maps to L.
            this.Set_DUT_Signal(signal,
                state ? SignalState.Logic1 : SignalState.Logic0);
        }

        public virtual void Set_DUT_Signal(IDUTSignal signal, SignalState state)
        {
            // In fast mode the log text is never formatted and an empty message is passed instead,
            // which saves the string work on every call.
            string log_message = (this.Fast_Mode > 0) ? ""
                : "Set_DUT_Signal signal: {0}, state:{1}".f(
                    signal.Report_Label, state);

            this.Run_And_Log_Void(log_message,
                delegate
                {
                    this.Do_Set_DUT_Signal(signal, state);
                });
        }

        /// <summary>
        /// Reads the logic value of a DUT Signal.
        /// </summary>
        public virtual SignalState Read_DUT_Signal(IDUTSignal signal)
        {
            // In fast mode the log text is skipped and an empty message is passed.
            string log_message = (this.Fast_Mode > 0) ? ""
                : "Read_DUT_Signal signal: {0}".f(
                    signal.Report_Label);

            return this.Run_And_Log_And_Return(log_message,
                delegate()
                {
                    return this.Do_Read_DUT_Signal(signal);
                });
        }
       
        /// <summary>
        /// Sets the logic value of a DUT Signal.
        /// </summary>
        /// <param name="state">HIGH or LOW</param>
        public void Set_DUT_Signal(TDUTSignalID signal_id, bool state)
        {
            this.Set_DUT_Signal(signal_id, TimingUtils.ToSignalState(state));
        }       
       
        /// <summary>
        /// Sets the logic value of a DUT Signal.
        /// </summary>
		public void Set_DUT_Signal(TDUTSignalID signal_id, SignalState state)
        {
            // Communication pins are accepted here, so they can be driven directly.
            var signal = this.Get_And_Validate_DUT_Signal(signal_id, false);

            this.Set_DUT_Signal(signal, state);
        }

		/// <summary>
		/// Reads the state of a DUT signal
		/// </summary>
		public SignalState Read_DUT_Signal(TDUTSignalID signal_id)
        {
            // Communication pins are accepted here, so they can be read directly.
            var signal = this.Get_And_Validate_DUT_Signal(signal_id, false);

            return this.Read_DUT_Signal(signal);
		}

        /// <summary>
        /// Configures the mode of a GPIO pin on the DUT interface to the
        /// MCU and to support EVB features no available as pin functions from
        /// the MCU.  Most tables will include bi-directional DUT signals even
        /// though only certain devices with thouse signals.  This function
        /// is only used by specific test code that is aware of the context
        /// of the device and signals.
        /// </summary>
        public virtual void Configure_DUT_Signal(TDUTSignalID signal_id,
            F32xGPIOMode mode)
        {
            // Communication pins are rejected here, unlike in set and read. The cast can only fail
            // if an override of Get_And_Validate_DUT_Signal returns something other than
            // TDUTSignal, and that case is reported as NotSupportedException.
            var signal = this.Get_And_Validate_DUT_Signal(signal_id, true) as TDUTSignal;
            if (signal == null)
                throw new NotSupportedException();

            string log_message = (this.Fast_Mode > 0) ? "" 
                : "Configure_DUT_Signal signal: {0}, mode: {1}".f(signal.GUI_Label, mode);

            this.Run_And_Log_Void(log_message,
                delegate
                {
                    this.MCU.Configure_GPIO(
                        signal.MCU_Port_Index,
                        signal.MCU_Bit_Index,
                        mode);
                });
        }

        public string Create_GPIO_Report(LineOutputFormat format,
            bool include_comm_pins)
        {
            var report = new LineStringOutputCsv(
                LineStringOutputCsv.LineType.StrictQuotes, format);

            report.Add_Header("DUT Signal", "Direction", "MCU Mode",
                "Pin", "Port Index", "Bit Index");

            // Sorting by direction first and then by label keeps the row order stable from run to
            // run.
            foreach (var ds in this.Tables.DUT_Signals.Values.OrderBy(
                x => x.MCU_Direction).ThenBy(x => x.Report_Label))
            {
                // Always report on GPIO pins.
                if (!include_comm_pins && ds.Is_Comm_Pin)
                    continue;

                // Signals without a GPO mode, such as inputs, show "-" in the mode column.
                var mode_str = (ds.GPO_Mode.HasValue)
                    ? ds.GPO_Mode.ToString() : "-";

                var direction_str = ds.MCU_Direction.ToString();

                var report_label = ds.Report_Label;
                
                report.Add_Line(report_label, direction_str, mode_str,
                    ds.MCU_Pin, ds.MCU_Port_Index, ds.MCU_Bit_Index);
            }

            // The report is closed before its text is taken, so the output is complete.
            report.End();

            return report.ToString();
        }

        #endregion // DUT Signal Methods
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
        #region Static Config

        /// <summary>
        /// Gets signal info and validate a DUT signal ID.
        /// </summary>
        protected virtual IDUTSignal Get_And_Validate_DUT_Signal(
            TDUTSignalID signal_id, bool error_if_comm_pin)
        {
            // The key is checked first so that an unknown ID raises an ArgumentException naming
            // the part. A direct indexer lookup would raise KeyNotFoundException instead.
            if (!this.Tables.DUT_Signals.ContainsKey(signal_id))
                throw new ArgumentException("Unsupported DUT signal: "
                    + signal_id.ToString() + " for part "
                    + this.Part_ID_Or_Fallback);

            var dut_signal = this.Tables.DUT_Signals[signal_id];

            // Only Configure_DUT_Signal passes true, so only reconfiguring a communication pin is
            // refused.
            if (error_if_comm_pin)
            {
                if (dut_signal.Is_Comm_Pin)
                    throw new ArgumentException("Unsupported DUT signal: "
                        + signal_id.ToString() + ". This signal is a communication"
                        + " pin.");
            }

            return dut_signal;
        }

        /// <summary>
        /// Default DUT signal configuration.  Derived classes are expected to
        /// override Configure_DUT_Signal instead.
        /// </summary>
        protected void Configure_DUT_Signals()
        {
            // Communication pins are left untouched. Every other signal is configured from its
            // table direction and GPO mode.
            foreach (var signal in this.Tables.DUT_Signals.Values)
            {
                if (signal.Is_Comm_Pin)
                    continue;

                switch (signal.MCU_Direction)
                {
                    case SignalDirection.Input:
                        // Regardless, configure it as an Input.
                        Configure_DUT_Signal(
                            signal.ID,
                            F32xGPIOMode.InputOrOpenDrainOutput);
                        break;
                    case SignalDirection.Output:
                        switch (signal.GPO_Mode)
                        {
                            // Every output signal in the tables must have a GPO mode. A null value
                            // means the table entry is incomplete, so it is treated as a bug.
                            case null:
                                throw new BugException(
                                    "Unsupported GPO signal type.  Signal ID {0} is a"
                                    + " nullable enum.  Code is missing case",
                                    signal.ID);
                            case GPOMode.PushPull:
                            case GPOMode.CMOS:
                                Configure_DUT_Signal(
                                    signal.ID,
                                    F32xGPIOMode.PushPullOutput);
                                break;
                            // Every non-null GPO mode other than push-pull or CMOS falls here and
                            // is configured as open-drain.
                            default:
                                // GPOMode.OpenDrain:
                                Configure_DUT_Signal(
                                    signal.ID,
                                    F32xGPIOMode.InputOrOpenDrainOutput);
                                break;
                        }
                        break;
                    // Bidirectional signals are not configured by default. A table containing them
                    // needs a derived class to configure each one explicitly; otherwise Bug.Fail
                    // is hit.
                    default:
                        Debug.Assert(signal.MCU_Direction == SignalDirection.Bidi);
                        Bug.Fail("Bi-directional devices must be explicitly"
                            + " configured, signal ID {0}", signal.ID);
                        break;
                }
            }
        }       
       
        #endregion // Static Config

        // --------------------------------------------------------------------
        #region Virtual Methods.

        protected virtual SignalState Do_Read_DUT_Signal(IDUTSignal signal)
        {
            // The signal must implement ICommonDUTSignal1, since that interface carries the MCU
            // port and bit indexes. Any other IDUTSignal is rejected here.
            var signal1 = signal as ICommonDUTSignal1;

            if (signal1 == null)
                throw new NotSupportedException();

            if (signal.MCU_Direction == SignalDirection.Bidi)
            {
                // A bidirectional open-drain pin is switched to input before every read, so the
                // MCU is not driving the line while it samples it. Pins in any other mode are read
                // as they are currently configured.
                if (signal1.GPO_Mode == GPOMode.OpenDrain)
                {
                    this.MCU.Configure_GPIO(
                        signal1.MCU_Port_Index,
                        signal1.MCU_Bit_Index,
                        F32xGPIOMode.InputOrOpenDrainOutput);
                }
            }

            return this.MCU.Read_GPI(
                signal1.MCU_Port_Index,
                signal1.MCU_Bit_Index);
        }

        protected virtual void Do_Set_DUT_Signal(IDUTSignal signal, SignalState state)
        {            
            // The signal must implement ICommonDUTSignal1 for the port and bit indexes. Any other
            // IDUTSignal is rejected here.
            var signal1 = signal as ICommonDUTSignal1;

            if (signal1 == null)
                throw new NotSupportedException();

            if (signal.MCU_Direction == SignalDirection.Bidi)
            {
                // This undoes the input switch made by Do_Read_DUT_Signal. A bidirectional
                // open-drain pin goes back to open-drain before each write, because an earlier
                // read may have left it as an input.
                if (signal1.GPO_Mode == GPOMode.OpenDrain)
                {
                    this.MCU.Configure_GPIO(
                        signal1.MCU_Port_Index,
                        signal1.MCU_Bit_Index,
                        F32xGPIOMode.InputOrOpenDrainOutput);
                }
            }

            this.MCU.Set_GPO(
                signal1.MCU_Port_Index,
                signal1.MCU_Bit_Index,
                state);
        }

        #endregion // Virtual Methods
        // --------------------------------------------------------------------
	}
}
