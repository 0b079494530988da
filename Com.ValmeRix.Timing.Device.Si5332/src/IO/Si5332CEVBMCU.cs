using System;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
	/// <summary>
	/// The MCU on the CEVB
	/// </summary>
	[Serializable]
	public class Si5332CEVBMCU : CommonMCU1
	{
        public Si5332CEVBMCU(USBXpressDevice usb) : base(usb) { }

        public Si5332CEVBMCU(bool offline) : base(offline) { }

        #region Overrides

        protected override byte[] Unexpected_Board_IDs => new byte[] { 0xff };

        protected override byte[] Unexpected_Board_Revs => new byte[] { 0xff };
        #endregion


        /// <summary>
        /// Tell microcontroller to read ADC samples from the specified port pins and return a uint array of up to 84 ADC samples
        /// </summary>
        /// <param name="port_index">Value from 0 through 5 mapping to port 0 through port 5</param>
        /// <param name="pin_index">Value from 0 through 7, the pin number</param>
        /// <param name="num_samples">Up to 84 total samples - keep this below 84 in order to not exceed the HID report size (Use smaller max for more resistance against USB connectivity failures)</param>
        /// <returns></returns>
        public uint[] Read_ADC_Values(byte port_index, byte pin_index, byte num_samples)
        {
            // The 84 cap matches the response size of num_samples * 3 + 1 bytes; 84 samples need
            // 253 bytes, which keeps the reply inside one HID report.
            if (num_samples > 84)
                throw new ArgumentOutOfRangeException("num_samples", "Must be <= 84");

            byte[] message = new byte[] { OP_CODE_READ_ADC_SAMPLES, port_index, pin_index, num_samples };

            String debug_string = Fast_Mode > 0 ? "" : string.Format("Reading ADC Port {0}.{1}, {2}x", port_index, pin_index, num_samples);

            // This check runs after the debug string is built, so a zero count fails here before
            // any USB traffic; with zero samples the response would carry no data.
            if (num_samples == 0)
                throw new ArgumentOutOfRangeException("Invalid sample size");

            return Run_And_Log_And_Return(debug_string, () =>
            {
                // The response has one leading byte and then three big-endian bytes per sample, so
                // 10 samples expect 31 bytes.
                byte[] resp = Do_Transaction(message, (num_samples * 3) + 1, debug_string);
                uint[] to_return = new uint[num_samples];

                int ret_index = 0;
                // Samples start at offset 1, so sample k sits in bytes 3k+1 to 3k+3; for example,
                // sample 2 is read from bytes 7, 8 and 9.
                for (int i = 1; i < (num_samples * 3); i += 3)
                {
                    to_return[ret_index++] = XomLogic.Bytes_To_UInt_Big24(new byte[]{resp[i], resp[i+1], resp[i+2]});
                }
                return to_return;
            });
        }
    }
}
