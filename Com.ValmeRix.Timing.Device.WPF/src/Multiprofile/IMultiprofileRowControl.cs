/*
 * Row control contract exposing its IDesignProfile and an Update_Basics_And_DRC call.
 */
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
    public interface IMultiprofileRowControl
    {
        IDesignProfile Profile { get; }
        void Update_Basics_And_DRC();
    }
}
