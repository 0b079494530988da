/*
 * Thin MCU class for the SiMock1 board that passes either a USBXpress device or an offline flag to
 * CommonMCU1.
 */
using System;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    [Serializable]
    public class SiMock1CEVBMCU : CommonMCU1
	{
        public SiMock1CEVBMCU(USBXpressDevice usb) : base(usb)
		{
		}

		public SiMock1CEVBMCU(Boolean offline) : base(offline)
		{
		}
	}
}
