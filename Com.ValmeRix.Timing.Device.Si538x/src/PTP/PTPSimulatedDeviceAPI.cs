using System;
using System.Collections.Generic;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// A simulated PTP board: its files live in a folder of its own under the temporary folder
    /// instead of on the board's ramdisk, and its UID is made up from its port number.
    /// </summary>
    public class PTPSimulatedDeviceAPI : PTPDeviceAPI
    {
        /// <summary>
        /// One simulated board of each clock type, on ports 1 to 3.
        /// </summary>
        public static List<PTPDeviceAPI> Create_Simulate_Devices()
        {
            var list = new List<PTPDeviceAPI>();
            int port = 1;
            foreach (PTPClockType t in Enum.GetValues(typeof(PTPClockType)))
            {
                var d = new PTPSimulatedDeviceAPI(port++, t);
                d.Refresh_Unique_ID();
                list.Add(d);
            }
            return list;
        }

        PTPSimulatedDeviceAPI(int port_num, PTPClockType clock_type) : base(port_num)
        {
            Clock_Type = clock_type;
        }

        public override void Refresh_Unique_ID()
        {
            UID = "5100" + Port_Num.ToString("X4");
        }

        protected override bool File_Exists(string filename)
        {
            return File.Exists(Path.Combine(Remote_Directory(), filename));
        }

        protected override void Send_File(string local_pathname, string remote_filename)
        {
            Directory.CreateDirectory(Remote_Directory());
            File.Copy(local_pathname, Path.Combine(Remote_Directory(), remote_filename), true);
        }

        protected override void Receive_File(string remote_filename, string local_pathname)
        {
            File.Copy(Path.Combine(Remote_Directory(), remote_filename), local_pathname, true);
        }

        protected override string Remote_Directory()
        {
            return Path.Combine(Path.GetTempPath(), "PTPSimulatedBoards", UID);
        }
    }
}
