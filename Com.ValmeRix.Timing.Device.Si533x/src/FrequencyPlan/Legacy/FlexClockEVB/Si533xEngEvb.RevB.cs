/*
 * Drives seven single-bit enable signals on this board revision through the microcontroller
 * connection inherited from Si533xEngEvb. GetSignalValues maps every signal to register address
 * 0x23 with its own bit. SignalSet uses that mapping to rewrite the register with one bit changed,
 * and SignalGet uses it to extract one bit. While _connected is false, neither method touches the
 * board. Both rewrap CommunicationException with the signal name and keep its status.
 */
using System;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si533xEngEvbRevB : Si533xEngEvb
    {
        #region Enum

        /// <summary>
        /// Each member selects bit 0 to 6 of register 0x23 in declaration order. The mapping lives
        /// in the switch in GetSignalValues, not in the enum values.
        /// </summary>
        public enum SignalNameRevB
        {
            GNDONCK0_en,
            GNDONCK1_en,
            GNDONCK2_en,
            GNDONCK3_en,
            DEBUGGND5K_en,
            DEBUGDRVRELAY_en,
            DEBUGEXTIN_en
        }

        #endregion

        #region Public methods

        public Si533xEngEvbRevB()
            :base()
        { }

        public Si533xEngEvbRevB(F32xMCUCommunication mcu)
            :base(mcu)
        { }

        /// <summary>
        /// Sets a signal (CKSet, ZSet...) to 1 or 0
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="state"></param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        public new void SignalSet(SignalNameRevB signal, SignalState state)
        {
            // While disconnected the call returns without touching the board or throwing.
            if (!_connected) { return; }

            SignalValues sv = GetSignalValues(signal);

            try
            {
                // Read-modify-write: reading the current byte first keeps the other six signals in
                // the register at their present levels when only this bit is changed.
                byte val = DoARead(sv.addr, sv.rd);
                byte valWrite = 0x00;

                switch (state)
                {
                    case SignalState.Logic0: valWrite = ClearBit(sv.bit, val); break;
                    case SignalState.Logic1: valWrite = SetBit(sv.bit, val); break;
                    default: break;
                }

                DoAWrite(sv.addr, sv.wr, valWrite);
            }
            catch (CommunicationException exc)
            {
                // Keeps the original status and appends the original message and stack trace to a
                // message that names the signal and the requested state.
                throw new CommunicationException(exc.Status, "Si533xDVEvbMCUCOmmunication :: cannot write signal '" + signal.ToString() + "' state '" +
                    state.ToString() + "'" + System.Environment.NewLine + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }

        /// <summary>
        /// Gets the state of a signal on the EVB
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        /// <exception cref="MCUInterface.CommunicationException">
        /// <exception cref="System.Exception">
        public SignalState SignalGet(SignalNameRevB signal)
        {
            // Returns Disconnected instead of reading when no board is connected.
            if (!_connected) { return SignalState.Disconnected; }

            SignalValues sv = GetSignalValues(signal);

            try
            {
                // Builds the single-bit mask, for example 8 for bit 3. Masking the read byte and
                // shifting right by the same bit then leaves 0 or 1.
                byte addr = (byte)(Math.Pow(2, sv.bit));
                byte val = (byte)(((DoARead(sv.addr, sv.rd)) & addr) >> (sv.bit));

                if (val == 0) { return SignalState.Logic0; }
                else if (val == 1) { return SignalState.Logic1; }
                else { throw new Exception("Si533xDVEvbWrappers :: unknown returned signal value : " + val); }
            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xDVEvbMCUCOmmunication :: cannot read signal '" + signal.ToString() + "'" + System.Environment.NewLine + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }


        #endregion

        #region Private methods

        private SignalValues GetSignalValues(SignalNameRevB name)
        {
            byte addr = 0x00;
            byte bit = 0x00;
            byte wr = 0x00;
            byte rd = 0x00;

            // Every signal shares this address and the same write and read codes, so only the bit
            // below tells them apart.
            addr = 0x23;
            wr = 0x02;
            rd = 0x00;

            switch (name)
            {
                case SignalNameRevB.GNDONCK0_en: bit = 0x00; break;
                case SignalNameRevB.GNDONCK1_en: bit = 0x01; break;
                case SignalNameRevB.GNDONCK2_en: bit = 0x02; break;
                case SignalNameRevB.GNDONCK3_en: bit = 0x03; break;
                case SignalNameRevB.DEBUGGND5K_en: bit = 0x04; break;
                case SignalNameRevB.DEBUGDRVRELAY_en: bit = 0x05; break;
                case SignalNameRevB.DEBUGEXTIN_en: bit = 0x06; break;
                // A value outside the enum keeps bit 0, the same bit as GNDONCK0_en.
                default: break;
            }

            return new SignalValues() { addr = addr, bit = bit, wr = wr, rd = rd };
        }

        #endregion
    }
}
