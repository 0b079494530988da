/*
 * Holds a gain and an offset of a chosen numeric type as named properties of a notifying base
 * class, with a short-valued version. Both values are read and written through the base class's
 * keyed property store under Offset_Key and Gain_Key.
 */
namespace Com.ValmeRix.Timing.Device.Misc {

    public class GainOffsetCalibration<T> : Com.ValmeRix.Timing.Misc.NotifyPropertyChanged {
        public GainOffsetCalibration() { }

        public static readonly string Offset_Key = "Offset";
        public T Offset {
            get { return GetPropertyValue<T>(Offset_Key); }
            set { var bRet = this.SetPropertyValue(Offset_Key, value); }
        }

        public static readonly string Gain_Key = "Gain";
        public T Gain {
            get { return this.GetPropertyValue<T>(Gain_Key); }
            set { this.SetPropertyValue(Gain_Key, value); }
        }

        public override string ToString() {
            // Produces text such as "Offset: 3, Gain: 10".
            return "Offset: " + this.Offset + ", Gain: " + this.Gain;
        }
    }

    public class Int16GainOffsetCalibration : GainOffsetCalibration<short> {
        public Int16GainOffsetCalibration() { }
    }
}
