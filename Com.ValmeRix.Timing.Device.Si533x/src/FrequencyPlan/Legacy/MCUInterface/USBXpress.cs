/*
 * Wraps a native USB library through P/Invoke: static extern declarations bound to SiUSBXp.Dll,
 * plus two managed helpers. Each native call returns an Int32 status, which GetUSBXpressError
 * turns into a name. SI_Open yields the handle that the read, write, queue, flush and close calls
 * take, so it must succeed before any of them are used. The SI_* fields have no initializers and
 * read as 0 unless assigned. GetUSBXpressError uses its own literal codes rather than these
 * fields.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
    public class USBXpress
    {
        // Internal Constants
        public static Int32 SI_RETURN_SERIAL_NUMBER;
        public static Int32 SI_RETURN_DESCRIPTION;
        public static Int32 SI_RETURN_VID;
        public static Int32 SI_RETURN_PID;

        // Public Constants
        // SI_STATUS Values
        public static Int32 SI_SUCCESS;
        public static Int32 SI_DEVICE_NOT_FOUND;
        public static Int32 SI_INVALID_HANDLE;
        public static Int32 SI_READ_ERROR;
        public static Int32 SI_RX_QUEUE_NOT_READY;
        public static Int32 SI_WRITE_ERROR;
        public static Int32 SI_RESET_ERROR;
        public static Int32 SI_INVALID_PARAMETER;
        public static Int32 SI_INVALID_REQUEST_LENGTH;
        public static Int32 SI_DEVICE_IO_FAILED;
        public static Int32 SI_INVALID_BAUDRATE;
        public static Int32 SI_FUNCTION_NOT_SUPPORTED;
        public static Int32 SI_GLOBAL_DATA_ERROR;
        public static Int32 SI_SYSTEM_ERROR_CODE;
        public static Int32 SI_READ_TIMED_OUT;
        public static Int32 SI_WRITE_TIMED_OUT;

        // SI_STATUS Values progressive definitions
        public static Int32 SI_NO_OVERRUN;
        public static Int32 SI_RX_EMPTY;
        public static Int32 SI_RX_OVERRUN;
        public static Int32 SI_RX_READY;

        // Maximum length for string descriptors
        public static Int32 SI_MAX_DEVICE_STRLEN;

        // Maximum Read Size
        public static Int32 SI_MAX_READ_SIZE;
        // Maximum Write Size
        public static Int32 SI_MAX_WRITE_SIZE;

        /// <summary>
        /// Writes the number of attached devices through the ref argument and returns a status
        /// code.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_GetNumDevices")]
        public static extern Int32 SI_GetNumDevices(ref UInt32 lpwdNumDevices);

        /// <summary>
        /// The string comes back into a caller-owned byte array passed by ref to its first element.
        /// dwFlags selects which string is returned. ConvertToString then trims the result at the
        /// first NUL.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_GetProductString")]
        public static extern Int32 SI_GetProductString(UInt32 dwDeviceNum, ref byte lpvDeviceString,
                                                        UInt32 dwFlags);

        /// <summary>
        /// On success, cyHandle receives the handle used by SI_Read, SI_Write, SI_CheckRXQueue,
        /// SI_FlushBuffers and SI_Close.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_Open")]
        public static extern Int32 SI_Open(UInt32 dwDevice, ref UInt32 cyHandle);

        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_Close")]
        public static extern Int32 SI_Close(UInt32 cyHandle);

        /// <summary>
        /// lpBuffer is the first element of a buffer that must hold dwBytesToRead bytes. The count
        /// actually read comes back through lpdwBytesreturned. lpOverlapped is declared as a plain
        /// Int32.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_Read")]
        public static extern Int32 SI_Read(UInt32 cyHandle, ref byte lpBuffer, Int32 dwBytesToRead,
                                            ref Int32 lpdwBytesreturned, Int32 lpOverlapped);

        /// <summary>
        /// Sends dwBytesToWrite bytes starting at lpBuffer and reports the number written through
        /// lpdwBytesWritten.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_Write")]
        public static extern Int32 SI_Write(UInt32 cyHandle, ref byte lpBuffer, Int32 dwBytesToWrite,
                                            ref Int32 lpdwBytesWritten, Int32 lpOverlapped);

        /// <summary>
        /// Unlike the I/O calls, the timeout calls take no handle argument.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_SetTimeouts")]
        public static extern Int32 SI_SetTimeouts(Int32 dwReadTimeout, Int32 dwWriteTimeout);

        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_GetTimeouts")]
        public static extern Int32 SI_GetTimeouts(ref Int32 lpdwReadTimeout, ref Int32 lpdwWriteTimeout);

        /// <summary>
        /// Reports the number of bytes waiting and a queue status word through its two ref
        /// arguments.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_CheckRXQueue")]
        public static extern Int32 SI_CheckRXQueue(UInt32 cyHandle, ref UInt32 lpdwNumBytesInQueue, 
                                                    ref UInt32 lpdwQueueStatus);

        /// <summary>
        /// Two byte flags choose whether the transmit buffer, the receive buffer, or both are
        /// flushed.
        /// </summary>
        [DllImport("SiUSBXp.Dll", EntryPoint = "SI_FlushBuffers")]
        public static extern Int32 SI_FlushBuffers(UInt32 cyHandle, byte flushTransmit, byte flushReceived);

        /// <summary>
        /// This function take a byte array and returns the string format
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ConvertToString(byte[] str)
        {
            // Decodes every byte of the array as ASCII, including padding after the text. A null
            // array throws when its Length is read.
            string value = System.Text.Encoding.ASCII.GetString(str, 0, str.Length);
                // Cuts the string at the first NUL. For example, the bytes 'A','B',0,0 give "AB",
                // while a buffer with no NUL is returned whole.
                int v = value.IndexOf("\0");
            if (v < 0)
                return value;
            return value.Substring(0, v);

        }

        /// <summary>
        /// This function takes the status code of the error
        /// and returns the message of the error
        /// </summary>
        /// <param name="USBXpressStatus"></param>
        /// <returns></returns>
        public static string GetUSBXpressError(int USBXpressStatus)
        {
            // Maps a raw status code to its name. 0xFF is listed apart from the contiguous run
            // 0x00 to 0x0E.
            switch (USBXpressStatus)
            {
                case 0x00:
                    return "SI_SUCCESS";
                case 0xFF:
                    return "SI_DEVICE_NOT_FOUND";
                case 0x01:
                    return "SI_INVALID_HANDLE";
                case 0x02:
                    return "SI_READ_ERROR";
                case 0x03:
                    return "SI_RX_QUEUE_NOT_READY";
                case 0x04:
                    return "SI_WRITE_ERROR";
                case 0x05:
                    return "SI_RESET_ERROR";
                case 0x06:
                    return "SI_INVALID_PARAMETER";
                case 0x07:
                    return "SI_INVALID_REQUEST_LENGTH";
                case 0x08:
                    return "SI_DEVICE_IO_FAILED";
                case 0x09:
                    return "SI_INVALID_BAUDRATE";
                case 0x0A:
                    return "SI_FUNCTION_NOT_SUPPORTED";
                case 0x0B:
                    return "SI_GLOBAL_DATA_ERROR";
                case 0x0C:
                    return "SI_SYSTEM_ERROR_CODE";
                case 0x0D:
                    return "SI_READ_TIMED_OUT";
                case 0x0E:
                    return "SI_WRITE_TIMED_OUT";
            }
            // Any code outside 0x00 to 0x0E and 0xFF, such as 0x0F, falls through to this text.
            return "Non existing error";
        }
    }
}
