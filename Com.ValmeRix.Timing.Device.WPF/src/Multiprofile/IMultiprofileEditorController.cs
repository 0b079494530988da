/*
 * Controller contract exposing its design read-only, plus Show and Update_NVM_Usage_Control calls.
 */
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
    public interface IMultiprofileEditorController
    {
        void Show();
        void Update_NVM_Usage_Control();

        ISingleDeviceDesign Design { get; }
    }
}
