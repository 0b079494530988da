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

        // The store under the names the 1PPS firmware settings read and write it by.
        protected T Get_Setting<T>(string key) { return GetVal<T>(key); }
        protected bool Set_Setting<T>(string key, T value) { return SetVal(key, value); }

        // After reading from a file: the design it belongs to, set again (the base's VY).
        public virtual void Post_Deserialize(Si538xDesign design) { VY(design); }

        /// <summary>
        /// Repairs the master enables of a loaded monitor configuration against the part's
        /// features. The code states no rule for them, so they stay as loaded.
        /// </summary>
        internal virtual void Check_Master_Feature_Enables(Si538xDesign design) { }

        // The misc settings' getter name (Si538xMiscConfig): the stored value under its key.
        protected T Value<T>(string key) { return Get_Property<T>(key); }
    }
}
