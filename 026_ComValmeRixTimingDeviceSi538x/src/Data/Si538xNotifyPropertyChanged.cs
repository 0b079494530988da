using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Binds the generic notify-property base to Si538xDesign; the parameterless constructor passes
    /// a null design so XML deserialization can construct the object.
    /// </summary>
    [System.Serializable]
    public abstract class Si538xNotifyPropertyChanged : DesignNotifyPropertyChanged<Si538xDesign>
    {
        protected Si538xNotifyPropertyChanged() : this(null) { }
        public Si538xNotifyPropertyChanged(Si538xDesign design) : base(design) { }
    }
}
