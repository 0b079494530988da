/*
 * Contract pairing Bind to an IEVB with a matching Unbind.
 */
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    public interface IRegulatorsControl
    {
        void Bind(IEVB evb);
        void Unbind();
    }
}
