/*
 * Keeps one static, read-only list of device APIs gathered from every registered factory, and
 * drives discovery and timed polling over that list. Discovery runs either from Discover or after
 * a USB auto-discover completes, and it asks each factory to discover. Factories raise
 * DeviceChange, which rebuilds the merged list in _Init_APIs and then raises this class's own
 * DeviceChange with the added, removed and unchanged APIs. Polling is reference-counted across
 * paired Start_Polling and Stop_Polling calls, and one non-repeating timer polls the attached APIs
 * and then restarts itself. _polling_lock guards both the list rebuild and each poll pass, so the
 * two never run at the same time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using System.Collections.ObjectModel;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.API
{
    /// <summary>
    /// Every member is static, so there is one merged API list and one polling timer for each
    /// application domain.
    /// </summary>
    public class MasterDeviceAPIFactory 
    {
        /// <summary>
        /// Raised with a null sender after a rebuild; it is not raised when the rebuild finds no
        /// old and no new APIs, because the message is then empty.
        /// </summary>
        public static event EventHandler<DeviceChangeEventArgs> DeviceChange;

        static MasterDeviceAPIFactory()
        {
            // Lets the USB poll loop request a fresh discovery only when retry is enabled, the USB
            // device count differs from the merged API count, and some factory supports more
            // present devices than it has APIs. Example: 3 devices and 2 APIs, with one factory
            // supporting 2 devices but holding 1 API, gives true.
            USBXpressDevice.Force_Discovery_In_Poll_Loop_Callback = device_count => 
                MasterDeviceAPIFactory.Retry_Device_API_Creation_In_USB_Polling && 
                device_count != MasterDeviceAPIFactory.APIs.Count &&
                factories.Any(
                    (f) => USBXpressDevice.Devices.Count(o => f.Supported(o)) > f.APIs.Count()
                );


            // Each completed USB auto-discover reruns factory discovery without starting another
            // USB scan.
            USBXpressDevice.DiscoverCompleted += _auto_discover_USB_completed;
            // Builds the list from the factories registered at this point; factories registered
            // later add their APIs through their own DeviceChange events.
            _Init_APIs();
        }

        /// <summary>
        /// The collection is replaced as a whole under _polling_lock and never edited, so code
        /// still holding an older collection keeps an unchanging snapshot.
        /// </summary>
        public static ReadOnlyCollection<IDeviceAPI> APIs { 
            get { return _apis;  }   
            private set { _apis = value;  }
        }

        /// <summary>
        /// Read only when Start_Polling creates the timer, so a change has no effect until polling
        /// restarts from a count of zero.
        /// </summary>
        public static TimeSpan Polling_Delay = TimeSpan.FromMilliseconds(500.0);
        /// <summary>
        /// True from the first Start_Polling until the Stop_Polling that brings the count back to
        /// zero.
        /// </summary>
        public static bool Is_Polling { get { return _polling_timer != null; } } 

        /// <summary>
        /// Copied into each factory on every discovery; while true, the USB scan is skipped and
        /// factories without simulate support are not asked to discover.
        /// </summary>
        public static bool Simulate = false;
        public static bool Retry_Device_API_Creation_In_USB_Polling = true;

        /// <summary>
        /// Returns the size of the merged list as it stands after every factory has been asked to
        /// discover.
        /// </summary>
        public static int Discover()
        {
            return _discover(true);
        }

        /// <summary>
        /// The merged list changes only through the DeviceChange events that the factories raise in
        /// response.
        /// </summary>
        public static void Undiscover()
        {
            foreach (var f in factories)
            {
                f.Undiscover();
            }            
        }

        public static void Start_Auto_Discover()
        {
            USBXpressDevice.Start_Auto_Discover();
        }

        public static void Stop_Auto_Discover()
        {
            USBXpressDevice.Stop_Auto_Discover();
        }

        /// <summary>
        /// Only the first of several nested calls creates the timer and tells the current APIs that
        /// polling is starting; later calls only raise the count.
        /// </summary>
        public static void Start_Polling()
        {
            lock (_polling_lock)
            {
                if (_polling_count == 0)
                {
                    _polling_timer = new System.Timers.Timer();
                    _polling_timer.AutoReset = false; // this thread has to be re-started manually at the end of the polling loop
                    _polling_timer.Interval = MasterDeviceAPIFactory.Polling_Delay.TotalMilliseconds;
                    _polling_timer.Start();
                    _polling_timer.Elapsed += _Poll_For_All_APIs;

                    MasterDeviceAPIFactory.APIs.Enumerate(o => { o.Polling_Starting(); });
                }
                _polling_count++;
            }
        }
        
        /// <summary>
        /// Calls made after the count has reached zero are ignored, and the timer is torn down only
        /// by the call that brings the count to zero.
        /// </summary>
        public static void Stop_Polling()
        {
            lock (_polling_lock)
            {
                if (_polling_count == 0)
                {
                    return;
                }

                --_polling_count;
                if (_polling_count == 0)
                {
                    _polling_timer.Elapsed -= _Poll_For_All_APIs;
                    _polling_timer.Stop();
                    _polling_timer.Dispose();
                    // Clearing the field makes Is_Polling false, so APIs added by later rebuilds
                    // are not sent Polling_Starting.
                    _polling_timer = null;
                    _polling_count = 0;
                }
                
                MasterDeviceAPIFactory.APIs.Enumerate(o => { o.Polling_Stopped(); });
            }
        }

        private static void _auto_discover_USB_completed(object sender, USBXpressDevice.DiscoverCompletedEventArgs e)
        {
            // The returned count is unused; the call is made for its side effect of rerunning
            // factory discovery.
            int newly_added_count = _discover(false);                        
        }


        private static void _this_DeviceChange(object sender, DeviceChangeEventArgs args)
        {
            _Init_APIs();
        }

        /// <summary>
        /// Runs on a timer thread. Programming boards and APIs with a positive Skip_Polling are
        /// passed over. Each other attached API is polled under its own lock, with
        /// In_Polling_Activity raised for the length of the call. A poll that throws is reported,
        /// and the pass moves on to the next API.
        /// </summary>
        private static void _Poll_For_All_APIs(object sender, System.Timers.ElapsedEventArgs e)
        {
            var callbacks = new List<Action>();

            lock (_polling_lock)
            {
                foreach (var api in APIs)
                {
                    if (api.Is_Attached)
                    {
                        switch (api.Board_Type)
                        {
                            case BoardTypeID.Programming:
                                break;
                            default:
                                if (api.Skip_Polling <= 0)
                                {
                                    using (api.Lock())
                                    {
                                        api.USB.In_Polling_Activity++;
                                        try
                                        {
                                            Action cb = api.Poll();
                                            if (cb != null)
                                            {
                                                callbacks.Add(cb);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ExceptionPreservingKeyboardKill.DoTryCatch(ex, "Exception while polling factory: {0}", api);
                                        }
                                        api.USB.In_Polling_Activity--;
                                    }
                                }
                                break;
                        }                        
                    }
                }
            }

            // The callbacks run after _polling_lock is released, so list rebuilds and
            // Start_Polling or Stop_Polling are not held up while they execute.
            foreach (var callback in callbacks)
            {
                try
                {
                    callback();
                }
                catch (Exception ex)
                {
                    ExceptionPreservingKeyboardKill.DoTryCatch(ex, "Exception while running poll callback: {0}", callback);
                }
            }

            //start the polling timer again
            _polling_timer.Start();
        }


        /// <summary>
        /// Keeps at most one factory per concrete type; a second instance of the same type is
        /// dropped silently, and its DeviceChange is not subscribed.
        /// </summary>
        public static void Register_Factory(IDeviceAPIFactory factory)
        {
            if (!factories.Any((f) => f.GetType() == factory.GetType()))
            {
                factories.Add(factory);
                factory.DeviceChange += _this_DeviceChange;
            }
        }


        private static object _polling_lock = new object();
        private static System.Timers.Timer _polling_timer = null;
        private static int _polling_count = 0;

        private static readonly List<IDeviceAPIFactory> factories = new List<IDeviceAPIFactory>();
        
        /// <summary>
        /// The USB scan runs before the factory loop, so each factory sees the devices that scan
        /// found.
        /// </summary>
        private static int _discover(bool USB_Discover)
        {
            if (Simulate == false && USB_Discover)
            {
                USBXpressDevice.Discover();
            }

            foreach (var factory in factories)
            {
                factory.Simulate = Simulate;
                if (Simulate && factory.Supports_Simulate_Mode == false)
                {
                    continue;
                }
                factory.Discover(false);
            }

            return APIs.Count;
        }

        private static ReadOnlyCollection<IDeviceAPI> _apis = 
            new ReadOnlyCollection<IDeviceAPI>(new List<IDeviceAPI>());

        /// <summary>
        /// Walks the factories in registration order and matches each API to the previous list by
        /// reference. A match goes to Same, a new API goes to Added and gets Polling_Starting while
        /// polling, and whatever is left over becomes Removed. Example: old [A,B], factories now
        /// give [B,C], which yields Same B, Added C, Removed A and a new list of [B,C].
        /// </summary>
        private static void _Init_APIs()
        {
            DeviceChangeEventArgs evt_args = new DeviceChangeEventArgs();

            lock (_polling_lock)
            {
                List<IDeviceAPI> old_apis = APIs.ToList();
                List<IDeviceAPI> new_apis = new List<IDeviceAPI>();

                foreach (var factory in factories)
                {
                    foreach (var api in factory.APIs)
                    {
                        IDeviceAPI old_api = old_apis.Find(a => (a == api));
                        if (old_api != null)
                        {
                            evt_args.Same.Add(old_api);
                            old_apis.Remove(old_api);
                        }
                        else
                        {
                            evt_args.Added.Add(api);

                            if (Is_Polling)
                            {
                                api.Polling_Starting();
                            }
                        }

                        new_apis.Add(api);
                    }
                }
                evt_args.Removed.AddRange(old_apis);

                var messages = new PelsaRel<string>();
                if (evt_args.Added.Count > 0)
                {
                    messages.Add(String.Format("Added APIs: {0}", evt_args.Added.JoinListToString(", ")));
                }
                if (evt_args.Removed.Count > 0)
                {
                    messages.Add(String.Format("Removed APIs: {0}", evt_args.Removed.JoinListToString(", ")));
                }
                if (evt_args.Same.Count > 0)
                {
                    messages.Add(String.Format("Same APIs: {0}", evt_args.Same.JoinListToString(", ")));
                }
                evt_args.Message = messages.JoinToString("\n");

                APIs = new ReadOnlyCollection<IDeviceAPI>(new_apis);
            }

            // The event is raised after the lock is left, so handlers can read APIs or start and
            // stop polling without holding _polling_lock.
            if (!String.IsNullOrEmpty(evt_args.Message))
            {
                _DeviceChange(evt_args);
            }
        }
    
        private static void _DeviceChange(DeviceChangeEventArgs args)
        {
            // Copying the delegate first means a handler removed on another thread cannot leave a
            // null between the check and the call.
            var handler = DeviceChange;
            if (handler != null)
            {
                handler(null, args);
            }
        }
    }
}
