using System;

/// <summary>
/// Register fields, grouped by page and address in declaration order. Each page/address comment
/// applies to the fields that follow it, up to the next comment.
/// </summary>
[Serializable]
public enum Si512xField
{
    // Page 0, Addr 0
    CP_CUR_SEL_1,
    ISWCAP_EN,
    LPF_CAP_SEL_1,
    LPF_RES_SEL_1,
    // Page 0, Addr 1
    VCO_RUNAWAY_CTRL,
    PLL_CTRL_SEL,
    CP_CUR_SEL_2,
    LPF_CAP_SEL_2,
    // Page 0, Addr 2
    LPF_RES_SEL_2,
    KVCO_CFG,
    ID2S_SEL,
    /// <summary>
    /// RESERVED and RESERVED_1 to RESERVED_8 are separate entries because enum names must be
    /// unique.
    /// </summary>
    RESERVED,
    VCO_DISABLE,
    CMODE,
    SS_VCO_300_400,
    // Page 0, Addr 3
    XTAL_GAIN_CFG,
    // Page 0, Addr 4
    REF_OUT_EN,
    IE_PAD_2,
    IE_PAD_9,
    INV_PAD_2,
    CLKOUTA_EN,
    MUX_SEL_PAD_9,
    DRV_STRENGTH_PAD_9,
    PUPD_SEL_PAD_2,
    // Page 0, Addr 5
    PUPD_EN_PAD_2,
    VREG_BP,
    MUX_SEL_PAD_2,
    DRV_STRENGTH_PAD_2_3,
    IODIV_CFG,
    // Page 0, Addr 6
    FREQ_SEL,    
    OE_PAD_2,
    OE_PAD_9,
    SS_SEL,
    // Page 0, Addr 7
    OUT_DIV_SEL,
    SS_PERCENT_CFG,
    // Page 0, Addr 8
    PD,
    REF_DIV_SEL,    
    N_DIV_SEL,
    MUX_SEL_MAIN,
    M_DIV_EN,
    OUT_DIV_BP, 
    N_DIV_CFG_1,
    M_DIV_CFG_1,
    // Page 0, Addr 9
    N_DIV_CFG_2,
    // Page 0, Addr 10
    M_DIV_CFG_2,
    REF_DIV_EN,  
    // Page 0, Addr 11
    ADDR,
    RB_PW,
    EN_PRG_SEQUENCE_WE_LATCH,
    EN_RD_PCH,
    // Page 0, Addr 15
    DATA,
    // Page 1, Addr 0
    FORCEB_INPUT,
    VOH_PAD_3,
    TSTIO,
    EN_TSTIO,
    // Page 1, Addr 1
    TRI_PFD,   
    CORE_VREG,
    OE_PAD_3, 
    VREG_UP,
    MUX_SEL_PAD_3,
    // Page 1, Addr 2
    CORE_VREG_DOWN,
    RESERVED_1,
    CP_DLY_EN,
    MUX_SEL_CLKOUT,
    RESERVED_2,
    // Page 1, Addr 8
    PD_PAD_2,
    PD_PAD_9,
    DIV_BP,
    RESERVED_7,
    RESERVED_3,
    RESERVED_8,
    OUT_32K_DIV_EN,
    RESERVED_4,
    // Page 1, Addr 9
    DIV_8_CFG,
    DIV_8_BP,
    // Page 1, Addr 10
    DIV_2048_CFG,
    DIV_2048_BP,
    // Page 1, Addr 11
    DIV_32_CFG,
    DIV_32_BP,
    // Page 1, Addr 12
    RESERVED_5,
    RESERVED_6,
    // Named by the offline DUT (charge-pump current and PLL capacitance of each profile) and by the
    // plan (Si5124's read-busy pad); their page and address are not listed.
    CP_CTR_CFG_1,
    CP_CTR_CFG_2,
    FB_CAP_CFG_1,
    FB_CAP_CFG_2,
    RDBUSY_PAD_2
}
