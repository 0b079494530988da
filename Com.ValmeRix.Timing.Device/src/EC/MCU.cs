using A;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Com.ValmeRix.Timing.Device.EC
{
    /// <summary>
    ///  This class interfacaes between the request level and the API level.
    ///  Requests are calls directly from the user, APIs are buolt from 1 - n requests.
    ///  This class assumes that only one request occurs at a time.
    /// </summary>
    [Serializable]
    public class MCU : RequestAPIBase, IDisposable
    {
        protected override LogSource Log_Source { get { return LogSource.MCU; } }
        /// <summary>
        /// The detached check asks the device itself, so every logged request fails fast once the
        /// board is unplugged.
        /// </summary>
        protected override bool Throw_Detached_Exception { get { return !USB.Is_Attached; } }

        /// <summary>
        /// if we should save transactions for selected request to this.last_transaction
        /// </summary>
        public bool Record_Transactions ;

        /// <summary>
        /// information saved from last_transaction if Record_Transactions is true
        /// </summary>
        public class Transaction : TransactionLogRecord
        {
            public DateTime Timestamp;
            public string Description;
            public byte[] Sent;
            public int NumBytesToRead;
            public byte[] Received;
            public int Timeout;

            private Exception exception;
            public Exception Exception
            {
                get { return exception; }
                internal set { exception = value; }
            }
            public bool Is_Success { get { return this.Exception == null; } }
        }

        public class TransactionList : List<Transaction>
        {
        }

        /// <summary>
        /// Progress of a firmware update through the bootloader: its start and stop page, the
        /// page reached, and its end.
        /// </summary>
        public class FirmwareStartProgressEventArgs : EventArgs
        {
            public int Start;
            public int Stop;
            // The Si5332 burner's names for the range.
            public int Minimum { get { return Start; } }
            public int Maximum { get { return Stop; } }
        }

        public class FirmwareProgressEventArgs : EventArgs
        {
            public int CurrentProgress;
            // The Si5332 burner's name.
            public int Percentage { get { return CurrentProgress; } }
        }

        public class FirmwareEndProgressEventArgs : EventArgs
        {
        }

        /// <summary>
        /// keeps a list of all transactions from oldest to most recent
        /// </summary>
        public TransactionList Transaction_Log = new TransactionList();

        /// <summary>
        /// information about the last transaction
        /// </summary>
        public Transaction Last_Transaction;

        /// <summary>
        /// In milliseconds; it is used when a caller passes zero or a negative timeout.
        /// </summary>
        public int Default_Timeout = 1500;
        public int? Override_Timeout;

        /// <summary>
        /// Larger packets are rejected before any I/O. The same limit applies offline.
        /// </summary>
        public readonly int Max_Num_Bytes_In_USB_Packet = 4096;

        /// <summary>
        /// The number of extra attempts; 0 means a single attempt.
        /// </summary>
        public int Num_Retries;

        public MCU(USBXpressDevice usb) : base(usb) { }
        public MCU(bool offline) : base(offline) { }

        protected virtual byte STATUS_CODE_SUCCESS { get { return 0x01; } }
        protected virtual byte STATUS_CODE_FAIL { get { return 0xFA; } }
        protected virtual byte STATUS_CODE_ZERO_DATA_COUNT { get { return 0x0A; } }


        public void Reset_USB_Communication()
        {
            if (Is_Offline) { return; }

            try
            {
                this.USB.Close();
            }
            catch (USBXpressException e)
            {
                throw new MCUCommandException("USB port Communcation close failed.", e);
            }
        }


        /// <summary>
        /// Do a request/response transaction with the EC.
        /// The actual transaction with the MCU is done in here
        /// </summary>
        /// <param name="packet">array of bytes to send to ec</param>
        /// <param name="num_bytes_to_read">number of bytes expected in return packet</param>
        /// <param name="request_overiew_msg">description for log</param>
        /// <param name="timeout_ms">if timeout <= 0, use default.  Otherwise, use given units are msec</param>
        /// <param name="has_status_code_in_return_packet">whether the very first byte im the in return packet should be considered a status code</param>
        /// <param name="excluding_presence_timeout">keeps the given or default timeout even while Override_Timeout is set, so an early query is not cut short</param>
        /// <returns>If offline, returns a byte buffer with byte[0] = 0x01.  If online, returns the resulting bytes of the return packet</returns>
        public byte[] Do_Transaction(byte[] packet, int num_bytes_to_read, string request_overiew_msg, int timeout_ms = -1, bool has_status_code_in_return_packet = true, bool excluding_presence_timeout = false)
        {
            // packet must be non-null; a null packet throws here.
            if (packet.Length > Max_Num_Bytes_In_USB_Packet)
            {
                // we don't want to loose cool delphi writes so we need to keep it this big
                throw new ArgumentException(string.Format("bytes to send is {0}, (> {1}) but we can only send in maxes of {1}",
                                                          packet.Length,
                                                          Max_Num_Bytes_In_USB_Packet));
            }

            if (Is_Offline)
            {
                // The offline result is all zero except for a 0x01 success status in the first
                // byte, so callers that check the status still pass.
                var retVal = new byte[num_bytes_to_read];
                if (retVal.Length > 0)
                {
                    retVal[0] = 0x01;
                }
                return retVal;
            }

            if (timeout_ms <= 0)
            {
                timeout_ms = Default_Timeout;
            }

            // to support 13611 EPROM writes that use huge timeouts but should be finished
            // much sooner, need to override the timeout if this member is set
            if (Override_Timeout.HasValue && !excluding_presence_timeout)
            {
                timeout_ms = Override_Timeout.Value;
            }

            for (var i = 1; i <= Num_Retries + 1; i++)
            {
                // The last attempt runs outside the try, so its exception reaches the caller.
                // Earlier failures only close the USB and retry.
                if (i == Num_Retries + 1)
                {
                    return this.Raw_Do(packet, num_bytes_to_read, request_overiew_msg, timeout_ms, has_status_code_in_return_packet);
                }

                try
                {
                    var retVal = this.Raw_Do(packet, num_bytes_to_read, request_overiew_msg, timeout_ms, has_status_code_in_return_packet);
                    return retVal;
                }
                catch { Reset_USB_Communication(); }
            } // loop to retry

            // Unreachable: the final iteration always returns or throws.
            throw new Exception("Do_Transaction() messed up code somehow");
        }


        private byte[] Raw_Do(byte[] packet, int num_bytes_to_read, string request_overiew_msg, int timeout_ms, bool has_status_code_in_return_packet)
        {
            try
            {
                // A new Transaction is made for every attempt, so each retry is logged on its own.
                Last_Transaction = new Transaction()
                {
                    Sent = packet,
                    NumBytesToRead = num_bytes_to_read,
                    Description = request_overiew_msg,
                    Timestamp = DateTime.Now,
                    Timeout = timeout_ms
                };
                var retVal = Internal_Do(packet, num_bytes_to_read, request_overiew_msg, timeout_ms, has_status_code_in_return_packet);
                Last_Transaction.Received = retVal;
                return retVal;
            }
            catch (Exception e)
            {
                Last_Transaction.Exception = e;
                throw e;
            }
            finally
            {
                // The log is written in finally, so failed attempts are recorded too. The list
                // grows without any bound while recording is on.
                if (Record_Transactions)
                {
                    Transaction_Log.Add(Last_Transaction);
                }
            }
        }

        private byte[] Internal_Do(byte[] packet, int num_bytes_to_read, string request_overiew_msg, int timeout_ms, bool has_status_code_in_return_packet)
        {
            if (num_bytes_to_read < 0)
            {
                throw new MCUCommandException(request_overiew_msg + " cannot read negative number of bytes", null);
            }

            string step = "";
            try
            {
                // The lock is taken inside the try, so the finally always releases it; this
                // assumes Lock never fails without locking.
                USB.Lock();

                // Flushing before the write drops stale bytes from an earlier response, so they
                // cannot be read as this reply.
                USB.Flush_Buffers();

                USBXpress.SetTimeouts(timeout_ms, timeout_ms);

                step = "Write to EC";
                var bytes_written = USB.Write(packet);

                // short cut if zero int bytes to read
                if (num_bytes_to_read == 0)
                {
                    // A write-only command returns an empty array and skips the status check.
                    return new byte[] { };
                }

                USBXpress.CheckRXQueueResult rx_queue = null;

                bool command_in_queue_timeout = true;

                // poll response bufer until enough data has been returned
                Stopwatch stop_watch = new Stopwatch();
                stop_watch.Start();

                while (true)
                {
                    step = "Checking queue";
                    rx_queue = USB.Check_RX_Queue();

                    if (rx_queue.Status == USBXpress.RxCode.QUEUE_SUCCESS)
                    {
                        if (rx_queue.NumBytesInQueue >= num_bytes_to_read)
                        {
                            command_in_queue_timeout = false;
                            break;
                        }
                    }

                    // Polling gives up once more than timeout_ms has elapsed, checking about every
                    // millisecond. A queue error keeps polling until then.
                    if (stop_watch.ElapsedMilliseconds > timeout_ms) { break; }

                    Thread.Sleep(1);
                }

                if (command_in_queue_timeout)
                {
                    throw new MCUResponseTimeoutException(timeout_ms, request_overiew_msg + " timed out waiting "+ timeout_ms+" msec for bytes in response to be found in queue");
                }

                step = "Reading from EC";

                USBXpress.ReadResult rsp = USB.Read(num_bytes_to_read);

                step = "Flushing buffers";
                USB.Flush_Buffers();

                if (has_status_code_in_return_packet)
                {
                    // Reading Data[0] assumes at least one byte was read when status checking is
                    // enabled.
                    byte rsp_status = rsp.Data[0];
                    if (rsp_status != STATUS_CODE_SUCCESS)
                    {
                        var msg = request_overiew_msg + " response did not return code 0x01 in first reply byte: " + rsp.Data[0].ToString("x");
                        if (rsp_status == STATUS_CODE_FAIL) { msg += " (driver default signals failed response)"; }
                        else if (rsp_status == STATUS_CODE_ZERO_DATA_COUNT) { msg += " (driver default signals a zero n-data bytes)"; }
                        byte errorCode = rsp.Data.Any() ? rsp.Data[0] : (byte)0;
                        // 0x0A: no data count, 0xF0: bad command
                        throw new MCUCommandException(msg, null)
                        {
                            Error_Code = errorCode
                        };
                    }
                    // The byte count is only checked when a status byte is expected.
                    if (rsp.ActualNumBytesRead != num_bytes_to_read)
                    {
                        throw new MCUCommandException(request_overiew_msg + " response did not return expected number of bytes in return packet", null);
                    }
                }
                return rsp.Data;
            }
            catch (USBXpressException e)
            {
                throw new MCUCommandException(request_overiew_msg + " failed to perform " + step, e);
            }
            finally
            { USB.Release(); }
        }

        public void Dispose()
        {
            this.USB.Close();
        }

    } // class MCU
}
