/*
 * Pairs a setup call with a later check for an NVM reload.
 */
namespace Com.ValmeRix.Timing.Device.Common1.IO {
    public interface INVMReloadDetectDUT {
        bool Is_NVM_Reloaded();
        void Setup_For_NVM_Reload_Detect();
    }
}
