/*
 * Holds the device's firmware revision as a single MxxDeviceRevision entry named Device_Revision
 * in the inherited property store, with no checks or hide conditions of its own.
 */
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data {
    public class PTPModuleRevisionConfig : AccuTimeConfigurableProperty<PTPModuleRevisionConfig> {

        public PTPModuleRevisionConfig() : base() { }

        ////////////////////////////////

        [Display(Name = "Device Revision",
            Description = "Represents the version of firmware your device is running.")]
        public MxxDeviceRevision Device_Revision {
            get { return Get_Prop<MxxDeviceRevision>("Device_Revision"); }
            set { var ping_front = Set_Prop("Device_Revision", value);  }
        }

    }
}
