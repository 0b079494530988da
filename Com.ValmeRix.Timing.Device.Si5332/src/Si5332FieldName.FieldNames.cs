/*
 * Declares the register field name keys of Si5332FieldName as public static string fields, each
 * holding exactly the text of its own identifier, so nameof(Si5332FieldName.PLL_MODE) and the
 * field's value are both "PLL_MODE". Writing a key as Si5332FieldName.PLL_MODE rather than as a
 * string literal lets the compiler catch a misspelt identifier. The keys are grouped by prefix
 * (C2_, SCAN_SM_, NVM_, PMON_, HSDIV, OMUX, ID, DRV and others), and many groups repeat one suffix
 * pattern across numbered or lettered blocks. Many near-identical keys differ by one prefix,
 * letter or suffix, and each of them is a separate key. The class holds no state beyond these
 * strings and declares no methods.
 */
namespace Com.ValmeRix.Timing.Device.Si5332
{
/// <summary>
/// Defines a class that provides convenient access to the RegisterField names.
/// </summary>
public partial class Si5332FieldName
{
    /// <summary>
    /// Each constant's value is exactly its own member name, so the field name and the lookup key
    /// stay the same. Keep that one-to-one match when adding or renaming an entry, or lookups by
    /// this key will stop finding the field.
    /// </summary>
    public static string C2_DEV_ID = "C2_DEV_ID";
    /// <summary>
    /// C2_DEV_ID, C2_VAR_ID and C2_REV_ID are the first three keys. The 28 declarations from
    /// C2_DEV_ID to C2_LOW_START and the 20 from C2_RST_I2C to C2_GPR_CTRL make 48 C2_-prefixed
    /// keys in this opening block.
    /// </summary>
    public static string C2_VAR_ID = "C2_VAR_ID";
    public static string C2_REV_ID = "C2_REV_ID";
    /// <summary>
    /// The C2_RST_ keys are split. C2_RST_SYS and C2_RST_CPU follow C2_HALT, then C2_AUTOHALT and
    /// C2_RMW come before C2_RST_MCU, C2_RST_REG and C2_RST_POR, and C2_RST_I2C and C2_RST_SWAP
    /// come only after the I2C_ keys. A search for every C2_RST_ key has to cover all three places.
    /// </summary>
    public static string C2_HALT = "C2_HALT";
    public static string C2_RST_SYS = "C2_RST_SYS";
    public static string C2_RST_CPU = "C2_RST_CPU";
    public static string C2_AUTOHALT = "C2_AUTOHALT";
    public static string C2_RMW = "C2_RMW";
    public static string C2_RST_MCU = "C2_RST_MCU";
    public static string C2_RST_REG = "C2_RST_REG";
    public static string C2_RST_POR = "C2_RST_POR";
    /// <summary>
    /// C2_XREG_PAGE and C2_XREG_PG_DIS share the C2_XREG_ start but spell the page part differently
    /// (PAGE against PG), so neither can be built from the other by adding a suffix. C2_DERIV_ID,
    /// between them, is distinct from I2C_DERIV_ID and from DERIV_ID_VAR and DERIV_ID_FIX further
    /// down.
    /// </summary>
    public static string C2_XREG_PAGE = "C2_XREG_PAGE";
    public static string C2_DERIV_ID = "C2_DERIV_ID";
    public static string C2_XREG_PG_DIS = "C2_XREG_PG_DIS";
    public static string C2_DBI_IDLE_DIS = "C2_DBI_IDLE_DIS";
    public static string C2_CPU_DIS_ASYNC = "C2_CPU_DIS_ASYNC";
    public static string C2_CPU_DIS = "C2_CPU_DIS";
    /// <summary>
    /// Two write and read enable pairs follow, C2_REG_FP_ and C2_FP_, and the I2C_FP_ pair after
    /// C2_LOW_START makes a third. In all three pairs the _WR_EN key comes before its _RD_EN key.
    /// C2_FP_BUSY opens the run and has no REG_ or I2C_ counterpart.
    /// </summary>
    public static string C2_FP_BUSY = "C2_FP_BUSY";
    public static string C2_REG_FP_WR_EN = "C2_REG_FP_WR_EN";
    public static string C2_REG_FP_RD_EN = "C2_REG_FP_RD_EN";
    public static string C2_FP_WR_EN = "C2_FP_WR_EN";
    public static string C2_FP_RD_EN = "C2_FP_RD_EN";
    /// <summary>
    /// C2_STROBE_DIS and C2_STROBE_HALT form a pair, but only the _HALT form has an I2C_ twin, so
    /// no I2C_STROBE_DIS key is declared. C2_EXT_ENA, C2_CONT_XCLK and C2_LOW_START each stand
    /// alone.
    /// </summary>
    public static string C2_EXT_ENA = "C2_EXT_ENA";
    public static string C2_STROBE_DIS = "C2_STROBE_DIS";
    public static string C2_STROBE_HALT = "C2_STROBE_HALT";
    public static string C2_CONT_XCLK = "C2_CONT_XCLK";
    public static string C2_LOW_START = "C2_LOW_START";
    /// <summary>
    /// These three I2C_ keys sit inside the C2_ block but carry their own prefix. Look them up by
    /// the I2C_ name, not with a C2_ prefix.
    /// </summary>
    public static string I2C_FP_WR_EN = "I2C_FP_WR_EN";
    public static string I2C_FP_RD_EN = "I2C_FP_RD_EN";
    public static string I2C_STROBE_HALT = "I2C_STROBE_HALT";
    public static string C2_RST_I2C = "C2_RST_I2C";
    public static string C2_RST_SWAP = "C2_RST_SWAP";
    /// <summary>
    /// The three C2_SCAN_ keys (ADDR, DATA, MODE) are distinct from the 35 SCAN_SM_ keys below, and
    /// a prefix test on SCAN_ alone would not catch them, because they start with C2_.
    /// </summary>
    public static string C2_SCAN_ADDR = "C2_SCAN_ADDR";
    public static string C2_SCAN_DATA = "C2_SCAN_DATA";
    public static string C2_SCAN_MODE = "C2_SCAN_MODE";
    /// <summary>
    /// Eight C2_FP_ keys run from C2_FP_SFR_REGISTERS to C2_FP_BOOT_FLAGS_SYS. Several of them have
    /// unprefixed look-alikes elsewhere that are separate keys: C2_FP_MC_RDATA against MC_RDATA,
    /// and C2_FP_GPR_CTRL and C2_FP_GPR_DATA against GPR_CTRL and GPR_DATA. No C2_FP_MC_WDATA is
    /// declared to go with MC_WDATA.
    /// </summary>
    public static string C2_FP_SFR_REGISTERS = "C2_FP_SFR_REGISTERS";
    public static string C2_FP_MC_CMD = "C2_FP_MC_CMD";
    public static string C2_FP_MC_CTRL = "C2_FP_MC_CTRL";
    public static string C2_FP_MC_RDATA = "C2_FP_MC_RDATA";
    public static string C2_FP_SYS_STAT = "C2_FP_SYS_STAT";
    public static string C2_FP_GPR_CTRL = "C2_FP_GPR_CTRL";
    public static string C2_FP_GPR_DATA = "C2_FP_GPR_DATA";
    public static string C2_FP_BOOT_FLAGS_SYS = "C2_FP_BOOT_FLAGS_SYS";
    /// <summary>
    /// The six C2_DSR_ keys run OUT_RDY, IN_RDY, BP_DBI, HALT_FLAG, GEN_FLAG and STROBE_REQ, and
    /// the unprefixed DSR_ list further down keeps this same order before it adds its extra key.
    /// </summary>
    public static string C2_DSR_OUT_RDY = "C2_DSR_OUT_RDY";
    public static string C2_DSR_IN_RDY = "C2_DSR_IN_RDY";
    public static string C2_DSR_BP_DBI = "C2_DSR_BP_DBI";
    public static string C2_DSR_HALT_FLAG = "C2_DSR_HALT_FLAG";
    public static string C2_DSR_GEN_FLAG = "C2_DSR_GEN_FLAG";
    public static string C2_DSR_STROBE_REQ = "C2_DSR_STROBE_REQ";
    /// <summary>
    /// C2_GPR_CTRL closes the block. Unlike the C2_FP_GPR_ pair it has no DATA partner, so three
    /// keys end in GPR_CTRL (C2_FP_GPR_CTRL, C2_GPR_CTRL, GPR_CTRL) but only two end in GPR_DATA.
    /// </summary>
    public static string C2_GPR_CTRL = "C2_GPR_CTRL";
    /// <summary>
    /// The SCAN_SM_ keys repeat some names that appear later without the prefix (LDO_TRIM,
    /// BAND_VTRIM, CHOSC_TRIM, PLL_CTUNE, PLL_VCO_AMP and others). Each prefixed and unprefixed
    /// pair is two separate keys.
    /// </summary>
    public static string SCAN_SM_LDO_TRIM = "SCAN_SM_LDO_TRIM";
    /// <summary>
    /// Of the three SCAN_SM_LDO_ keys after SCAN_SM_LDO_TRIM, IDUM_CTRL and SNS_VPDIG reappear as
    /// LDO_IDUM_CTRL and LDO_SNS_VPDIG. SCAN_SM_LDO_IDUM_CAPT_DIS has no unprefixed LDO_ form.
    /// </summary>
    public static string SCAN_SM_LDO_IDUM_CTRL = "SCAN_SM_LDO_IDUM_CTRL";
    public static string SCAN_SM_LDO_IDUM_CAPT_DIS = "SCAN_SM_LDO_IDUM_CAPT_DIS";
    public static string SCAN_SM_LDO_SNS_VPDIG = "SCAN_SM_LDO_SNS_VPDIG";
    /// <summary>
    /// Here SCAN_SM_BAND_VPHREF_SEL comes before SCAN_SM_BAND_VPHREF_ENA, but the unprefixed
    /// BAND_VPHREF_ENA comes before BAND_VPHREF_SEL. Code that pairs the two lists by position
    /// would match ENA with SEL, so they have to be paired by name.
    /// </summary>
    public static string SCAN_SM_BAND_VPHREF_SEL = "SCAN_SM_BAND_VPHREF_SEL";
    public static string SCAN_SM_BAND_VPHREF_ENA = "SCAN_SM_BAND_VPHREF_ENA";
    public static string SCAN_SM_BAND_VTRIM = "SCAN_SM_BAND_VTRIM";
    public static string SCAN_SM_BAND_ITRIM = "SCAN_SM_BAND_ITRIM";
    public static string SCAN_SM_CHOSC_TRIM = "SCAN_SM_CHOSC_TRIM";
    /// <summary>
    /// The three _DIV_INT keys are declared in the order IDP, ID0, ID1, while the trim keys further
    /// down (from ID0_GAIN_TRIM_A on) use ID0, ID1, IDP. Matching positions between the two lists
    /// would pair the wrong blocks.
    /// </summary>
    public static string SCAN_SM_IDP_DIV_INT = "SCAN_SM_IDP_DIV_INT";
    public static string SCAN_SM_ID0_DIV_INT = "SCAN_SM_ID0_DIV_INT";
    public static string SCAN_SM_ID1_DIV_INT = "SCAN_SM_ID1_DIV_INT";
    public static string SCAN_SM_PLL_VCO_AMP = "SCAN_SM_PLL_VCO_AMP";
    public static string SCAN_SM_SCAN_AT_SPEED = "SCAN_SM_SCAN_AT_SPEED";
    public static string SCAN_SM_PLL_CTUNE = "SCAN_SM_PLL_CTUNE";
    /// <summary>
    /// The five SCAN_SM_RST_ keys (DIS, SHIFT, SEQ, MUL, EXT) are separate from the C2_RST_ keys
    /// and from RST_SET, and none of them shares a full name with another key.
    /// </summary>
    public static string SCAN_SM_RST_DIS = "SCAN_SM_RST_DIS";
    public static string SCAN_SM_RST_SHIFT = "SCAN_SM_RST_SHIFT";
    public static string SCAN_SM_RST_SEQ = "SCAN_SM_RST_SEQ";
    public static string SCAN_SM_RST_MUL = "SCAN_SM_RST_MUL";
    public static string SCAN_SM_RST_EXT = "SCAN_SM_RST_EXT";
    public static string SCAN_SM_EDT_ENA = "SCAN_SM_EDT_ENA";
    public static string SCAN_SM_EDT_LOW_PWR = "SCAN_SM_EDT_LOW_PWR";
    public static string SCAN_SM_EDT_CLK_EXT = "SCAN_SM_EDT_CLK_EXT";
    /// <summary>
    /// SCAN_SM_OCC_ has an OSC pair and a UHF triple. Both have _ENA and _FCAP, but only UHF has
    /// _SOSC, so building SCAN_SM_OCC_OSC_SOSC from the pattern gives text that no field holds.
    /// </summary>
    public static string SCAN_SM_OCC_OSC_ENA = "SCAN_SM_OCC_OSC_ENA";
    public static string SCAN_SM_OCC_OSC_FCAP = "SCAN_SM_OCC_OSC_FCAP";
    public static string SCAN_SM_OCC_UHF_ENA = "SCAN_SM_OCC_UHF_ENA";
    public static string SCAN_SM_OCC_UHF_FCAP = "SCAN_SM_OCC_UHF_FCAP";
    public static string SCAN_SM_OCC_UHF_SOSC = "SCAN_SM_OCC_UHF_SOSC";
    /// <summary>
    /// The last seven SCAN_SM_ keys (DRAM, IRAM, ROM, IDENT, FAST_SYS, CLR_ENA, CG_SMODE) end the
    /// 35-key run. SCAN_SM_IRAM and SCAN_SM_ROM are different from IRAM_FORCE and from the ROM_
    /// keys further down, which carry no SCAN_SM_ prefix.
    /// </summary>
    public static string SCAN_SM_DRAM = "SCAN_SM_DRAM";
    public static string SCAN_SM_IRAM = "SCAN_SM_IRAM";
    public static string SCAN_SM_ROM = "SCAN_SM_ROM";
    public static string SCAN_SM_IDENT = "SCAN_SM_IDENT";
    public static string SCAN_SM_FAST_SYS = "SCAN_SM_FAST_SYS";
    public static string SCAN_SM_CLR_ENA = "SCAN_SM_CLR_ENA";
    public static string SCAN_SM_CG_SMODE = "SCAN_SM_CG_SMODE";
    /// <summary>
    /// Several keys from here on are only one or two letters long (P0, SP, P, B, OV, CY). Because
    /// lookups match on the whole text, these short keys must stay exact and must not be trimmed or
    /// changed in case.
    /// </summary>
    public static string P0 = "P0";
    /// <summary>
    /// No other field holds the text "SP" exactly. SP_DBI_ENA, SP_MON_CLR, SP_MON_ENA, SP_DBI,
    /// SP_LIMIT and SP_MAX only begin with it, and the SPARE_ keys begin with the same two letters.
    /// </summary>
    public static string SP = "SP";
    public static string DPL = "DPL";
    public static string DPH = "DPH";
    /// <summary>
    /// BSHIFT_NUM, BSHIFT_MODE and BSHIFT_CLR are only part of the BSHIFT_ family. BSHIFT_DATA and
    /// BSHIFT_SUM are declared much later, after the NVM_ command keys, so the five BSHIFT_ keys do
    /// not sit together.
    /// </summary>
    public static string BSHIFT_NUM = "BSHIFT_NUM";
    public static string BSHIFT_MODE = "BSHIFT_MODE";
    public static string BSHIFT_CLR = "BSHIFT_CLR";
    public static string GPF = "GPF";
    /// <summary>
    /// TST_SEL and TEST_SEL further down differ by one letter and are separate keys. The TST_ group
    /// (SEL, SENSEON, F2LOCAL, F2S) has no _CLK_INV or _DRV_DIS keys like TEST_ has. GPF above
    /// stands alone.
    /// </summary>
    public static string TST_SEL = "TST_SEL";
    public static string TST_SENSEON = "TST_SENSEON";
    public static string TST_F2LOCAL = "TST_F2LOCAL";
    public static string TST_F2S = "TST_F2S";
    /// <summary>
    /// IDLE and STOP stand alone here. The same words end CPU_IDLE, CPU_STOP, MC_CPU_IDLE and
    /// MC_CPU_STOP, which makes three keys for each word, and IDLE also starts IDLE_FAST.
    /// </summary>
    public static string IDLE = "IDLE";
    public static string STOP = "STOP";
    /// <summary>
    /// The digits and underscore in this name are part of the key text.
    /// </summary>
    public static string GF5_0 = "GF5_0";
    /// <summary>
    /// The eight BD_ keys run BOOT_STATE, TRIM, USERSTOP, USERRUN, RUN, LOAD_TRIM, LOAD_USER and
    /// DEV_RUN. USERSTOP and USERRUN have no underscore after USER, unlike LOAD_USER, so
    /// BD_USER_RUN is not a key. DS_LOAD_USER after them, and DS_RUN later, repeat BD_LOAD_USER and
    /// BD_RUN under a DS_ prefix.
    /// </summary>
    public static string BD_BOOT_STATE = "BD_BOOT_STATE";
    public static string BD_TRIM = "BD_TRIM";
    public static string BD_USERSTOP = "BD_USERSTOP";
    public static string BD_USERRUN = "BD_USERRUN";
    public static string BD_RUN = "BD_RUN";
    public static string BD_LOAD_TRIM = "BD_LOAD_TRIM";
    public static string BD_LOAD_USER = "BD_LOAD_USER";
    public static string BD_DEV_RUN = "BD_DEV_RUN";
    public static string DS_LOAD_USER = "DS_LOAD_USER";
    /// <summary>
    /// The three numbered error keys put the digit before _ERR (ECC_0_ERR to ECC_2_ERR), so
    /// ECC_ERR0 is not a key. More ECC_ keys come much later (ECC_TRIM_ENA, ECC_USER_ENA,
    /// ECC_LOOP), and the BF_ECC_ keys carry ECC in the middle of the name.
    /// </summary>
    public static string ECC_MODE = "ECC_MODE";
    public static string ECC_CLEAR = "ECC_CLEAR";
    public static string ECC_0_ERR = "ECC_0_ERR";
    public static string ECC_1_ERR = "ECC_1_ERR";
    public static string ECC_2_ERR = "ECC_2_ERR";
    public static string ECC_DATAL = "ECC_DATAL";
    public static string ECC_DATAH = "ECC_DATAH";
    public static string ECC_SYNDL = "ECC_SYNDL";
    public static string ECC_SYNDH = "ECC_SYNDH";
    /// <summary>
    /// TEST_ and SECT_ each have a _SEL, _CLK_INV and _DRV_DIS key. Keep the two sets parallel if
    /// one of them changes.
    /// </summary>
    public static string TEST_SEL = "TEST_SEL";
    public static string TEST_CLK_INV = "TEST_CLK_INV";
    public static string TEST_DRV_DIS = "TEST_DRV_DIS";
    public static string SECT_SEL = "SECT_SEL";
    public static string SECT_CLK_INV = "SECT_CLK_INV";
    public static string SECT_DRV_DIS = "SECT_DRV_DIS";
    /// <summary>
    /// P1 is separate from P0 and from the later P0_CFG and P1_CFG keys.
    /// </summary>
    public static string P1 = "P1";
    /// <summary>
    /// The MC_ keys come in low and high pairs (MC_ADDRL and MC_ADDRH), as the ECC_ DATA and SYND
    /// pairs above also do. Both halves of a pair must be present.
    /// </summary>
    public static string MC_ADDRL = "MC_ADDRL";
    public static string MC_ADDRH = "MC_ADDRH";
    /// <summary>
    /// Between the MC_ADDR pair and MC_WDATA come MC_CMD_TYPE, three MC_CPU_ keys, MC_BUSY,
    /// MC_NOAUTOINC and MC_RDBURST. MC_BUSY has the twin RBIT_MC_BUSY declared later, and the
    /// C2_FP_MC_ keys near the top are separate from all of these.
    /// </summary>
    public static string MC_CMD_TYPE = "MC_CMD_TYPE";
    public static string MC_CPU_IDLE = "MC_CPU_IDLE";
    public static string MC_CPU_STOP = "MC_CPU_STOP";
    public static string MC_CPU_DIS_USER = "MC_CPU_DIS_USER";
    public static string MC_BUSY = "MC_BUSY";
    public static string MC_NOAUTOINC = "MC_NOAUTOINC";
    public static string MC_RDBURST = "MC_RDBURST";
    /// <summary>
    /// NVM_DIRECT, NVM_EARLY and NVM_RTIME_KEEP are separate from the later NVM_ command keys.
    /// NVM_RTIME_KEEP and NVM_RTIME are two keys, one a prefix of the other. IRAM_FORCE and
    /// MC_DMA_DIS sit inside this run without an NVM_ prefix.
    /// </summary>
    public static string NVM_DIRECT = "NVM_DIRECT";
    public static string NVM_EARLY = "NVM_EARLY";
    public static string IRAM_FORCE = "IRAM_FORCE";
    public static string MC_DMA_DIS = "MC_DMA_DIS";
    public static string NVM_RTIME_KEEP = "NVM_RTIME_KEEP";
    /// <summary>
    /// MC_WDATA and MC_RDATA form a write and read pair with WDATA first. C2_FP_MC_RDATA near the
    /// top has no write partner.
    /// </summary>
    public static string MC_WDATA = "MC_WDATA";
    public static string MC_RDATA = "MC_RDATA";
    /// <summary>
    /// DBI_ACTIVE and ISR_ACTIVE are two of four _ACTIVE keys, with SYS_ACTIVE and WP_ACTIVE later.
    /// The _ACT ending in C2_MODE_ACT and I2C_PT_OPEN_ACT is different text, not a short form of
    /// _ACTIVE.
    /// </summary>
    public static string DBI_ACTIVE = "DBI_ACTIVE";
    public static string ISR_ACTIVE = "ISR_ACTIVE";
    /// <summary>
    /// CPU_IDLE, CPU_STOP and CPU_DIS_USER repeat the MC_CPU_ names above without the MC_ prefix.
    /// They are separate keys.
    /// </summary>
    public static string CPU_IDLE = "CPU_IDLE";
    public static string CPU_STOP = "CPU_STOP";
    public static string CPU_DIS_USER = "CPU_DIS_USER";
    /// <summary>
    /// SYS_BOOT_DONE, BOOT_DONE and BF_BOOT_DONE_SYS are three distinct keys built on BOOT_DONE.
    /// CNT_PULSE, CNT_ZERO and CNT_FULL, which follow, are the first three of seven CNT_ keys; the
    /// rest come after the WP_ keys.
    /// </summary>
    public static string SYS_BOOT_DONE = "SYS_BOOT_DONE";
    public static string CNT_PULSE = "CNT_PULSE";
    public static string CNT_ZERO = "CNT_ZERO";
    public static string CNT_FULL = "CNT_FULL";
    /// <summary>
    /// SW0_PULSE and SW1_PULSE put the digit straight after SW. SELF_RST_DIS below has no RST_
    /// prefix and belongs to neither the SCAN_SM_RST_ set nor the C2_RST_ set.
    /// </summary>
    public static string SW0_PULSE = "SW0_PULSE";
    public static string SW1_PULSE = "SW1_PULSE";
    public static string SELF_RST_DIS = "SELF_RST_DIS";
    /// <summary>
    /// C2_MODE, C2_DGL_VAL and C2_DGL_ENA carry the C2_ prefix but sit far from the C2_ block at
    /// the top, as do C2_ENA_POR, C2_ENA_SYS, C2_MODE_ACT, C2_OPEN, C2_DGL_BOOT and C2_DBI_HALTED
    /// further on. The prefix alone does not place a key in that block.
    /// </summary>
    public static string C2_MODE = "C2_MODE";
    public static string C2_DGL_VAL = "C2_DGL_VAL";
    public static string C2_DGL_ENA = "C2_DGL_ENA";
    /// <summary>
    /// IBUF0_DINP, IBUF0_DINM and the IBUF1 pair are one of three sets built on IBUFn_DINP and
    /// IBUFn_DINM: IBUF0_DINP_ENA and the others like it add _ENA, and PMUX_IBUF0_DINP and the
    /// others like it add a PMUX_ prefix. All twelve are separate keys, and in each set P comes
    /// before M and IBUF0 before IBUF1.
    /// </summary>
    public static string IBUF0_DINP = "IBUF0_DINP";
    public static string IBUF0_DINM = "IBUF0_DINM";
    public static string IBUF1_DINP = "IBUF1_DINP";
    public static string IBUF1_DINM = "IBUF1_DINM";
    /// <summary>
    /// Two of the four MASTER_ keys end in _ENA and two in _DIS. MASTER_DIS_DIS carries DIS twice,
    /// and the key text is spelt that way.
    /// </summary>
    public static string MASTER_REG_ENA = "MASTER_REG_ENA";
    public static string MASTER_OE_ENA = "MASTER_OE_ENA";
    public static string MASTER_LOCK_DIS = "MASTER_LOCK_DIS";
    public static string MASTER_DIS_DIS = "MASTER_DIS_DIS";
    /// <summary>
    /// SPARE_DIG_POR pairs with SPARE_DIG_SYS further down by its _POR and _SYS ending, as
    /// C2_ENA_POR and C2_ENA_SYS, and APP_FLAGS_POR and APP_FLAGS_SYS, do. SPARE_ANA and SPARE_TRIM
    /// have no such partner.
    /// </summary>
    public static string SPARE_DIG_POR = "SPARE_DIG_POR";
    /// <summary>
    /// Every RBIT_ key has an unprefixed twin declared elsewhere: I2C_STALL, I2C_INT_TOUT,
    /// NVMCP_RDY, NVMCP_LOW, NVM_STATUS, NVM_PWR_UP and PP_IGNORE for this run, and HVCP_VHI_OK,
    /// PMON_CHG and MC_BUSY for the later RBIT_ run. Each twin is a separate key, so changing one
    /// does not change the other.
    /// </summary>
    public static string RBIT_I2C_STALL = "RBIT_I2C_STALL";
    public static string RBIT_I2C_INT_TOUT = "RBIT_I2C_INT_TOUT";
    public static string RBIT_NVMCP_RDY = "RBIT_NVMCP_RDY";
    public static string RBIT_NVMCP_LOW = "RBIT_NVMCP_LOW";
    public static string RBIT_NVM_STATUS = "RBIT_NVM_STATUS";
    public static string RBIT_NVM_PWR_UP = "RBIT_NVM_PWR_UP";
    public static string RBIT_PP_IGNORE = "RBIT_PP_IGNORE";
    /// <summary>
    /// P2_PAGE has no bare P2 key to go with P0 and P1, and it ends in _PAGE like C2_XREG_PAGE and
    /// the ROM_*_PAGE keys. DS_RUN stands next to it.
    /// </summary>
    public static string DS_RUN = "DS_RUN";
    public static string P2_PAGE = "P2_PAGE";
    public static string P0_CFG = "P0_CFG";
    public static string P1_CFG = "P1_CFG";
    /// <summary>
    /// I2C_NR_, I2C_NC_ and I2C_FA_ are three parallel families spread through the class. Here come
    /// their read keys, where only NR has _RD_LONG. Later come I2C_NC_ENA and I2C_NR_ENA, then
    /// I2C_NR_DEV_ADDR and I2C_NC_DEV_ADDR, and last I2C_FA_DEV_ADDR, I2C_FA_DEV_MODE and
    /// I2C_FA_WR_NACK. NC comes before NR only in the _ENA pair.
    /// </summary>
    public static string I2C_NR_RD_LONG = "I2C_NR_RD_LONG";
    public static string I2C_NC_RD_SHORT = "I2C_NC_RD_SHORT";
    public static string I2C_FA_RD_SHORT = "I2C_FA_RD_SHORT";
    /// <summary>
    /// Five ADC_ keys are declared here. ADC_ENA is the sixth, and it sits inside the DMD_ run
    /// further down rather than with these.
    /// </summary>
    public static string ADC_TST = "ADC_TST";
    public static string ADC_RANGE = "ADC_RANGE";
    public static string ADC_INV_POL = "ADC_INV_POL";
    public static string ADC_DIS_CHOP = "ADC_DIS_CHOP";
    public static string ADC_ATBS_ENA = "ADC_ATBS_ENA";
    public static string C2_ENA_POR = "C2_ENA_POR";
    public static string C2_ENA_SYS = "C2_ENA_SYS";
    /// <summary>
    /// BOOT0_SPARE and BOOT1_SPARE put the digit before _SPARE. ROM_BOOT_PROT here and ROM_PROT
    /// later are two keys, and BOOT_DONE differs from SYS_BOOT_DONE and BF_BOOT_DONE_SYS. PB_ENA
    /// and PB_LOCK are the only PB_ keys.
    /// </summary>
    public static string BOOT0_SPARE = "BOOT0_SPARE";
    public static string BOOT1_SPARE = "BOOT1_SPARE";
    public static string PB_ENA = "PB_ENA";
    public static string PB_LOCK = "PB_LOCK";
    public static string ROM_BOOT_PROT = "ROM_BOOT_PROT";
    public static string BOOT_DONE = "BOOT_DONE";
    /// <summary>
    /// The E-prefixed interrupt keys listed here (EINT0 to EAPP, plus EA) have P-prefixed partners
    /// in the same order further down (PINT0 to PAPP). The later additions EINT2 to EINT3 are
    /// matched by PINT2 to PINT3 in the same order as well.
    /// </summary>
    public static string EINT0 = "EINT0";
    public static string EINT1 = "EINT1";
    public static string EI2C = "EI2C";
    public static string ETMR2 = "ETMR2";
    public static string EPMON = "EPMON";
    public static string EUSYS = "EUSYS";
    public static string EAPP = "EAPP";
    public static string EA = "EA";
    /// <summary>
    /// C2_MODE_ACT and I2C_PT_OPEN_ACT are C2_MODE and I2C_PT_OPEN with _ACT added, each a key of
    /// its own, and I2C_PT_OPEN_ACT is declared before I2C_PT_OPEN. The _OPEN keys here join
    /// DEV_OPEN, NVM_OPEN and I2C_BOOT_OPEN elsewhere.
    /// </summary>
    public static string C2_MODE_ACT = "C2_MODE_ACT";
    public static string I2C_PT_OPEN_ACT = "I2C_PT_OPEN_ACT";
    public static string I2C_PROG_BOOT = "I2C_PROG_BOOT";
    public static string I2C_PROG_OPEN = "I2C_PROG_OPEN";
    public static string I2C_PT_OPEN = "I2C_PT_OPEN";
    public static string C2_OPEN = "C2_OPEN";
    /// <summary>
    /// XREG_TRIM_MASK and XREG_USER_MASK are the only _MASK keys. The XREG_ prefix also begins the
    /// XREG_*_PACK keys near the end, and the C2_XREG_ keys near the top put C2_ in front of it.
    /// SFR_CLR is one of many _CLR keys, none of which share a full name.
    /// </summary>
    public static string XREG_TRIM_MASK = "XREG_TRIM_MASK";
    public static string XREG_USER_MASK = "XREG_USER_MASK";
    public static string SFR_CLR = "SFR_CLR";
    /// <summary>
    /// FC_MODE, FC_PULSE_MODE, FC_BUSY and FC_DONE are one run of FC_ keys, and the other five come
    /// near the end. A prefix test has to use FC_ with the underscore, because FC alone also
    /// matches the FCAL_ keys. FCAL_BUSY and FCAL_DONE mirror FC_BUSY and FC_DONE.
    /// </summary>
    public static string FC_MODE = "FC_MODE";
    public static string FC_PULSE_MODE = "FC_PULSE_MODE";
    public static string FC_BUSY = "FC_BUSY";
    public static string FC_DONE = "FC_DONE";
    /// <summary>
    /// The RTC_ run has five keys. RTC_TICK_CLR comes later with the SYSGEN_ keys, and ERTC and
    /// PRTC carry RTC without an underscore.
    /// </summary>
    public static string RTC_DIV = "RTC_DIV";
    public static string RTC_TMR_ENA = "RTC_TMR_ENA";
    public static string RTC_CLR = "RTC_CLR";
    public static string RTC_ENA = "RTC_ENA";
    public static string RTC_INT = "RTC_INT";
    /// <summary>
    /// The DMD_ run holds eight DMD_ keys, with ADC_ENA placed between DMD_ENA and DMD_POL. Taking
    /// the keys from DMD_SPEED to DMD_NEW_AUTO by position picks up ADC_ENA too. DMD_DATAL,
    /// DMD_DATAH and DMD_SAMPLE come later.
    /// </summary>
    public static string DMD_SPEED = "DMD_SPEED";
    public static string DMD_START = "DMD_START";
    public static string DMD_NEW = "DMD_NEW";
    public static string DMD_TCLK_ENA = "DMD_TCLK_ENA";
    public static string DMD_ENA = "DMD_ENA";
    public static string ADC_ENA = "ADC_ENA";
    public static string DMD_POL = "DMD_POL";
    public static string DMD_CLK_SYS = "DMD_CLK_SYS";
    public static string DMD_NEW_AUTO = "DMD_NEW_AUTO";
    /// <summary>
    /// DRV_RUN here has no driver number, so it is neither one of the per-driver _RUN keys nor
    /// DRV_RUNH. BOOT_DPRAM_MATCH is one of three BOOT_DPRAM_ keys, with BOOT_DPRAM_DIS and
    /// BOOT_DPRAM_BEG. SVC_READY and SVC_PH_DIG sit apart from the SVC_ run near the end.
    /// </summary>
    public static string SPARE_DIG_SYS = "SPARE_DIG_SYS";
    public static string BOOT_DPRAM_MATCH = "BOOT_DPRAM_MATCH";
    public static string DRV_RUN = "DRV_RUN";
    public static string SVC_READY = "SVC_READY";
    public static string SVC_PH_DIG = "SVC_PH_DIG";
    public static string RBIT_HVCP_VHI_OK = "RBIT_HVCP_VHI_OK";
    public static string RBIT_PMON_CHG = "RBIT_PMON_CHG";
    public static string DEV_OPEN = "DEV_OPEN";
    public static string RBIT_MC_BUSY = "RBIT_MC_BUSY";
    /// <summary>
    /// GPR_CTRL and GPR_DATA are the unprefixed members of the GPR keys that also have C2_FP_
    /// forms. No DSRL field is declared to go with DSRH, and MCU_AN, CPU_CG_ENA and SYS_ACTIVE each
    /// stand alone.
    /// </summary>
    public static string GPR_CTRL = "GPR_CTRL";
    public static string GPR_DATA = "GPR_DATA";
    public static string SPARE_ANA = "SPARE_ANA";
    public static string DSRH = "DSRH";
    public static string MCU_AN = "MCU_AN";
    public static string CPU_CG_ENA = "CPU_CG_ENA";
    public static string SYS_ACTIVE = "SYS_ACTIVE";
    /// <summary>
    /// The sixteen BF_ keys fall into two runs of eight. The first run all ends in _POR (ROM_OFF,
    /// ROM_COPY, ECC_DIS, CONT, BOOT_TRIM, BOOT_USER, ECC_CONT, ECC_LOOP) and the second in _SYS.
    /// ROM_OFF, ROM_COPY and ECC_LOOP also exist as plain keys further down.
    /// </summary>
    public static string BF_ROM_OFF_POR = "BF_ROM_OFF_POR";
    public static string BF_ROM_COPY_POR = "BF_ROM_COPY_POR";
    public static string BF_ECC_DIS_POR = "BF_ECC_DIS_POR";
    public static string BF_CONT_POR = "BF_CONT_POR";
    public static string BF_BOOT_TRIM_POR = "BF_BOOT_TRIM_POR";
    public static string BF_BOOT_USER_POR = "BF_BOOT_USER_POR";
    public static string BF_ECC_CONT_POR = "BF_ECC_CONT_POR";
    public static string BF_ECC_LOOP_POR = "BF_ECC_LOOP_POR";
    /// <summary>
    /// The _SYS run is BOOT_DONE, BOOT_FAIL, TRIM_DONE, CONT, LOAD_SFR_DIS, LOAD_PP_DIS, ECC_FAIL
    /// and TOP. Only BF_CONT_POR and BF_CONT_SYS differ by the ending alone, so no other _POR key
    /// becomes a _SYS key by swapping the suffix.
    /// </summary>
    public static string BF_BOOT_DONE_SYS = "BF_BOOT_DONE_SYS";
    public static string BF_BOOT_FAIL_SYS = "BF_BOOT_FAIL_SYS";
    public static string BF_TRIM_DONE_SYS = "BF_TRIM_DONE_SYS";
    public static string BF_CONT_SYS = "BF_CONT_SYS";
    public static string BF_LOAD_SFR_DIS_SYS = "BF_LOAD_SFR_DIS_SYS";
    public static string BF_LOAD_PP_DIS_SYS = "BF_LOAD_PP_DIS_SYS";
    public static string BF_ECC_FAIL_SYS = "BF_ECC_FAIL_SYS";
    public static string BF_TOP_SYS = "BF_TOP_SYS";
    /// <summary>
    /// This list matches the E-prefixed keys EINT0 to EAPP above, one for one and in the same
    /// order.
    /// </summary>
    public static string PINT0 = "PINT0";
    public static string PINT1 = "PINT1";
    public static string PI2C = "PI2C";
    public static string PTMR2 = "PTMR2";
    public static string PPMON = "PPMON";
    public static string PUSYS = "PUSYS";
    public static string PAPP = "PAPP";
    /// <summary>
    /// The TMR3 keys follow the same naming as the TMR2 keys below, but the two lists are not in
    /// the same order: here the *_MODE keys come after TMR3L and TMR3H, while for TMR2 they come
    /// before TMR2RL.
    /// </summary>
    public static string TMR3L_RUN = "TMR3L_RUN";
    public static string TMR3H_RUN = "TMR3H_RUN";
    public static string TMR3L_CAP = "TMR3L_CAP";
    public static string TMR3H_CAP = "TMR3H_CAP";
    /// <summary>
    /// TMR3SPLIT has no underscore before SPLIT, and TMR3INTL_EN ends in _EN, not _ENA. The TMR3
    /// and TMR2 lists each hold 14 keys with the same endings.
    /// </summary>
    public static string TMR3SPLIT = "TMR3SPLIT";
    public static string TMR3INTL_EN = "TMR3INTL_EN";
    public static string TMR3INTL = "TMR3INTL";
    public static string TMR3INTH = "TMR3INTH";
    public static string TMR3RL = "TMR3RL";
    public static string TMR3RH = "TMR3RH";
    public static string TMR3L = "TMR3L";
    public static string TMR3H = "TMR3H";
    public static string TMR3L_MODE = "TMR3L_MODE";
    public static string TMR3H_MODE = "TMR3H_MODE";
    /// <summary>
    /// SYSGEN_FAST, IDLE_FAST and INT_FAST share the _FAST ending. SYSGEN_DIV and SYSGEN_FAST are
    /// the only SYSGEN_ keys.
    /// </summary>
    public static string SYSGEN_DIV = "SYSGEN_DIV";
    public static string SYSGEN_FAST = "SYSGEN_FAST";
    public static string IDLE_FAST = "IDLE_FAST";
    public static string INT_FAST = "INT_FAST";
    public static string RTC_TICK_CLR = "RTC_TICK_CLR";
    /// <summary>
    /// INT0_FLAG to INT3_FLAG are contiguous and in rising order, followed by USYS_FLAG, APP_FLAG
    /// and PMON_FLAG. The EINT keys for the same numbers, by contrast, are split between two runs
    /// far apart.
    /// </summary>
    public static string INT0_FLAG = "INT0_FLAG";
    public static string INT1_FLAG = "INT1_FLAG";
    public static string INT2_FLAG = "INT2_FLAG";
    public static string INT3_FLAG = "INT3_FLAG";
    public static string USYS_FLAG = "USYS_FLAG";
    public static string APP_FLAG = "APP_FLAG";
    public static string PMON_FLAG = "PMON_FLAG";
    /// <summary>
    /// The five DAC_ keys are DATA, FEN, SEN, SENDIFF and HIZ. DAC_SEN is a prefix of DAC_SENDIFF,
    /// so only the whole text tells them apart.
    /// </summary>
    public static string DAC_DATA = "DAC_DATA";
    public static string DAC_FEN = "DAC_FEN";
    public static string DAC_SEN = "DAC_SEN";
    public static string DAC_SENDIFF = "DAC_SENDIFF";
    public static string DAC_HIZ = "DAC_HIZ";
    /// <summary>
    /// NVMCP_ENA, NVMCP_RDY, NVMCP_LOW and NVMCP_BYPASS_ENA are four of six NVMCP_ keys, and
    /// NVMCP_ATBS_SEL and NVMCP_ATBF_SEL come near the end. RDY and LOW have RBIT_ twins, and
    /// CHOSC_NVMCP_ENA carries NVMCP in the middle of its name.
    /// </summary>
    public static string NVMCP_ENA = "NVMCP_ENA";
    public static string NVMCP_RDY = "NVMCP_RDY";
    public static string NVMCP_LOW = "NVMCP_LOW";
    public static string NVMCP_BYPASS_ENA = "NVMCP_BYPASS_ENA";
    /// <summary>
    /// The six FCAL_ keys here are joined later by FCAL_BYPASS, FCAL_CTUNE, FCAL_DIV_ENA and
    /// FCAL_FCOUNT. PLL_FCAL_ENA, PLL_FCAL_OFFSET and PLL_FCAL_GAIN carry FCAL after a PLL_ prefix.
    /// FCAL_LOL is a prefix of FCAL_LOL_ENA and FCAL_LOL_VAL.
    /// </summary>
    public static string FCAL_ENA = "FCAL_ENA";
    public static string FCAL_BUSY = "FCAL_BUSY";
    public static string FCAL_DONE = "FCAL_DONE";
    public static string FCAL_LOL_ENA = "FCAL_LOL_ENA";
    public static string FCAL_LOL_VAL = "FCAL_LOL_VAL";
    public static string FCAL_LOL = "FCAL_LOL";
    /// <summary>
    /// APP_WR_INT and APP_RD_INT put WR before RD, as the later APP_WR_SET and APP_RD_SET do.
    /// APP_WR_CHG has no RD form.
    /// </summary>
    public static string APP_WR_INT = "APP_WR_INT";
    public static string APP_RD_INT = "APP_RD_INT";
    public static string DMD_DATAL = "DMD_DATAL";
    public static string DMD_DATAH = "DMD_DATAH";
    /// <summary>
    /// The TMR2 keys use the same names as the TMR3 keys but in a different order. Any code that
    /// relies on the order in which these fields are declared has to allow for that.
    /// </summary>
    public static string TMR2L_RUN = "TMR2L_RUN";
    public static string TMR2H_RUN = "TMR2H_RUN";
    public static string TMR2L_CAP = "TMR2L_CAP";
    public static string TMR2H_CAP = "TMR2H_CAP";
    public static string TMR2SPLIT = "TMR2SPLIT";
    public static string TMR2INTL_EN = "TMR2INTL_EN";
    public static string TMR2INTL = "TMR2INTL";
    public static string TMR2INTH = "TMR2INTH";
    public static string TMR2L_MODE = "TMR2L_MODE";
    public static string TMR2H_MODE = "TMR2H_MODE";
    public static string TMR2RL = "TMR2RL";
    public static string TMR2RH = "TMR2RH";
    public static string TMR2L = "TMR2L";
    public static string TMR2H = "TMR2H";
    /// <summary>
    /// The PORT_CAPn_ and PORT_INTn_ keys run from n = 0 to 3, each with a _NEG and a _BOTH form,
    /// which gives 16 keys here.
    /// </summary>
    public static string PORT_CAP0_NEG = "PORT_CAP0_NEG";
    public static string PORT_CAP1_NEG = "PORT_CAP1_NEG";
    public static string PORT_CAP2_NEG = "PORT_CAP2_NEG";
    public static string PORT_CAP3_NEG = "PORT_CAP3_NEG";
    /// <summary>
    /// All four _NEG keys of a kind come before its four _BOTH keys, and the CAP set comes before
    /// the INT set. The sixteen keys therefore run CAP_NEG, CAP_BOTH, INT_NEG, INT_BOTH, each for
    /// inputs 0 to 3, rather than pairing NEG and BOTH input by input.
    /// </summary>
    public static string PORT_CAP0_BOTH = "PORT_CAP0_BOTH";
    public static string PORT_CAP1_BOTH = "PORT_CAP1_BOTH";
    public static string PORT_CAP2_BOTH = "PORT_CAP2_BOTH";
    public static string PORT_CAP3_BOTH = "PORT_CAP3_BOTH";
    public static string PORT_INT0_NEG = "PORT_INT0_NEG";
    public static string PORT_INT1_NEG = "PORT_INT1_NEG";
    public static string PORT_INT2_NEG = "PORT_INT2_NEG";
    public static string PORT_INT3_NEG = "PORT_INT3_NEG";
    public static string PORT_INT0_BOTH = "PORT_INT0_BOTH";
    public static string PORT_INT1_BOTH = "PORT_INT1_BOTH";
    public static string PORT_INT2_BOTH = "PORT_INT2_BOTH";
    public static string PORT_INT3_BOTH = "PORT_INT3_BOTH";
    /// <summary>
    /// P, F1, OV, RS0, RS1, F0, AC and CY are single keys of one to three characters, so they are
    /// easy to mistype.
    /// </summary>
    public static string P = "P";
    public static string F1 = "F1";
    public static string OV = "OV";
    public static string RS0 = "RS0";
    public static string RS1 = "RS1";
    public static string F0 = "F0";
    public static string AC = "AC";
    public static string CY = "CY";
    /// <summary>
    /// I2C_INT_CONT stands between the flag keys and the six WP_ keys (IND, LOCK, RUN, ACTIVE, BEG,
    /// END), and WP_BEG and WP_END are declared next to each other.
    /// </summary>
    public static string I2C_INT_CONT = "I2C_INT_CONT";
    public static string WP_IND = "WP_IND";
    public static string WP_LOCK = "WP_LOCK";
    public static string WP_RUN = "WP_RUN";
    public static string WP_ACTIVE = "WP_ACTIVE";
    public static string WP_BEG = "WP_BEG";
    public static string WP_END = "WP_END";
    /// <summary>
    /// CNT_UP, CNT_ECC, CNT_MC and CNT_CLR complete the seven CNT_ keys begun by CNT_PULSE. CNTL
    /// and CNTH below carry CNT without an underscore and are separate keys.
    /// </summary>
    public static string CNT_UP = "CNT_UP";
    public static string CNT_ECC = "CNT_ECC";
    public static string CNT_MC = "CNT_MC";
    public static string CNT_CLR = "CNT_CLR";
    /// <summary>
    /// CNTL and CNTH are a low and high pair.
    /// </summary>
    public static string CNTL = "CNTL";
    public static string CNTH = "CNTH";
    /// <summary>
    /// Fourteen NVM_ keys run from NVM_RESET to NVM_RTIME. NVM_RESET and NVM_RESETM differ by a
    /// final M, and NVM_MRA and NVM_MRB by their last letter. NVM_QMUX_SEL matches NVM_QMUX_DATA,
    /// declared much later, by name only.
    /// </summary>
    public static string NVM_RESET = "NVM_RESET";
    public static string NVM_READ = "NVM_READ";
    public static string NVM_WRITE = "NVM_WRITE";
    public static string NVM_AUX_UPDATE = "NVM_AUX_UPDATE";
    public static string NVM_PGM = "NVM_PGM";
    public static string NVM_MODE = "NVM_MODE";
    public static string NVM_MRA = "NVM_MRA";
    public static string NVM_MRB = "NVM_MRB";
    public static string NVM_QMUX_SEL = "NVM_QMUX_SEL";
    public static string NVM_BROW_ADDR = "NVM_BROW_ADDR";
    public static string NVM_RESETM = "NVM_RESETM";
    public static string NVM_PCH = "NVM_PCH";
    public static string NVM_COMP = "NVM_COMP";
    public static string NVM_RTIME = "NVM_RTIME";
    /// <summary>
    /// BSHIFT_DATA and BSHIFT_SUM complete the BSHIFT_ family begun by BSHIFT_NUM near the top.
    /// RST_SET, which follows, is separate from every C2_RST_ and SCAN_SM_RST_ key.
    /// </summary>
    public static string BSHIFT_DATA = "BSHIFT_DATA";
    public static string BSHIFT_SUM = "BSHIFT_SUM";
    /// <summary>
    /// PORT_C2CLK_DIN, SCL_DIN and SDA_DIN end in _DIN, and GPIO_DOUT_ENA between them is the only
    /// _DOUT key. The SCL and SDA keys here have no I2C_ prefix, unlike I2C_SCL_PUP_ENA and
    /// I2C_SDA_PUP_ENA later.
    /// </summary>
    public static string RST_SET = "RST_SET";
    public static string PORT_C2CLK_DIN = "PORT_C2CLK_DIN";
    public static string GPIO_DOUT_ENA = "GPIO_DOUT_ENA";
    public static string SCL_DIN = "SCL_DIN";
    public static string SDA_DIN = "SDA_DIN";
    /// <summary>
    /// PORT_INT0_ENA to PORT_INT3_ENA cover four inputs, but there is only one _COMB key, and it is
    /// for input 0.
    /// </summary>
    public static string PORT_INT0_ENA = "PORT_INT0_ENA";
    public static string PORT_INT1_ENA = "PORT_INT1_ENA";
    public static string PORT_INT2_ENA = "PORT_INT2_ENA";
    public static string PORT_INT3_ENA = "PORT_INT3_ENA";
    public static string PORT_INT0_COMB = "PORT_INT0_COMB";
    public static string ACC = "ACC";
    /// <summary>
    /// Nine I2C_ keys run from I2C_DATA to I2C_NR_ENA. I2C_ENA_POR has the same _ENA_POR ending as
    /// C2_ENA_POR. I2C_INT_STOP_ENA and I2C_INT_TOUT_DIS start with I2C_INT_, as I2C_INT_CONT and
    /// the whole key I2C_INT do, and each is its own key.
    /// </summary>
    public static string I2C_DATA = "I2C_DATA";
    public static string I2C_ENA_POR = "I2C_ENA_POR";
    public static string I2C_CLEAR = "I2C_CLEAR";
    public static string I2C_INT_STOP_ENA = "I2C_INT_STOP_ENA";
    public static string I2C_INT_TOUT_DIS = "I2C_INT_TOUT_DIS";
    public static string I2C_HSVAL_KEEP = "I2C_HSVAL_KEEP";
    public static string I2C_DIN_ENA = "I2C_DIN_ENA";
    public static string I2C_NC_ENA = "I2C_NC_ENA";
    public static string I2C_NR_ENA = "I2C_NR_ENA";
    /// <summary>
    /// Fourteen PMON_ keys run from PMON_FORCE to PMON_IND. PMON_LO and PMON_HI differ from
    /// PMON_PLO and PMON_PHI by one letter, and the _DMET keys build on the P form (PMON_PLO_DMET,
    /// PMON_PHI_DMET). PMON_CHG has the twin RBIT_PMON_CHG.
    /// </summary>
    public static string PMON_FORCE = "PMON_FORCE";
    public static string PMON_CLEAR = "PMON_CLEAR";
    public static string PMON_CLR_DIS = "PMON_CLR_DIS";
    public static string PMON_RAW = "PMON_RAW";
    public static string PMON_FIX = "PMON_FIX";
    public static string PMON_ENA = "PMON_ENA";
    public static string PMON_LO = "PMON_LO";
    public static string PMON_HI = "PMON_HI";
    public static string PMON_CHG = "PMON_CHG";
    public static string PMON_PLO_DMET = "PMON_PLO_DMET";
    public static string PMON_PHI_DMET = "PMON_PHI_DMET";
    public static string PMON_PLO = "PMON_PLO";
    public static string PMON_PHI = "PMON_PHI";
    public static string PMON_IND = "PMON_IND";
    /// <summary>
    /// These later interrupt-enable keys are matched by PINT2 to PINT3 further down, in the same
    /// order.
    /// </summary>
    public static string EINT2 = "EINT2";
    public static string ERTC = "ERTC";
    public static string ETMR2L = "ETMR2L";
    public static string ETMR3 = "ETMR3";
    public static string ETMR3L = "ETMR3L";
    public static string EDMD = "EDMD";
    public static string EFC = "EFC";
    public static string EINT3 = "EINT3";
    /// <summary>
    /// EA_SP_DIS and EA_DIS close the E-prefixed run but have no P-prefixed partners. Both begin
    /// with the text of EA, the whole key declared with the first E run.
    /// </summary>
    public static string EA_SP_DIS = "EA_SP_DIS";
    public static string EA_DIS = "EA_DIS";
    /// <summary>
    /// The I2C_ status keys run TX, BUSY, ACK, RD_REQ, WR_REQ, STOP, START and INT. Here RD comes
    /// before WR, the reverse of the C2_FP_ and APP_ pairs, and STOP comes before START.
    /// </summary>
    public static string I2C_TX = "I2C_TX";
    public static string I2C_BUSY = "I2C_BUSY";
    public static string I2C_ACK = "I2C_ACK";
    public static string I2C_RD_REQ = "I2C_RD_REQ";
    public static string I2C_WR_REQ = "I2C_WR_REQ";
    public static string I2C_STOP = "I2C_STOP";
    public static string I2C_START = "I2C_START";
    public static string I2C_INT = "I2C_INT";
    /// <summary>
    /// I2C_BOOT_OPEN, I2C_BOOT_DEV_ANY and I2C_BOOT_WR_NACK are the three I2C_BOOT_ keys.
    /// I2C_BOOT_WR_NACK and I2C_FA_WR_NACK share the _WR_NACK ending.
    /// </summary>
    public static string I2C_BOOT_OPEN = "I2C_BOOT_OPEN";
    public static string I2C_BOOT_DEV_ANY = "I2C_BOOT_DEV_ANY";
    public static string I2C_BOOT_WR_NACK = "I2C_BOOT_WR_NACK";
    /// <summary>
    /// SP_DBI_ENA, SP_MON_CLR and SP_MON_ENA begin with SP_ but are not SP itself. SP_DBI comes
    /// later, and SP_DBI_ENA is that key's text with _ENA added.
    /// </summary>
    public static string SP_DBI_ENA = "SP_DBI_ENA";
    public static string SP_MON_CLR = "SP_MON_CLR";
    public static string SP_MON_ENA = "SP_MON_ENA";
    /// <summary>
    /// NVM_WPL and NVM_WPH form a low and high pair. ROM_PROT differs from ROM_BOOT_PROT.
    /// ECC_TRIM_ENA and ECC_USER_ENA share the TRIM and USER words with NVM_TRIM_WR_PROT and
    /// NVM_USER_WR_PROT just below.
    /// </summary>
    public static string NVM_WPL = "NVM_WPL";
    public static string NVM_WPH = "NVM_WPH";
    public static string NVM_BLOWN = "NVM_BLOWN";
    public static string ROM_PROT = "ROM_PROT";
    public static string ECC_TRIM_ENA = "ECC_TRIM_ENA";
    public static string ECC_USER_ENA = "ECC_USER_ENA";
    /// <summary>
    /// Nine NVM_ keys contain _PROT: the five here, then NVM_WR_PROT, NVM_PROT, NVM_REGION_WR_PROT
    /// and NVM_REGION_RD_PROT below. NVM_USER_WR_PROT_ADD extends the text of NVM_USER_WR_PROT, and
    /// NVM_PROT and NVM_WR_PROT are whole keys in their own right.
    /// </summary>
    public static string NVM_TRIM_WR_PROT = "NVM_TRIM_WR_PROT";
    public static string NVM_USER_WR_PROT_ADD = "NVM_USER_WR_PROT_ADD";
    public static string NVM_USER_WR_PROT = "NVM_USER_WR_PROT";
    public static string NVM_FULL_WR_PROT = "NVM_FULL_WR_PROT";
    public static string NVM_RD_PROT = "NVM_RD_PROT";
    /// <summary>
    /// ECC_LOOP also appears inside BF_ECC_LOOP_POR, and C2_DGL_BOOT joins C2_DGL_VAL and
    /// C2_DGL_ENA as the third C2_DGL_ key. BOOT_DPRAM_DIS is one of the three BOOT_DPRAM_ keys.
    /// </summary>
    public static string ECC_LOOP = "ECC_LOOP";
    public static string C2_DGL_BOOT = "C2_DGL_BOOT";
    public static string BOOT_DPRAM_DIS = "BOOT_DPRAM_DIS";
    public static string NVM_WR_PROT = "NVM_WR_PROT";
    public static string NVM_PROT = "NVM_PROT";
    public static string NVM_REGION_WR_PROT = "NVM_REGION_WR_PROT";
    public static string NVM_REGION_RD_PROT = "NVM_REGION_RD_PROT";
    /// <summary>
    /// B is a one-letter key and has nothing to do with the BP_ keys that follow.
    /// </summary>
    public static string B = "B";
    /// <summary>
    /// BP_EN and BP_ENA are both declared. They are two different keys, so removing either one
    /// breaks any lookup that uses it.
    /// </summary>
    public static string BP_EN = "BP_EN";
    public static string BP_ENA = "BP_ENA";
    /// <summary>
    /// BP_PATCH and BP_ADDR complete the four BP_ keys. PATCH_DBI later is a separate key, even
    /// though it shares the PATCH word.
    /// </summary>
    public static string BP_PATCH = "BP_PATCH";
    public static string BP_ADDR = "BP_ADDR";
    /// <summary>
    /// BPL and BPH are a low and high pair, like DPL and DPH above.
    /// </summary>
    public static string BPL = "BPL";
    public static string BPH = "BPH";
    /// <summary>
    /// This list matches EINT2 to EINT3 above, one for one and in the same order.
    /// </summary>
    public static string PINT2 = "PINT2";
    public static string PRTC = "PRTC";
    public static string PTMR2L = "PTMR2L";
    public static string PTMR3 = "PTMR3";
    public static string PTMR3L = "PTMR3L";
    public static string PDMD = "PDMD";
    public static string PFC = "PFC";
    public static string PINT3 = "PINT3";
    /// <summary>
    /// EIP2 follows the PINT3 run but is not one of its matched keys, and no EIP key with another
    /// number is declared.
    /// </summary>
    public static string EIP2 = "EIP2";
    /// <summary>
    /// These DSR_ keys are the same as the C2_DSR_ keys near the top without the prefix, plus
    /// DSR_STROBE_ACK, which has no C2_ form.
    /// </summary>
    public static string DSR_OUT_RDY = "DSR_OUT_RDY";
    public static string DSR_IN_RDY = "DSR_IN_RDY";
    public static string DSR_BP_DBI = "DSR_BP_DBI";
    public static string DSR_HALT_FLAG = "DSR_HALT_FLAG";
    public static string DSR_GEN_FLAG = "DSR_GEN_FLAG";
    public static string DSR_STROBE_REQ = "DSR_STROBE_REQ";
    public static string DSR_STROBE_ACK = "DSR_STROBE_ACK";
    /// <summary>
    /// C2_DBI_HALTED and DSROP follow the DSR_ list. C2_DBI_HALTED is not a C2_DSR_ key, and DSROP
    /// has no underscore after DSR.
    /// </summary>
    public static string C2_DBI_HALTED = "C2_DBI_HALTED";
    public static string DSROP = "DSROP";
    /// <summary>
    /// There are five ROM_ keys: three _PAGE keys (CODE, BOOT, DSR), then ROM_OFF and ROM_COPY,
    /// which BF_ROM_OFF_POR and BF_ROM_COPY_POR wrap with a prefix and a suffix.
    /// </summary>
    public static string ROM_CODE_PAGE = "ROM_CODE_PAGE";
    public static string ROM_BOOT_PAGE = "ROM_BOOT_PAGE";
    public static string ROM_DSR_PAGE = "ROM_DSR_PAGE";
    public static string ROM_OFF = "ROM_OFF";
    public static string ROM_COPY = "ROM_COPY";
    /// <summary>
    /// NVM_STATUS and NVM_PWR_UP have RBIT_ twins. NVM_PWR_UP and the later NVM_PWR_DOWN are
    /// separate keys with opposite endings.
    /// </summary>
    public static string NVM_OPEN = "NVM_OPEN";
    public static string NVM_STATUS = "NVM_STATUS";
    public static string NVM_PWR_UP = "NVM_PWR_UP";
    public static string NVM_VPP_MON = "NVM_VPP_MON";
    /// <summary>
    /// PATCH_DBI, BREAK_DBI and SP_DBI end in _DBI, as C2_DSR_BP_DBI and DSR_BP_DBI do, while
    /// DBI_ACTIVE near the top puts DBI first.
    /// </summary>
    public static string PATCH_DBI = "PATCH_DBI";
    public static string BREAK_DBI = "BREAK_DBI";
    public static string SP_DBI = "SP_DBI";
    /// <summary>
    /// DSR appears on both sides of an underscore here: DSR_RAM and DSR_MC_DIS start with it,
    /// ROM_DSR and NVM_DSR end with it, and ROM_DSR_PAGE above has it in the middle. PP_IGNORE
    /// pairs with RBIT_PP_IGNORE.
    /// </summary>
    public static string DSR_RAM = "DSR_RAM";
    public static string ROM_DSR = "ROM_DSR";
    public static string DSR_MC_DIS = "DSR_MC_DIS";
    public static string NVM_DSR = "NVM_DSR";
    public static string PP_IGNORE = "PP_IGNORE";
    /// <summary>
    /// There are four I2C_ _ID keys: DEV, DERIV, ANA and ROM. I2C_DEV_ID and I2C_ROM_ID mirror the
    /// plain DEV_ID and ROM_ID near the end, I2C_DERIV_ID mirrors C2_DERIV_ID, and I2C_ANA_ID has
    /// no other form.
    /// </summary>
    public static string I2C_DEV_ID = "I2C_DEV_ID";
    public static string I2C_DERIV_ID = "I2C_DERIV_ID";
    public static string I2C_ANA_ID = "I2C_ANA_ID";
    public static string I2C_ROM_ID = "I2C_ROM_ID";
    public static string I2C_INC_DIS = "I2C_INC_DIS";
    public static string I2C_STALL = "I2C_STALL";
    public static string I2C_INT_TOUT = "I2C_INT_TOUT";
    /// <summary>
    /// VDDO_OK and VDDI_OK differ in one letter, and HVCP_VHI_OK near the end also ends in _OK.
    /// </summary>
    public static string VDDO_OK = "VDDO_OK";
    public static string VDDI_OK = "VDDI_OK";
    /// <summary>
    /// USYS_CTRL and USYS_STAT join USYS_START, USYS_FLAG, EUSYS and PUSYS. The APP_CTRLn keys run
    /// from 0 to 3 with no underscore before the digit.
    /// </summary>
    public static string USYS_CTRL = "USYS_CTRL";
    public static string USYS_STAT = "USYS_STAT";
    public static string UDRV_OE_ENA = "UDRV_OE_ENA";
    public static string APP_CTRL0 = "APP_CTRL0";
    public static string APP_CTRL1 = "APP_CTRL1";
    public static string APP_CTRL2 = "APP_CTRL2";
    public static string APP_CTRL3 = "APP_CTRL3";
    /// <summary>
    /// The _PUP_ENA pair puts SCL before SDA, as the I2C_ ATBS and ATBF keys later do.
    /// </summary>
    public static string I2C_NR_DEV_ADDR = "I2C_NR_DEV_ADDR";
    public static string I2C_NC_DEV_ADDR = "I2C_NC_DEV_ADDR";
    public static string I2C_SCL_PUP_ENA = "I2C_SCL_PUP_ENA";
    public static string I2C_SDA_PUP_ENA = "I2C_SDA_PUP_ENA";
    /// <summary>
    /// IMUX_SEL is the single IMUX selector, against twelve OMUX selectors next. PMUX_IBUF_SEL and
    /// PMUX_SEL0 to PMUX_SEL13 are separate _SEL keys.
    /// </summary>
    public static string IMUX_SEL = "IMUX_SEL";
    /// <summary>
    /// OMUXn has a SEL0 and a SEL1 key for n = 0 to 5, which gives 12 keys.
    /// </summary>
    public static string OMUX0_SEL0 = "OMUX0_SEL0";
    public static string OMUX0_SEL1 = "OMUX0_SEL1";
    public static string OMUX1_SEL0 = "OMUX1_SEL0";
    public static string OMUX1_SEL1 = "OMUX1_SEL1";
    public static string OMUX2_SEL0 = "OMUX2_SEL0";
    public static string OMUX2_SEL1 = "OMUX2_SEL1";
    public static string OMUX3_SEL0 = "OMUX3_SEL0";
    public static string OMUX3_SEL1 = "OMUX3_SEL1";
    public static string OMUX4_SEL0 = "OMUX4_SEL0";
    public static string OMUX4_SEL1 = "OMUX4_SEL1";
    public static string OMUX5_SEL0 = "OMUX5_SEL0";
    public static string OMUX5_SEL1 = "OMUX5_SEL1";
    /// <summary>
    /// HSDIVn has an A and a B divider key for n = 0 to 4. Each has one shared _DIV_SEL key below.
    /// </summary>
    public static string HSDIV0A_DIV = "HSDIV0A_DIV";
    public static string HSDIV0B_DIV = "HSDIV0B_DIV";
    public static string HSDIV1A_DIV = "HSDIV1A_DIV";
    public static string HSDIV1B_DIV = "HSDIV1B_DIV";
    public static string HSDIV2A_DIV = "HSDIV2A_DIV";
    public static string HSDIV2B_DIV = "HSDIV2B_DIV";
    public static string HSDIV3A_DIV = "HSDIV3A_DIV";
    public static string HSDIV3B_DIV = "HSDIV3B_DIV";
    public static string HSDIV4A_DIV = "HSDIV4A_DIV";
    public static string HSDIV4B_DIV = "HSDIV4B_DIV";
    public static string HSDIV0_DIV_SEL = "HSDIV0_DIV_SEL";
    public static string HSDIV1_DIV_SEL = "HSDIV1_DIV_SEL";
    public static string HSDIV2_DIV_SEL = "HSDIV2_DIV_SEL";
    public static string HSDIV3_DIV_SEL = "HSDIV3_DIV_SEL";
    public static string HSDIV4_DIV_SEL = "HSDIV4_DIV_SEL";
    /// <summary>
    /// ID0_CFG_SEL and ID1_CFG_SEL are declared here, while IDP_CFG_SEL comes after the ID1B keys.
    /// ID0_CFG_SEL_BLOCK and the others like it add _BLOCK and are separate keys.
    /// </summary>
    public static string ID0_CFG_SEL = "ID0_CFG_SEL";
    public static string ID1_CFG_SEL = "ID1_CFG_SEL";
    /// <summary>
    /// ID0A, ID0B, ID1A and ID1B each have the same eight keys in the same order: INTG, RES, DEN,
    /// SS_ENA, SS_MODE, SS_STEP_NUM, SS_STEP_INTG and SS_STEP_RES.
    /// </summary>
    public static string ID0A_INTG = "ID0A_INTG";
    public static string ID0A_RES = "ID0A_RES";
    public static string ID0A_DEN = "ID0A_DEN";
    public static string ID0A_SS_ENA = "ID0A_SS_ENA";
    public static string ID0A_SS_MODE = "ID0A_SS_MODE";
    public static string ID0A_SS_STEP_NUM = "ID0A_SS_STEP_NUM";
    public static string ID0A_SS_STEP_INTG = "ID0A_SS_STEP_INTG";
    public static string ID0A_SS_STEP_RES = "ID0A_SS_STEP_RES";
    /// <summary>
    /// ID0B repeats the eight ID0A keys in the same order, and with ID1A and ID1B the four sets
    /// make 32 keys from ID0A_INTG to ID1B_SS_STEP_RES. A key with the same ending in the next set
    /// is eight declarations on: ID0A_DEN to ID0B_DEN, for example.
    /// </summary>
    public static string ID0B_INTG = "ID0B_INTG";
    public static string ID0B_RES = "ID0B_RES";
    public static string ID0B_DEN = "ID0B_DEN";
    public static string ID0B_SS_ENA = "ID0B_SS_ENA";
    public static string ID0B_SS_MODE = "ID0B_SS_MODE";
    public static string ID0B_SS_STEP_NUM = "ID0B_SS_STEP_NUM";
    public static string ID0B_SS_STEP_INTG = "ID0B_SS_STEP_INTG";
    public static string ID0B_SS_STEP_RES = "ID0B_SS_STEP_RES";
    public static string ID1A_INTG = "ID1A_INTG";
    public static string ID1A_RES = "ID1A_RES";
    public static string ID1A_DEN = "ID1A_DEN";
    public static string ID1A_SS_ENA = "ID1A_SS_ENA";
    public static string ID1A_SS_MODE = "ID1A_SS_MODE";
    public static string ID1A_SS_STEP_NUM = "ID1A_SS_STEP_NUM";
    public static string ID1A_SS_STEP_INTG = "ID1A_SS_STEP_INTG";
    public static string ID1A_SS_STEP_RES = "ID1A_SS_STEP_RES";
    public static string ID1B_INTG = "ID1B_INTG";
    public static string ID1B_RES = "ID1B_RES";
    public static string ID1B_DEN = "ID1B_DEN";
    public static string ID1B_SS_ENA = "ID1B_SS_ENA";
    public static string ID1B_SS_MODE = "ID1B_SS_MODE";
    public static string ID1B_SS_STEP_NUM = "ID1B_SS_STEP_NUM";
    public static string ID1B_SS_STEP_INTG = "ID1B_SS_STEP_INTG";
    public static string ID1B_SS_STEP_RES = "ID1B_SS_STEP_RES";
    /// <summary>
    /// IDPA and IDPB have only INTG, RES and DEN. There are no SS_ keys for IDP.
    /// </summary>
    public static string IDP_CFG_SEL = "IDP_CFG_SEL";
    public static string IDPA_INTG = "IDPA_INTG";
    public static string IDPA_RES = "IDPA_RES";
    public static string IDPA_DEN = "IDPA_DEN";
    public static string IDPB_INTG = "IDPB_INTG";
    public static string IDPB_RES = "IDPB_RES";
    public static string IDPB_DEN = "IDPB_DEN";
    /// <summary>
    /// IBUF0 and IBUF1 have matching sets of six keys. Keep them in step when either one changes.
    /// </summary>
    public static string IBUF0_CLK_SEL = "IBUF0_CLK_SEL";
    public static string IBUF0_DIFFTERM_ENA = "IBUF0_DIFFTERM_ENA";
    public static string IBUF0_PUPP = "IBUF0_PUPP";
    public static string IBUF0_PUPM = "IBUF0_PUPM";
    public static string IBUF0_PDWNP = "IBUF0_PDWNP";
    public static string IBUF0_PDWNM = "IBUF0_PDWNM";
    public static string IBUF1_CLK_SEL = "IBUF1_CLK_SEL";
    public static string IBUF1_DIFFTERM_ENA = "IBUF1_DIFFTERM_ENA";
    public static string IBUF1_PUPP = "IBUF1_PUPP";
    public static string IBUF1_PUPM = "IBUF1_PUPM";
    public static string IBUF1_PDWNP = "IBUF1_PDWNP";
    public static string IBUF1_PDWNM = "IBUF1_PDWNM";
    /// <summary>
    /// PDIV_DIV is the only _DIV key outside the HSDIV and driver sets. The four GPIO_ keys after
    /// it form two L and H pairs, PUP then PDWN, and every later GPIO_ pair keeps the L then H
    /// order.
    /// </summary>
    public static string PDIV_DIV = "PDIV_DIV";
    public static string GPIO_PUP_ENAL = "GPIO_PUP_ENAL";
    public static string GPIO_PUP_ENAH = "GPIO_PUP_ENAH";
    public static string GPIO_PDWN_ENAL = "GPIO_PDWN_ENAL";
    public static string GPIO_PDWN_ENAH = "GPIO_PDWN_ENAH";
    /// <summary>
    /// There are twelve driver instances, always listed in the order 0A, 1A, 1B, 2A, 2B, 2C, 3A,
    /// 3B, 3C, 4A, 5A, 5B. Each has the same twelve keys, from _MODE through _PDWNM.
    /// </summary>
    public static string DRV0A_MODE = "DRV0A_MODE";
    public static string DRV0A_DIV = "DRV0A_DIV";
    public static string DRV0A_SKEW = "DRV0A_SKEW";
    public static string DRV0A_STOP_HIGHZ = "DRV0A_STOP_HIGHZ";
    public static string DRV0A_CMOS_INV = "DRV0A_CMOS_INV";
    public static string DRV0A_DIFF_INV = "DRV0A_DIFF_INV";
    public static string DRV0A_CMOS_SLEW = "DRV0A_CMOS_SLEW";
    public static string DRV0A_CMOS_STR = "DRV0A_CMOS_STR";
    /// <summary>
    /// Each driver's last four keys (PUPP, PUPM, PDWNP, PDWNM) use the same endings, in the same
    /// order, as the IBUF0 and IBUF1 keys above.
    /// </summary>
    public static string DRV0A_PUPP = "DRV0A_PUPP";
    public static string DRV0A_PUPM = "DRV0A_PUPM";
    public static string DRV0A_PDWNP = "DRV0A_PDWNP";
    public static string DRV0A_PDWNM = "DRV0A_PDWNM";
    /// <summary>
    /// Each driver set is twelve declarations long, so a key is twelve declarations after the same
    /// key of the previous driver: DRV0A_MODE to DRV1A_MODE, then DRV1A_MODE to DRV1B_MODE. The
    /// twelve sets make 144 keys, from DRV0A_MODE to DRV5B_PDWNM.
    /// </summary>
    public static string DRV1A_MODE = "DRV1A_MODE";
    public static string DRV1A_DIV = "DRV1A_DIV";
    public static string DRV1A_SKEW = "DRV1A_SKEW";
    public static string DRV1A_STOP_HIGHZ = "DRV1A_STOP_HIGHZ";
    public static string DRV1A_CMOS_INV = "DRV1A_CMOS_INV";
    public static string DRV1A_DIFF_INV = "DRV1A_DIFF_INV";
    public static string DRV1A_CMOS_SLEW = "DRV1A_CMOS_SLEW";
    public static string DRV1A_CMOS_STR = "DRV1A_CMOS_STR";
    public static string DRV1A_PUPP = "DRV1A_PUPP";
    public static string DRV1A_PUPM = "DRV1A_PUPM";
    public static string DRV1A_PDWNP = "DRV1A_PDWNP";
    public static string DRV1A_PDWNM = "DRV1A_PDWNM";
    public static string DRV1B_MODE = "DRV1B_MODE";
    public static string DRV1B_DIV = "DRV1B_DIV";
    public static string DRV1B_SKEW = "DRV1B_SKEW";
    public static string DRV1B_STOP_HIGHZ = "DRV1B_STOP_HIGHZ";
    public static string DRV1B_CMOS_INV = "DRV1B_CMOS_INV";
    public static string DRV1B_DIFF_INV = "DRV1B_DIFF_INV";
    public static string DRV1B_CMOS_SLEW = "DRV1B_CMOS_SLEW";
    public static string DRV1B_CMOS_STR = "DRV1B_CMOS_STR";
    public static string DRV1B_PUPP = "DRV1B_PUPP";
    public static string DRV1B_PUPM = "DRV1B_PUPM";
    public static string DRV1B_PDWNP = "DRV1B_PDWNP";
    public static string DRV1B_PDWNM = "DRV1B_PDWNM";
    public static string DRV2A_MODE = "DRV2A_MODE";
    public static string DRV2A_DIV = "DRV2A_DIV";
    public static string DRV2A_SKEW = "DRV2A_SKEW";
    public static string DRV2A_STOP_HIGHZ = "DRV2A_STOP_HIGHZ";
    public static string DRV2A_CMOS_INV = "DRV2A_CMOS_INV";
    public static string DRV2A_DIFF_INV = "DRV2A_DIFF_INV";
    public static string DRV2A_CMOS_SLEW = "DRV2A_CMOS_SLEW";
    public static string DRV2A_CMOS_STR = "DRV2A_CMOS_STR";
    public static string DRV2A_PUPP = "DRV2A_PUPP";
    public static string DRV2A_PUPM = "DRV2A_PUPM";
    public static string DRV2A_PDWNP = "DRV2A_PDWNP";
    public static string DRV2A_PDWNM = "DRV2A_PDWNM";
    public static string DRV2B_MODE = "DRV2B_MODE";
    public static string DRV2B_DIV = "DRV2B_DIV";
    public static string DRV2B_SKEW = "DRV2B_SKEW";
    public static string DRV2B_STOP_HIGHZ = "DRV2B_STOP_HIGHZ";
    public static string DRV2B_CMOS_INV = "DRV2B_CMOS_INV";
    public static string DRV2B_DIFF_INV = "DRV2B_DIFF_INV";
    public static string DRV2B_CMOS_SLEW = "DRV2B_CMOS_SLEW";
    public static string DRV2B_CMOS_STR = "DRV2B_CMOS_STR";
    public static string DRV2B_PUPP = "DRV2B_PUPP";
    public static string DRV2B_PUPM = "DRV2B_PUPM";
    public static string DRV2B_PDWNP = "DRV2B_PDWNP";
    public static string DRV2B_PDWNM = "DRV2B_PDWNM";
    public static string DRV2C_MODE = "DRV2C_MODE";
    public static string DRV2C_DIV = "DRV2C_DIV";
    public static string DRV2C_SKEW = "DRV2C_SKEW";
    public static string DRV2C_STOP_HIGHZ = "DRV2C_STOP_HIGHZ";
    public static string DRV2C_CMOS_INV = "DRV2C_CMOS_INV";
    public static string DRV2C_DIFF_INV = "DRV2C_DIFF_INV";
    public static string DRV2C_CMOS_SLEW = "DRV2C_CMOS_SLEW";
    public static string DRV2C_CMOS_STR = "DRV2C_CMOS_STR";
    public static string DRV2C_PUPP = "DRV2C_PUPP";
    public static string DRV2C_PUPM = "DRV2C_PUPM";
    public static string DRV2C_PDWNP = "DRV2C_PDWNP";
    public static string DRV2C_PDWNM = "DRV2C_PDWNM";
    public static string DRV3A_MODE = "DRV3A_MODE";
    public static string DRV3A_DIV = "DRV3A_DIV";
    public static string DRV3A_SKEW = "DRV3A_SKEW";
    public static string DRV3A_STOP_HIGHZ = "DRV3A_STOP_HIGHZ";
    public static string DRV3A_CMOS_INV = "DRV3A_CMOS_INV";
    public static string DRV3A_DIFF_INV = "DRV3A_DIFF_INV";
    public static string DRV3A_CMOS_SLEW = "DRV3A_CMOS_SLEW";
    public static string DRV3A_CMOS_STR = "DRV3A_CMOS_STR";
    public static string DRV3A_PUPP = "DRV3A_PUPP";
    public static string DRV3A_PUPM = "DRV3A_PUPM";
    public static string DRV3A_PDWNP = "DRV3A_PDWNP";
    public static string DRV3A_PDWNM = "DRV3A_PDWNM";
    public static string DRV3B_MODE = "DRV3B_MODE";
    public static string DRV3B_DIV = "DRV3B_DIV";
    public static string DRV3B_SKEW = "DRV3B_SKEW";
    public static string DRV3B_STOP_HIGHZ = "DRV3B_STOP_HIGHZ";
    public static string DRV3B_CMOS_INV = "DRV3B_CMOS_INV";
    public static string DRV3B_DIFF_INV = "DRV3B_DIFF_INV";
    public static string DRV3B_CMOS_SLEW = "DRV3B_CMOS_SLEW";
    public static string DRV3B_CMOS_STR = "DRV3B_CMOS_STR";
    public static string DRV3B_PUPP = "DRV3B_PUPP";
    public static string DRV3B_PUPM = "DRV3B_PUPM";
    public static string DRV3B_PDWNP = "DRV3B_PDWNP";
    public static string DRV3B_PDWNM = "DRV3B_PDWNM";
    public static string DRV3C_MODE = "DRV3C_MODE";
    public static string DRV3C_DIV = "DRV3C_DIV";
    public static string DRV3C_SKEW = "DRV3C_SKEW";
    public static string DRV3C_STOP_HIGHZ = "DRV3C_STOP_HIGHZ";
    public static string DRV3C_CMOS_INV = "DRV3C_CMOS_INV";
    public static string DRV3C_DIFF_INV = "DRV3C_DIFF_INV";
    public static string DRV3C_CMOS_SLEW = "DRV3C_CMOS_SLEW";
    public static string DRV3C_CMOS_STR = "DRV3C_CMOS_STR";
    public static string DRV3C_PUPP = "DRV3C_PUPP";
    public static string DRV3C_PUPM = "DRV3C_PUPM";
    public static string DRV3C_PDWNP = "DRV3C_PDWNP";
    public static string DRV3C_PDWNM = "DRV3C_PDWNM";
    public static string DRV4A_MODE = "DRV4A_MODE";
    public static string DRV4A_DIV = "DRV4A_DIV";
    public static string DRV4A_SKEW = "DRV4A_SKEW";
    public static string DRV4A_STOP_HIGHZ = "DRV4A_STOP_HIGHZ";
    public static string DRV4A_CMOS_INV = "DRV4A_CMOS_INV";
    public static string DRV4A_DIFF_INV = "DRV4A_DIFF_INV";
    public static string DRV4A_CMOS_SLEW = "DRV4A_CMOS_SLEW";
    public static string DRV4A_CMOS_STR = "DRV4A_CMOS_STR";
    public static string DRV4A_PUPP = "DRV4A_PUPP";
    public static string DRV4A_PUPM = "DRV4A_PUPM";
    public static string DRV4A_PDWNP = "DRV4A_PDWNP";
    public static string DRV4A_PDWNM = "DRV4A_PDWNM";
    public static string DRV5A_MODE = "DRV5A_MODE";
    public static string DRV5A_DIV = "DRV5A_DIV";
    public static string DRV5A_SKEW = "DRV5A_SKEW";
    public static string DRV5A_STOP_HIGHZ = "DRV5A_STOP_HIGHZ";
    public static string DRV5A_CMOS_INV = "DRV5A_CMOS_INV";
    public static string DRV5A_DIFF_INV = "DRV5A_DIFF_INV";
    public static string DRV5A_CMOS_SLEW = "DRV5A_CMOS_SLEW";
    public static string DRV5A_CMOS_STR = "DRV5A_CMOS_STR";
    public static string DRV5A_PUPP = "DRV5A_PUPP";
    public static string DRV5A_PUPM = "DRV5A_PUPM";
    public static string DRV5A_PDWNP = "DRV5A_PDWNP";
    public static string DRV5A_PDWNM = "DRV5A_PDWNM";
    /// <summary>
    /// DRV5B is last in the fixed driver order, so DRV5B_PDWNM closes the 144-key run. Drivers 0
    /// and 4 have only an A instance, 1 and 5 have A and B, and 2 and 3 have A to C.
    /// </summary>
    public static string DRV5B_MODE = "DRV5B_MODE";
    public static string DRV5B_DIV = "DRV5B_DIV";
    public static string DRV5B_SKEW = "DRV5B_SKEW";
    public static string DRV5B_STOP_HIGHZ = "DRV5B_STOP_HIGHZ";
    public static string DRV5B_CMOS_INV = "DRV5B_CMOS_INV";
    public static string DRV5B_DIFF_INV = "DRV5B_DIFF_INV";
    public static string DRV5B_CMOS_SLEW = "DRV5B_CMOS_SLEW";
    public static string DRV5B_CMOS_STR = "DRV5B_CMOS_STR";
    public static string DRV5B_PUPP = "DRV5B_PUPP";
    public static string DRV5B_PUPM = "DRV5B_PUPM";
    public static string DRV5B_PDWNP = "DRV5B_PDWNP";
    public static string DRV5B_PDWNM = "DRV5B_PDWNM";
    /// <summary>
    /// DRV_OEH comes between DRV3B_OE and DRV3C_OE, so this list has 13 entries rather than 12.
    /// Keep it in that position if this list is reordered.
    /// </summary>
    public static string DRV0A_OE = "DRV0A_OE";
    public static string DRV1A_OE = "DRV1A_OE";
    public static string DRV1B_OE = "DRV1B_OE";
    public static string DRV2A_OE = "DRV2A_OE";
    public static string DRV2B_OE = "DRV2B_OE";
    public static string DRV2C_OE = "DRV2C_OE";
    public static string DRV3A_OE = "DRV3A_OE";
    public static string DRV3B_OE = "DRV3B_OE";
    public static string DRV_OEH = "DRV_OEH";
    public static string DRV3C_OE = "DRV3C_OE";
    public static string DRV4A_OE = "DRV4A_OE";
    public static string DRV5A_OE = "DRV5A_OE";
    public static string DRV5B_OE = "DRV5B_OE";
    /// <summary>
    /// The _DIS keys cover every block in the order XOSC, IBUF, IMUX, PDIV, PLL, HSDIV 0 to 4, ID0
    /// and ID1, OMUX 0 to 5, and then the twelve drivers. There is no _DIS key for IDP.
    /// </summary>
    public static string USYS_START = "USYS_START";
    /// <summary>
    /// USYS_START heads this list but is not a _DIS key, and the 31 _DIS keys run from XOSC_DIS to
    /// DRV5B_DIS. With 12 drivers, 6 OMUX, 5 HSDIV, 2 ID, 2 IBUF and one each for XOSC, IMUX, PDIV
    /// and PLL, that is 12 + 6 + 5 + 2 + 2 + 4 = 31.
    /// </summary>
    public static string XOSC_DIS = "XOSC_DIS";
    public static string IBUF0_DIS = "IBUF0_DIS";
    public static string IBUF1_DIS = "IBUF1_DIS";
    public static string IMUX_DIS = "IMUX_DIS";
    public static string PDIV_DIS = "PDIV_DIS";
    public static string PLL_DIS = "PLL_DIS";
    public static string HSDIV0_DIS = "HSDIV0_DIS";
    public static string HSDIV1_DIS = "HSDIV1_DIS";
    public static string HSDIV2_DIS = "HSDIV2_DIS";
    public static string HSDIV3_DIS = "HSDIV3_DIS";
    public static string HSDIV4_DIS = "HSDIV4_DIS";
    public static string ID0_DIS = "ID0_DIS";
    public static string ID1_DIS = "ID1_DIS";
    public static string OMUX0_DIS = "OMUX0_DIS";
    public static string OMUX1_DIS = "OMUX1_DIS";
    public static string OMUX2_DIS = "OMUX2_DIS";
    public static string OMUX3_DIS = "OMUX3_DIS";
    public static string OMUX4_DIS = "OMUX4_DIS";
    public static string OMUX5_DIS = "OMUX5_DIS";
    public static string DRV0A_DIS = "DRV0A_DIS";
    public static string DRV1A_DIS = "DRV1A_DIS";
    public static string DRV1B_DIS = "DRV1B_DIS";
    public static string DRV2A_DIS = "DRV2A_DIS";
    public static string DRV2B_DIS = "DRV2B_DIS";
    public static string DRV2C_DIS = "DRV2C_DIS";
    public static string DRV3A_DIS = "DRV3A_DIS";
    public static string DRV3B_DIS = "DRV3B_DIS";
    public static string DRV3C_DIS = "DRV3C_DIS";
    public static string DRV4A_DIS = "DRV4A_DIS";
    public static string DRV5A_DIS = "DRV5A_DIS";
    public static string DRV5B_DIS = "DRV5B_DIS";
    /// <summary>
    /// PLL_MODE stands alone. XOSC_CTRIM_XIN and XOSC_CTRIM_XOUT end in XIN and XOUT, which return
    /// in XOSC_ATBSXIN_ENA and the keys like it. FCAL_CTUNE is one of three CTUNE keys, with
    /// PLL_CTUNE and SCAN_SM_PLL_CTUNE.
    /// </summary>
    public static string PLL_MODE = "PLL_MODE";
    public static string XOSC_CINT_ENA = "XOSC_CINT_ENA";
    public static string XOSC_CTRIM_XIN = "XOSC_CTRIM_XIN";
    public static string XOSC_CTRIM_XOUT = "XOSC_CTRIM_XOUT";
    public static string FCAL_BYPASS = "FCAL_BYPASS";
    public static string FCAL_CTUNE = "FCAL_CTUNE";
    /// <summary>
    /// These four keys add _ENA to IBUF0_DINP, IBUF0_DINM, IBUF1_DINP and IBUF1_DINM from above.
    /// Both forms are declared, so the _ENA suffix is part of the key text and not an optional
    /// ending.
    /// </summary>
    public static string IBUF0_DINP_ENA = "IBUF0_DINP_ENA";
    public static string IBUF0_DINM_ENA = "IBUF0_DINM_ENA";
    public static string IBUF1_DINP_ENA = "IBUF1_DINP_ENA";
    public static string IBUF1_DINM_ENA = "IBUF1_DINM_ENA";
    /// <summary>
    /// GPIO_DIN_ENAL and GPIO_DIN_ENAH, and the GPIO_FLOAT_ pair, keep the L then H order of the
    /// other GPIO_ pairs, with L or H at the very end after ENA.
    /// </summary>
    public static string GPIO_DIN_ENAL = "GPIO_DIN_ENAL";
    public static string GPIO_DIN_ENAH = "GPIO_DIN_ENAH";
    public static string GPIO_FLOAT_ENAL = "GPIO_FLOAT_ENAL";
    public static string GPIO_FLOAT_ENAH = "GPIO_FLOAT_ENAH";
    /// <summary>
    /// Nine PMUX_ keys run here from PMUX_I2C_ADDR_SEC to PMUX_INV. PMUX_INT and PMUX_I2C_ADDR_SEL
    /// come later, and the fourteen PMUX_SEL keys come near the end. SEC, TER and SEL are three
    /// different endings of PMUX_I2C_ADDR_, and PMUX_I2C_ADDR_SEL is not one of the numbered
    /// PMUX_SEL keys.
    /// </summary>
    public static string PMUX_I2C_ADDR_SEC = "PMUX_I2C_ADDR_SEC";
    public static string PMUX_I2C_ADDR_TER = "PMUX_I2C_ADDR_TER";
    public static string PMUX_IBUF_SEL = "PMUX_IBUF_SEL";
    public static string PMUX_IBUF0_DINP = "PMUX_IBUF0_DINP";
    public static string PMUX_IBUF0_DINM = "PMUX_IBUF0_DINM";
    public static string PMUX_IBUF1_DINP = "PMUX_IBUF1_DINP";
    public static string PMUX_IBUF1_DINM = "PMUX_IBUF1_DINM";
    public static string PMUX_REG_OVR = "PMUX_REG_OVR";
    public static string PMUX_INV = "PMUX_INV";
    /// <summary>
    /// The _LOCK keys follow the same block order as the _DIS keys, with ID0_SS_LOCK and
    /// ID1_SS_LOCK added after PLL_LOCK.
    /// </summary>
    public static string XOSC_LOCK = "XOSC_LOCK";
    /// <summary>
    /// The _LOCK list has 33 keys: 6 for XOSC, IBUF0, IBUF1, IMUX, PDIV and PLL, the 2 _SS_LOCK
    /// keys, 5 HSDIV, 2 ID, 6 OMUX and 12 drivers. Unlike the _DIS list, no other key comes before
    /// XOSC_LOCK.
    /// </summary>
    public static string IBUF0_LOCK = "IBUF0_LOCK";
    public static string IBUF1_LOCK = "IBUF1_LOCK";
    public static string IMUX_LOCK = "IMUX_LOCK";
    public static string PDIV_LOCK = "PDIV_LOCK";
    public static string PLL_LOCK = "PLL_LOCK";
    public static string ID0_SS_LOCK = "ID0_SS_LOCK";
    public static string ID1_SS_LOCK = "ID1_SS_LOCK";
    public static string HSDIV0_LOCK = "HSDIV0_LOCK";
    public static string HSDIV1_LOCK = "HSDIV1_LOCK";
    public static string HSDIV2_LOCK = "HSDIV2_LOCK";
    public static string HSDIV3_LOCK = "HSDIV3_LOCK";
    public static string HSDIV4_LOCK = "HSDIV4_LOCK";
    public static string ID0_LOCK = "ID0_LOCK";
    public static string ID1_LOCK = "ID1_LOCK";
    public static string OMUX0_LOCK = "OMUX0_LOCK";
    public static string OMUX1_LOCK = "OMUX1_LOCK";
    public static string OMUX2_LOCK = "OMUX2_LOCK";
    public static string OMUX3_LOCK = "OMUX3_LOCK";
    public static string OMUX4_LOCK = "OMUX4_LOCK";
    public static string OMUX5_LOCK = "OMUX5_LOCK";
    public static string DRV0A_LOCK = "DRV0A_LOCK";
    public static string DRV1A_LOCK = "DRV1A_LOCK";
    public static string DRV1B_LOCK = "DRV1B_LOCK";
    public static string DRV2A_LOCK = "DRV2A_LOCK";
    public static string DRV2B_LOCK = "DRV2B_LOCK";
    public static string DRV2C_LOCK = "DRV2C_LOCK";
    public static string DRV3A_LOCK = "DRV3A_LOCK";
    public static string DRV3B_LOCK = "DRV3B_LOCK";
    public static string DRV3C_LOCK = "DRV3C_LOCK";
    public static string DRV4A_LOCK = "DRV4A_LOCK";
    public static string DRV5A_LOCK = "DRV5A_LOCK";
    public static string DRV5B_LOCK = "DRV5B_LOCK";
    /// <summary>
    /// Each of the twelve drivers also has a _DIFF_LOCK key, separate from its plain _LOCK key.
    /// </summary>
    public static string DRV0A_DIFF_LOCK = "DRV0A_DIFF_LOCK";
    public static string DRV1A_DIFF_LOCK = "DRV1A_DIFF_LOCK";
    public static string DRV1B_DIFF_LOCK = "DRV1B_DIFF_LOCK";
    public static string DRV2A_DIFF_LOCK = "DRV2A_DIFF_LOCK";
    public static string DRV2B_DIFF_LOCK = "DRV2B_DIFF_LOCK";
    public static string DRV2C_DIFF_LOCK = "DRV2C_DIFF_LOCK";
    public static string DRV3A_DIFF_LOCK = "DRV3A_DIFF_LOCK";
    public static string DRV3B_DIFF_LOCK = "DRV3B_DIFF_LOCK";
    public static string DRV3C_DIFF_LOCK = "DRV3C_DIFF_LOCK";
    public static string DRV4A_DIFF_LOCK = "DRV4A_DIFF_LOCK";
    public static string DRV5A_DIFF_LOCK = "DRV5A_DIFF_LOCK";
    public static string DRV5B_DIFF_LOCK = "DRV5B_DIFF_LOCK";
    /// <summary>
    /// UFACT_WDIS, ULOCK_WDIS, UPMUX_WDIS, UFCAL_WDIS, UXOSC_WDIS and UPLL_WDIS share their middle
    /// names with the _CLR keys and XREG_*_PACK keys further down. These are separate keys, not
    /// different spellings of the same one.
    /// </summary>
    public static string FACT_START = "FACT_START";
    public static string UFACT_WDIS = "UFACT_WDIS";
    public static string ULOCK_WDIS = "ULOCK_WDIS";
    public static string UPMUX_WDIS = "UPMUX_WDIS";
    public static string UFCAL_WDIS = "UFCAL_WDIS";
    public static string UXOSC_WDIS = "UXOSC_WDIS";
    public static string UPLL_WDIS = "UPLL_WDIS";
    /// <summary>
    /// APP_ID_WDIS and TRIM_WDIS also end in _WDIS but have no U prefix, while USER_RDIS and
    /// UNUSED_REG_RDIS end in _RDIS. The W or R before DIS is the only thing that separates the two
    /// endings.
    /// </summary>
    public static string APP_ID_WDIS = "APP_ID_WDIS";
    public static string TRIM_WDIS = "TRIM_WDIS";
    public static string USER_RDIS = "USER_RDIS";
    public static string UNUSED_REG_RDIS = "UNUSED_REG_RDIS";
    /// <summary>
    /// BAND_ICTRIM has no SCAN_SM_ form, unlike BAND_VTRIM, BAND_ITRIM, LDO_TRIM and CHOSC_TRIM
    /// around it, so a list built by stripping SCAN_SM_ from the SCAN_SM_ keys would miss it.
    /// </summary>
    public static string BAND_VTRIM = "BAND_VTRIM";
    public static string BAND_ITRIM = "BAND_ITRIM";
    public static string BAND_ICTRIM = "BAND_ICTRIM";
    public static string LDO_TRIM = "LDO_TRIM";
    public static string CHOSC_TRIM = "CHOSC_TRIM";
    /// <summary>
    /// I2C_HOLD_VAL and I2C_SETUP_VAL share the _VAL ending with C2_DGL_VAL and FCAL_LOL_VAL.
    /// DERIV_ID_VAR and DERIV_ID_FIX differ in their last word and are distinct from C2_DERIV_ID
    /// and I2C_DERIV_ID.
    /// </summary>
    public static string I2C_HOLD_VAL = "I2C_HOLD_VAL";
    public static string I2C_SETUP_VAL = "I2C_SETUP_VAL";
    public static string DERIV_ID_VAR = "DERIV_ID_VAR";
    public static string DERIV_ID_FIX = "DERIV_ID_FIX";
    /// <summary>
    /// Five XOSC_ keys run from XOSC_LOWGM to XOSC_REF_TCTRIM, and the two XOSC_REF_ keys differ
    /// only in VTRIM against TCTRIM.
    /// </summary>
    public static string XOSC_LOWGM = "XOSC_LOWGM";
    public static string XOSC_RFB_TRIM = "XOSC_RFB_TRIM";
    public static string XOSC_RES_TRIM = "XOSC_RES_TRIM";
    public static string XOSC_REF_VTRIM = "XOSC_REF_VTRIM";
    public static string XOSC_REF_TCTRIM = "XOSC_REF_TCTRIM";
    /// <summary>
    /// ID0, ID1 and IDP each have the same five trim keys in the same order.
    /// </summary>
    public static string ID0_GAIN_TRIM_A = "ID0_GAIN_TRIM_A";
    public static string ID0_GAIN_TRIM_B = "ID0_GAIN_TRIM_B";
    public static string ID0_GAIN_TRIM_DAC = "ID0_GAIN_TRIM_DAC";
    public static string ID0_DAC_ITRIM = "ID0_DAC_ITRIM";
    public static string ID0_CMP_TRIM = "ID0_CMP_TRIM";
    public static string ID1_GAIN_TRIM_A = "ID1_GAIN_TRIM_A";
    public static string ID1_GAIN_TRIM_B = "ID1_GAIN_TRIM_B";
    public static string ID1_GAIN_TRIM_DAC = "ID1_GAIN_TRIM_DAC";
    public static string ID1_DAC_ITRIM = "ID1_DAC_ITRIM";
    public static string ID1_CMP_TRIM = "ID1_CMP_TRIM";
    public static string IDP_GAIN_TRIM_A = "IDP_GAIN_TRIM_A";
    public static string IDP_GAIN_TRIM_B = "IDP_GAIN_TRIM_B";
    public static string IDP_GAIN_TRIM_DAC = "IDP_GAIN_TRIM_DAC";
    public static string IDP_DAC_ITRIM = "IDP_DAC_ITRIM";
    public static string IDP_CMP_TRIM = "IDP_CMP_TRIM";
    /// <summary>
    /// IBUF0_DIFFTERM_TRIM and IBUF1_DIFFTERM_TRIM are separate from the IBUFn_DIFFTERM_ENA keys
    /// above. Each input gets a DIFFTERM_TRIM and an RLOAD_TRIM, with IBUF0 first.
    /// </summary>
    public static string IBUF0_DIFFTERM_TRIM = "IBUF0_DIFFTERM_TRIM";
    public static string IBUF0_RLOAD_TRIM = "IBUF0_RLOAD_TRIM";
    public static string IBUF1_DIFFTERM_TRIM = "IBUF1_DIFFTERM_TRIM";
    public static string IBUF1_RLOAD_TRIM = "IBUF1_RLOAD_TRIM";
    /// <summary>
    /// The PLL_ trim keys include PLL_FCAL_OFFSET and PLL_FCAL_GAIN, and PLL_VCO_AMP is the plain
    /// form of SCAN_SM_PLL_VCO_AMP. IPATH_REG_TRIM and OPATH_REG_TRIM differ in their first letter.
    /// </summary>
    public static string PLL_CPREG_TRIM = "PLL_CPREG_TRIM";
    public static string PLL_PFDREG_TRIM = "PLL_PFDREG_TRIM";
    public static string PLL_FCAL_OFFSET = "PLL_FCAL_OFFSET";
    public static string PLL_FCAL_GAIN = "PLL_FCAL_GAIN";
    public static string PLL_VCO_AMP = "PLL_VCO_AMP";
    public static string IPATH_REG_TRIM = "IPATH_REG_TRIM";
    public static string OPATH_REG_TRIM = "OPATH_REG_TRIM";
    /// <summary>
    /// Each of the twelve drivers has four trim keys (TERM, IREF, CMOS_NTRIM and CMOS_PTRIM), in
    /// the standard driver order.
    /// </summary>
    public static string DRV0A_TERM_TRIM = "DRV0A_TERM_TRIM";
    public static string DRV0A_IREF_TRIM = "DRV0A_IREF_TRIM";
    public static string DRV0A_CMOS_NTRIM = "DRV0A_CMOS_NTRIM";
    public static string DRV0A_CMOS_PTRIM = "DRV0A_CMOS_PTRIM";
    public static string DRV1A_TERM_TRIM = "DRV1A_TERM_TRIM";
    public static string DRV1A_IREF_TRIM = "DRV1A_IREF_TRIM";
    public static string DRV1A_CMOS_NTRIM = "DRV1A_CMOS_NTRIM";
    public static string DRV1A_CMOS_PTRIM = "DRV1A_CMOS_PTRIM";
    public static string DRV1B_TERM_TRIM = "DRV1B_TERM_TRIM";
    public static string DRV1B_IREF_TRIM = "DRV1B_IREF_TRIM";
    public static string DRV1B_CMOS_NTRIM = "DRV1B_CMOS_NTRIM";
    public static string DRV1B_CMOS_PTRIM = "DRV1B_CMOS_PTRIM";
    /// <summary>
    /// As in the other per-driver lists, each driver's four trim keys sit four declarations after
    /// the previous driver's, which gives 48 keys from DRV0A_TERM_TRIM to DRV5B_CMOS_PTRIM.
    /// </summary>
    public static string DRV2A_TERM_TRIM = "DRV2A_TERM_TRIM";
    public static string DRV2A_IREF_TRIM = "DRV2A_IREF_TRIM";
    public static string DRV2A_CMOS_NTRIM = "DRV2A_CMOS_NTRIM";
    public static string DRV2A_CMOS_PTRIM = "DRV2A_CMOS_PTRIM";
    public static string DRV2B_TERM_TRIM = "DRV2B_TERM_TRIM";
    public static string DRV2B_IREF_TRIM = "DRV2B_IREF_TRIM";
    public static string DRV2B_CMOS_NTRIM = "DRV2B_CMOS_NTRIM";
    public static string DRV2B_CMOS_PTRIM = "DRV2B_CMOS_PTRIM";
    public static string DRV2C_TERM_TRIM = "DRV2C_TERM_TRIM";
    public static string DRV2C_IREF_TRIM = "DRV2C_IREF_TRIM";
    public static string DRV2C_CMOS_NTRIM = "DRV2C_CMOS_NTRIM";
    public static string DRV2C_CMOS_PTRIM = "DRV2C_CMOS_PTRIM";
    public static string DRV3A_TERM_TRIM = "DRV3A_TERM_TRIM";
    public static string DRV3A_IREF_TRIM = "DRV3A_IREF_TRIM";
    public static string DRV3A_CMOS_NTRIM = "DRV3A_CMOS_NTRIM";
    public static string DRV3A_CMOS_PTRIM = "DRV3A_CMOS_PTRIM";
    public static string DRV3B_TERM_TRIM = "DRV3B_TERM_TRIM";
    public static string DRV3B_IREF_TRIM = "DRV3B_IREF_TRIM";
    public static string DRV3B_CMOS_NTRIM = "DRV3B_CMOS_NTRIM";
    public static string DRV3B_CMOS_PTRIM = "DRV3B_CMOS_PTRIM";
    public static string DRV3C_TERM_TRIM = "DRV3C_TERM_TRIM";
    public static string DRV3C_IREF_TRIM = "DRV3C_IREF_TRIM";
    public static string DRV3C_CMOS_NTRIM = "DRV3C_CMOS_NTRIM";
    public static string DRV3C_CMOS_PTRIM = "DRV3C_CMOS_PTRIM";
    public static string DRV4A_TERM_TRIM = "DRV4A_TERM_TRIM";
    public static string DRV4A_IREF_TRIM = "DRV4A_IREF_TRIM";
    public static string DRV4A_CMOS_NTRIM = "DRV4A_CMOS_NTRIM";
    public static string DRV4A_CMOS_PTRIM = "DRV4A_CMOS_PTRIM";
    public static string DRV5A_TERM_TRIM = "DRV5A_TERM_TRIM";
    public static string DRV5A_IREF_TRIM = "DRV5A_IREF_TRIM";
    public static string DRV5A_CMOS_NTRIM = "DRV5A_CMOS_NTRIM";
    public static string DRV5A_CMOS_PTRIM = "DRV5A_CMOS_PTRIM";
    public static string DRV5B_TERM_TRIM = "DRV5B_TERM_TRIM";
    public static string DRV5B_IREF_TRIM = "DRV5B_IREF_TRIM";
    public static string DRV5B_CMOS_NTRIM = "DRV5B_CMOS_NTRIM";
    public static string DRV5B_CMOS_PTRIM = "DRV5B_CMOS_PTRIM";
    /// <summary>
    /// SPARE_TRIM stands alone. APP_WR_SET, APP_RD_SET and APP_WR_CHG keep WR before RD, as
    /// APP_WR_INT and APP_RD_INT do, and APP_FLAGS_POR and APP_FLAGS_SYS form a _POR and _SYS pair.
    /// </summary>
    public static string SPARE_TRIM = "SPARE_TRIM";
    public static string APP_WR_SET = "APP_WR_SET";
    public static string APP_RD_SET = "APP_RD_SET";
    public static string APP_WR_CHG = "APP_WR_CHG";
    public static string APP_FLAGS_POR = "APP_FLAGS_POR";
    public static string APP_FLAGS_SYS = "APP_FLAGS_SYS";
    /// <summary>
    /// BAND_CHOP_ENA, BAND_IMEAS and BAND_SENSE have no SCAN_SM_ form, while BAND_VPHREF_ENA and
    /// BAND_VPHREF_SEL do.
    /// </summary>
    public static string BAND_CHOP_ENA = "BAND_CHOP_ENA";
    public static string BAND_VPHREF_ENA = "BAND_VPHREF_ENA";
    public static string BAND_VPHREF_SEL = "BAND_VPHREF_SEL";
    public static string BAND_IMEAS = "BAND_IMEAS";
    public static string BAND_SENSE = "BAND_SENSE";
    /// <summary>
    /// Of the four LDO_ keys here, LDO_IDUM_CTRL and LDO_SNS_VPDIG have SCAN_SM_ forms, and LDO_TST
    /// and LDO_REF_ATBF do not.
    /// </summary>
    public static string LDO_IDUM_CTRL = "LDO_IDUM_CTRL";
    public static string LDO_TST = "LDO_TST";
    public static string LDO_REF_ATBF = "LDO_REF_ATBF";
    public static string LDO_SNS_VPDIG = "LDO_SNS_VPDIG";
    /// <summary>
    /// The five CHOSC_ keys start with three _ENA keys, and CHOSC_TST and CHOSC_SEL_CK_TST both end
    /// in TST. Only CHOSC_TRIM, declared earlier, has a SCAN_SM_ form.
    /// </summary>
    public static string CHOSC_NVMCP_ENA = "CHOSC_NVMCP_ENA";
    public static string CHOSC_FCALBIAS_ENA = "CHOSC_FCALBIAS_ENA";
    public static string CHOSC_PLLREF_ENA = "CHOSC_PLLREF_ENA";
    public static string CHOSC_TST = "CHOSC_TST";
    public static string CHOSC_SEL_CK_TST = "CHOSC_SEL_CK_TST";
    /// <summary>
    /// These four I2C_ keys combine SCL and SDA with ATBS and ATBF. The two ATBS keys come first,
    /// and within each pair SCL comes before SDA.
    /// </summary>
    public static string I2C_SCL_ATBS_ENA = "I2C_SCL_ATBS_ENA";
    public static string I2C_SDA_ATBS_ENA = "I2C_SDA_ATBS_ENA";
    public static string I2C_SCL_ATBF_ENA = "I2C_SCL_ATBF_ENA";
    public static string I2C_SDA_ATBF_ENA = "I2C_SDA_ATBF_ENA";
    /// <summary>
    /// I2C_FA_DEV_ADDR matches the NR and NC _DEV_ADDR keys by its ending. I2C_FA_DEV_MODE and
    /// I2C_FA_WR_NACK have no NR or NC form, and I2C_PROG_LOCK_POR joins the I2C_PROG_ keys
    /// declared much earlier.
    /// </summary>
    public static string I2C_FA_DEV_ADDR = "I2C_FA_DEV_ADDR";
    public static string I2C_FA_DEV_MODE = "I2C_FA_DEV_MODE";
    public static string I2C_FA_WR_NACK = "I2C_FA_WR_NACK";
    public static string I2C_PROG_LOCK_POR = "I2C_PROG_LOCK_POR";
    /// <summary>
    /// DEV_ID, VAR_ID and REV_ID repeat the C2_DEV_ID, C2_VAR_ID and C2_REV_ID keys at the top
    /// without the prefix. ROM_ID has no C2_ form.
    /// </summary>
    public static string DEV_ID = "DEV_ID";
    public static string VAR_ID = "VAR_ID";
    public static string REV_ID = "REV_ID";
    public static string ROM_ID = "ROM_ID";
    /// <summary>
    /// PMON_DGL stands apart from the main PMON_ run and is separate from the C2_DGL_ keys.
    /// </summary>
    public static string PMON_DGL = "PMON_DGL";
    /// <summary>
    /// The PMON_ keys ending in L and H are low and high pairs.
    /// </summary>
    public static string PMON_IN_DRVL = "PMON_IN_DRVL";
    public static string PMON_IN_DRVH = "PMON_IN_DRVH";
    public static string PMON_IN_SECL = "PMON_IN_SECL";
    public static string PMON_IN_SECH = "PMON_IN_SECH";
    public static string PMON_SET_ENAL = "PMON_SET_ENAL";
    public static string PMON_SET_ENAH = "PMON_SET_ENAH";
    /// <summary>
    /// BOOT_DPRAM_BEG is the third BOOT_DPRAM_ key.
    /// </summary>
    public static string BOOT_DPRAM_BEG = "BOOT_DPRAM_BEG";
    /// <summary>
    /// Fourteen NVM_ keys run from NVM_AB to NVM_ATBS_SEL. NVM_SLOCK and NVM_MLOCK differ in one
    /// letter, and NVM_PWR_DOWN is separate from NVM_PWR_UP. NVM_MR_DATA and NVM_QMUX_DATA go with
    /// the earlier NVM_MRA, NVM_MRB and NVM_QMUX_SEL keys by name only.
    /// </summary>
    public static string NVM_AB = "NVM_AB";
    public static string NVM_QS_TEST = "NVM_QS_TEST";
    public static string NVM_LOAD_QR = "NVM_LOAD_QR";
    public static string NVM_PUP_DIS = "NVM_PUP_DIS";
    public static string NVM_ALL_DIS = "NVM_ALL_DIS";
    public static string NVM_RED_DIS = "NVM_RED_DIS";
    public static string NVM_SLOCK = "NVM_SLOCK";
    public static string NVM_MLOCK = "NVM_MLOCK";
    public static string NVM_PWR_DOWN = "NVM_PWR_DOWN";
    public static string NVM_MACRO_DIS = "NVM_MACRO_DIS";
    public static string NVM_PROG_KEY = "NVM_PROG_KEY";
    public static string NVM_MR_DATA = "NVM_MR_DATA";
    public static string NVM_QMUX_DATA = "NVM_QMUX_DATA";
    public static string NVM_ATBS_SEL = "NVM_ATBS_SEL";
    /// <summary>
    /// SP_LIMIT and SP_MAX are the last SP_ keys, so seven keys are either SP itself or begin with
    /// SP_.
    /// </summary>
    public static string SP_LIMIT = "SP_LIMIT";
    public static string SP_MAX = "SP_MAX";
    /// <summary>
    /// Nine XOSC_ keys run from XOSC_REG_ENA to XOSC_ATBFXOUT_ENA. The last four combine ATBS or
    /// ATBF with XIN or XOUT, with ATBS before ATBF and XIN before XOUT.
    /// </summary>
    public static string XOSC_REG_ENA = "XOSC_REG_ENA";
    public static string XOSC_OUT_ENA = "XOSC_OUT_ENA";
    public static string XOSC_INIT = "XOSC_INIT";
    public static string XOSC_ATBS_SEL = "XOSC_ATBS_SEL";
    public static string XOSC_ATBF_SEL = "XOSC_ATBF_SEL";
    public static string XOSC_ATBSXIN_ENA = "XOSC_ATBSXIN_ENA";
    public static string XOSC_ATBSXOUT_ENA = "XOSC_ATBSXOUT_ENA";
    public static string XOSC_ATBFXIN_ENA = "XOSC_ATBFXIN_ENA";
    public static string XOSC_ATBFXOUT_ENA = "XOSC_ATBFXOUT_ENA";
    /// <summary>
    /// REG_ENA, ENA, SNS_VPA and FRC_VREF make the four-key core shared by IMUX, OMUX, HSDIV and
    /// PDIV. OMUX adds _TSTDIV_ENA, HSDIV adds _HOLD and PDIV adds _TSTCLK_ENA. The SVC_ keys also
    /// have all four, but with other keys between them.
    /// </summary>
    public static string IMUX_REG_ENA = "IMUX_REG_ENA";
    public static string IMUX_ENA = "IMUX_ENA";
    public static string IMUX_SNS_VPA = "IMUX_SNS_VPA";
    public static string IMUX_FRC_VREF = "IMUX_FRC_VREF";
    /// <summary>
    /// OMUX0 to OMUX5 each have the same five keys, ending with _TSTDIV_ENA.
    /// </summary>
    public static string OMUX0_REG_ENA = "OMUX0_REG_ENA";
    public static string OMUX0_ENA = "OMUX0_ENA";
    public static string OMUX0_SNS_VPA = "OMUX0_SNS_VPA";
    public static string OMUX0_FRC_VREF = "OMUX0_FRC_VREF";
    public static string OMUX0_TSTDIV_ENA = "OMUX0_TSTDIV_ENA";
    public static string OMUX1_REG_ENA = "OMUX1_REG_ENA";
    public static string OMUX1_ENA = "OMUX1_ENA";
    public static string OMUX1_SNS_VPA = "OMUX1_SNS_VPA";
    public static string OMUX1_FRC_VREF = "OMUX1_FRC_VREF";
    public static string OMUX1_TSTDIV_ENA = "OMUX1_TSTDIV_ENA";
    public static string OMUX2_REG_ENA = "OMUX2_REG_ENA";
    public static string OMUX2_ENA = "OMUX2_ENA";
    public static string OMUX2_SNS_VPA = "OMUX2_SNS_VPA";
    public static string OMUX2_FRC_VREF = "OMUX2_FRC_VREF";
    public static string OMUX2_TSTDIV_ENA = "OMUX2_TSTDIV_ENA";
    public static string OMUX3_REG_ENA = "OMUX3_REG_ENA";
    public static string OMUX3_ENA = "OMUX3_ENA";
    public static string OMUX3_SNS_VPA = "OMUX3_SNS_VPA";
    public static string OMUX3_FRC_VREF = "OMUX3_FRC_VREF";
    public static string OMUX3_TSTDIV_ENA = "OMUX3_TSTDIV_ENA";
    public static string OMUX4_REG_ENA = "OMUX4_REG_ENA";
    public static string OMUX4_ENA = "OMUX4_ENA";
    public static string OMUX4_SNS_VPA = "OMUX4_SNS_VPA";
    public static string OMUX4_FRC_VREF = "OMUX4_FRC_VREF";
    public static string OMUX4_TSTDIV_ENA = "OMUX4_TSTDIV_ENA";
    public static string OMUX5_REG_ENA = "OMUX5_REG_ENA";
    public static string OMUX5_ENA = "OMUX5_ENA";
    public static string OMUX5_SNS_VPA = "OMUX5_SNS_VPA";
    public static string OMUX5_FRC_VREF = "OMUX5_FRC_VREF";
    public static string OMUX5_TSTDIV_ENA = "OMUX5_TSTDIV_ENA";
    /// <summary>
    /// HSDIV0 to HSDIV4 each have the same five keys. _HOLD takes the place of the _TSTDIV_ENA key
    /// that the OMUX blocks have.
    /// </summary>
    public static string HSDIV0_REG_ENA = "HSDIV0_REG_ENA";
    public static string HSDIV0_ENA = "HSDIV0_ENA";
    public static string HSDIV0_SNS_VPA = "HSDIV0_SNS_VPA";
    public static string HSDIV0_FRC_VREF = "HSDIV0_FRC_VREF";
    public static string HSDIV0_HOLD = "HSDIV0_HOLD";
    public static string HSDIV1_REG_ENA = "HSDIV1_REG_ENA";
    public static string HSDIV1_ENA = "HSDIV1_ENA";
    public static string HSDIV1_SNS_VPA = "HSDIV1_SNS_VPA";
    public static string HSDIV1_FRC_VREF = "HSDIV1_FRC_VREF";
    public static string HSDIV1_HOLD = "HSDIV1_HOLD";
    public static string HSDIV2_REG_ENA = "HSDIV2_REG_ENA";
    public static string HSDIV2_ENA = "HSDIV2_ENA";
    public static string HSDIV2_SNS_VPA = "HSDIV2_SNS_VPA";
    public static string HSDIV2_FRC_VREF = "HSDIV2_FRC_VREF";
    public static string HSDIV2_HOLD = "HSDIV2_HOLD";
    public static string HSDIV3_REG_ENA = "HSDIV3_REG_ENA";
    public static string HSDIV3_ENA = "HSDIV3_ENA";
    public static string HSDIV3_SNS_VPA = "HSDIV3_SNS_VPA";
    public static string HSDIV3_FRC_VREF = "HSDIV3_FRC_VREF";
    public static string HSDIV3_HOLD = "HSDIV3_HOLD";
    public static string HSDIV4_REG_ENA = "HSDIV4_REG_ENA";
    public static string HSDIV4_ENA = "HSDIV4_ENA";
    public static string HSDIV4_SNS_VPA = "HSDIV4_SNS_VPA";
    public static string HSDIV4_FRC_VREF = "HSDIV4_FRC_VREF";
    public static string HSDIV4_HOLD = "HSDIV4_HOLD";
    /// <summary>
    /// ID0 and ID1 each have the same twelve keys, starting with _REG_ENA.
    /// </summary>
    public static string ID0_REG_ENA = "ID0_REG_ENA";
    public static string ID0_ENA = "ID0_ENA";
    public static string ID0_BYPASS = "ID0_BYPASS";
    public static string ID0_TSTCLK_ENA = "ID0_TSTCLK_ENA";
    public static string ID0_ATBS_SEL = "ID0_ATBS_SEL";
    public static string ID0_PH_STEP_ENA = "ID0_PH_STEP_ENA";
    public static string ID0_PH_STEP_MODE = "ID0_PH_STEP_MODE";
    public static string ID0_PH_STEP = "ID0_PH_STEP";
    public static string ID0_TEST_MODE = "ID0_TEST_MODE";
    public static string ID0_TEST_RST_ACC = "ID0_TEST_RST_ACC";
    public static string ID0_CFG_SEL_BLOCK = "ID0_CFG_SEL_BLOCK";
    public static string ID0_TEST_SWAP = "ID0_TEST_SWAP";
    public static string ID1_REG_ENA = "ID1_REG_ENA";
    public static string ID1_ENA = "ID1_ENA";
    public static string ID1_BYPASS = "ID1_BYPASS";
    public static string ID1_TSTCLK_ENA = "ID1_TSTCLK_ENA";
    public static string ID1_ATBS_SEL = "ID1_ATBS_SEL";
    public static string ID1_PH_STEP_ENA = "ID1_PH_STEP_ENA";
    public static string ID1_PH_STEP_MODE = "ID1_PH_STEP_MODE";
    public static string ID1_PH_STEP = "ID1_PH_STEP";
    public static string ID1_TEST_MODE = "ID1_TEST_MODE";
    public static string ID1_TEST_RST_ACC = "ID1_TEST_RST_ACC";
    public static string ID1_CFG_SEL_BLOCK = "ID1_CFG_SEL_BLOCK";
    public static string ID1_TEST_SWAP = "ID1_TEST_SWAP";
    /// <summary>
    /// IDP has the same keys as ID0 and ID1 except _REG_ENA, so it has eleven keys here.
    /// </summary>
    public static string IDP_ENA = "IDP_ENA";
    public static string IDP_BYPASS = "IDP_BYPASS";
    public static string IDP_TSTCLK_ENA = "IDP_TSTCLK_ENA";
    public static string IDP_ATBS_SEL = "IDP_ATBS_SEL";
    public static string IDP_PH_STEP_ENA = "IDP_PH_STEP_ENA";
    public static string IDP_PH_STEP_MODE = "IDP_PH_STEP_MODE";
    public static string IDP_PH_STEP = "IDP_PH_STEP";
    public static string IDP_TEST_MODE = "IDP_TEST_MODE";
    public static string IDP_TEST_RST_ACC = "IDP_TEST_RST_ACC";
    public static string IDP_CFG_SEL_BLOCK = "IDP_CFG_SEL_BLOCK";
    public static string IDP_TEST_SWAP = "IDP_TEST_SWAP";
    public static string IBUF0_REG_ENA = "IBUF0_REG_ENA";
    public static string IBUF0_CLK_ENA = "IBUF0_CLK_ENA";
    public static string IBUF0_ATBSP_ENA = "IBUF0_ATBSP_ENA";
    public static string IBUF0_ATBSM_ENA = "IBUF0_ATBSM_ENA";
    public static string IBUF0_ATBFP_ENA = "IBUF0_ATBFP_ENA";
    public static string IBUF0_ATBFM_ENA = "IBUF0_ATBFM_ENA";
    public static string IBUF0_ATBS_SEL = "IBUF0_ATBS_SEL";
    public static string IBUF0_VICM_ENA = "IBUF0_VICM_ENA";
    public static string IBUF0_MEAS_RTERM = "IBUF0_MEAS_RTERM";
    /// <summary>
    /// IBUF1 repeats the nine IBUF0 keys in order, so IBUF0_REG_ENA and IBUF1_REG_ENA are nine
    /// declarations apart. These nine keys come on top of the six-key IBUFn_ sets declared earlier.
    /// </summary>
    public static string IBUF1_REG_ENA = "IBUF1_REG_ENA";
    public static string IBUF1_CLK_ENA = "IBUF1_CLK_ENA";
    public static string IBUF1_ATBSP_ENA = "IBUF1_ATBSP_ENA";
    public static string IBUF1_ATBSM_ENA = "IBUF1_ATBSM_ENA";
    public static string IBUF1_ATBFP_ENA = "IBUF1_ATBFP_ENA";
    public static string IBUF1_ATBFM_ENA = "IBUF1_ATBFM_ENA";
    public static string IBUF1_ATBS_SEL = "IBUF1_ATBS_SEL";
    public static string IBUF1_VICM_ENA = "IBUF1_VICM_ENA";
    public static string IBUF1_MEAS_RTERM = "IBUF1_MEAS_RTERM";
    /// <summary>
    /// PDIV_ has five keys here, the last ending in _TSTCLK_ENA as ID0_TSTCLK_ENA does. PDIV_DIV,
    /// PDIV_DIS and PDIV_LOCK are declared elsewhere.
    /// </summary>
    public static string PDIV_REG_ENA = "PDIV_REG_ENA";
    public static string PDIV_ENA = "PDIV_ENA";
    public static string PDIV_SNS_VPA = "PDIV_SNS_VPA";
    public static string PDIV_FRC_VREF = "PDIV_FRC_VREF";
    public static string PDIV_TSTCLK_ENA = "PDIV_TSTCLK_ENA";
    /// <summary>
    /// The ten keys from PLL_REG_ENA to PLL_VCO_TEST include FCAL_DIV_ENA, which has no PLL_
    /// prefix: taking the run by position picks it up, but a prefix test on PLL_ does not. The
    /// three PLL_LF_ keys differ only in RFFSW, CFFSW and CFSW.
    /// </summary>
    public static string PLL_REG_ENA = "PLL_REG_ENA";
    public static string PLL_FCAL_ENA = "PLL_FCAL_ENA";
    public static string FCAL_DIV_ENA = "FCAL_DIV_ENA";
    public static string PLL_PFD_MODE = "PLL_PFD_MODE";
    public static string PLL_CP_SEL = "PLL_CP_SEL";
    public static string PLL_LF_RFFSW = "PLL_LF_RFFSW";
    public static string PLL_LF_CFFSW = "PLL_LF_CFFSW";
    public static string PLL_LF_CFSW = "PLL_LF_CFSW";
    public static string PLL_TEST = "PLL_TEST";
    public static string PLL_VCO_TEST = "PLL_VCO_TEST";
    /// <summary>
    /// The seven _IDUM_DIS keys cover HSDIV0 to HSDIV4, ID0 and ID1. No IDP_IDUM_DIS is declared,
    /// and SVC_IDUM_DIS sits with the SVC_ keys.
    /// </summary>
    public static string HSDIV0_IDUM_DIS = "HSDIV0_IDUM_DIS";
    public static string HSDIV1_IDUM_DIS = "HSDIV1_IDUM_DIS";
    public static string HSDIV2_IDUM_DIS = "HSDIV2_IDUM_DIS";
    public static string HSDIV3_IDUM_DIS = "HSDIV3_IDUM_DIS";
    public static string HSDIV4_IDUM_DIS = "HSDIV4_IDUM_DIS";
    public static string ID0_IDUM_DIS = "ID0_IDUM_DIS";
    public static string ID1_IDUM_DIS = "ID1_IDUM_DIS";
    /// <summary>
    /// PLL_CK_ENA and PLL_CTUNE sit outside the ten-key PLL_ run, and FCAL_FCOUNT is the last FCAL_
    /// key.
    /// </summary>
    public static string PLL_CK_ENA = "PLL_CK_ENA";
    public static string PLL_CTUNE = "PLL_CTUNE";
    public static string FCAL_FCOUNT = "FCAL_FCOUNT";
    /// <summary>
    /// Eight GPIO_ keys form four L and H pairs (ATBF_ENA, ATBS_ENA, DHI, DLO), which brings GPIO_
    /// to eight such pairs in all. GPIO_DHILO_PAIR has neither ending and stands alone.
    /// </summary>
    public static string GPIO_ATBF_ENAL = "GPIO_ATBF_ENAL";
    public static string GPIO_ATBF_ENAH = "GPIO_ATBF_ENAH";
    public static string GPIO_ATBS_ENAL = "GPIO_ATBS_ENAL";
    public static string GPIO_ATBS_ENAH = "GPIO_ATBS_ENAH";
    public static string GPIO_DHIL = "GPIO_DHIL";
    public static string GPIO_DHIH = "GPIO_DHIH";
    public static string GPIO_DLOL = "GPIO_DLOL";
    public static string GPIO_DLOH = "GPIO_DLOH";
    public static string GPIO_DHILO_PAIR = "GPIO_DHILO_PAIR";
    /// <summary>
    /// PMUX_INT and PMUX_I2C_ADDR_SEL are the last two PMUX_ keys outside the numbered PMUX_SEL
    /// set.
    /// </summary>
    public static string PMUX_INT = "PMUX_INT";
    public static string PMUX_I2C_ADDR_SEL = "PMUX_I2C_ADDR_SEL";
    /// <summary>
    /// Each of the twelve drivers has the same twenty keys, from _BIAS_ENA through _ATBS_SEL, in
    /// the standard driver order.
    /// </summary>
    public static string DRV0A_BIAS_ENA = "DRV0A_BIAS_ENA";
    public static string DRV0A_CLKPATH_ENA = "DRV0A_CLKPATH_ENA";
    /// <summary>
    /// DRV0A_DINP_ENA and DRV0A_DINM_ENA are separate from DRV0A_DINP and DRV0A_DINM in the lists
    /// near the end, and only those later lists have the extra DRV_DINPH and DRV_DINMH keys.
    /// </summary>
    public static string DRV0A_DINP_ENA = "DRV0A_DINP_ENA";
    public static string DRV0A_DINM_ENA = "DRV0A_DINM_ENA";
    /// <summary>
    /// The endings use two letter pairs. DIFF_STRP and DIFF_STRN, and ISLICEP and ISLICEN, end in P
    /// and N, while ATBFP_ENA and ATBFM_ENA use P and M, like the PUPP and PUPM keys. These names
    /// have to be built from the spelling shown, not from one rule.
    /// </summary>
    public static string DRV0A_DIFF_STRP = "DRV0A_DIFF_STRP";
    public static string DRV0A_DIFF_STRN = "DRV0A_DIFF_STRN";
    public static string DRV0A_TERM_ENA = "DRV0A_TERM_ENA";
    public static string DRV0A_TERM_MODE = "DRV0A_TERM_MODE";
    public static string DRV0A_TERM_STR = "DRV0A_TERM_STR";
    public static string DRV0A_CMOS_ENA = "DRV0A_CMOS_ENA";
    public static string DRV0A_DIFF_ENA = "DRV0A_DIFF_ENA";
    public static string DRV0A_ISLICEP = "DRV0A_ISLICEP";
    public static string DRV0A_ISLICEN = "DRV0A_ISLICEN";
    public static string DRV0A_VDS_SEL = "DRV0A_VDS_SEL";
    public static string DRV0A_CMFB_ENA = "DRV0A_CMFB_ENA";
    public static string DRV0A_CMFB_SEL = "DRV0A_CMFB_SEL";
    public static string DRV0A_ATBFP_ENA = "DRV0A_ATBFP_ENA";
    public static string DRV0A_ATBFM_ENA = "DRV0A_ATBFM_ENA";
    public static string DRV0A_ATBS_ENA = "DRV0A_ATBS_ENA";
    public static string DRV0A_ATBS_SEL = "DRV0A_ATBS_SEL";
    /// <summary>
    /// DRV1A begins the second 20-key set, twenty declarations after DRV0A_BIAS_ENA. The twelve
    /// sets make 240 keys up to DRV5B_ATBS_SEL, the largest group in the class.
    /// </summary>
    public static string DRV1A_BIAS_ENA = "DRV1A_BIAS_ENA";
    public static string DRV1A_CLKPATH_ENA = "DRV1A_CLKPATH_ENA";
    public static string DRV1A_DINP_ENA = "DRV1A_DINP_ENA";
    public static string DRV1A_DINM_ENA = "DRV1A_DINM_ENA";
    public static string DRV1A_DIFF_STRP = "DRV1A_DIFF_STRP";
    public static string DRV1A_DIFF_STRN = "DRV1A_DIFF_STRN";
    public static string DRV1A_TERM_ENA = "DRV1A_TERM_ENA";
    public static string DRV1A_TERM_MODE = "DRV1A_TERM_MODE";
    public static string DRV1A_TERM_STR = "DRV1A_TERM_STR";
    public static string DRV1A_CMOS_ENA = "DRV1A_CMOS_ENA";
    public static string DRV1A_DIFF_ENA = "DRV1A_DIFF_ENA";
    public static string DRV1A_ISLICEP = "DRV1A_ISLICEP";
    public static string DRV1A_ISLICEN = "DRV1A_ISLICEN";
    public static string DRV1A_VDS_SEL = "DRV1A_VDS_SEL";
    public static string DRV1A_CMFB_ENA = "DRV1A_CMFB_ENA";
    public static string DRV1A_CMFB_SEL = "DRV1A_CMFB_SEL";
    public static string DRV1A_ATBFP_ENA = "DRV1A_ATBFP_ENA";
    public static string DRV1A_ATBFM_ENA = "DRV1A_ATBFM_ENA";
    public static string DRV1A_ATBS_ENA = "DRV1A_ATBS_ENA";
    public static string DRV1A_ATBS_SEL = "DRV1A_ATBS_SEL";
    public static string DRV1B_BIAS_ENA = "DRV1B_BIAS_ENA";
    public static string DRV1B_CLKPATH_ENA = "DRV1B_CLKPATH_ENA";
    public static string DRV1B_DINP_ENA = "DRV1B_DINP_ENA";
    public static string DRV1B_DINM_ENA = "DRV1B_DINM_ENA";
    public static string DRV1B_DIFF_STRP = "DRV1B_DIFF_STRP";
    public static string DRV1B_DIFF_STRN = "DRV1B_DIFF_STRN";
    public static string DRV1B_TERM_ENA = "DRV1B_TERM_ENA";
    public static string DRV1B_TERM_MODE = "DRV1B_TERM_MODE";
    public static string DRV1B_TERM_STR = "DRV1B_TERM_STR";
    public static string DRV1B_CMOS_ENA = "DRV1B_CMOS_ENA";
    public static string DRV1B_DIFF_ENA = "DRV1B_DIFF_ENA";
    public static string DRV1B_ISLICEP = "DRV1B_ISLICEP";
    public static string DRV1B_ISLICEN = "DRV1B_ISLICEN";
    public static string DRV1B_VDS_SEL = "DRV1B_VDS_SEL";
    public static string DRV1B_CMFB_ENA = "DRV1B_CMFB_ENA";
    public static string DRV1B_CMFB_SEL = "DRV1B_CMFB_SEL";
    public static string DRV1B_ATBFP_ENA = "DRV1B_ATBFP_ENA";
    public static string DRV1B_ATBFM_ENA = "DRV1B_ATBFM_ENA";
    public static string DRV1B_ATBS_ENA = "DRV1B_ATBS_ENA";
    public static string DRV1B_ATBS_SEL = "DRV1B_ATBS_SEL";
    public static string DRV2A_BIAS_ENA = "DRV2A_BIAS_ENA";
    public static string DRV2A_CLKPATH_ENA = "DRV2A_CLKPATH_ENA";
    public static string DRV2A_DINP_ENA = "DRV2A_DINP_ENA";
    public static string DRV2A_DINM_ENA = "DRV2A_DINM_ENA";
    public static string DRV2A_DIFF_STRP = "DRV2A_DIFF_STRP";
    public static string DRV2A_DIFF_STRN = "DRV2A_DIFF_STRN";
    public static string DRV2A_TERM_ENA = "DRV2A_TERM_ENA";
    public static string DRV2A_TERM_MODE = "DRV2A_TERM_MODE";
    public static string DRV2A_TERM_STR = "DRV2A_TERM_STR";
    public static string DRV2A_CMOS_ENA = "DRV2A_CMOS_ENA";
    public static string DRV2A_DIFF_ENA = "DRV2A_DIFF_ENA";
    public static string DRV2A_ISLICEP = "DRV2A_ISLICEP";
    public static string DRV2A_ISLICEN = "DRV2A_ISLICEN";
    public static string DRV2A_VDS_SEL = "DRV2A_VDS_SEL";
    public static string DRV2A_CMFB_ENA = "DRV2A_CMFB_ENA";
    public static string DRV2A_CMFB_SEL = "DRV2A_CMFB_SEL";
    public static string DRV2A_ATBFP_ENA = "DRV2A_ATBFP_ENA";
    public static string DRV2A_ATBFM_ENA = "DRV2A_ATBFM_ENA";
    public static string DRV2A_ATBS_ENA = "DRV2A_ATBS_ENA";
    public static string DRV2A_ATBS_SEL = "DRV2A_ATBS_SEL";
    public static string DRV2B_BIAS_ENA = "DRV2B_BIAS_ENA";
    public static string DRV2B_CLKPATH_ENA = "DRV2B_CLKPATH_ENA";
    public static string DRV2B_DINP_ENA = "DRV2B_DINP_ENA";
    public static string DRV2B_DINM_ENA = "DRV2B_DINM_ENA";
    public static string DRV2B_DIFF_STRP = "DRV2B_DIFF_STRP";
    public static string DRV2B_DIFF_STRN = "DRV2B_DIFF_STRN";
    public static string DRV2B_TERM_ENA = "DRV2B_TERM_ENA";
    public static string DRV2B_TERM_MODE = "DRV2B_TERM_MODE";
    public static string DRV2B_TERM_STR = "DRV2B_TERM_STR";
    public static string DRV2B_CMOS_ENA = "DRV2B_CMOS_ENA";
    public static string DRV2B_DIFF_ENA = "DRV2B_DIFF_ENA";
    public static string DRV2B_ISLICEP = "DRV2B_ISLICEP";
    public static string DRV2B_ISLICEN = "DRV2B_ISLICEN";
    public static string DRV2B_VDS_SEL = "DRV2B_VDS_SEL";
    public static string DRV2B_CMFB_ENA = "DRV2B_CMFB_ENA";
    public static string DRV2B_CMFB_SEL = "DRV2B_CMFB_SEL";
    public static string DRV2B_ATBFP_ENA = "DRV2B_ATBFP_ENA";
    public static string DRV2B_ATBFM_ENA = "DRV2B_ATBFM_ENA";
    public static string DRV2B_ATBS_ENA = "DRV2B_ATBS_ENA";
    public static string DRV2B_ATBS_SEL = "DRV2B_ATBS_SEL";
    public static string DRV2C_BIAS_ENA = "DRV2C_BIAS_ENA";
    public static string DRV2C_CLKPATH_ENA = "DRV2C_CLKPATH_ENA";
    public static string DRV2C_DINP_ENA = "DRV2C_DINP_ENA";
    public static string DRV2C_DINM_ENA = "DRV2C_DINM_ENA";
    public static string DRV2C_DIFF_STRP = "DRV2C_DIFF_STRP";
    public static string DRV2C_DIFF_STRN = "DRV2C_DIFF_STRN";
    public static string DRV2C_TERM_ENA = "DRV2C_TERM_ENA";
    public static string DRV2C_TERM_MODE = "DRV2C_TERM_MODE";
    public static string DRV2C_TERM_STR = "DRV2C_TERM_STR";
    public static string DRV2C_CMOS_ENA = "DRV2C_CMOS_ENA";
    public static string DRV2C_DIFF_ENA = "DRV2C_DIFF_ENA";
    public static string DRV2C_ISLICEP = "DRV2C_ISLICEP";
    public static string DRV2C_ISLICEN = "DRV2C_ISLICEN";
    public static string DRV2C_VDS_SEL = "DRV2C_VDS_SEL";
    public static string DRV2C_CMFB_ENA = "DRV2C_CMFB_ENA";
    public static string DRV2C_CMFB_SEL = "DRV2C_CMFB_SEL";
    public static string DRV2C_ATBFP_ENA = "DRV2C_ATBFP_ENA";
    public static string DRV2C_ATBFM_ENA = "DRV2C_ATBFM_ENA";
    public static string DRV2C_ATBS_ENA = "DRV2C_ATBS_ENA";
    public static string DRV2C_ATBS_SEL = "DRV2C_ATBS_SEL";
    public static string DRV3A_BIAS_ENA = "DRV3A_BIAS_ENA";
    public static string DRV3A_CLKPATH_ENA = "DRV3A_CLKPATH_ENA";
    public static string DRV3A_DINP_ENA = "DRV3A_DINP_ENA";
    public static string DRV3A_DINM_ENA = "DRV3A_DINM_ENA";
    public static string DRV3A_DIFF_STRP = "DRV3A_DIFF_STRP";
    public static string DRV3A_DIFF_STRN = "DRV3A_DIFF_STRN";
    public static string DRV3A_TERM_ENA = "DRV3A_TERM_ENA";
    public static string DRV3A_TERM_MODE = "DRV3A_TERM_MODE";
    public static string DRV3A_TERM_STR = "DRV3A_TERM_STR";
    public static string DRV3A_CMOS_ENA = "DRV3A_CMOS_ENA";
    public static string DRV3A_DIFF_ENA = "DRV3A_DIFF_ENA";
    public static string DRV3A_ISLICEP = "DRV3A_ISLICEP";
    public static string DRV3A_ISLICEN = "DRV3A_ISLICEN";
    public static string DRV3A_VDS_SEL = "DRV3A_VDS_SEL";
    public static string DRV3A_CMFB_ENA = "DRV3A_CMFB_ENA";
    public static string DRV3A_CMFB_SEL = "DRV3A_CMFB_SEL";
    public static string DRV3A_ATBFP_ENA = "DRV3A_ATBFP_ENA";
    public static string DRV3A_ATBFM_ENA = "DRV3A_ATBFM_ENA";
    public static string DRV3A_ATBS_ENA = "DRV3A_ATBS_ENA";
    public static string DRV3A_ATBS_SEL = "DRV3A_ATBS_SEL";
    public static string DRV3B_BIAS_ENA = "DRV3B_BIAS_ENA";
    public static string DRV3B_CLKPATH_ENA = "DRV3B_CLKPATH_ENA";
    public static string DRV3B_DINP_ENA = "DRV3B_DINP_ENA";
    public static string DRV3B_DINM_ENA = "DRV3B_DINM_ENA";
    public static string DRV3B_DIFF_STRP = "DRV3B_DIFF_STRP";
    public static string DRV3B_DIFF_STRN = "DRV3B_DIFF_STRN";
    public static string DRV3B_TERM_ENA = "DRV3B_TERM_ENA";
    public static string DRV3B_TERM_MODE = "DRV3B_TERM_MODE";
    public static string DRV3B_TERM_STR = "DRV3B_TERM_STR";
    public static string DRV3B_CMOS_ENA = "DRV3B_CMOS_ENA";
    public static string DRV3B_DIFF_ENA = "DRV3B_DIFF_ENA";
    public static string DRV3B_ISLICEP = "DRV3B_ISLICEP";
    public static string DRV3B_ISLICEN = "DRV3B_ISLICEN";
    public static string DRV3B_VDS_SEL = "DRV3B_VDS_SEL";
    public static string DRV3B_CMFB_ENA = "DRV3B_CMFB_ENA";
    public static string DRV3B_CMFB_SEL = "DRV3B_CMFB_SEL";
    public static string DRV3B_ATBFP_ENA = "DRV3B_ATBFP_ENA";
    public static string DRV3B_ATBFM_ENA = "DRV3B_ATBFM_ENA";
    public static string DRV3B_ATBS_ENA = "DRV3B_ATBS_ENA";
    public static string DRV3B_ATBS_SEL = "DRV3B_ATBS_SEL";
    public static string DRV3C_BIAS_ENA = "DRV3C_BIAS_ENA";
    public static string DRV3C_CLKPATH_ENA = "DRV3C_CLKPATH_ENA";
    public static string DRV3C_DINP_ENA = "DRV3C_DINP_ENA";
    public static string DRV3C_DINM_ENA = "DRV3C_DINM_ENA";
    public static string DRV3C_DIFF_STRP = "DRV3C_DIFF_STRP";
    public static string DRV3C_DIFF_STRN = "DRV3C_DIFF_STRN";
    public static string DRV3C_TERM_ENA = "DRV3C_TERM_ENA";
    public static string DRV3C_TERM_MODE = "DRV3C_TERM_MODE";
    public static string DRV3C_TERM_STR = "DRV3C_TERM_STR";
    public static string DRV3C_CMOS_ENA = "DRV3C_CMOS_ENA";
    public static string DRV3C_DIFF_ENA = "DRV3C_DIFF_ENA";
    public static string DRV3C_ISLICEP = "DRV3C_ISLICEP";
    public static string DRV3C_ISLICEN = "DRV3C_ISLICEN";
    public static string DRV3C_VDS_SEL = "DRV3C_VDS_SEL";
    public static string DRV3C_CMFB_ENA = "DRV3C_CMFB_ENA";
    public static string DRV3C_CMFB_SEL = "DRV3C_CMFB_SEL";
    public static string DRV3C_ATBFP_ENA = "DRV3C_ATBFP_ENA";
    public static string DRV3C_ATBFM_ENA = "DRV3C_ATBFM_ENA";
    public static string DRV3C_ATBS_ENA = "DRV3C_ATBS_ENA";
    public static string DRV3C_ATBS_SEL = "DRV3C_ATBS_SEL";
    public static string DRV4A_BIAS_ENA = "DRV4A_BIAS_ENA";
    public static string DRV4A_CLKPATH_ENA = "DRV4A_CLKPATH_ENA";
    public static string DRV4A_DINP_ENA = "DRV4A_DINP_ENA";
    public static string DRV4A_DINM_ENA = "DRV4A_DINM_ENA";
    public static string DRV4A_DIFF_STRP = "DRV4A_DIFF_STRP";
    public static string DRV4A_DIFF_STRN = "DRV4A_DIFF_STRN";
    public static string DRV4A_TERM_ENA = "DRV4A_TERM_ENA";
    public static string DRV4A_TERM_MODE = "DRV4A_TERM_MODE";
    public static string DRV4A_TERM_STR = "DRV4A_TERM_STR";
    public static string DRV4A_CMOS_ENA = "DRV4A_CMOS_ENA";
    public static string DRV4A_DIFF_ENA = "DRV4A_DIFF_ENA";
    public static string DRV4A_ISLICEP = "DRV4A_ISLICEP";
    public static string DRV4A_ISLICEN = "DRV4A_ISLICEN";
    public static string DRV4A_VDS_SEL = "DRV4A_VDS_SEL";
    public static string DRV4A_CMFB_ENA = "DRV4A_CMFB_ENA";
    public static string DRV4A_CMFB_SEL = "DRV4A_CMFB_SEL";
    public static string DRV4A_ATBFP_ENA = "DRV4A_ATBFP_ENA";
    public static string DRV4A_ATBFM_ENA = "DRV4A_ATBFM_ENA";
    public static string DRV4A_ATBS_ENA = "DRV4A_ATBS_ENA";
    public static string DRV4A_ATBS_SEL = "DRV4A_ATBS_SEL";
    public static string DRV5A_BIAS_ENA = "DRV5A_BIAS_ENA";
    public static string DRV5A_CLKPATH_ENA = "DRV5A_CLKPATH_ENA";
    public static string DRV5A_DINP_ENA = "DRV5A_DINP_ENA";
    public static string DRV5A_DINM_ENA = "DRV5A_DINM_ENA";
    public static string DRV5A_DIFF_STRP = "DRV5A_DIFF_STRP";
    public static string DRV5A_DIFF_STRN = "DRV5A_DIFF_STRN";
    public static string DRV5A_TERM_ENA = "DRV5A_TERM_ENA";
    public static string DRV5A_TERM_MODE = "DRV5A_TERM_MODE";
    public static string DRV5A_TERM_STR = "DRV5A_TERM_STR";
    public static string DRV5A_CMOS_ENA = "DRV5A_CMOS_ENA";
    public static string DRV5A_DIFF_ENA = "DRV5A_DIFF_ENA";
    public static string DRV5A_ISLICEP = "DRV5A_ISLICEP";
    public static string DRV5A_ISLICEN = "DRV5A_ISLICEN";
    public static string DRV5A_VDS_SEL = "DRV5A_VDS_SEL";
    public static string DRV5A_CMFB_ENA = "DRV5A_CMFB_ENA";
    public static string DRV5A_CMFB_SEL = "DRV5A_CMFB_SEL";
    public static string DRV5A_ATBFP_ENA = "DRV5A_ATBFP_ENA";
    public static string DRV5A_ATBFM_ENA = "DRV5A_ATBFM_ENA";
    public static string DRV5A_ATBS_ENA = "DRV5A_ATBS_ENA";
    public static string DRV5A_ATBS_SEL = "DRV5A_ATBS_SEL";
    public static string DRV5B_BIAS_ENA = "DRV5B_BIAS_ENA";
    public static string DRV5B_CLKPATH_ENA = "DRV5B_CLKPATH_ENA";
    public static string DRV5B_DINP_ENA = "DRV5B_DINP_ENA";
    public static string DRV5B_DINM_ENA = "DRV5B_DINM_ENA";
    public static string DRV5B_DIFF_STRP = "DRV5B_DIFF_STRP";
    public static string DRV5B_DIFF_STRN = "DRV5B_DIFF_STRN";
    public static string DRV5B_TERM_ENA = "DRV5B_TERM_ENA";
    public static string DRV5B_TERM_MODE = "DRV5B_TERM_MODE";
    public static string DRV5B_TERM_STR = "DRV5B_TERM_STR";
    public static string DRV5B_CMOS_ENA = "DRV5B_CMOS_ENA";
    public static string DRV5B_DIFF_ENA = "DRV5B_DIFF_ENA";
    public static string DRV5B_ISLICEP = "DRV5B_ISLICEP";
    public static string DRV5B_ISLICEN = "DRV5B_ISLICEN";
    public static string DRV5B_VDS_SEL = "DRV5B_VDS_SEL";
    public static string DRV5B_CMFB_ENA = "DRV5B_CMFB_ENA";
    public static string DRV5B_CMFB_SEL = "DRV5B_CMFB_SEL";
    public static string DRV5B_ATBFP_ENA = "DRV5B_ATBFP_ENA";
    public static string DRV5B_ATBFM_ENA = "DRV5B_ATBFM_ENA";
    public static string DRV5B_ATBS_ENA = "DRV5B_ATBS_ENA";
    public static string DRV5B_ATBS_SEL = "DRV5B_ATBS_SEL";
    /// <summary>
    /// DRV_RUNH comes between DRV3B_RUN and DRV3C_RUN, in the same position as DRV_OEH in the _OE
    /// list.
    /// </summary>
    public static string DRV0A_RUN = "DRV0A_RUN";
    /// <summary>
    /// Building DRVnX_RUN from the twelve driver names gives twelve of this list's thirteen keys.
    /// DRV_RUNH has no driver number and has to be named on its own, as do DRV_OEH, DRV_DINPH and
    /// DRV_DINMH in the matching lists.
    /// </summary>
    public static string DRV1A_RUN = "DRV1A_RUN";
    public static string DRV1B_RUN = "DRV1B_RUN";
    public static string DRV2A_RUN = "DRV2A_RUN";
    public static string DRV2B_RUN = "DRV2B_RUN";
    public static string DRV2C_RUN = "DRV2C_RUN";
    public static string DRV3A_RUN = "DRV3A_RUN";
    public static string DRV3B_RUN = "DRV3B_RUN";
    public static string DRV_RUNH = "DRV_RUNH";
    public static string DRV3C_RUN = "DRV3C_RUN";
    public static string DRV4A_RUN = "DRV4A_RUN";
    public static string DRV5A_RUN = "DRV5A_RUN";
    public static string DRV5B_RUN = "DRV5B_RUN";
    /// <summary>
    /// DRV_DINPH comes between DRV3B_DINP and DRV3C_DINP, in the same position as in the _OE and
    /// _RUN lists.
    /// </summary>
    public static string DRV0A_DINP = "DRV0A_DINP";
    public static string DRV1A_DINP = "DRV1A_DINP";
    public static string DRV1B_DINP = "DRV1B_DINP";
    public static string DRV2A_DINP = "DRV2A_DINP";
    public static string DRV2B_DINP = "DRV2B_DINP";
    public static string DRV2C_DINP = "DRV2C_DINP";
    public static string DRV3A_DINP = "DRV3A_DINP";
    public static string DRV3B_DINP = "DRV3B_DINP";
    public static string DRV_DINPH = "DRV_DINPH";
    public static string DRV3C_DINP = "DRV3C_DINP";
    public static string DRV4A_DINP = "DRV4A_DINP";
    public static string DRV5A_DINP = "DRV5A_DINP";
    public static string DRV5B_DINP = "DRV5B_DINP";
    /// <summary>
    /// DRV_DINMH comes between DRV3B_DINM and DRV3C_DINM, in the same position as in the _OE, _RUN
    /// and _DINP lists.
    /// </summary>
    public static string DRV0A_DINM = "DRV0A_DINM";
    public static string DRV1A_DINM = "DRV1A_DINM";
    public static string DRV1B_DINM = "DRV1B_DINM";
    public static string DRV2A_DINM = "DRV2A_DINM";
    public static string DRV2B_DINM = "DRV2B_DINM";
    public static string DRV2C_DINM = "DRV2C_DINM";
    public static string DRV3A_DINM = "DRV3A_DINM";
    public static string DRV3B_DINM = "DRV3B_DINM";
    public static string DRV_DINMH = "DRV_DINMH";
    public static string DRV3C_DINM = "DRV3C_DINM";
    public static string DRV4A_DINM = "DRV4A_DINM";
    public static string DRV5A_DINM = "DRV5A_DINM";
    public static string DRV5B_DINM = "DRV5B_DINM";
    /// <summary>
    /// NVMCP_ATBS_SEL and NVMCP_ATBF_SEL complete the six NVMCP_ keys. Of the four HVCP_ keys,
    /// HVCP_VHI_OK has the twin RBIT_HVCP_VHI_OK, and HVCP_FRC_VHI shares VHI with it.
    /// </summary>
    public static string NVMCP_ATBS_SEL = "NVMCP_ATBS_SEL";
    public static string NVMCP_ATBF_SEL = "NVMCP_ATBF_SEL";
    public static string HVCP_ENA = "HVCP_ENA";
    public static string HVCP_ATBS_SEL = "HVCP_ATBS_SEL";
    public static string HVCP_FRC_VHI = "HVCP_FRC_VHI";
    public static string HVCP_VHI_OK = "HVCP_VHI_OK";
    /// <summary>
    /// Ten SVC_ keys run from SVC_REG_ENA to SVC_GAIN, and with SVC_READY and SVC_PH_DIG declared
    /// earlier there are twelve. SVC_SEL_SUT and SVC_SEL_REF differ in their last word.
    /// </summary>
    public static string SVC_REG_ENA = "SVC_REG_ENA";
    public static string SVC_ENA = "SVC_ENA";
    public static string SVC_IDUM_DIS = "SVC_IDUM_DIS";
    public static string SVC_CLEAR = "SVC_CLEAR";
    public static string SVC_SNS_VPA = "SVC_SNS_VPA";
    public static string SVC_FRC_VREF = "SVC_FRC_VREF";
    public static string SVC_ITST_ENA = "SVC_ITST_ENA";
    public static string SVC_SEL_SUT = "SVC_SEL_SUT";
    public static string SVC_SEL_REF = "SVC_SEL_REF";
    public static string SVC_GAIN = "SVC_GAIN";
    /// <summary>
    /// DMD_SAMPLE is the last DMD_ key. The five FC_ keys here complete the nine FC_ keys, and
    /// FC_DRV_SEL is distinct from the DRVnX_ keys.
    /// </summary>
    public static string DMD_SAMPLE = "DMD_SAMPLE";
    public static string FC_INTERVAL = "FC_INTERVAL";
    public static string FC_COUNT = "FC_COUNT";
    public static string FC_RIP_MODE = "FC_RIP_MODE";
    public static string FC_DRV_SEL = "FC_DRV_SEL";
    public static string FC_FOUT_ENA = "FC_FOUT_ENA";
    /// <summary>
    /// PORT_CLK_REF_ENA and PORT_CLK_ANA_SEL are the last PORT_ keys. PORT_C2CLK_DIN is spelt with
    /// C2CLK, so it is not a PORT_CLK_ key.
    /// </summary>
    public static string PORT_CLK_REF_ENA = "PORT_CLK_REF_ENA";
    public static string PORT_CLK_ANA_SEL = "PORT_CLK_ANA_SEL";
    /// <summary>
    /// These _CLR keys share their middle names with the U*_WDIS keys and the XREG_*_PACK keys.
    /// Each one is a separate key.
    /// </summary>
    public static string UCTRL_CLR = "UCTRL_CLR";
    /// <summary>
    /// Not every middle name appears in all three U sets. UCTRL and UCFG have only a _CLR key. UDIS
    /// has _CLR and XREG_UDIS_PACK but no _WDIS, UPMUX has _WDIS and _CLR but no _PACK, and UXOSC
    /// has _WDIS and _PACK but no _CLR. Only UPLL, UFCAL, ULOCK and UFACT have all three.
    /// </summary>
    public static string UCFG_CLR = "UCFG_CLR";
    public static string UDIS_CLR = "UDIS_CLR";
    public static string UPLL_CLR = "UPLL_CLR";
    public static string UFCAL_CLR = "UFCAL_CLR";
    public static string UPMUX_CLR = "UPMUX_CLR";
    public static string ULOCK_CLR = "ULOCK_CLR";
    public static string UFACT_CLR = "UFACT_CLR";
    /// <summary>
    /// TRIM_CLR, CTRL_CLR and TEST_CLR have no U prefix, and TRIM_CLR matches TRIM_WDIS only by its
    /// first word.
    /// </summary>
    public static string TRIM_CLR = "TRIM_CLR";
    public static string CTRL_CLR = "CTRL_CLR";
    public static string TEST_CLR = "TEST_CLR";
    /// <summary>
    /// XREG_*_PACK keys share their middle names with the _CLR and _WDIS keys. Each one is a
    /// separate key.
    /// </summary>
    public static string XREG_MOD_RE_PACK = "XREG_MOD_RE_PACK";
    public static string XREG_OMUX_RE_PACK = "XREG_OMUX_RE_PACK";
    public static string XREG_HSDIV_RE_PACK = "XREG_HSDIV_RE_PACK";
    /// <summary>
    /// Most pack keys come as _RE_PACK and _EN_PACK pairs for one block (MOD, OMUX, HSDIV, DRV).
    /// XREG_IPATH_EN_PACK, declared here, has no _RE_ partner. The two XREG_DRV_DEN keys after the
    /// DRV pair end in P and M.
    /// </summary>
    public static string XREG_MOD_EN_PACK = "XREG_MOD_EN_PACK";
    public static string XREG_IPATH_EN_PACK = "XREG_IPATH_EN_PACK";
    public static string XREG_OMUX_EN_PACK = "XREG_OMUX_EN_PACK";
    public static string XREG_HSDIV_EN_PACK = "XREG_HSDIV_EN_PACK";
    public static string XREG_DRV_RE_PACK = "XREG_DRV_RE_PACK";
    public static string XREG_DRV_EN_PACK = "XREG_DRV_EN_PACK";
    public static string XREG_DRV_DENP_PACK = "XREG_DRV_DENP_PACK";
    public static string XREG_DRV_DENM_PACK = "XREG_DRV_DENM_PACK";
    public static string XREG_UDIS_PACK = "XREG_UDIS_PACK";
    public static string XREG_UPLL_PACK = "XREG_UPLL_PACK";
    public static string XREG_UXOSC_PACK = "XREG_UXOSC_PACK";
    public static string XREG_UFCAL_PACK = "XREG_UFCAL_PACK";
    public static string XREG_ULOCK_PACK = "XREG_ULOCK_PACK";
    public static string XREG_UFACT_PACK = "XREG_UFACT_PACK";
    /// <summary>
    /// The USER_SCRATCH keys are numbered 0 to 3.
    /// </summary>
    public static string USER_SCRATCH0 = "USER_SCRATCH0";
    public static string USER_SCRATCH1 = "USER_SCRATCH1";
    public static string USER_SCRATCH2 = "USER_SCRATCH2";
    public static string USER_SCRATCH3 = "USER_SCRATCH3";
    /// <summary>
    /// The four DEVICE_ keys are PN_BASE, REV, PACKAGE and GRADE. DEVICE_REV is distinct from
    /// REV_ID and from the _REVISION keys below.
    /// </summary>
    public static string DEVICE_PN_BASE = "DEVICE_PN_BASE";
    public static string DEVICE_REV = "DEVICE_REV";
    public static string DEVICE_PACKAGE = "DEVICE_PACKAGE";
    public static string DEVICE_GRADE = "DEVICE_GRADE";
    /// <summary>
    /// The FACTORY_OPN_ID keys are declared from 4 down to 0. If code builds these keys from an
    /// index, it must not assume they are declared in rising order.
    /// </summary>
    public static string FACTORY_OPN_ID4 = "FACTORY_OPN_ID4";
    public static string FACTORY_OPN_ID3 = "FACTORY_OPN_ID3";
    public static string FACTORY_OPN_ID2 = "FACTORY_OPN_ID2";
    public static string FACTORY_OPN_ID1 = "FACTORY_OPN_ID1";
    public static string FACTORY_OPN_ID0 = "FACTORY_OPN_ID0";
    /// <summary>
    /// FACTORY_OPN_REVISION closes the FACTORY_OPN_ keys. TOOL is a whole key and also the start of
    /// the five TOOL_ keys, which run NVM, SPECIAL, REVISION, MINOR, MAJOR, with MINOR before
    /// MAJOR; only the exact text picks out TOOL alone.
    /// </summary>
    public static string FACTORY_OPN_REVISION = "FACTORY_OPN_REVISION";
    public static string BASELINE_ID = "BASELINE_ID";
    public static string TOOL_NVM = "TOOL_NVM";
    public static string TOOL_SPECIAL = "TOOL_SPECIAL";
    public static string TOOL_REVISION = "TOOL_REVISION";
    public static string TOOL_MINOR = "TOOL_MINOR";
    public static string TOOL_MAJOR = "TOOL_MAJOR";
    public static string TOOL = "TOOL";
    /// <summary>
    /// The DESIGN_ID keys are numbered 0 to 5 and are declared in rising order.
    /// </summary>
    public static string DESIGN_ID0 = "DESIGN_ID0";
    public static string DESIGN_ID1 = "DESIGN_ID1";
    public static string DESIGN_ID2 = "DESIGN_ID2";
    public static string DESIGN_ID3 = "DESIGN_ID3";
    public static string DESIGN_ID4 = "DESIGN_ID4";
    public static string DESIGN_ID5 = "DESIGN_ID5";
    /// <summary>
    /// The PMUX_SEL keys are numbered 0 to 13. PMUX_SEL10 to PMUX_SEL13 have two-digit suffixes, so
    /// the number is not zero-padded in the key text.
    /// </summary>
    public static string PMUX_SEL0 = "PMUX_SEL0";
    public static string PMUX_SEL1 = "PMUX_SEL1";
    public static string PMUX_SEL2 = "PMUX_SEL2";
    public static string PMUX_SEL3 = "PMUX_SEL3";
    public static string PMUX_SEL4 = "PMUX_SEL4";
    public static string PMUX_SEL5 = "PMUX_SEL5";
    public static string PMUX_SEL6 = "PMUX_SEL6";
    public static string PMUX_SEL7 = "PMUX_SEL7";
    public static string PMUX_SEL8 = "PMUX_SEL8";
    public static string PMUX_SEL9 = "PMUX_SEL9";
    public static string PMUX_SEL10 = "PMUX_SEL10";
    public static string PMUX_SEL11 = "PMUX_SEL11";
    public static string PMUX_SEL12 = "PMUX_SEL12";
    public static string PMUX_SEL13 = "PMUX_SEL13";
    /// <summary>
    /// The three _PROGRAMMED keys end the class: FIELD_PROGRAMMED, MULTIPROFILE_PROGRAMMED and
    /// CLIENT_PROGRAMMED, each a whole key with no numbered or paired form.
    /// </summary>
    public static string FIELD_PROGRAMMED = "FIELD_PROGRAMMED";
    public static string MULTIPROFILE_PROGRAMMED = "MULTIPROFILE_PROGRAMMED";
    public static string CLIENT_PROGRAMMED = "CLIENT_PROGRAMMED";
}
}
