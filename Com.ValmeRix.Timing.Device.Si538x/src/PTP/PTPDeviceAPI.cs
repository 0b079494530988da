using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.IO;

using Com.ValmeRix.Timing.Misc;
using A;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    public class PTPDeviceAPI
    {
        /// <summary>
        /// Orders devices so that grandmasters come first, then boundary clocks, then slaves;
        /// devices of the same clock type are ordered by UID.
        /// </summary>
        public class SortComparer : IComparer<PTPDeviceAPI>
        {
            public int Compare(PTPDeviceAPI a, PTPDeviceAPI b)
            {
                // Same type falls back to the UID, so the order among equal roles stays stable
                // between discoveries.
                if (a.Clock_Type == b.Clock_Type) return a.UID.CompareTo(b.UID);

                //  Grandmasters go first,
                //  then boundaries,
                //  then slaves.
                if (a.Clock_Type == PTPClockType.Grandmaster) return -1;
                if (b.Clock_Type == PTPClockType.Grandmaster) return 1;
                if (a.Clock_Type == PTPClockType.Boundary) return -1;
                if (b.Clock_Type == PTPClockType.Boundary) return 1;

                return 1;
            }
        }

        public class DeviceChangeEventArgs : Com.ValmeRix.Timing.Device.API.BOList
        {
            public PelsaRel<PTPDeviceAPI> Same = new PelsaRel<PTPDeviceAPI>();
            public PelsaRel<PTPDeviceAPI> Added = new PelsaRel<PTPDeviceAPI>();
            public PelsaRel<PTPDeviceAPI> Removed = new PelsaRel<PTPDeviceAPI>();
        }

        static EventHandler<DeviceChangeEventArgs> m_DeviceChange;
        /// <summary>
        /// Subscribing and unsubscribing use a lock-free compare-and-swap loop. If another thread
        /// changes the handler field between the read and the swap, the loop retries with the new
        /// value, so no subscription is lost.
        /// </summary>
        public static event EventHandler<DeviceChangeEventArgs> DeviceChange
        {
            add
            {
                EventHandler<DeviceChangeEventArgs> nextHandler = m_DeviceChange, prevHandler;
                do
                {
                    prevHandler = nextHandler;
                    EventHandler<DeviceChangeEventArgs> m = (EventHandler<DeviceChangeEventArgs>)Delegate.Combine(prevHandler, value);
                    nextHandler = System.Threading.Interlocked.CompareExchange(ref m_DeviceChange, m, prevHandler);
                }
                while (nextHandler != prevHandler);
            }
            remove
            {
                EventHandler<DeviceChangeEventArgs> nextHandler = m_DeviceChange, prevHandler;
                do
                {
                    prevHandler = nextHandler;
                    EventHandler<DeviceChangeEventArgs> m = (EventHandler<DeviceChangeEventArgs>)Delegate.Remove(prevHandler, value);
                    nextHandler = System.Threading.Interlocked.CompareExchange(ref m_DeviceChange, m, prevHandler);
                }
                while (nextHandler != prevHandler);
            }
        }

        public enum ConfigChangeType
        {
            Full,
            Property
        }

        public class ConfigChangeEventArgs : EventArgs
        {
            public ConfigChangeType Type;
        }

        static EventHandler<ConfigChangeEventArgs> m_ConfigChange;
        /// <summary>
        /// Uses the same compare-and-swap subscription scheme as DeviceChange.
        /// </summary>
        public static event EventHandler<ConfigChangeEventArgs> ConfigChange
        {
            add
            {
                EventHandler<ConfigChangeEventArgs> nextHandler = m_ConfigChange, prevHandler;
                do
                {
                    prevHandler = nextHandler;
                    EventHandler<ConfigChangeEventArgs> m = (EventHandler<ConfigChangeEventArgs>)Delegate.Combine(prevHandler, value);
                    nextHandler = System.Threading.Interlocked.CompareExchange(ref m_ConfigChange, m, prevHandler);
                }
                while (nextHandler != prevHandler);
            }
            remove
            {
                EventHandler<ConfigChangeEventArgs> nextHandler = m_ConfigChange, prevHandler;
                do
                {
                    prevHandler = nextHandler;
                    EventHandler<ConfigChangeEventArgs> m = (EventHandler<ConfigChangeEventArgs>)Delegate.Remove(prevHandler, value);
                    nextHandler = System.Threading.Interlocked.CompareExchange(ref m_ConfigChange, m, prevHandler);
                }
                while (nextHandler != prevHandler);
            }
        }

        /// <summary>
        /// When this is true, Discover uses simulated boards and never enumerates USB.
        /// </summary>
        public static bool Simulate_EVBs = true;

        int m_Port_Num;
        public int Port_Num 
        { 
            get => m_Port_Num;
            private set => m_Port_Num = value;
        }

        SimpleTimingLogger m_Logger;
        public SimpleTimingLogger Logger
        {
            get => m_Logger;
            private set => m_Logger = value;
        }
     

        PTPClockType m_Clock_Type;
        public PTPClockType Clock_Type 
        { 
            get => m_Clock_Type; 
            protected set => m_Clock_Type = value; 
        }

        PTPDeviceAPI m_Master;
        public PTPDeviceAPI Master
        {
            get => m_Master;
            internal set => m_Master = value;
        }

        List<PTPDeviceAPI> m_Slaves;
        public List<PTPDeviceAPI> Slaves
        {
            get => m_Slaves;
            internal set => m_Slaves = value;
        }
             
        /// <summary>
        /// A port number of zero marks a device with no physical connection.
        /// </summary>
        public bool Is_Offline => Port_Num == 0;
        public bool Is_Online => !Is_Offline;

        PTPDeviceConfig m_Config;
        public PTPDeviceConfig Config { get => m_Config; private set => m_Config = value; }

        string m_UID;
        public virtual string UID 
        { 
            get => m_UID; 
            protected set => m_UID = value; 
        }

        protected PTPDeviceAPI(int port_num)
        {
            Port_Num = port_num;
        }

        static int m_Num_Times_Discover_Called;
        public static int Num_Times_Discover_Called
        {
            get => m_Num_Times_Discover_Called;
            private set => m_Num_Times_Discover_Called = value;
        }

        static object DISCOVER_LOCK = new object();
        public static PTPDeviceAPICollection Devices = new PTPDeviceAPICollection();
        /// <summary>
        /// Rebuilds Devices from scratch and returns how many were found. The DISCOVER_LOCK
        /// serializes concurrent calls.
        /// </summary>
        public static int Discover()
        {
            lock (DISCOVER_LOCK)
            {
                Num_Times_Discover_Called++;

                //  Save off who currently knows about as a starting point
                var before = Devices.All.ToList();

                var got_now = new List<PTPDeviceAPI>();

                var change = new DeviceChangeEventArgs();

                if (Simulate_EVBs)
                {
                    // Simulated devices never match earlier ones. Every previous device is
                    // reported as removed and every new one as added, and Same stays empty.
                    got_now.AddRange(PTPSimulatedDeviceAPI.Create_Simulate_Devices());

                    change.Removed.AddRange(before);
                    change.Added.AddRange(got_now);
                }
                else
                {
                    foreach (var id in USBXp1.Enumerate())
                    {
                        var d = new PTPDeviceAPI(id);
                        // The UID has to be read before matching, because devices are matched to
                        // earlier ones only by UID and not by port.
                        d.Refresh_Unique_ID();

                        var exists = before.Find(x => x.UID == d.UID);

                        if (exists != null)
                        {
                            // Same receives the freshly created object, not the earlier instance.
                            // Callers holding the old instance keep a stale object.
                            change.Same.Add(d);
                            // Whatever remains in before after the loop has disappeared, and is
                            // reported as Removed.
                            before.Remove(exists);
                        }
                        else
                        {
                            change.Added.Add(d);
                        }

                        got_now.Add(d);
                    }

                    change.Removed.AddRange(before);
                }

                var list = new PelsaRel<string>();

                if (change.Added.Count > 0)
                {
                    list.Add("Added: " + change.Added.ToStringEnum(", "));
                }

                if (change.Removed.Count > 0)
                {
                    list.Add("Removed: " + change.Removed.ToStringEnum(", "));
                }

                if (change.Same.Count > 0)
                {
                    list.Add("Already had access to: " + change.Same.ToStringEnum(", "));
                }

                change.Message = list.ToStringEnum(", ");

                // The message is empty only when nothing was added, removed or kept. In that case
                // no event is raised.
                if (!String.IsNullOrEmpty(change.Message))
                {
                    // The event fires before Devices is replaced. Handlers that read Devices still
                    // see the previous set, and the new devices have no Config yet.
                    OnDeviceChange(change);
                }

                Devices = new PTPDeviceAPICollection(got_now);

                foreach (var d in Devices.All)
                {
                    // Configs are loaded only after the whole set is in place. Each load raises a
                    // Full ConfigChange.
                    d.Do_The_Rest_Of_Initial_Discovery();
                }

                return Devices.Count;
            }
        }

        public static void Undiscover()
        {
            foreach (var d in Devices.All)
            {
                USBXp1.Release(d.Port_Num);
            }

            Devices.Clear();
        }

        public virtual void Dispose()
        {
        }

        public virtual void Refresh_Unique_ID()
        {
            // Reads the board's SoC UID by running a shell command over the USB link.
            var result = USBXp1.Transact(Port_Num, "cat /sys/devices/soc0/soc_uid", 3000);
            // The UID is the hex digits that follow a leading "0x". Any other reply aborts
            // discovery with an exception.
            var fmatch = Regex.Match(result, @"^0x([0-9a-fA-F]*)");
            if (fmatch .Success)
            {
                UID = fmatch.Result("$1");
            }
            else
            {
                throw new Exception("Format mismatch in Unique ID");
            }
        }

        public override string ToString() => Clock_Type_Label() + " " + UID + " (" + Port_Num.ToString();

        public string Clock_Type_Label(bool include_t_prefix = true)
        {
            return ClockTypeLabels.Format(Clock_Type, include_t_prefix);
        }

        bool m_Has_Unwritten_Changes;
        public bool Has_Unwritten_Changes 
        { 
            get => m_Has_Unwritten_Changes; 
            private set => m_Has_Unwritten_Changes = value; 
        }


        /// <summary>
        /// Any edit to the current Config marks the device dirty and raises a Property-level
        /// ConfigChange.
        /// </summary>
        void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Has_Unwritten_Changes = true;

            Send_Config_Change(ConfigChangeType.Property);
        }

        protected static void OnDeviceChange(DeviceChangeEventArgs e)
        {
            EventHandler<DeviceChangeEventArgs> handler = m_DeviceChange;
            if (handler != null)
                handler(null, e);
        }

        static void Send_Config_Change(ConfigChangeType t)
        {     
            EventHandler<ConfigChangeEventArgs> handler = m_ConfigChange;
            if (handler != null)
            {
                var e = new ConfigChangeEventArgs();
                e.Type = t; 
                handler(null, e);
            }
        }

        public void Read_Config_From_EVB()
        {
            Set_Config(Do_Read_Config());
        }

        protected virtual PTPDeviceConfig Do_Read_Config()
        {
            var filename = Path.GetTempFileName();
            try
            {
                // The remote file holds a whole PTPSolution, and only its first device's config is
                // used. The temp file is deleted even if the transfer or parse fails.
                Receive_File("ptp4l_complete.xml", filename);
                var sol = PTPSolution.LoadXml(filename);
                return sol.Devices[0].Config;
            }
            finally 
            {
                FileIOShim.Delete(filename, true);
            }
        }

        protected virtual bool Has_Config_File()
        {
            return File_Exists("ptp4l_complete.xml");
        }

        protected virtual bool File_Exists(string filename)
        {
            return USBXp1.File_Exists(Port_Num, filename);
        }

        /// <summary>
        /// The dirty flag is cleared only after Do_Write_Config returns. A failed transfer leaves
        /// the changes marked unwritten.
        /// </summary>
        public void Write_Config_To_EVB()
        {
            //  Client is supposed to have called Si538x_EVB_Config_Chip_Control.Validate() and 
            //  provide us our PTP settings
        
            Config.Virgin = false;
            // Virgin is cleared before the write so that the flag is stored in the file on the
            // board.
            Do_Write_Config(Config);

            Has_Unwritten_Changes = false;
        }


        /// <summary>
        /// Implementations:
        ///   serialize to .xml
        /// </summary>
        protected virtual void Do_Write_Config(PTPDeviceConfig config)
        {
            //  Serialize to a temp file
            var tfm = Path.GetTempFileName();
            try
            {
                var p = new PTPSolution()
                {
                    Devices = new List<PTPSolutionDevice>() { new PTPSolutionDevice() { Config = config } }
                };
                p.SaveXml(tfm);

                //  Send the file over
                Send_File(tfm, "ptp4l_complete.xml");
            }
            finally
            {
                FileIOShim.Delete(tfm, true);
            }
        }

        protected virtual void Send_File(string local_pathname, string remote_filename)
        {
            USBXp1.SendFile(Port_Num, local_pathname, Path.Combine(Remote_Directory(), remote_filename));
        }

        protected virtual void Receive_File(string remote_filename, string local_pathname)
        {
            USBXp1.ReceiveFile(Port_Num, Path.Combine(Remote_Directory(), remote_filename), local_pathname);
        }

        protected virtual string Remote_Directory()
        {
            return "/mnt/ramdisk/install/ptp";
        }

        /// <summary>
        /// Boards without a config file get a default Si5387 config. This default is not written to
        /// the board until Write_Config_To_EVB is called.
        /// </summary>
        internal virtual void Do_The_Rest_Of_Initial_Discovery()
        {
            if (Has_Config_File())
            {
                Read_Config_From_EVB();
            }
            else
            {
                Set_Config(new PTPDeviceConfig(PartID.Si5387));                        
            }
        }

        /// <summary>
        /// Replaces the config and raises a Full change. The device's handler is detached from the
        /// old config first, so later edits to the old object no longer mark this device dirty.
        /// </summary>
        protected void Set_Config(PTPDeviceConfig config)
        {
            if (Config != null)
            {
                Config.PropertyChanged -= Config_PropertyChanged;
            }

            Config = config;

            // The flag is reset before subscribing, so a freshly set config always starts clean.
            Has_Unwritten_Changes = false;

            // A null config throws here.
            Config.PropertyChanged += Config_PropertyChanged;

            Send_Config_Change(ConfigChangeType.Full);
        }
    }
}
