/*
 * Controls four device pins on a performance board through the microcontroller connection, where
 * each pin has a data bit and a separate header bit. Open and Connected only store the connection
 * flag and board serial, and every later pin call passes that serial to MCUOperations. While the
 * flag is false, PinSet does nothing and PinGet reports DISCONNECTED. PinSet writes the header bit
 * for HIGHZ, or for ON and OFF writes the data bit and then clears the header bit. PinGet reads
 * them back header first.
 */
using System;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si533xPerfEvb
    {
        #region Enums

        /// <summary>
        /// DISCONNECTED is only a reported state: PinGet returns it for an unconnected board, and
        /// PinSet rejects it.
        /// </summary>
        public enum PinOption
        {
            ON,
            OFF,
            DISCONNECTED,
            HIGHZ
        }

        public enum Si533xPin
        {
            CMOS,
            CMOSFB,
            SCL,
            SDA
        }


        /// <summary>
        /// Holds the port and bit of a pin's data line and of its header line, as passed to
        /// MCUOperations.
        /// </summary>
        private class RegisterValue
        {
            public byte port;
            public byte bit;
            public byte headerPort;
            public byte headerBit;

            public RegisterValue(byte port, byte bit, byte headerPort, byte headerBit)
            {
                this.bit = bit;
                this.port = port;
                this.headerBit = headerBit;
                this.headerPort = headerPort;
            }
        }

        #endregion

        #region Private variables

        private bool _connected = false;
        /// <summary>
        /// Board serial passed with every MCU operation; Open replaces this default.
        /// </summary>
        private string _evbSerial = Identifier.EVB_IDENTIFIER;
        /// <summary>
        /// Connection used by every MCU call in this class.
        /// </summary>
        private F32xMCUCommunication _mcu = new F32xMCUCommunication();
        #endregion        

        #region Public members

        public Si533xPerfEvb()
        {
            _connected = false;
        }

        /// <summary>
        /// Initiates the connection with the evaluation board but does not
        /// modify or turn on/off/set any signals or voltage levels in the EVB
        /// 
        /// </summary>
        /// <param name="evbSerialNumber">Serial number of the PERF EVB we wish
        /// to connect to</param>
        /// <param name="connect">Flag to signal connect or not. In
        /// case of a versioning change, the Connected flag remains false.</param>
        public void Open(string evbSerialNumber, bool connect)
        {
            // Stores the flag without contacting the board; a true value here is what lets PinSet
            // and PinGet reach the board.
            this._connected = connect;
            this._evbSerial = evbSerialNumber;
        }

        public bool Connected
        {
            get { return this._connected; }
            set { this._connected = value; }
        }

        /// <summary>
        /// Function that sets the output of a specified pin
        /// </summary>
        /// <param name="name">Pin to toggle the output for</param>
        /// <param name="option">Pin output value to set - 1 (high),
        /// 0 (low) or disconnected state</param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        public void PinSet(Si533xPin name, PinOption option)
        {
            // The connection check comes first, so while disconnected even a DISCONNECTED option
            // returns without an exception.
            if (!this._connected) { return; }

            if (option == PinOption.DISCONNECTED)
            {
                throw new ArgumentOutOfRangeException("PinSet", "The PinOption state cannot be set to DISCONNECTED");
            }

            RegisterValue reg = GetRegisterValue(name);

            try
            {
                // HIGHZ only sets the header bit and leaves the data bit as it was.
                if (option == Si533xPerfEvb.PinOption.HIGHZ)
                {
                    MCUOperations.SetMCUBit(_mcu, _evbSerial, reg.headerPort, reg.headerBit);
                }
                else
                {
                    if (option == Si533xPerfEvb.PinOption.OFF)
                    {
                        MCUOperations.ClearMCUBit(_mcu, _evbSerial, reg.port, reg.bit);
                    }
                    else if (option == Si533xPerfEvb.PinOption.ON)
                    {
                        MCUOperations.SetMCUBit(_mcu, _evbSerial, reg.port, reg.bit);
                    }

                    // The header bit is cleared after the data bit is written, so the new ON or
                    // OFF level is already on the data bit when the header bit changes.
                    MCUOperations.ClearMCUBit(_mcu, _evbSerial, reg.headerPort, reg.headerBit);
                }
            }
            catch (CommunicationException exc)
            {
                // Rewraps the failure with the original message and stack trace text.
                throw new CommunicationException("System.NullReferenceException:: " + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }

        public PinOption PinGet(Si533xPin name)
        {
            if (!this._connected)
            {
                return PinOption.DISCONNECTED;
            }

            // GetRegisterValue runs outside the try, so an unknown pin raises
            // ArgumentOutOfRangeException without being wrapped.
            RegisterValue reg = GetRegisterValue(name);

            try
            {
                // Any nonzero header value means HIGHZ, and the data bit is read only when the
                // header bit is 0. For CMOS, a 0 at header port 3 bit 6 leads to a read of port 2
                // bit 0, where a 1 gives ON.
                var val = MCUOperations.ReadPinOnPort(_mcu, _evbSerial, reg.headerPort, reg.headerBit);

                if (val == 0)
                {
                    var val2 = MCUOperations.ReadPinOnPort(_mcu, _evbSerial, reg.port, reg.bit);

                    if (val2 == 0) { return Si533xPerfEvb.PinOption.OFF; }
                    else if (val2 == 1) { return Si533xPerfEvb.PinOption.ON; }
                    else { throw new System.ArgumentOutOfRangeException("PinGet value", "Invalid bit value read at port/pin: '" + name.ToString() + "' with value " + val2.ToString()); }
                }

                // The ArgumentOutOfRangeException for an unexpected data value is not a
                // CommunicationException, so it passes the catch below unchanged.
                return Si533xPerfEvb.PinOption.HIGHZ;

            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xFieldEVB.PinGet() :: " + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Each entry gives data port and bit, then header port and bit. All data bits are on port
        /// 2, the CMOS and CMOSFB headers share port 3, and the SCL and SDA headers share port 1.
        /// </summary>
        private RegisterValue GetRegisterValue(Si533xPin name)
        {
            switch (name)
            {
                case Si533xPin.CMOS: return new RegisterValue(2, 0, 3, 6);
                case Si533xPin.CMOSFB: return new RegisterValue(2, 1, 3, 7);
                case Si533xPin.SCL: return new RegisterValue(2, 4, 1, 4);
                case Si533xPin.SDA: return new RegisterValue(2, 5, 1, 6);
                default: throw new System.ArgumentOutOfRangeException("PinSet value", "Invalid pin selection: '" + name.ToString());
            }
        }
    }
}
