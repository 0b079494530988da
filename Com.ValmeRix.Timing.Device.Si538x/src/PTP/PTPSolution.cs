using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using A;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// The PTP stack's own settings, shown in the stack window's property grid. The code states
    /// none of its fields, so it is declared in its plainest form.
    /// </summary>
    [Serializable]
    public class PTPStackConfig : NotifyPropertyChanged
    {
    }

    /// <summary>
    /// One board's configuration: the DUT design and the PTP stack settings. A new configuration
    /// is Virgin until it has been written to a board.
    /// </summary>
    [Serializable]
    public class PTPDeviceConfig : NotifyPropertyChanged
    {
        public PTPDeviceConfig()
        {
        }

        public PTPDeviceConfig(PartID part_id)
        {
            m_DUT = new Si538xDesign(part_id);
            m_Stack = new PTPStackConfig();
        }

        bool m_Virgin = true;
        public bool Virgin
        {
            get => m_Virgin;
            set { m_Virgin = value; OnPropertyChanged(); }
        }

        Si538xDesign m_DUT;
        public Si538xDesign DUT
        {
            get => m_DUT;
            set { m_DUT = value; OnPropertyChanged(); }
        }

        PTPStackConfig m_Stack;
        public PTPStackConfig Stack
        {
            get => m_Stack;
            set { m_Stack = value; OnPropertyChanged(); }
        }
    }

    /// <summary>
    /// A device as a solution file stores it: its UID, clock type and configuration.
    /// </summary>
    [Serializable]
    public class PTPSolutionDevice
    {
        public string UID;
        public PTPClockType Clock_Type;
        public PTPDeviceConfig Config;
    }

    /// <summary>
    /// A set of PTP devices and their configurations, saved to and read from a solution file
    /// (and, with one device, the board's own ptp4l_complete.xml).
    /// </summary>
    [Serializable]
    public class PTPSolution : XmlSerializableClass<PTPSolution>
    {
        public List<PTPSolutionDevice> Devices = new List<PTPSolutionDevice>();

        public PTPSolution()
        {
        }

        public PTPSolution(PTPDeviceAPICollection devices)
        {
            Devices = devices.All.Select(d => new PTPSolutionDevice() { UID = d.UID, Clock_Type = d.Clock_Type, Config = d.Config }).ToList();
        }

        [XmlIgnore]
        public new string Filename
        {
            get => base.Filename;
            set => Set_Filename(value);
        }

        public static PTPSolution LoadXml(string filename) => Restore(filename, compression_mode.no_compress);
        public void SaveXml(string filename) => Save(filename, false);

        public static PTPSolution Deserialize_File(string filename) => Restore(filename, compression_mode.auto);
        public void Serialize_File(string filename) => Save(filename, false);
    }

    /// <summary>
    /// The PTP devices known at one time, grandmasters first, then boundary clocks, then slaves.
    /// </summary>
    public class PTPDeviceAPICollection
    {
        List<PTPDeviceAPI> m_All = new List<PTPDeviceAPI>();
        public List<PTPDeviceAPI> All => m_All;

        public int Count => m_All.Count;

        /// <summary>
        /// The devices that follow no master, the tops of the device tree.
        /// </summary>
        public IEnumerable<PTPDeviceAPI> Root => m_All.Where(d => d.Master == null);

        public PTPDeviceAPICollection()
        {
        }

        public PTPDeviceAPICollection(IEnumerable<PTPDeviceAPI> devices)
        {
            m_All.AddRange(devices);
            m_All.Sort(new PTPDeviceAPI.SortComparer());
            foreach (var d in m_All)
            {
                if (d.Slaves == null) d.Slaves = new List<PTPDeviceAPI>();
            }
        }

        /// <summary>
        /// The offline devices of a solution file.
        /// </summary>
        public PTPDeviceAPICollection(PTPSolution solution)
            : this(solution.Devices.Select(x => (PTPDeviceAPI)new PTPOfflineDeviceAPI(x)))
        {
        }

        public void Clear()
        {
            m_All.Clear();
        }
    }

    /// <summary>
    /// A device of a solution file: not connected (port 0), it holds the stored configuration.
    /// </summary>
    public class PTPOfflineDeviceAPI : PTPDeviceAPI
    {
        public PTPOfflineDeviceAPI(PTPSolutionDevice device) : base(0)
        {
            UID = device.UID;
            Clock_Type = device.Clock_Type;
            Set_Config(device.Config);
        }
    }
}
