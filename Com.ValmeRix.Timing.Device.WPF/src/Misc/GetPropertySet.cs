namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    using System.ComponentModel;
    using Com.ValmeRix.Timing.WPF.Misc;

    /// <summary>
    /// The device controls' name for the framework's bound-property helper.
    /// </summary>
    public class GetPropertySet : GenericBinding
    {
        public GetPropertySet(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
    }
}
