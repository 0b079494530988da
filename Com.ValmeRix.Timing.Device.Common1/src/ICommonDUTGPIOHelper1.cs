/*
 * Declares the contract for reading, driving and setting the direction of DUT GPIO pins. Each
 * operation comes in two forms: one takes a string pin ID and the other takes a signal object that
 * carries its own helper.
 */
namespace Com.ValmeRix.Timing.Device.Common1.IO {
    public enum MCUGPIOConfiguredMode {
        Unknown,
        MCUInput,
        MCUOutput
    }

    public interface ICommonDUTGPIOHelper1 {
        Com.ValmeRix.Timing.Misc.SignalState Read(string pin_id);
        Com.ValmeRix.Timing.Misc.SignalState Read(ICommonDUTGPIOHelper1Signal pin);
        void Set(string pin_id, Com.ValmeRix.Timing.Misc.SignalState state);
        void Set(ICommonDUTGPIOHelper1Signal pin, Com.ValmeRix.Timing.Misc.SignalState state);
        void Set_GPIO_Mode(string pin_id, MCUGPIOConfiguredMode mcu_direction);
        void Set_GPIO_Mode(ICommonDUTGPIOHelper1Signal pin, MCUGPIOConfiguredMode mcu_direction);
    }
}
