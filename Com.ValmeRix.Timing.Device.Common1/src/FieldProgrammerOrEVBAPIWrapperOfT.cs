using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using System;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public abstract class FieldProgrammerOrEVBAPIWrapper<TDeviceAPI, TDUT> where TDeviceAPI : class, IDUTEVBDeviceAPI where TDUT : class, IDUT
    {
        // were you looking for the specific API type for "this" device? Try API_EVB or API_FP.
        readonly public IDUTEVBDeviceAPI API;
        #region Constructors
        protected FieldProgrammerOrEVBAPIWrapper(IDUTEVBDeviceAPI api)
        {
            API = api;
        }

        #endregion

        /// <summary>
        /// Null when the wrapped API is not a TDeviceAPI, so Is_EVB depends on the type argument as
        /// well as on the device.
        /// </summary>
        public TDeviceAPI API_EVB => API as TDeviceAPI;
        public FieldProgrammerDeviceAPI API_FP => API as FieldProgrammerDeviceAPI;

        /// <summary>
        /// Null when there is no API or when its EVB does not implement the multi-byte register
        /// programmer.
        /// </summary>
        public IRegisterProgrammerMultiByte RP => API?.EVB as IRegisterProgrammerMultiByte;

        public TDUT DUT => API?.DUT as TDUT;

        /// <summary>
        /// Null on any device that is not a Field Programmer, so callers check Is_FP first or
        /// handle null.
        /// </summary>
        public FieldProgrammerEVB FP => API_FP?.FP;

        /// <summary>
        /// Indicates whether the driven device is actually a Field Programmer. This is a little weird,
        /// but when the device is created by the device manager, it clearly indicates whether a Field Programmer
        /// is connected, and, if so, disables all other devices created by the manager. This gives us an automatic way
        /// of detecting drivers as Field Programer-only.
        /// </summary>
        public bool Is_FP => API_FP != null;
        /// <summary>
        /// Indicates whether the driven device supports the API for an EVB. In most cases, this will be true, 
        /// even if the device is created by the manager and no other devices are available. In that case, 
        /// the responsibility will be on the driven device to recognize a Field Programmer, and to not 
        /// respond to API requests.
        /// </summary>
        public bool Is_EVB => API_EVB != null;

        public FieldProgrammerInterfacePrefs FP_Prefs
        {
            // Reading is allowed on any device and yields null off a Field Programmer; only
            // setting goes through Verify_FP.
            get => API_FP?.FP_Prefs;
            set
            {
                Verify_FP();
                API_FP.FP_Prefs = value;
            }
        }

        public void Configure_FP_From_Prefs()
        {
            Verify_FP();
            API_FP.Configure_FP_From_Prefs();
        }

        public void Ready_For_Programming(ReadyForProgrammingScan scan)
        {
            Verify_FP();
            API_FP.Ready_For_Programming(scan);
        }

        /// <summary>
        /// Guards every Field Programmer-only operation so it fails with a clear message instead of
        /// a null reference on API_FP.
        /// </summary>
        protected void Verify_FP()
        {
            if (API_FP == null)
                throw new Exception("This operation is only supported in a Field Programmer");
        }
    }
}
