/*
 * Ties property-change notification to an Si535x design; the protected parameterless constructor
 * passes a null design to the other constructor.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
  [Serializable]
  public abstract class Si535xNotifyPropertyChanged : DesignNotifyPropertyChanged<Si535xDesign>
  {
    protected Si535xNotifyPropertyChanged() : this(null)
    {
    }
    public Si535xNotifyPropertyChanged(Si535xDesign design) : base(design)
    {
    }
  }
}
