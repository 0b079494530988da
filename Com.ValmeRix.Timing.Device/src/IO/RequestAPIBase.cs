using System;
using System.Threading;

using Com.ValmeRix.Timing.Device.EC;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Logging;
using A;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// this base class assumes:
    /// These APIs share a common USB Lock.  (the USB HID class)
    /// - In an online situation, you should never construct more than one request API per InputReport_Receiver
    /// - In an offline situation, you should never construct more than non-(DUAL) request API.
    /// </summary>
    public abstract class RequestAPIBase : IRequestAPIBase
    {

        /// <summary>
        /// the USBXpressDevice object
        /// </summary>
        public USBXpressDevice USB { get; private set; }

        /// <summary>
        /// concurrency lock for the class
        /// </summary>
        public NamedMutex Mutex { get; private set; }

        // constructors

        protected abstract LogSource Log_Source { get; }

        /// <summary>
        /// Online construction; the given device must be non-null because every member reads USB
        /// without a check.
        /// </summary>
        protected RequestAPIBase(USBXpressDevice usb)
        {
            if (usb == null)
            {
                throw new ArgumentNullException("usb");
            }
            Init_RequestAPIBase(usb);
        }
        /// <summary>
        /// Offline construction always backs the API with a simulated device, which is how
        /// Is_Offline tells the two modes apart.
        /// </summary>
        protected RequestAPIBase(bool offline)
        {
            // Passing false is rejected, so the offline constructor can never create an online API
            // without a device.
            if (!offline) { throw new ArgumentException("offline needs to be true"); }
            Init_RequestAPIBase(new USBXpressSimulatedDevice());
        }

        public bool Is_Offline { get { return (USB is USBXpressSimulatedDevice); } }
        public bool Is_Online { get { return !Is_Offline; } }

        /// <summary>
        /// to avoid concurrency problems, clients should call the lock_API
        /// </summary>
        public virtual JUK Lock()
        {
            // Online calls take the shared USB lock; offline calls get a fresh local lock, so
            // simulated APIs never block one another.
            if (this.Is_Online)
            {
                return this.USB.Lock();
            }
            else
            {
                return new NamedMutex(typeof(USBXpressDevice).GetType().ToString()).FZ();
            }
        }

        /// <summary>
        /// releases the USB lock when online
        /// </summary>
        public virtual void Release()
        {
            // Offline Lock never took the USB lock, so Release must not release it either.
            if (this.Is_Online)
            {
                this.USB.Release();
            }
        }

        /// <summary>
        /// pause the current executing thread 
        /// </summary>
        protected void Pause(int pause_msec, string pause_reason, params object[] pause_reason_args)
        {
            TimingUtils.Pause(Log_Source, USB, pause_msec, pause_reason, pause_reason_args);
        }
        protected void Pause(int pause_msec)
        {
            TimingUtils.Pause(Log_Source, USB, pause_msec);
        }

        /// <summary>
        /// write parametrized string to selected device log textbox
        /// </summary>
        protected void Log(string format, params object[] args)
        {
            TimingUtils.Log(Log_Source, USB, format, args);
        }

        /// <summary>
        /// use TimingLogger.RequestStart and TimingLogger.RequestEnd to execute an api_action
        /// </summary>
        protected virtual void Run_And_Log_Void(string debug, Action action)
        {
            // When Fast_Mode is positive the action runs with no request logging and no detached
            // check, so a detached device is found only by the action itself.
            if (Fast_Mode > 0)
            {
                action();
                return;
            }

            TimingLogger.OnRequestStartAny(Log_Source, USB, debug);
            try
            {
                if (this.Is_Online)
                {
                    // The detached check happens inside the try, so it is logged as a failed
                    // request like any other error.
                    if (Throw_Detached_Exception) { throw new DeviceDetachedException(); }
                }
                action();
                TimingLogger.OnRequestEndSub(Log_Source, USB, debug);
            }
            catch (Exception e)
            {
                TimingLogger.OnRequestEnd(Log_Source, USB, e, TimingLogger.Error_Msg(debug, e));
                // Rethrowing with "throw e" resets the stack trace to this method.
                throw e;
            }
        }

        /// <summary>
        /// use TimingLogger.RequestStart and TimingLogger.RequestEnd to execute an api_Func that returns a result
        /// </summary>
        protected virtual T Run_And_Log_And_Return<T>(string debug, Func<T> action)
        {
            // Same fast path as Run_And_Log_Void: no logging and no detached check.
            if (Fast_Mode > 0)
            {
                return action();
            }

            TimingLogger.OnRequestStartAny(Log_Source, USB, debug);
            try
            {
                if ((Is_Online) && Throw_Detached_Exception)
                {
                    throw new DeviceDetachedException();
                }
                var retVal = action();
                TimingLogger.OnRequestEndFunc(Log_Source, USB, debug, retVal);
                return retVal;
            }
            catch (Exception e)
            {
                TimingLogger.OnRequestEnd(Log_Source, USB, e, TimingLogger.Error_Msg(debug, e));
                throw e;
            }
        }

        /// <summary>
        /// Fast_Mode is stored on the device, so every API sharing one device sees the same value.
        /// </summary>
        public int Fast_Mode
        {
            get { return USB.Fast_Mode; }
            set { USB.Fast_Mode = value; }
        }

        /// <summary>
        /// The base default never reports a detached device; subclasses override it to ask the
        /// hardware.
        /// </summary>
        virtual protected bool Throw_Detached_Exception { get { return false; } }

        private void Init_RequestAPIBase(USBXpressDevice usb)
        {
            this.USB = usb;
            // The lock name comes from the device link name, so USB must be set first.
            this.Mutex = new NamedMutex("API of " + this.USB.Strings.LinkName);

        }
    }
}
