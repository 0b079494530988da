/*
 * Declares a contract for components that attach themselves to a SiMock2Design.
 */
using Com.ValmeRix.Timing.Device.SiMock2.Data;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.Misc
{
    public interface ISiMock2DesignBind
    {
        void Bind(SiMock2Design design);
    }
}
