using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Input buffer mode of the reference (CLKIN) and feedback (FDBK) paths. XTAL is the name
    /// the customer strings use for Crystal.
    /// </summary>
    public enum InputModeType
    {
        OFF,
        Crystal,
        CMOS_SSTL_HSTL,
        LVDS_LVPECL_HCSL,
        XO,
        NoClk,
        INVALID,
        XTAL = Crystal,
    }

    /// <summary>
    /// Clock routed to the PFD by the reference and feedback muxes. The values are the reference
    /// mux codes (RefClk 0, DivRefClk 2, XoClk 4); the feedback mux uses its own codes.
    /// </summary>
    public enum MuxOutType
    {
        RefClk,
        FbClk,
        DivRefClk,
        DivFbClk,
        XoClk,
        NoClk,
        Gnd,
    }
}
