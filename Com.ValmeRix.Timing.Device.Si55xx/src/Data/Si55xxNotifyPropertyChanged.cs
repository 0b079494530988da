using System;

using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
/// <summary>
/// Base for Si55xx data objects; binds the property store and change notification to a
/// Si55xxDesign.
/// </summary>
[Serializable]
public abstract class Si55xxNotifyPropertyChanged : DesignNotifyPropertyChanged<Si55xxDesign>
{
    /// <summary>
    /// The parameterless form passes a null design, so a Set_Parent call must attach it before any
    /// design-dependent member is used.
    /// </summary>
    protected Si55xxNotifyPropertyChanged() : this(null) { }
    public Si55xxNotifyPropertyChanged(Si55xxDesign design) : base(design) { }

    /// <summary>
    /// After the design is loaded, the part is bound to it again (VY is the design's name for it).
    /// </summary>
    internal virtual void _design_post_initialize(Si55xxDesign design) { Design = design; }
    internal void VY(Si55xxDesign design) { _design_post_initialize(design); }
}

}
