/*
 * Describes a DUT GPIO pin as an IDUTSignal that links back to its GPIO helper. It also records
 * the pin's MCU input and output pins, its control mode and direction, and the I2C mux bus,
 * address and status and control indexes.
 */
namespace Com.ValmeRix.Timing.Device.Common1.IO {
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Misc;

    public interface ICommonDUTGPIOHelper1Signal : IDUTSignal {
        ICommonDUTGPIOHelper1 GPIO_Helper { get; }

        MCUGPIOConfiguredMode Configured_Mode { get; }

        MCUPortPin MCU_Input { get; }

        void Set_GPIO_Mode(MCUGPIOConfiguredMode mcu_direction);

        MCUPortPin MCU_Output { get; }

        GPOMode MCU_Control_Mode { get; }

        I2CBus GPIO_Mux_I2C_Bus { get; }

        byte GPIO_Mux_I2C_Address { get; }

        byte GPIO_Mux_Index_For_Status_Pin { get; }

        byte GPIO_Mux_Index_For_Control_Pin { get; }

        bool Uses_GPIO_Mux { get; }

        SignalDirection DUT_Direction { get; }
    }
}
