using System;

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// The register settings that the Si55xx code names; each member's name is its setting name in
    /// the register map, which holds the full list.
    /// </summary>
    [Serializable]
    public enum Si5500Field
    {
        CHIP_REVID,
        PKG_REVID,
        CFG_RESET,
        CLKRST_RST_FULL_DEVICE,
        CLKRST_RST_DIGITAL_LESS_REGS_COM,
        CLKRST_RST_REGS_NONPINMUX,
        BUS_UNLOCK,
        BUS_LOCK1_KEY,
        BUS_LOCK2_KEY,
        BUS_LOCK3_KEY,
        IO_MUX_CONFIG,
        IDANAA_EN_REG,
        IDANAB_EN_REG,
        MCU_ENABLE,
        MCU_ARG,
        MCU_BOOTRAM,
        MCU_BOOTSTOP,
        MCU_BOOTSTATE
    }
}
