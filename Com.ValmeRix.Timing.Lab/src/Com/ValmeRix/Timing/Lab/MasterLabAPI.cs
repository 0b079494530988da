/*
 * Hands out device APIs. The typed Get and GetAll helpers for each family all end in the generic
 * Get<T> and GetAll<T>. These filter MasterDeviceAPIFactory.APIs by type, part ID and MCU board
 * serial. Discovery is lazy: GetAll calls EnsureDiscovered, which runs Discover again when
 * discovery never happened or when the current DUT/EVB API hash codes differ from those recorded
 * at the last discovery. Get<T> requires exactly one match and otherwise throws LabAPIException.
 * The static constructor initializes Globals and registers the part families before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Exc = Com.ValmeRix.Timing.Lab.LabAPIException;
using Com.ValmeRix.Timing.Device.SwitchMatrix.Misc;
using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.Lab
{

    /// <summary>
    /// One API to docile them all.
    /// </summary>
    public static class MasterLabAPI
    {
        public static bool IsEnabled = true;

        static bool isDiscovered = false;
        /// <summary>
        /// Hash codes of the APIs seen at the last non-simulated Discover. EnsureDiscovered
        /// compares them with the APIs present now.
        /// </summary>
        static HashSet<int> discoveredHashes = new HashSet<int>();

        static MasterLabAPI()
        {
            Globals.EnsureInitialized();
            Globals.RegisterPartFamilies();
        }

        /// <summary>
        /// False: [Default] Use all the physially present devices.
        /// True:  Use simulated devices Si533x, Si535x, Si55xx...
        /// </summary>
        public static bool Simulate
        {
            // Forwards to the factory. Changing the value does not by itself start a new
            // discovery.
            get { return Device.API.MasterDeviceAPIFactory.Simulate; }
            set { Device.API.MasterDeviceAPIFactory.Simulate = value; }
        }


        #region === Si538x

        /// <summary>
        /// Returns the single and only intance of the 538x family.
        /// </summary>
        public static Si538xAPI Get538x()
        {
            // PartID.Any applies no part filter. The call throws if zero or several Si538x APIs
            // are present.
            return Get538x(PartID.Any);
        }

        public static Si538xAPI Get538x(PartID partID, string mcuBoardSerial = "")
        {
            return Get<Si538xAPI>(partID, mcuBoardSerial);
        }

        /// <summary>
        /// Sugar
        /// </summary>
        public static ReadOnlyCollection<Si538xAPI> Get538xs()
        {
            return Get538xs(PartID.Any);
        }

        public static ReadOnlyCollection<Si538xAPI> Get538xs(PartID partID, string mcuBoardSerial = "")
        {
            return GetAll<Si538xAPI>(partID, mcuBoardSerial);
        }
        #endregion


        #region === Si5332
        public static Si5332API Get5332()
        {
            return Get5332(PartID.Any);
        }

        public static Si5332API Get5332(PartID partID, string mcuBoardSerial = "")
        {
            return Get<Si5332API>(partID, mcuBoardSerial);
        }

        public static ReadOnlyCollection<Si5332API> Get5332s()
        {
            return Get5332s(PartID.Any);
        }

        public static ReadOnlyCollection<Si5332API> Get5332s(PartID partID, string mcuBoardSerial = "")
        {
            return GetAll<Si5332API>(partID, mcuBoardSerial);
        }

        #endregion

        #region === Si535x beta-stage
        public static Si535xAPI Get535x()
        {
            return Get535x(PartID.Any);
        }

        public static Si535xAPI Get535x(PartID partID, string mcuBoardSerial = "")
        {
            return Get<Si535xAPI>(partID, mcuBoardSerial);
        }

        public static ReadOnlyCollection<Si535xAPI> Get535xs()
        {
            return Get535xs(PartID.Any);
        }

        public static ReadOnlyCollection<Si535xAPI> Get535xs(PartID partID, string mcuBoardSerial = "")
        {
            return GetAll<Si535xAPI>(partID, mcuBoardSerial);
        }

        #endregion


        #region === Si Etc
        public static Si512xAPI Get512x()
        {
            return Get512x(PartID.Any);
        }
        public static Si512xAPI Get512x(PartID partID, string mcuBoardSerial = "")
        {
            return Get<Si512xAPI>(partID, mcuBoardSerial);
        }
        public static ReadOnlyCollection<Si512xAPI> Get512xs()
        {
            return Get512xs(PartID.Any);
        }
        public static ReadOnlyCollection<Si512xAPI> Get512xs(PartID partID, string mcuBoardSerial = "")
        {
            return GetAll<Si512xAPI>(partID, mcuBoardSerial);
        }

        public static Si55xxAPI Get55xx()
        {
            return Get55xx(PartID.Any);
        }
        public static Si55xxAPI Get55xx(PartID partID, string mcuBoardSerial = "")
        {
            return Get<Si55xxAPI>(partID, mcuBoardSerial);
        }
        public static ReadOnlyCollection<Si55xxAPI> Get55xxs()
        {
            return Get55xxs(PartID.Any);
        }
        public static ReadOnlyCollection<Si55xxAPI> Get55xxs(PartID partID, string mcuBoardSerial = "")
        {
            return GetAll<Si55xxAPI>(partID, mcuBoardSerial);
        }
        #endregion



        #region === SwitchMatrix

        public static SwitchMatrixAPI GetSwitchMatrix(string mcuBoardSerial="")
        {
            return Get<SwitchMatrixAPI>(PartID.Any, mcuBoardSerial);
        }


        #endregion


        /// <summary>
        /// Returns all present ('Discovered') API's. 
        /// Note that this baby does not initialize these APIs.
        /// </summary>
        public static ReadOnlyCollection<IDUTEVBDeviceAPI> GetAllDUTEVBs()
        {
            // Reads the factory list directly, without EnsureDiscovered, so it may be empty before
            // the first discovery.
            return MasterDeviceAPIFactory.APIs.OfType<IDUTEVBDeviceAPI>().ToList().AsReadOnly();
        }

        public static void Discover()
        {
            MasterDeviceAPIFactory.Discover();
            isDiscovered = true;

            // With Simulate on, the hash set keeps its earlier contents and is not refreshed.
            if (!Simulate)
            {
                discoveredHashes.Clear();
                Logger.Info(LabStrings.Get(7235), MasterDeviceAPIFactory.APIs.Count);

                foreach (IDeviceAPI api in MasterDeviceAPIFactory.APIs)
                {
                    Logger.Info(LabStrings.Get(7272), api);
                    // A hash is recorded for every API the factory lists.
                    discoveredHashes.Add(api.GetHashCode());
                }
            }
        }

        public static void Undiscover()
        {
            isDiscovered = false;
            // Clearing the flag makes the next GetAll run Discover again. The old hashes are
            // ignored while the flag is false.
            MasterDeviceAPIFactory.Undiscover();
        }

        public static ReadOnlyCollection<T> GetAll<T>(PartID partID = PartID.Any, string mcuBoardSerial = "") where T : IDUTEVBDeviceAPI
        {
            EnsureDiscovered();

            IEnumerable<T> apis = MasterDeviceAPIFactory.APIs.OfType<T>();

            // PartID.Unknown is treated like Any, so no part filter is applied. Matching uses
            // Part_ID_Or_Fallback.
            if (partID != PartID.Any && partID != PartID.Unknown)
                apis = apis.Where(_ => _.Part_ID_Or_Fallback == partID);

            // A null or empty serial matches any board.
            if (!string.IsNullOrEmpty(mcuBoardSerial))
                apis = apis.Where(_ => _.Board.MCU_Board_Serial_Number == mcuBoardSerial);

            return apis.ToList().AsReadOnly();
        }

        public static T Get<T>(PartID partID = PartID.Any, string mcuBoardSerial = "") where T : IDUTEVBDeviceAPI
        {
            // The filter texts only serve to describe the criteria in the exception message.
            // GetAll does the actual filtering.
            StringList filters = new StringList();

            if (partID != PartID.Any)
                filters.AddFormat(LabStrings.Get(7287), partID);

            if (!string.IsNullOrEmpty(mcuBoardSerial))
                filters.AddFormat(LabStrings.Get(7302), mcuBoardSerial);

            // With no filters, criteria is empty. With both a part and a serial, it is a
            // LabStrings prefix followed by both filter texts joined by a LabStrings separator.
            string criteria = filters.Count == 0 ? "" : LabStrings.Get(7335) + CollectionUtils.Join(filters, LabStrings.Get(7356));

            ReadOnlyCollection<T> apis = GetAll<T>(partID, mcuBoardSerial);

            // No match throws. More than one match throws with the count, so callers holding
            // several boards must pass a serial.
            if (apis.Count == 0)
                throw new Exc(LabStrings.Get(7367), criteria);

            if (apis.Count > 1)
                throw new Exc(LabStrings.Get(7398), apis.Count, criteria);

            return apis[0];
        }

        /// <summary>
        /// Calls Discover when discovery never ran, when the count differs, or when any recorded
        /// hash is missing. Example: recorded {a, b} and current {a, c} have equal counts, but b is
        /// missing, so Discover runs.
        /// </summary>
        static void EnsureDiscovered()
        {
            if (isDiscovered)
            {
                List<int> hashes = GetAllDUTEVBs().Select(_ => _.GetHashCode()).ToList();

                if (hashes.Count == discoveredHashes.Count)
                {
                    bool unchanged = true;

                    foreach (int hash in discoveredHashes)
                    {
                        if (!hashes.Contains(hash))
                            unchanged = false;
                    }

                    if (unchanged)
                        return;
                }
            }

            Discover();
        }
    }
}
