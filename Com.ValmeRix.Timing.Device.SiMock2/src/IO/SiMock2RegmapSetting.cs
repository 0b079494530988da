/*
 * Register map setting for SiMock2 that turns its NVM type into a localized label for display.
 */
using System;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.IO;
using System.ComponentModel;

using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    public class SiMock2RegmapSetting : RegmapSetting<SiMock2RegmapRegister>
	{
		public SiMock2RegmapSetting()
			: base()
		{
		}

        public override string NVM_Type_Label(PartID part_id)
        {
            // ICS, Traditional and OTP each map to their own Localizable string.
            switch (this.NVM_Type)
            {
                case NVMType.ICS:
                    {
                        var x = Localizable.DSPLL_NVM_True_ICS_Limited;
                        return x;
                    }
                case NVMType.Traditional:
                    {
                        var x = Localizable.DSPLL_NVM_True_Traditional;
                        return x;
                    }
                case NVMType.OTP:
                    {
                        var x = Localizable.DSPLL_NVM_True_OTP;
                        return x;
                    }
                // Any other NVMType value throws a plain Exception carrying the localized
                // unknown-setting text, so callers get no fallback label.
                default:
                    {
                        throw new Exception(Localizable.DSPLL_NVM_Unknown_Setting);
                    }
            }
        }
    }
}
