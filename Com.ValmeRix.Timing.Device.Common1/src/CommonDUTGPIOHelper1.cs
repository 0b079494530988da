/*
 * Maps device-under-test pin IDs to MCU port/pin pairs, configures the MCU GPIO when each pin is
 * registered, and then reads or drives those pins through the MCU. Registered pins live in the
 * shared Pins list; lookups by ID go through Pin_Info, and each Add_* call rejects an ID that is
 * already present. A bidirectional pin may sit behind an I2C mux byte whose status and control
 * bits record its direction: Read_GPIO_Mux_State samples those bits into Configured_Mode, and
 * Set_GPIO_Mode writes them. Read and Set refuse a bidirectional pin whose configured mode is
 * still Unknown, so its mode must be set or sampled first. String overloads parse the name into
 * TDUTPinID and then defer to the typed overloads.
 */
using ITable = A.SiTable;
using CaseInsensitiveTable = A.CaseInsensitiveTable;
namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Logging;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.Device.Misc;

    /// <summary>
    /// Pins are matched with Equals on TDUTPinID, so two IDs with equal values name the same pin.
    /// </summary>
    public class CommonDUTGPIOHelper1<TDUTPinID> : ICommonDUTGPIOHelper1
        where TDUTPinID : struct
    {
        #region Fields

        public readonly CommonMCU1 MCU;
        /// <summary>
        /// Holds registered pins in registration order. Pin_Info returns the first match, and
        /// As_Table sorts a copy without reordering this list.
        /// </summary>
        public readonly List<PinInfo> Pins;

        #endregion Fields

        #region Constructors

        public CommonDUTGPIOHelper1(CommonMCU1 mcu)
        {
            this.MCU = mcu;
            this.Pins = new List<PinInfo>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Registers a bidirectional pin. Both MCU_Input and MCU_Output are set, so MCU_Direction
        /// is DUT_INPUT_OUTPUT and Configured_Mode stays Unknown until Set_GPIO_Mode or
        /// Read_GPIO_Mux_State fills it in. The input pin is configured as InputOrOpenDrainOutput,
        /// and the output pin uses the requested GPOMode.
        /// </summary>
        public PinInfo Add_DUT_GPIO(TDUTPinID pin_id, string gui_label, LogicMode? logic_mode, byte mcu_input_port, byte mcu_input_pin, byte mcu_output_port, byte mcu_output_pin, GPOMode mcu_output_mode)
        {
            Validate_Unique_DUT_Pin(pin_id);
            PinInfo pin = new PinInfo(this)
            {
                DUT_Pin = pin_id,
                GUI_Label = gui_label,
                Logic_Mode = logic_mode,
                MCU_Input = new MCUPortPin(mcu_input_port, mcu_input_pin),
                MCU_Output = new MCUPortPin(mcu_output_port, mcu_output_pin),
                MCU_Control_Mode = mcu_output_mode
            };

            Pins.Add(pin);

            MCU.Configure_GPIO(mcu_input_port, mcu_input_pin, F32xGPIOMode.InputOrOpenDrainOutput);
            MCU.Configure_GPIO(mcu_output_port, mcu_output_pin, mcu_output_mode.To_F32xGPIOMode());

            return pin;
        }

        /// <summary>
        /// Uses_GPIO_Mux is true only when the address is above zero. A pin given address 0 is
        /// treated as unmuxed even though the bus and indices are stored.
        /// </summary>
        public PinInfo Add_DUT_GPIO(TDUTPinID pin_id, string gui_label, LogicMode? logic_mode, byte mcu_input_port, byte mcu_input_pin, byte mcu_output_port, byte mcu_output_pin, GPOMode mcu_output_mode, I2CBus gpio_mux_i2c_bus, byte gpio_mux_i2c_address, byte gpio_mux_index_for_status_pin, byte gpio_mux_index_for_control_pin)
        {
            var info = Add_DUT_GPIO(pin_id, gui_label, logic_mode, mcu_input_port, mcu_input_pin, mcu_output_port, mcu_output_pin, mcu_output_mode);
            info.GPIO_Mux_I2C_Bus = gpio_mux_i2c_bus;
            info.GPIO_Mux_I2C_Address = gpio_mux_i2c_address;
            info.GPIO_Mux_Index_For_Status_Pin = gpio_mux_index_for_status_pin;
            info.GPIO_Mux_Index_For_Control_Pin = gpio_mux_index_for_control_pin;
            return info;
        }

        /// <summary>
        /// Only MCU_Output is set, so MCU_Direction is DUT_OUTPUT (the MCU drives the pin and the
        /// DUT receives it). Configured_Mode is fixed at MCUOutput, which lets Read and Set skip
        /// the direction check.
        /// </summary>
        public PinInfo Add_DUT_GPI(TDUTPinID pin_id, string gui_label, LogicMode? logic_mode, byte mcu_output_port, byte mcu_output_pin, GPOMode mcu_output_mode)
        {
            Validate_Unique_DUT_Pin(pin_id);
            PinInfo pin = new PinInfo(this)
            {
                DUT_Pin = pin_id,
                GUI_Label = gui_label,
                Logic_Mode = logic_mode,
                MCU_Output = new MCUPortPin(mcu_output_port, mcu_output_pin),
                MCU_Control_Mode = mcu_output_mode,
                Configured_Mode = MCUGPIOConfiguredMode.MCUOutput
            };

            Pins.Add(pin);

            MCU.Configure_GPIO(mcu_output_port, mcu_output_pin, mcu_output_mode.To_F32xGPIOMode());

            return pin;
        }

        /// <summary>
        /// Only MCU_Input is set, so MCU_Direction is DUT_INPUT. Set rejects this pin, and Read
        /// always samples the input pin.
        /// </summary>
        public PinInfo Add_DUT_GPO(TDUTPinID pin_id, string gui_label, LogicMode? logic_mode, byte mcu_input_port, byte mcu_input_pin)
        {
            Validate_Unique_DUT_Pin(pin_id);
            PinInfo pin = new PinInfo(this)
            {
                DUT_Pin = pin_id,
                GUI_Label = gui_label,
                Logic_Mode = logic_mode,
                MCU_Input = new MCUPortPin(mcu_input_port, mcu_input_pin),
                Configured_Mode = MCUGPIOConfiguredMode.MCUInput
            };

            Pins.Add(pin);

            MCU.Configure_GPIO(mcu_input_port, mcu_input_pin, F32xGPIOMode.InputOrOpenDrainOutput);

            return pin;
        }

        public void Read_GPIO_Mux_State()
        {
            TimingLogger.Run_And_Log_Void(
                LogSource.DUT,
                MCU.USB,
                "Reading GPIO mux state",
                delegate
                {
                    // Caches one byte per (bus, address) pair, so pins that share a mux cause only
                    // one I2C read per call.
                    Dictionary<Tuple<I2CBus, byte>, byte> mux_mcu_states = new Dictionary<Tuple<I2CBus, byte>, byte>();
                    foreach (PinInfo pin in Pins.Where(p => p.Uses_GPIO_Mux))
                    {
                        var key = new Tuple<I2CBus, byte>(pin.GPIO_Mux_I2C_Bus, pin.GPIO_Mux_I2C_Address);
                        // On a cache miss, the assignment expression stores the freshly read first
                        // byte and also yields it.
                        byte mux_mcu_state = mux_mcu_states.ContainsKey(key) ? mux_mcu_states[key] : mux_mcu_states[key] = MCU.I2C_Read(pin.GPIO_Mux_I2C_Bus, pin.GPIO_Mux_I2C_Address, 1)[0];

                        bool status = mux_mcu_state.Test_Bit(pin.GPIO_Mux_Index_For_Status_Pin), control = mux_mcu_state.Test_Bit(pin.GPIO_Mux_Index_For_Control_Pin);

                        // Status without control decodes to MCUInput, and control without status
                        // decodes to MCUOutput. Both bits set or both clear give Unknown, which
                        // later makes Read and Set throw for this pin.
                        if (status && !control)
                            pin.Configured_Mode = MCUGPIOConfiguredMode.MCUInput;
                        else if (!status && control)
                            pin.Configured_Mode = MCUGPIOConfiguredMode.MCUOutput;
                        else
                            pin.Configured_Mode = MCUGPIOConfiguredMode.Unknown;

                        TimingLogger.OnMiscMessage(LogSource.DUT, MCU.USB, string.Format("Sampling DUT GPIO {0} mux-based configured mode: {1}", pin.DUT_Pin, pin.Configured_Mode));
                    }
                }
            );
        }

        /// <summary>
        /// Resolves the ID through Pin_Info, which throws NotSupportedException for an unregistered
        /// ID.
        /// </summary>
        public void Set_GPIO_Mode(TDUTPinID pin_id, MCUGPIOConfiguredMode mcu_direction, string type_label = null)
        {
            PinInfo pin = Pin_Info(pin_id);
            Set_GPIO_Mode(pin, mcu_direction, type_label);
        }

        /// <summary>
        /// Marks the pin as unavailable. In this class, only Set_GPIO_Mode clears the flag again.
        /// </summary>
        public void Set_GPIO_Unavailable(TDUTPinID pin_id, string type_label)
        {
            PinInfo pin = Pin_Info(pin_id);
            pin.Type_Label = type_label;
            pin.Unavailable = true;
        }

        /// <summary>
        /// Changes only the label and leaves Unavailable and the mode untouched.
        /// </summary>
        public void Set_GPIO_Label(TDUTPinID pin_id, string type_label)
        {
            Pin_Info(pin_id).Type_Label = type_label;
        }

        public void Set_GPIO_Mode(string pin_id, MCUGPIOConfiguredMode mcu_direction)
        {
            Set_GPIO_Mode(pin_id, mcu_direction, null);
        }

        public void Set_GPIO_Mode(string pin_id, MCUGPIOConfiguredMode mcu_direction, string type_label)
        {
            Set_GPIO_Mode(pin_id.ParseEnum<TDUTPinID>(), mcu_direction, type_label);
        }

        public void Set_GPIO_Mode(PinInfo pin, MCUGPIOConfiguredMode mcu_direction, string type_label = null)
        {
            TimingLogger.Run_And_Log_Void(
                LogSource.DUT,
                MCU.USB,
                string.Format(
                    @"Setting DUT GPIO {0} to {1}",
                    pin.DUT_Pin,
                    mcu_direction
                ), delegate
            {
                // An unmuxed pin cannot change direction, so the request must equal its fixed
                // MCU_Mode. For an unmuxed bidirectional pin MCU_Mode is Unknown, so only Unknown
                // passes. In every accepted case Configured_Mode is left as it was.
                if (!pin.Uses_GPIO_Mux)
                {
                    if (pin.MCU_Mode != mcu_direction)
                        throw new ArgumentException(string.Format("DUT GPIO {0} (MCU {1}) is not supported in mode {2}", pin.Report_Label, pin.DUT_Direction, mcu_direction));

                    pin.Unavailable = false;
                    // The label is overwritten even when type_label is null, which erases any
                    // earlier label.
                    pin.Type_Label = type_label;
                }
                else
                {
                    // Unknown corresponds to no valid bit pair in the mux byte, so it is refused
                    // before any I2C traffic.
                    if (mcu_direction == MCUGPIOConfiguredMode.Unknown)
                        throw new ArgumentException("Cannot set GPIO to Unknown state");

                    // Read-modify-write keeps the bits belonging to other pins that share this mux
                    // byte.
                    byte mux_mcu_state = MCU.I2C_Read(pin.GPIO_Mux_I2C_Bus, pin.GPIO_Mux_I2C_Address, 1)[0];
                    // Asks for the control bit for MCUOutput and the status bit for MCUInput, the
                    // same pairs that Read_GPIO_Mux_State decodes.
                    mux_mcu_state.Set_Bit(pin.GPIO_Mux_Index_For_Control_Pin, mcu_direction == MCUGPIOConfiguredMode.MCUOutput);
                    mux_mcu_state.Set_Bit(pin.GPIO_Mux_Index_For_Status_Pin, mcu_direction == MCUGPIOConfiguredMode.MCUInput);

                    MCU.I2C_Write(pin.GPIO_Mux_I2C_Bus, pin.GPIO_Mux_I2C_Address, new byte[] { mux_mcu_state });
                    // The cached mode is updated from the request, without reading the mux again.
                    pin.Configured_Mode = mcu_direction;
                    pin.Unavailable = false;
                    pin.Type_Label = type_label;
                }
            });
        }

        public SignalState Read(TDUTPinID pin_id)
        {
            PinInfo pin = Pin_Info(pin_id);
            return Read(pin);
        }

        public SignalState Read(PinInfo pin)
        {
            Validate_GPIO_Mode(pin);

            // A pin the MCU drives is read back on its output pin, and every other pin is read on
            // its input pin. For example, an Add_DUT_GPI pin reads MCU_Output, while an
            // Add_DUT_GPO pin reads MCU_Input.
            if (pin.Configured_Mode == MCUGPIOConfiguredMode.MCUOutput)
                return MCU.Read_GPI(pin.MCU_Output.Port, pin.MCU_Output.Pin);
            else
                return MCU.Read_GPI(pin.MCU_Input.Port, pin.MCU_Input.Pin);
        }

        public SignalState Read(string pin_id)
        {
            return Read(pin_id.ParseEnum<TDUTPinID>());
        }

        public void Set(TDUTPinID pin_id, SignalState state)
        {
            PinInfo pin = Pin_Info(pin_id);
            Set(pin, state);
        }

        public void Set(PinInfo pin, SignalState state)
        {
            Validate_GPIO_Mode(pin);

            // DUT_INPUT here means the MCU has only an input pin (an Add_DUT_GPO registration), so
            // there is no output to drive.
            if (pin.MCU_Direction == SignalDirection.DUT_INPUT)
                throw new NotSupportedException(string.Format("DUT GPIO {0} is an input, and cannot be driven.", pin.DUT_Pin));

            MCU.Set_GPO(pin.MCU_Output.Port, pin.MCU_Output.Pin, state);
        }

        public void Set(string pin_id, SignalState state)
        {
            Set(pin_id.ParseEnum<TDUTPinID>(), state);
        }

        public PinInfo Pin_Info(TDUTPinID pin_id)
        {
            // Lookup is a linear scan, and the first pin with an equal ID wins.
            var pin = Pins.FirstOrDefault(p => p.DUT_Pin.Equals(pin_id));
            if (pin == null)
                throw new NotSupportedException(string.Format("DUT GPIO destination {0} not supported.", pin_id));
            return pin;
        }

        public ITable As_Table()
        {
            // The first row holds the column headers, and each following row describes one pin.
            ITable output = new CaseInsensitiveTable();
            output.Add_Row("Report Label", "MCU Control Mode", "MCU Direction", "MCU Input", "MCU Output", "I2C Mux", "I2C Mux Control Index", "I2C Mux Status Index");

            // Rows are sorted by MCU_Direction and then by Report_Label. Mux columns are blank for
            // unmuxed pins. The address is shown as two uppercase hex digits, so address 32
            // becomes "0x20".
            foreach (PinInfo pin in Pins.OrderBy(p => p.MCU_Direction).ThenBy(p => p.Report_Label))
                output.Add_Row(pin.Report_Label, pin.MCU_Control_Mode, pin.MCU_Direction, pin.MCU_Input, pin.MCU_Output, pin.Uses_GPIO_Mux ? "0x" + pin.GPIO_Mux_I2C_Address.ToString("X2") : "", pin.Uses_GPIO_Mux ? pin.GPIO_Mux_Index_For_Control_Pin.ToString() : "", pin.Uses_GPIO_Mux ? pin.GPIO_Mux_Index_For_Status_Pin.ToString() : "");

            return output;
        }

        #endregion Methods

        #region Validations

        private void Validate_Unique_DUT_Pin(TDUTPinID pin_id)
        {
            // Throws ArgumentException before the new pin is built or any GPIO is configured.
            if (Pins.Any(p => p.DUT_Pin.Equals(pin_id)))
                throw new ArgumentException(string.Format("A GPIO with DUT GPIO ID {0} has already been created.", pin_id));
        }

        private void Validate_GPIO_Mode(PinInfo pin)
        {
            // Only bidirectional pins are checked, because single-direction pins get a fixed
            // Configured_Mode at registration.
            if (pin.MCU_Direction == SignalDirection.DUT_INPUT_OUTPUT && pin.Configured_Mode == MCUGPIOConfiguredMode.Unknown)
                throw new Exception("DUT GPIO is an MCU input-output and has no configured direction.");
        }

        #endregion Validations

        #region Inner types

        /// <summary>
        /// Per-pin record with an internal constructor. It keeps a back-reference to its helper so
        /// that calls on the pin, such as Set_GPIO_Mode, route back through the helper.
        /// </summary>
        public class PinInfo : DUTSignalBase, ICommonDUTGPIOHelper1Signal, IDUTSignal
        {
            #region Fields

            public TDUTPinID DUT_Pin;
            private string _gui_label;
            private LogicMode? _logic_mode;
            private MCUPortPin _mcu_input, _mcu_output;
            private GPOMode _mcu_control_mode;
            private I2CBus _gpio_mux_i2c_bus;
            private byte _gpio_mux_i2c_address;
            private byte _gpio_mux_index_for_status_pin, _gpio_mux_index_for_control_pin;
            private MCUGPIOConfiguredMode _configured_mode;
            public readonly CommonDUTGPIOHelper1<TDUTPinID> GPIO_Helper;

            #endregion Fields

            #region Constructors

            internal PinInfo(CommonDUTGPIOHelper1<TDUTPinID> helper)
            {
                // Starts every pin as Unknown. The object initializers in Add_DUT_GPI and
                // Add_DUT_GPO run after this and overwrite it.
                Configured_Mode = MCUGPIOConfiguredMode.Unknown;
                GPIO_Helper = helper;
            }

            #endregion Constructors

            #region Properties

            public string GUI_Label { get { return _gui_label; } set { _gui_label = value; } }
            /// <summary>
            /// Appends " (+)" for Active_High and " (-)" for any other mode, including a null
            /// Logic_Mode. For example, "Reset" with Active_High becomes "Reset (+)".
            /// </summary>
            public string Report_Label { get { return GUI_Label.If_Any_Then(T => T + (Logic_Mode == LogicMode.Active_High ? @" (+)" : @" (-)")); } }
            public LogicMode? Logic_Mode { get { return _logic_mode; } set { _logic_mode = value; } }
            public MCUPortPin MCU_Input { get { return _mcu_input; } internal set { _mcu_input = value; } }
            public MCUPortPin MCU_Output { get { return _mcu_output; } internal set { _mcu_output = value; } }
            public GPOMode MCU_Control_Mode { get { return _mcu_control_mode; } internal set { _mcu_control_mode = value; } }
            public I2CBus GPIO_Mux_I2C_Bus { get { return _gpio_mux_i2c_bus; } internal set { _gpio_mux_i2c_bus = value; } }
            public byte GPIO_Mux_I2C_Address { get { return _gpio_mux_i2c_address; } internal set { _gpio_mux_i2c_address = value; } }
            public byte GPIO_Mux_Index_For_Status_Pin { get { return _gpio_mux_index_for_status_pin; } internal set { _gpio_mux_index_for_status_pin = value; } }
            public byte GPIO_Mux_Index_For_Control_Pin { get { return _gpio_mux_index_for_control_pin; } internal set { _gpio_mux_index_for_control_pin = value; } }
            public MCUGPIOConfiguredMode Configured_Mode { get { return _configured_mode; } internal set { _configured_mode = value; } }

            /// <summary>
            /// Uses the default null type label, so the pin's existing label is cleared.
            /// </summary>
            public void Set_GPIO_Mode(MCUGPIOConfiguredMode mcu_direction)
            {
                GPIO_Helper.Set_GPIO_Mode(this, mcu_direction);
            }

            /// <summary>
            /// Address 0 is the marker for a pin with no mux.
            /// </summary>
            public bool Uses_GPIO_Mux { get { return this.GPIO_Mux_I2C_Address > 0; } }

            public SignalDirection MCU_Direction
            {
                get
                {
                    // Derives direction from which MCU port/pin objects are non-null. Add_* always
                    // sets at least one, so the final throw is reached only for a pin built
                    // without either.
                    if (MCU_Output != null && MCU_Input != null)
                        return SignalDirection.DUT_INPUT_OUTPUT;

                    if (MCU_Output != null && MCU_Input == null)
                        return SignalDirection.DUT_OUTPUT;

                    if (MCU_Output == null && MCU_Input != null)
                        return SignalDirection.DUT_INPUT;

                    throw new NotSupportedException(@"The pin appears to have neither an input nor output.");
                }
            }

            /// <summary>
            /// Gives the fixed mode of a single-direction pin. A bidirectional pin returns Unknown
            /// because its mode lives in Configured_Mode instead.
            /// </summary>
            public MCUGPIOConfiguredMode MCU_Mode
            {
                get
                {
                    switch (this.MCU_Direction)
                    {
                        case SignalDirection.DUT_INPUT: return MCUGPIOConfiguredMode.MCUInput;
                        case SignalDirection.DUT_OUTPUT: return MCUGPIOConfiguredMode.MCUOutput;
                        default: return MCUGPIOConfiguredMode.Unknown;
                    }
                }
            }

            /// <summary>
            /// Mirrors the MCU view: a pin the MCU only reads is an output of the DUT, and a pin
            /// the MCU only drives is a DUT input.
            /// </summary>
            public SignalDirection DUT_Direction
            {
                get
                {
                    switch (this.MCU_Direction)
                    {
                        case SignalDirection.DUT_INPUT_OUTPUT: return SignalDirection.DUT_INPUT_OUTPUT;
                        case SignalDirection.DUT_INPUT: return SignalDirection.DUT_OUTPUT;
                        case SignalDirection.DUT_OUTPUT: return SignalDirection.DUT_INPUT;
                        default: throw new NotImplementedException();
                    }
                }
            }

            /// <summary>
            /// Exposes the pin ID through its ToString text, for example the enum member name.
            /// </summary>
            string IDUTSignal.ID => this.DUT_Pin.ToString();
            ICommonDUTGPIOHelper1 ICommonDUTGPIOHelper1Signal.GPIO_Helper => this.GPIO_Helper;
            #endregion Properties
        }

        #endregion Inner types

        #region ICommonDUTGPIOHelper1 Members

        /// <summary>
        /// Interface calls cast the signal to PinInfo, so a signal from another helper type throws
        /// InvalidCastException.
        /// </summary>
        SignalState ICommonDUTGPIOHelper1.Read(ICommonDUTGPIOHelper1Signal signal)
        {
            return this.Read((PinInfo)signal);
        }

        void ICommonDUTGPIOHelper1.Set(ICommonDUTGPIOHelper1Signal signal, SignalState state)
        {
            this.Set((PinInfo)signal, state);
        }

        void ICommonDUTGPIOHelper1.Set_GPIO_Mode(ICommonDUTGPIOHelper1Signal signal, MCUGPIOConfiguredMode direction)
        {
            this.Set_GPIO_Mode((PinInfo)signal, direction);
        }

        #endregion

    }
}
