/*
 * Runs a Si538x evaluation board as a clock generator through IClockGenAPI. Bootstrap stores the
 * device API that every other method reads and casts to Si538xAPI, writes a saved design from the
 * stream, turns outputs 1 to 9 off, waits 200 ms and then sets the OE signal false. After that,
 * Set_Output and Set_DUT_Signal change one output or one named pin at a time.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc.EVBTesting
{
    public class Si5380ClockGenAPI : IClockGenAPI
    {
        private IDUTEVBDeviceAPI api;

        public Si5380ClockGenAPI()
        {
            // Empty
        }

        public IDUTEVBDeviceAPI API
        {
            get { return api; }
            set { api = value; }
        }

        public void Bootstrap(IDUTEVBDeviceAPI gen_api, System.IO.Stream project_stream)
        {
            // This must come first, because the design write, the output loop and the OE call
            // below all read API.
            API = gen_api;

            // Load the pre-generated project
            SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>.Restore(project_stream).Write(API);

            // Disable all outputs
            Enumerable.Range(1, 9).ForAll(x => Set_Output(x, false));

            // wait 200ms to make sure a system reference clock is generated
            Thread.Sleep(200);

            // Disable the output early (so we pass the idd_incremental test)
            ((API as Si538xAPI).CEVB as Si538xCEVB).Set_DUT_Signal(Si538xPinID.OE, false);
        }

        public void Set_DUT_Signal(string pin_id, bool enable)
        {
            Si538xPinID dpin_id = pin_id.ToEnumByName<Si538xPinID>();
            ((API as Si538xAPI).CEVB as Si538xCEVB).Set_DUT_Signal(dpin_id, enable);        
        }

        public void Set_Output(int output_index, bool? enabled)
        {
            Si538xEasyDUT.OutputClockState update_state = Si538xEasyDUT.OutputClockState.Enabled;

            // true gives Enabled, false gives Disabled and null gives Unused, so the Enabled value
            // set on the line above is always replaced.
            if(enabled.HasValue) {
                if(enabled.Value)
                {
                    update_state = Si538xEasyDUT.OutputClockState.Enabled;
                } else {
                    update_state = Si538xEasyDUT.OutputClockState.Disabled;
                }
            } else {
                update_state = Si538xEasyDUT.OutputClockState.Unused;
            }

            // A new object is built on every call from the part ID and die revision, so each call
            // writes one output by itself, and the Bootstrap loop makes nine separate writes.
            Si538xEasyDUT easy_dut = new Si538xEasyDUT(API.Part_ID, (API as Si538xAPI).Die_Revision);
            easy_dut.Set_Output_State(output_index, update_state);
            easy_dut.Write(API.DUT);
        }
    }
}
