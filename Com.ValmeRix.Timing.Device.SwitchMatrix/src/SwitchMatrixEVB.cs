/*
 * Drives a switch-matrix board whose twelve relays are switched by setting bits on five I2C port
 * expanders reached through the MCU on the fixed bus. Construction builds the expander address
 * table, then the relay-to-pin map that reads addresses from it. It then checks MCU scratch slot 0
 * and, if it is zero, initializes the expanders, opens every relay and sets the slot to 1. Relay
 * changes go through a per-call ExpanderUpdater that reads each touched expander port once, edits
 * bits in a cache and writes the touched ports back together, and each change is reported through
 * RelayStateChanged. Read-back methods query the port registers directly and turn pin bits into
 * Open or Closed. Explicitly implemented interface members throw NotSupportedException, return
 * fixed values, ignore handlers, or, for three properties, just keep what they are set to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SwitchMatrix.IO
{
    /// <summary>
    /// Holds the MCU handle and the Relays and Expanders tables as shared state; every relay
    /// operation looks its relay up by ID in Relays and reaches the expanders through MCU I2C
    /// calls.
    /// </summary>
    public class SwitchMatrixEVB : RequestAPIBase, ICommonEVB1
    {
        /// <summary>
        /// Locates one output bit: an expander's I2C address, a port number that ExpanderUpdater
        /// and Read_Channel_State add 2 to in order to get the register, and a bit index within
        /// that port's byte.
        /// </summary>
        public class ExpanderPin
        {
            public readonly byte Address;
            public readonly byte Port;
            public readonly byte Pin;
            public ExpanderPin(byte addr, byte port, byte pin)
            {
                this.Address = addr; this.Port = port; this.Pin = pin;
            }
        }


        /// <summary>
        /// Adds the 1-based channel number used in events and by Read_Channel_State; in every
        /// configured relay a pin's Channel equals its array position plus 1, which
        /// Read_Channel_State relies on when it indexes Channels[channel - 1].
        /// </summary>
        public class ChannelExpanderPin : ExpanderPin
        {
            public readonly int Channel;

            public ChannelExpanderPin(int channel_num, byte addr, byte port, byte pin)
                : base(addr, port, pin)
            {
                Channel = channel_num;
            }
        }
        

        /// <summary>
        /// Groups one relay's channel pins with its optional pair of control pins; Configure_Relays
        /// creates one per RelayID.
        /// </summary>
        public class SwitchRelay
        {
            public RelayID ID;
            /// <summary>
            /// Four entries for Relay1 to Relay8 and eight for RelayA to RelayD, as set in
            /// Configure_Relays.
            /// </summary>
            public ChannelExpanderPin[] Channels;
            /// <summary>
            /// Set only for RelayA to RelayD; Set_Control_Relays drives both bits high before any
            /// channel change on those relays.
            /// </summary>
            public ExpanderPin CTRL1, CTRL2;

            public int Num_Channels { get { return Channels.Length; } }

            /// <summary>
            /// Checks CTRL1 alone; every configured relay sets both control pins or neither, so the
            /// pair is treated as one.
            /// </summary>
            public bool Has_Ctrl_Relays { get { return CTRL1 != null; } }
            /// <summary>
            /// Inserts a space after the five letters of the shared "Relay" prefix: RelayA becomes
            /// "Relay A" and Relay7 becomes "Relay 7"; this depends on every RelayID name starting
            /// with those five letters.
            /// </summary>
            public string Name { get { return ID.ToString().Insert(5, " "); } }
        }

        /// <summary>A read/write hook for the EVB's I2C expanders.</summary>    
        public class ExpanderUpdater
        {
            /// <summary>
            /// Keys the cache by expander and port; as a struct with no Equals override, dictionary
            /// lookups compare the Address and Port values, so two pins on one port share one
            /// entry.
            /// </summary>
            private struct ExpKey
            {
                public byte Address, Port;
                public ExpKey(byte address, byte port) { this.Address = address; this.Port = port; }
            }

            /// <summary>
            /// One byte per touched port, living only as long as the updater; Open_Relay and
            /// Close_One each create a new updater, so nothing cached carries over between
            /// operations.
            /// </summary>
            private Dictionary<ExpKey, byte> values = new Dictionary<ExpKey, byte>();
            private CommonMCU1 mcu;
            public ExpanderUpdater(CommonMCU1 mcu) { this.mcu = mcu; }

            /// <summary>
            /// Performs a read-modify-write: the first Set on a port reads its current byte from
            /// the hardware, later Sets on that port only edit the cached byte, and nothing is
            /// written until Write_Changes.
            /// </summary>
            public void Set(ExpanderPin pin, bool value)
            {
                var pk = new ExpKey(pin.Address, pin.Port);
                // Reading first keeps the port's other bits at their present values when the whole
                // byte is written back; Relay1 uses pins 0 to 3 and Relay2 pins 4 to 7 of
                // Expander3 port 1, so opening Relay1 must not disturb Relay2's bits.
                if (!values.ContainsKey(pk)) values[pk] = Read_Port(pk);
                if (value) values[pk] = values[pk].Set_Bit(pin.Pin);
                else values[pk] = values[pk].Clear_Bit(pin.Pin);
            }

            /// <summary>
            /// Writes every port touched since construction, one I2C write each, even if its bits
            /// ended up unchanged; calling it twice repeats the writes.
            /// </summary>
            public void Write_Changes()
            {
                foreach (var k in values.Keys) Write_Port(k, values[k]);
            }

            /// <summary>
            /// Reads one byte from register Port + 2; for port 1 that is register 3.
            /// </summary>
            private byte Read_Port(ExpKey key) => mcu.I2C_Read_Register(I2CBus.Fixed, key.Address, (byte)(key.Port + 2), (byte)1)[0];
            /// <summary>
            /// Sends the register number Port + 2 followed by the new byte, the same register
            /// Read_Port reads.
            /// </summary>
            private void Write_Port(ExpKey key, byte value) => mcu.I2C_Write(I2CBus.Fixed, key.Address, new byte[2] { (byte)(2 + key.Port), value });
        }

        /// <summary>
        /// Keys for the Expanders table; Configure_Relays and Initialize_Board look addresses up by
        /// these names.
        /// </summary>
        public enum I2CDevice { Expander1, Expander2, Expander3, Expander4, Expander5 }

        [Serializable]
        public enum RelayID { RelayA, RelayB, RelayC, RelayD, Relay1, Relay2, Relay3, Relay4, Relay5, Relay6, Relay7, Relay8 }

        public class I2CDeviceDictionary : I2CDeviceDictionary<I2CDevice, I2CDeviceInfo<I2CDevice>>
        {
            /// <summary>
            /// Registers the five expanders on the fixed bus; Configure_Relays copies these
            /// addresses into each pin, so an address changed here only takes effect if it is set
            /// before Configure_Relays runs.
            /// </summary>
            internal I2CDeviceDictionary()
            {
                Add(I2CBus.Fixed, I2CDevice.Expander1, 0x20);
                Add(I2CBus.Fixed, I2CDevice.Expander2, 0x21);
                Add(I2CBus.Fixed, I2CDevice.Expander3, 0x22);
                Add(I2CBus.Fixed, I2CDevice.Expander4, 0x26);
                Add(I2CBus.Fixed, I2CDevice.Expander5, 0x27);
            }
        }

        /// <summary>
        /// Raised once per channel by Open_Relay and Sync_Relays, and by Close_One once, for the
        /// closed channel only.
        /// </summary>
        public class RelayStateChangedEventArgs : EventArgs
        {
            public RelayID ID;
            /// <summary>
            /// 1-based channel number, matching ChannelExpanderPin.Channel.
            /// </summary>
            public int Channel;
            public RelayState State;
        }

        /// <summary>
        /// These three fields only back the interface properties of the same names; nothing else in
        /// this class reads them.
        /// </summary>
        private bool DUT_Use_SPI_Burst_Write_Backing;
        private DUTCommandMode DUT_Command_Mode_Backing;
        private byte? Forced_DUT_I2C_Address_Backing;

        /// <summary>
        /// Filled by Configure_Relays with one entry per RelayID; Get_Relay searches it, so it must
        /// be set before any relay method runs.
        /// </summary>
        public SwitchRelay[] Relays;
        /// <summary>
        /// Set in Initialize before Configure_Relays, which reads expander addresses from it.
        /// </summary>
        public I2CDeviceDictionary<I2CDevice, I2CDeviceInfo<I2CDevice>> Expanders;

        /// <summary>Fired whenever a switch relay is changed, directly or not</summary>
        /// <remarks>Even indirect programing (i.e. <see cref="Sync_Relays"/>) is monitored</remarks>
        public event EventHandler<RelayStateChangedEventArgs> RelayStateChanged;

        ///<inheritdoc/>
        public CommonMCU1 MCU { get; private set; }
        ///<inheritdoc/>
        public Version MCU_Firmware_Version { get { return MCU.Firmware_Version; } }
        ///<inheritdoc/>
        public string MCU_Board_Serial_Number { get { return MCU.Read_Motherboard_Serial_Number(HexFormat.Compact); } }

        protected override LogSource Log_Source { get { return LogSource.Auxilliary; } }

        /// <summary>
        /// Construction can drive hardware: Initialize may call Initialize_Board, which writes to
        /// the expanders and the MCU scratch slot.
        /// </summary>
        public SwitchMatrixEVB(CommonMCU1 mcu)
            : base(mcu.USB)
        {
            this.MCU = mcu;
            // Must come after MCU is assigned, since Init_Default reads MCU scratch slot 0 and may
            // issue I2C writes through MCU.
            Initialize();
        }

        /// <summary>
        /// The DUT mode, speed, indirect access, regulator, C1 and signal members from here down to
        /// Read_DUT_Signal all throw NotSupportedException, so callers using this board through
        /// ICommonEVB1 must avoid them or catch the exception.
        /// </summary>
        void ICommonEVB1.Set_DUT_To_I2C_Mode(SignalState pwr_level, SignalState reset_level) { throw new NotSupportedException(); }

        void ICommonEVB1.Set_DUT_To_I2C_Mode() { throw new NotSupportedException(); }

        void ICommonEVB1.Set_DUT_To_I2C_Bridged_Mode(byte address) { throw new NotSupportedException(); }

        void ICommonEVB1.Set_DUT_To_SPI_Bridged_Mode() { throw new NotSupportedException(); }

        void ICommonEVB1.Set_DUT_To_SPI_Mode(SPIMode mode) { throw new NotSupportedException(); }

        void ICommonEVB1.Set_DUT_To_C2OverI2C_Mode() { throw new NotSupportedException(); }

        void ICommonEVB1.Set_I2C_Speed(I2CSpeed speed) { throw new NotSupportedException(); }
        I2CSpeed ICommonEVB1.Get_I2C_Speed() { throw new NotSupportedException(); }

        void ICommonEVB1.Set_SPI_Speed(double speed_khz) { throw new NotSupportedException(); }
        uint ICommonEVB1.Get_SPI_Speed() { throw new NotSupportedException(); }

        /// <summary>
        /// Public rather than explicit, yet both the getter and the setter throw
        /// NotSupportedException.
        /// </summary>
        public bool Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        byte[] ICommonEVB1.Read_DUT_Bytes_Indirect_I2C(I2CBus bus, byte slaveAddress, ushort pageNumAndOffset, byte numBytes) { throw new NotSupportedException(); }
        void ICommonEVB1.Write_DUT_Bytes_Indirect_I2C(I2CBus bus, byte slaveAddress, ushort pageNumAndOffset, byte numBytes, params byte[] data) { throw new NotSupportedException(); }
        void ICommonEVB1.Set_Voltage_Regulators_Enable(bool on_off, bool change_gpios_too) { throw new NotSupportedException(); }
        int ICommonEVB1.Regulator_Settle_Time(bool is_vio) { throw new NotSupportedException(); }

        void ICommonEVB1.C1_Set_Address(byte addr, byte xram_page, bool auto_increment_enabled) { throw new NotSupportedException(); }
        byte ICommonEVB1.C1_Read_Data(byte addr) { throw new NotSupportedException(); }
        void ICommonEVB1.C1_Write_Data(byte addr, byte data) { throw new NotSupportedException(); }


        void ICommonEVB1.Set_DUT_Signal(IDUTSignal signal, bool state) { throw new NotSupportedException(); }
        void ICommonEVB1.Set_DUT_Signal(IDUTSignal signal, SignalState state) { throw new NotSupportedException(); }
        SignalState ICommonEVB1.Read_DUT_Signal(IDUTSignal signal) { throw new NotSupportedException(); }

        /// <summary>
        /// Returns fixed text rather than throwing.
        /// </summary>
        string ICommonEVB1.DUT_Modes_Summary() { return "N/A"; }

        /// <summary>
        /// Ignores both signal levels and returns 0.
        /// </summary>
        byte ICommonEVB1.Decode_I2C_Address(SignalState pwr, SignalState reset) { return 0x00; }

        /// <summary>
        /// Empty accessors drop every handler, so subscribers are never called.
        /// </summary>
        event EventHandler ICommonEVB1.DUTModeUpdated { add { } remove { } }

        void IEVBWithOutputRegulators.Set_Output_Regulator_Level(int ix, double level, bool enable, bool regulate_enable_after) { throw new NotSupportedException(); }
        void IEVBWithOutputRegulators.Set_Output_Regulator_Enable(int ix, bool enable, bool settle_vr_positions) { throw new NotSupportedException(); }

        byte[] IRegisterProgrammerMultiByte.Read_DUT_Bytes(uint address, int number_bytes) { throw new NotSupportedException(); }
        void IRegisterProgrammerMultiByte.Write_DUT_Bytes(uint address, byte[] data) { throw new NotSupportedException(); }

        void IRegisterProgrammer.Write_DUT_Byte(uint dest_address, byte new_value) { throw new NotSupportedException(); }
        byte IRegisterProgrammer.Read_DUT_Byte(uint address) { throw new NotSupportedException(); }

        PartID IBoard.Board_ID { get { return PartID.INVALID; } }
        PartID IBoard.Part_ID { get { return PartID.INVALID; } }

        PartID IBoard.Part_ID_Or_Fallback { get { return PartID.INVALID; } }
        PartFamilyID IBoard.Part_Family_ID { get { return PartFamilyID.Generic; } }


        /// <summary>
        /// The three driver properties return null, so callers must check before use.
        /// </summary>
        BridgedSPIHelper ICommonEVB1.BSPI { get { return null; } }

        MCUDeviceSPIDriver ICommonEVB1.MSPI { get { return null; } }

        MCUDeviceI2CDriver ICommonEVB1.MI2C { get { return null; } }

        DUTCommunicationMode ICommonEVB1.DUT_Communication_Mode { get { return DUTCommunicationMode.C2OverI2C; } }

        bool ICommonEVB1.DUT_Use_SPI_Burst_Write { get { return DUT_Use_SPI_Burst_Write_Backing; } set { DUT_Use_SPI_Burst_Write_Backing = value; } }

        DUTCommandMode ICommonEVB1.DUT_Command_Mode { get { return DUT_Command_Mode_Backing; } set { DUT_Command_Mode_Backing = value; } }

        bool ICommonEVB1.DUT_Board_Has_I2C_SEL { get { return false; } }

        /// <summary>
        /// Each get builds a new DUTI2CConfig, so changes made to the returned object are not kept
        /// here.
        /// </summary>
        DUTI2CConfig ICommonEVB1.DUT_I2C { get { return new DUTI2CConfig(); } }

        bool ICommonEVB1.Supports_DUT_SPI { get { return false; } }

        bool ICommonEVB1.Supports_DUT_I2C { get { return false; } }

        bool ICommonEVB1.Supports_DUT_GPIO { get { return false; } }

        bool ICommonEVB1.Supports_DUT_Mode_Config { get { return false; } }

        bool ICommonEVB1.Supports_DUT_C1 { get { return false; } }

        bool ICommonEVB1.Supports_DUT_C2OverI2C { get { return false; } }

        bool ICommonEVB1.Supports_DUT_Register_Read_Write { get { return false; } }

        byte? ICommonEVB1.Forced_DUT_I2C_Address { get { return Forced_DUT_I2C_Address_Backing; } set { Forced_DUT_I2C_Address_Backing = value; } }

        bool ICommonEVB1.Is_I2C_Indirect_Based => false;

        bool ICommonEVB1.Is_SPI_Indirect_Based => false;

        bool ICommonEVB1.Skip_Regulator_Setup_In_Design_Sync { get { return true; } }

        /// <summary>
        /// Returns a new empty array on each get.
        /// </summary>
        byte[] ICommonEVB1.DUT_Target_Values { get { return new byte[0]; } }

        byte ICommonEVB1.DUT_Target { get { return 0x00; } }

        /// <summary>Writes to an ordinary I2C slave on the EVB board</summary>
        public void I2C_Write(I2CBus bus, byte address, params byte[] data) { MCU.I2C_Write(bus, address, data); }

        /// <summary>Reads an ordinary I2C slave's output on the EVB board</summary>
        public byte[] I2C_Read(I2CBus bus, byte address, byte number_bytes_to_read) { return MCU.I2C_Read(bus, address, number_bytes_to_read); }

        /// <summary>Reads an ordinary I2C register on a slave device on the EVB board</summary>
        public byte[] I2C_Read_Register(I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read)
            => MCU.I2C_Read_Register(i2c_bus, i2c_slave_address, command_or_register, number_bytes_to_read);

        /// <summary>Sets the channel to "normally closed" (no closures allowed)</summary>
        public void Open_Relay(RelayID id)
        {
            string pre = "Opening " + id;
            // When Fast_Mode is above 0 the log message is an empty string; the relay work itself
            // is the same either way.
            Run_And_Log_Void(Fast_Mode > 0 ? "" : pre, () =>
            {
                // Get_Relay throws InvalidOperationException if no relay has this ID.
                var cfg = Get_Relay(id);
                var ux = new ExpanderUpdater(MCU);
                // Control bits go into the same batch as the channel bits, so both reach the
                // expanders in the one Write_Changes call; for Relay1 to Relay8 this adds nothing.
                Set_Control_Relays(cfg, ux);
                foreach (var p in cfg.Channels)
                {
                    // A cleared bit is what Read_Channel_State later reports as Open.
                    ux.Set(p, false);
                    // Each channel's event is raised inside this loop, before Write_Changes sends
                    // the bytes.
                    OnRelayStateChange(new RelayStateChangedEventArgs() { ID = id, Channel = p.Channel, State = RelayState.Open });
                }
                // For RelayB this writes two ports on two expanders: Expander1 port 1, holding
                // channels 1 to 4 and both control bits, and Expander2 port 0, holding channels 5
                // to 8.
                ux.Write_Changes();
            });
        }

        /// <summary>Refreshes DK's memory of the relay positions to match expander values</summary>
        public void Sync_Relays()
        {
            // Makes no writes; it only reads each channel and re-raises its current state, so
            // listeners can rebuild their view of the board.
            string pre = this.Fast_Mode > 0 ? "" : "Syncing relays...";
            Run_And_Log_Void(pre, () =>
            {
                // Covers 32 channels on RelayA to RelayD and 32 on Relay1 to Relay8, so one sync
                // does 64 single-byte I2C reads and raises 64 events.
                foreach (var r in this.Relays)
                    foreach (var pin in r.Channels)
                    {
                        var st = Read_Channel_State(r.ID, pin.Channel);
                        OnRelayStateChange(new RelayStateChangedEventArgs() { Channel = pin.Channel, State = st, ID = r.ID });
                    }
            });
        }

        /// <summary>Sets all relays to "normally closed" (no closures allowed)</summary>
        public void Open_All_Relays() { foreach (var r in Relays) Open_Relay(r.ID); }

        /// <summary>First-time initialization of the board</summary>
        /// <remarks>Clears all I2C expanders and opens all relays (sets them all to be normally closed)</remarks>
        public virtual void Initialize_Board()
        {
            string pre = this.Fast_Mode > 0 ? "" : "Initializing board...";
            Run_And_Log_Void(pre, () =>
            {
                // One byte value reused for every expander register write below.
                byte proto = 0x00;

                // first all other expanders
                foreach (var x in Expanders.Values)
                {
                    // Skips Expander5 in the loop; it is written after the loop to register 0x06
                    // only, so this method never writes its register 0x07.
                    if(x != Expanders[I2CDevice.Expander5])
                    {
                        MCU.I2C_Write(x.Bus, x.Address, new byte[] { 0x06, proto });
                        MCU.I2C_Write(x.Bus, x.Address, new byte[] { 0x07, proto });
                    }
                }

                // finally the default expander
                MCU.I2C_Write(Expanders[I2CDevice.Expander5].Bus, Expanders[I2CDevice.Expander5].Address, new byte[] { 0x06, proto });

                // opens all relays
                Open_All_Relays();

                // Setting scratch slot 0 to 1 marks the board as initialized, so Init_Default in
                // later constructions skips this method; it is written last, after the relays are
                // open.
                MCU.Write_Scratch(0, 1);
            });
        }

        /// <summary>Closes the channel of the relay; the passed channel will be the only state open in the relay</summary>
        public void Close_One(RelayID id, int closed_channel)
        {
            string pre = "Closing " + id + "-" + closed_channel;
            Run_And_Log_Void(Fast_Mode > 0 ? "" : pre, () =>
            {
                var cfg = Get_Relay(id);
                var ux = new ExpanderUpdater(MCU);
                Set_Control_Relays(cfg, ux);
                // Sets the chosen channel's bit and clears the rest in one pass. For RelayA with
                // closed_channel 3, Expander1 port 0 ends up with pins 0 and 1 (control) and pin 4
                // set, giving 0x13, while on port 1 only pins 0 and 1 are cleared and RelayB's
                // pins 2 to 7 keep their read values.
                foreach (var p in cfg.Channels) ux.Set(p, p.Channel == closed_channel);
                ux.Write_Changes();
                // Only the closed channel gets an event; the cleared channels are not reported, so
                // listeners relying on them need Sync_Relays.
                OnRelayStateChange(new RelayStateChangedEventArgs() { ID = id, Channel = closed_channel, State = RelayState.Closed });
            });
        }


        /// <summary>
        /// Reads live hardware on each call; channel is 1-based, and 0 or a number above
        /// Num_Channels throws IndexOutOfRangeException from the array index.
        /// </summary>
        public RelayState Read_Channel_State(RelayID relay_id, int channel)
        {
            var exp = Get_Relay(relay_id).Channels[channel - 1];
            // Reads the register ExpanderUpdater writes, Port + 2; for Relay5 channel 2
            // (Expander4, port 1, pin 1) that is register 3, bit 1.
            var val = MCU.I2C_Read_Register(I2CBus.Fixed, exp.Address, (byte)(exp.Port + 2), 1)[0];
            // A clear bit means Open and a set bit means Closed, matching Open_Relay clearing and
            // Close_One setting the bit.
            var def = !val.Test(exp.Pin);
            return def ? RelayState.Open : RelayState.Closed;
        }

        /// <summary>Returns the relay's closed state (i.e. the channel that is currently closed)</summary>
        /// <returns>0 indicates all channels are open; a positive number indicates a channel in the relay that is currently closed; any other negative number indicates multiple channels in this relay are closed, which is invalid (the relay may be welded shut)</returns>
        public int Read_Relay_State(RelayID relay_id)
        {
            // Calls Read_Channel_State once per channel, so a check of RelayA makes up to eight
            // separate I2C reads even though its pins sit on two port bytes.
            var rly = Get_Relay(relay_id);

            // 0 means nothing closed so far; the first closed channel's number is kept and a
            // second closed channel returns -1 at once, so -1 is the only negative result. With
            // channels 2 and 5 closed, i = 1 sets closed to 2 and i = 4 returns -1 without reading
            // channels 6 to 8.
            int closed = 0;
            for (int i = 0; i < rly.Num_Channels; ++i)
            {
                var state = Read_Channel_State(rly.ID, i + 1);
                if (state == RelayState.Closed)
                {
                    // neg number means invalid state
                    if (closed != 0) return -1;
                    else closed = i + 1;
                }
            }

            return closed;
        }

        /// <summary>
        /// First throws InvalidOperationException when no relay matches; Configure_Relays covers
        /// all twelve RelayID values, so only a value outside the enum triggers it.
        /// </summary>
        private SwitchRelay Get_Relay(RelayID id) { return Relays.First(d => d.ID == id); }

        /// <summary>
        /// The order matters: Configure_Relays reads addresses from Expanders, and Init_Default may
        /// call Initialize_Board, which walks Relays.
        /// </summary>
        private void Initialize() { Expanders = new I2CDeviceDictionary(); Configure_Relays(); Init_Default(); }

        /// <summary>Configures available relays for this switch matrix board</summary>
        protected void Configure_Relays()
        {
            // Channels are listed in order 1 to n so that Channels[channel - 1] finds the right
            // pin; Expander3 is split between RelayD on port 0 and Relay1 and Relay2 on the two
            // halves of port 1.
            Relays = new SwitchRelay[12]
            {
            new SwitchRelay{ ID = RelayID.Relay1, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander3].Address, 1, 0), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander3].Address, 1, 1),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander3].Address, 1, 2), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander3].Address, 1, 3),
            }},
            new SwitchRelay{ ID = RelayID.Relay2, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander3].Address, 1, 4), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander3].Address, 1, 5),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander3].Address, 1, 6), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander3].Address, 1, 7),
            }},
            new SwitchRelay{ ID = RelayID.Relay3, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander4].Address, 0, 0), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander4].Address, 0, 1),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander4].Address, 0, 2), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander4].Address, 0, 3),
            }},
            new SwitchRelay{ ID = RelayID.Relay4, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander4].Address, 0, 4), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander4].Address, 0, 5),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander4].Address, 0, 6), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander4].Address, 0, 7),
            }},
            new SwitchRelay{ ID = RelayID.Relay5, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander4].Address, 1, 0), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander4].Address, 1, 1),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander4].Address, 1, 2), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander4].Address, 1, 3),
            }},
            new SwitchRelay{ ID = RelayID.Relay6, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander4].Address, 1, 4), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander4].Address, 1, 5),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander4].Address, 1, 6), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander4].Address, 1, 7),
            }},
            new SwitchRelay{ ID = RelayID.Relay7, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander5].Address, 0, 0), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander5].Address, 0, 1),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander5].Address, 0, 2), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander5].Address, 0, 3),
            }},
            new SwitchRelay{ ID = RelayID.Relay8, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander5].Address, 0, 4), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander5].Address, 0, 5),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander5].Address, 0, 6), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander5].Address, 0, 7),
            }},
            new SwitchRelay{ ID = RelayID.RelayA, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander1].Address, 0, 2), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander1].Address, 0, 3),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander1].Address, 0, 4), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander1].Address, 0, 5),
                new ChannelExpanderPin(5, Expanders[I2CDevice.Expander1].Address, 0, 6), new ChannelExpanderPin(6, Expanders[I2CDevice.Expander1].Address, 0, 7),
                new ChannelExpanderPin(7, Expanders[I2CDevice.Expander1].Address, 1, 0), new ChannelExpanderPin(8, Expanders[I2CDevice.Expander1].Address, 1, 1)
            },
                CTRL1 = new ExpanderPin(Expanders[I2CDevice.Expander1].Address, 0, 0),
                CTRL2 = new ExpanderPin(Expanders[I2CDevice.Expander1].Address, 0, 1),
            },
            new SwitchRelay{ ID = RelayID.RelayB, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander1].Address, 1, 4), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander1].Address, 1, 5),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander1].Address, 1, 6), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander1].Address, 1, 7),
                new ChannelExpanderPin(5, Expanders[I2CDevice.Expander2].Address, 0, 0), new ChannelExpanderPin(6, Expanders[I2CDevice.Expander2].Address, 0, 1),
                new ChannelExpanderPin(7, Expanders[I2CDevice.Expander2].Address, 0, 2), new ChannelExpanderPin(8, Expanders[I2CDevice.Expander2].Address, 0, 3)
            },
                CTRL1 = new ExpanderPin(Expanders[I2CDevice.Expander1].Address, 1, 3),
                CTRL2 = new ExpanderPin(Expanders[I2CDevice.Expander1].Address, 1, 2),
            },
            new SwitchRelay{ ID = RelayID.RelayC, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander2].Address, 0, 6), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander2].Address, 0, 7),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander2].Address, 1, 0), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander2].Address, 1, 1),
                new ChannelExpanderPin(5, Expanders[I2CDevice.Expander2].Address, 1, 2), new ChannelExpanderPin(6, Expanders[I2CDevice.Expander2].Address, 1, 3),
                new ChannelExpanderPin(7, Expanders[I2CDevice.Expander2].Address, 1, 4), new ChannelExpanderPin(8, Expanders[I2CDevice.Expander2].Address, 1, 5)
            },
                CTRL1 = new ExpanderPin(Expanders[I2CDevice.Expander2].Address, 0, 4),
                CTRL2 = new ExpanderPin(Expanders[I2CDevice.Expander2].Address, 0, 5),
            },
            new SwitchRelay{ ID = RelayID.RelayD, Channels = new []
            {
                new ChannelExpanderPin(1, Expanders[I2CDevice.Expander3].Address, 0, 0), new ChannelExpanderPin(2, Expanders[I2CDevice.Expander3].Address, 0, 1),
                new ChannelExpanderPin(3, Expanders[I2CDevice.Expander3].Address, 0, 2), new ChannelExpanderPin(4, Expanders[I2CDevice.Expander3].Address, 0, 3),
                new ChannelExpanderPin(5, Expanders[I2CDevice.Expander3].Address, 0, 4), new ChannelExpanderPin(6, Expanders[I2CDevice.Expander3].Address, 0, 5),
                new ChannelExpanderPin(7, Expanders[I2CDevice.Expander3].Address, 0, 6), new ChannelExpanderPin(8, Expanders[I2CDevice.Expander3].Address, 0, 7)
            },
                CTRL1 = new ExpanderPin(Expanders[I2CDevice.Expander2].Address, 1, 6),
                CTRL2 = new ExpanderPin(Expanders[I2CDevice.Expander2].Address, 1, 7),
            },
            };
        }

        /// <summary>
        /// Sets both control bits high for RelayA to RelayD and does nothing for Relay1 to Relay8;
        /// Open_Relay and Close_One both call it, and nothing in this class sets these bits false.
        /// </summary>
        private void Set_Control_Relays(SwitchRelay rly, ExpanderUpdater ux)
        {
            if (!rly.Has_Ctrl_Relays) return;
            ux.Set(rly.CTRL1, true);
            ux.Set(rly.CTRL2, true);
        }

        /// <summary>
        /// Handlers run synchronously on the calling thread inside the Run_And_Log_Void action;
        /// with no subscribers the null check skips the call.
        /// </summary>
        private void OnRelayStateChange(RelayStateChangedEventArgs args) { RelayStateChanged?.Invoke(this, args); }

        private void Init_Default()
        {
            // Scratch slot 0 is the initialized marker that Initialize_Board sets to 1; any
            // nonzero value skips initialization, so the relays keep whatever state the expanders
            // already hold.
            if (MCU.Read_Scratch(0) == 0)
                Initialize_Board();
        }
    }
}
