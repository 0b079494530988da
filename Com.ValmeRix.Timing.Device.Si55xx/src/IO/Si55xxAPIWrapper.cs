/*
 * Chooses the MCU transport driver used to reach the device. On an EVB, the board's own SPI or I2C
 * driver is returned. Otherwise each driver is built over the field programmer's MCU on first use
 * and cached in a private field. MAny picks I2C or SPI, from the EVB's DUT I2C bus or from the
 * field programmer preferences, and FWAPI builds a firmware API over that choice.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public class Si55xxAPIWrapper : FieldProgrammerOrEVBAPIWrapper<Si55xxAPI, Si55xxDUT>
    {
        public MCUDeviceSPIDriver MSPI
        {
            get
            {
                if (Is_EVB)
                {
                    return API_EVB.EVB.MSPI;
                }


                // The field programmer driver is created once and reused by every later call.
                if (_MSPI == null)
                {
                    _MSPI = new MCUDeviceSPIDriver(API_FP.MCU);
                }

                return _MSPI;
            }
        }

        public MCUDeviceI2CDriver MI2C
        {
            get
            {
                if (Is_EVB)
                {
                    return API_EVB.EVB.MI2C;
                }
                if (_MI2C == null)
                {
                    _MI2C = new MCUDeviceI2CDriver(API_FP.MCU);
                }
                return _MI2C;
            }
        }

        public MCUDeviceDriverBase MAny
        {
            get
            {
                // This branch tests API_EVB directly, while MSPI and MI2C test Is_EVB.
                if (API_EVB != null)
                {
                    // I2C is chosen when the board exposes a DUT I2C bus, and SPI otherwise.
                    return API_EVB.EVB.DUT_I2C != null ? (MCUDeviceDriverBase)MI2C : (MCUDeviceDriverBase)MSPI;
                }
                

                return FP_Prefs.Is_I2C ? (MCUDeviceDriverBase)MI2C : (MCUDeviceDriverBase)MSPI;
            }
        }

        private MCUDeviceSPIDriver _MSPI;
        private MCUDeviceI2CDriver _MI2C;

        public Si55xxAPIWrapper(IDUTEVBDeviceAPI api) : base(api)
        {
        }

        /// <summary>
        /// Each call builds a new firmware API object over whichever driver MAny selects at that
        /// moment.
        /// </summary>
        public Si55xxFWAPI FWAPI()
        {
            return new Si55xxFWAPI(MAny);
           
        }
    }
}
