/*
 * Base for drivers that reach an on-device firmware API through a CommonMCU1. Subclasses supply
 * the raw Do_COMMAND and Do_REPLY transport and the byte limits. This class checks sizes, builds
 * debug text only when Fast_Mode is 0 or less, and adds a readiness handshake that polls one-byte
 * replies. API_Call runs three steps in strict order: wait for ready, send the command, then poll
 * until a reply of the requested length reports ready. Each step is wrapped so that any error
 * names the step that failed.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using A;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public abstract class MCUDeviceDriverBase : RequestAPIBase, IBasicFirmwareAPI
    {
        public readonly CommonMCU1 MCU;

        /// <summary>
        /// Milliseconds used by Wait_For_Ready when a caller passes -1.
        /// </summary>
        public int API_Ready_Default_Timeout = 250;

        public MCUDeviceDriverBase(CommonMCU1 mcu)
            : base(mcu.USB)
        {
            MCU = mcu;
        }

        /// <summary>
        /// The transmit limit adds one byte for the command code on top of the argument bytes, so
        /// 31 argument bytes allow 32 in total.
        /// </summary>
        int IBasicFirmwareAPI.Max_Num_Tx_Bytes => Max_API_COMMAND_Arguments_Bytes + 1;
        int IBasicFirmwareAPI.Max_Num_Rx_Bytes => Max_API_REPLY_Bytes;

        public abstract int Max_API_COMMAND_Arguments_Bytes { get; }

        public abstract int Max_API_REPLY_Bytes { get; }

        protected override LogSource Log_Source => LogSource.MCU_API;

        protected abstract void Do_COMMAND(string debug, byte command, IList<byte> arguments);

        protected abstract byte[] Do_REPLY(string debug, int num_bytes);

        public void COMMAND(byte command, IList<byte> arguments = null)
        {
            if (arguments == null)
            {
                // An empty list replaces null, so the count check and Do_COMMAND never receive
                // null.
                arguments = new List<byte>();
            }
            if (arguments.Count > Max_API_COMMAND_Arguments_Bytes)
            {
                throw new System.ArgumentException(string.Format(GRZ.ZZ(78338), GRZ.ZZ(78423), arguments, Max_API_COMMAND_Arguments_Bytes));
            }
            // When Fast_Mode is above 0, formatting is skipped and an empty string is passed
            // instead.
            string debug = (Fast_Mode <= 0) ? string.Format(GRZ.ZZ(78438), command, VXK.KZ(arguments)) : "";
            Do_COMMAND(debug, command, arguments);
        }

        public void COMMAND(byte command, params byte[] arguments)
        {
            COMMAND(command, (IList<byte>)arguments);
        }

        public byte[] REPLY(int num_bytes)
        {
            // Accepted range is 1 to Max_API_REPLY_Bytes, so every reply has at least the header
            // byte that the readiness check reads.
            if (num_bytes < 1 || num_bytes > Max_API_REPLY_Bytes)
            {
                throw new ArgumentException(string.Format(GRZ.ZZ(78491), GRZ.ZZ(78544), GRZ.ZZ(78555), Max_API_REPLY_Bytes));
            }
            string debug = (Fast_Mode <= 0) ? string.Format(GRZ.ZZ(78574), num_bytes) : "";
            return Do_REPLY(debug, num_bytes);
        }

        public bool API_Ready()
        {
            byte header_byte = REPLY(1)[0];
            return API_Ready(header_byte);
        }

        private bool API_Ready(byte header_byte)
        {
            // Readiness depends only on this header byte, which VXK.TA receives together with 7.
            return VXK.TA(((uint)header_byte), 7);
        }

        public byte[] API_Call(byte command, IList<byte> arguments, int num_bytes_returned, int timeout_msec = -1, string command_name = "")
        {
            string command_description = string.Format(GRZ.ZZ(78603), command);
            if (!string.IsNullOrEmpty(command_name))
            {
                command_description = command_name + GRZ.ZZ(78620) + command_description;
            }
            Log(GRZ.ZZ(78623) + command_description + GRZ.ZZ(78666));
            Log(GRZ.ZZ(78685));
            // The first wait reads a one-byte reply only to learn that the device is ready, and
            // its result is discarded.
            string timeout_string = Run_Described(GRZ.ZZ(78730) + command_description, () =>
            {
                byte[] header_bytes = Wait_For_Ready(1, timeout_msec);
                return GRZ.ZZ(79478);
            });
            Log(GRZ.ZZ(78797));
            // The command is sent only after the device has reported ready, so it never arrives
            // while the firmware is still busy.
            string command_string = Run_Described(GRZ.ZZ(78836) + command_description, () =>
            {
                COMMAND(command, arguments);
                return GRZ.ZZ(79478);
            });
            Log(GRZ.ZZ(78853));
            // The returned reply is the whole array read by the final poll, including the first
            // byte that signalled readiness.
            return Run_Described(GRZ.ZZ(78890) + command_description + GRZ.ZZ(78909), () =>
            {
                return Wait_For_Ready(num_bytes_returned, timeout_msec);
            });
        }

        byte[] IBasicFirmwareAPI.Invoke(IList<byte> c, int num_bytes_returned)
        {
            if (c == null || c.Count == 0)
            {
                throw new System.ArgumentException(GRZ.ZZ(78924));
            }
            // The first byte is the command code. For {0x10, 0xAA, 0xBB}, the code is 0x10 and
            // QGL.KZ receives the array, 1 and 2 to form the arguments. The -1 timeout selects the
            // default.
            byte command_code = c[0];
            byte[] arguments = QGL.KZ(c.ToArray(), 1, c.Count - 1);
            return API_Call(command_code, arguments, num_bytes_returned, -1);
        }

        public void Wait_For_Ready(int timeout_msec = -1)
        {
            Wait_For_Ready(1, timeout_msec);
        }

        /// <summary>
        /// Prefixes the step description to any error. A TimeoutException stays a TimeoutException
        /// so callers can still catch it by type, and any other exception becomes a plain Exception
        /// whose text comes from IBL.XZ.
        /// </summary>
        internal static TResult Run_Described<TResult>(string description, Func<TResult> action)
        {
            try
            {
                return action();
            }
            catch (TimeoutException ex)
            {
                throw new TimeoutException(GRZ.ZZ(79143) + description + GRZ.ZZ(79156) + ex.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(GRZ.ZZ(79143) + description + GRZ.ZZ(79156) + IBL.XZ(ex));
            }
        }

        private byte[] Wait_For_Ready(int num_bytes, int timeout_msec = -1)
        {
            // -1 means use the default. Any other negative value is rejected. A value of 0
            // disables the time limit, because the break below needs a positive timeout.
            if (timeout_msec == -1)
            {
                timeout_msec = API_Ready_Default_Timeout;
            }

            if (timeout_msec < 0)
            {
                throw new ArgumentException(GRZ.ZZ(79001));
            }

            Stopwatch watch = new StopwatchEx(true);
            while (true)
            {
                var reply = REPLY(num_bytes);
                var first_byte = reply[0];
                if (API_Ready(first_byte)) return reply;
                // Time is checked only after a read that was not ready, so at least one REPLY
                // always happens. With the default 250, a device that never becomes ready raises
                // the timeout on the first poll after 250 ms.
                if (timeout_msec > 0 && watch.ElapsedMilliseconds > timeout_msec) break;
            }
            throw new TimeoutException(string.Format(GRZ.ZZ(79034), timeout_msec));
        }
    }
}
