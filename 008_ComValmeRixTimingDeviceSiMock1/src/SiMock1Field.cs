using System;

// ReSharper disable InconsistentNaming

/// <summary>
/// Field declarations for the SiMock1 part family.
/// Please Do Not Modify!
/// </summary>
[Serializable]
public enum SiMock1Field
{
    /// <summary>
    /// Generated values run from 0 to 80 with no gaps, and callers may rely on these numbers, so
    /// new fields belong at the end.
    /// </summary>
    M_NUM = 0,
    M_DEN = 1,
    DIE_REV = 2,
    VCO_VARIANT = 3,
    PAGE = 4,
    DEVICE_PN_BASE = 5,
    DEVICE_GRADE = 6,
    DEVICE_REV = 7,
    TOOL_VERSION = 8,
    TEMP_GRADE = 9,
    PKG_ID = 10,
    I2C_DEVADDR_REG = 11,
    SYSINCAL = 12,
    LOSXO = 13,
    LOSREF = 14,
    LOLIL = 15,
    LOS = 16,
    OOF = 17,
    SOFTRESET_G = 18,
    NVMC_USER_BANK_PTR = 19,
    NVM_WRITE = 20,
    NVM_READ_BANK = 21,
    DRV0_PDN = 22,
    DRV0_EN_S2 = 23,
    DRV1_PDN = 24,
    DRV1_EN_S2 = 25,
    DRV2_PDN = 26,
    DRV2_EN_S2 = 27,
    DRV3_PDN = 28,
    DRV3_EN_S2 = 29,
    /// <summary>
    /// The P, N and R fields come in sets of four, three and four, one for each divider instance; N
    /// has three sets to match the quad part's divider limit.
    /// </summary>
    P0_NUM = 30,
    P0_DEN = 31,
    P1_NUM = 32,
    P1_DEN = 33,
    P2_NUM = 34,
    P2_DEN = 35,
    P3_NUM = 36,
    P3_DEN = 37,
    FRACNP0_EN = 38,
    FRACNP1_EN = 39,
    FRACNP2_EN = 40,
    FRACNP3_EN = 41,
    R0 = 42,
    R1 = 43,
    R2 = 44,
    R3 = 45,
    USER_SCRATCH0 = 46,
    USER_SCRATCH1 = 47,
    USER_SCRATCH2 = 48,
    USER_SCRATCH3 = 49,
    USER_SCRATCH4 = 50,
    USER_SCRATCH5 = 51,
    USER_SCRATCH6 = 52,
    USER_SCRATCH7 = 53,
    N0_NUM = 54,
    N0_DEN = 55,
    N0_FUPD = 56,
    N1_NUM = 57,
    N1_DEN = 58,
    N1_FUPD = 59,
    N2_NUM = 60,
    N2_DEN = 61,
    N2_FUPD = 62,
    REFCLK_EN = 63,
    OPN_ID0 = 64,
    OPN_ID1 = 65,
    OPN_ID2 = 66,
    OPN_ID3 = 67,
    OPN_ID4 = 68,
    OPN_REVISION = 69,
    BASELINE_ID = 70,
    DESIGN_ERRATA = 71,
    NVM_RELOAD_DETECT = 72,
    DRV0_SRC = 73,
    DRV1_SRC = 74,
    DRV2_SRC = 75,
    DRV3_SRC = 76,
    DRV0_DIVN_BYP = 77,
    DRV1_DIVN_BYP = 78,
    DRV2_DIVN_BYP = 79,
    DRV3_DIVN_BYP = 80,
}
