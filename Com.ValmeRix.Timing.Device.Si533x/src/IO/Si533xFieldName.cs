/*
 * Turns a Si533xField value into the text that names that field in settings data. Each field has a
 * public static string, and GetSetting picks the matching one through a switch and returns it. The
 * strings are read when GetSetting runs, so a field reassigned elsewhere changes what later calls
 * return. A value with no case label yields an empty string rather than null or an exception.
 * Adding a field takes three edits: the enum member, a string here and a case in GetSetting.
 */
using System;
namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    /// <summary>
    /// Helper which maps each field of chip device to FieldName parameter in *.SET file.
    /// </summary>
    public class Si533xFieldName
    { 
        /// <summary>
        /// The text differs from the constant's name. GetSetting(Si533xField.REVID) returns
        /// "RevisionNumber", while ToString on the enum member gives "REVID", so code that needs
        /// the settings name has to go through this class. The field is static but not readonly or
        /// const, so any assignment replaces the text for every caller in the process. Because it
        /// is not const, other assemblies read the current value at run time instead of copying it
        /// in when they are built.
        /// </summary>
        public static String REVID = "RevisionNumber";
        /// <summary>
        /// The text is returned exactly as stored, with its capitalization, and no case change is
        /// applied on the way out.
        /// </summary>
        public static String PROFILE = "Profile";
        /// <summary>
        /// CRC_EN1 to CRC_EN3 hold text equal to their constant names. CRC_EN0 is declared further
        /// down, next to POR_DRV_REFTRIM, and its case sits at the same relative place in
        /// GetSetting, so the four are not adjacent in either list.
        /// </summary>
        public static String CRC_EN1 = "CRC_EN1";
        public static String CRC_EN2 = "CRC_EN2";
        public static String CRC_EN3 = "CRC_EN3"; 
        /// <summary>
        /// These three switch names use a mixed-case form that differs from the constant names:
        /// FREQ_INC_DIS gives "FreqIncrDis" and SSC_DIS gives "SSCdis". Renaming a constant leaves
        /// the returned text as it is, and editing the text changes what every caller of GetSetting
        /// receives.
        /// </summary>
        public static String FREQ_INC_DIS = "FreqIncrDis"; 
        public static String PHASE_INC_DIS = "PhaseIncrDis"; 
        public static String SSC_DIS = "SSCdis"; 
        /// <summary>
        /// SPEED_GRADE, PART_TYP and PIN_I2C also map to words unlike their names;
        /// GetSetting(Si533xField.PIN_I2C) returns "SerialInterface". When tracing where a settings
        /// entry comes from, search for these strings, not for the constants.
        /// </summary>
        public static String SPEED_GRADE = "SpeedGrade"; 
        public static String PART_TYP = "PartType"; 
        public static String PIN_I2C = "SerialInterface"; 
        /// <summary>
        /// INT_ID keeps its own name as its text, unlike the surrounding SerialInterface and mask
        /// names.
        /// </summary>
        public static String INT_ID = "INT_ID"; 
        /// <summary>
        /// The five mask names add a lowercase "mask" to the base name with no separator; for
        /// example, SYS_CAL_MASK gives "SYS_CALmask". The names without the suffix, from SYS_CAL to
        /// SYS_LOL, are declared later in their own group, so the two sets differ only by that
        /// suffix.
        /// </summary>
        public static String SYS_CAL_MASK = "SYS_CALmask"; 
        public static String NVM_DLD_ERR_MASK = "NVM_DLD_ERRmask"; 
        public static String LOS_CLKIN_MASK = "LOS_CLKINmask"; 
        public static String LOS_FDBK_MASK = "LOS_FDBKmask"; 
        public static String SYS_LOL_MASK = "SYS_LOLmask"; 
        /// <summary>
        /// Both i2c constants map to all-lowercase text, "i2c_filtbypass" and "i2c_hold_count". The
        /// returned text keeps that case, so a comparison against an uppercase form matches only if
        /// it ignores case.
        /// </summary>
        public static String I2C_FILTBYPASS = "i2c_filtbypass"; 
        public static String I2C_HOLD_COUNT = "i2c_hold_count"; 
        /// <summary>
        /// From here through POR_DRV_REFTRIM the text equals the constant name. The order of these
        /// declarations has no effect on GetSetting, whose result depends only on the case label
        /// tied to each constant.
        /// </summary>
        public static String POR_BGTRIM = "POR_BGTRIM"; 
        public static String POR_ITRIM = "POR_ITRIM"; 
        public static String PLL_AVARTRIM = "PLL_AVARTRIM"; 
        public static String PLL_FBIASFIXSEL = "PLL_FBIASFIXSEL"; 
        public static String BG_DIV2 = "BG_DIV2"; 
        public static String PLL_FBIASTRIM = "PLL_FBIASTRIM"; 
        public static String PLL_REGTRIM = "PLL_REGTRIM"; 
        public static String PLL_PFDLDOSELVP = "PLL_PFDLDOSELVP"; 
        public static String DCLK_DIV32 = "DCLK_DIV32"; 
        public static String ID_SEL_VDD = "ID_SEL_VDD"; 
        /// <summary>
        /// CRC_EN0 belongs with CRC_EN1 to CRC_EN3 at the top of the class but is declared here.
        /// Position in the class has no effect on the lookup.
        /// </summary>
        public static String CRC_EN0 = "CRC_EN0"; 
        public static String POR_DRV_REFTRIM = "POR_DRV_REFTRIM"; 
        /// <summary>
        /// NVMSCALE maps to "NVM_Scale", with an underscore and mixed case that the constant name
        /// lacks.
        /// </summary>
        public static String NVMSCALE = "NVM_Scale";
        /// <summary>
        /// XO_VP_SEL has a separately named XO_VP_SEL1P0V, declared much later among the U0 names.
        /// Each has its own case and its own text.
        /// </summary>
        public static String XO_VP_SEL = "XO_VP_SEL";
        /// <summary>
        /// PAD_TF maps to "Frequ_1p8V_Sel", text that shares nothing with the constant name.
        /// Searching settings data for PAD_TF finds nothing, so search for the returned text
        /// instead.
        /// </summary>
        public static String PAD_TF = "Frequ_1p8V_Sel";
        public static String DREG_SEL_VP = "DREG_SEL_VP";
        /// <summary>
        /// Each pad mux constant maps to a PAD_ name with the MUX suffix dropped, and CMOSFB_MUX
        /// also gains an underscore, giving "PAD_CMOS_FB". The later CLKIN_MUX and FDBK_MUX group
        /// keeps its suffix, so the two groups follow different naming.
        /// </summary>
        public static String SCL_MUX = "PAD_SCL";
        public static String SDA_MUX = "PAD_SDA";
        public static String CMOS_MUX = "PAD_CMOS";
        public static String CMOSFB_MUX = "PAD_CMOS_FB";

        /// <summary>
        /// FIXREGSA and FIXREGSD come in six pairs indexed 0 to 5, declared A then D for each
        /// index. GetSetting has a case for each of the twelve, in the same order.
        /// </summary>
        public static String FIXREGSA0 = "FIXREGSA0"; 
        public static String FIXREGSD0 = "FIXREGSD0"; 
        public static String FIXREGSA1 = "FIXREGSA1"; 
        public static String FIXREGSD1 = "FIXREGSD1"; 
        public static String FIXREGSA2 = "FIXREGSA2"; 
        public static String FIXREGSD2 = "FIXREGSD2"; 
        public static String FIXREGSA3 = "FIXREGSA3"; 
        public static String FIXREGSD3 = "FIXREGSD3"; 
        public static String FIXREGSA4 = "FIXREGSA4"; 
        public static String FIXREGSD4 = "FIXREGSD4"; 
        public static String FIXREGSA5 = "FIXREGSA5"; 
        public static String FIXREGSD5 = "FIXREGSD5"; 
        /// <summary>
        /// CRC_BANK0 pairs by name with CRC_BANKX, which is declared much later among the U0 names.
        /// </summary>
        public static String CRC_BANK0 = "CRC_BANK0";
        /// <summary>
        /// These two i2c names are lowercase text, like the earlier i2c pair.
        /// </summary>
        public static String I2C_DEVADDR = "i2c_devaddr"; 
        /// <summary>
        /// I2C_1P8_SEL is separate from PAD_TF, whose text "Frequ_1p8V_Sel" also contains 1p8.
        /// GetSetting never returns one of them for the other.
        /// </summary>
        public static String I2C_1P8_SEL = "i2c_1p8_sel";

        /// <summary>
        /// XO_RATE stands alone between the i2c names and the XO clock group, and its text equals
        /// its name.
        /// </summary>
        public static String XO_RATE = "XO_RATE";

        /// <summary>
        /// The XO clock settings come mostly in REF and FB variants of one setting, such as
        /// XO_REFREG_PDN and XO_FBREG_PDN. When one side is edited, check its partner so the pair
        /// stays consistent in spelling.
        /// </summary>
        public static String XO_EXTCLK_SELB = "XO_EXTCLK_SELB";
        public static String XO_EXTCLK_FMT = "XO_EXTCLK_FMT";
        public static String XO_XOCLK_SEL = "XO_XOCLK_SEL";
        public static String XO_FBCLK_FMT = "XO_FBCLK_FMT";
        public static String XO_REFREG_PDN = "XO_REFREG_PDN";
        public static String XO_FBREG_PDN = "XO_FBREG_PDN";
        /// <summary>
        /// PDIVRATIO, MUXIN and MUXOUT are declared as a REF trio followed by an FB trio, and the
        /// cases in GetSetting keep that order.
        /// </summary>
        public static String XO_REFPDIVRATIO = "XO_REFPDIVRATIO";
        public static String XO_REFMUXIN = "XO_REFMUXIN";
        public static String XO_REFMUXOUT = "XO_REFMUXOUT";
        public static String XO_FBPDIVRATIO = "XO_FBPDIVRATIO";
        public static String XO_FBMUXIN = "XO_FBMUXIN";
        public static String XO_FBMUXOUT = "XO_FBMUXOUT";
        /// <summary>
        /// For each index 0 to 3 there are four names in a fixed order: DRV_PDN, ID_EN_VDDB,
        /// DRV_DIV and XO_MUXBUF. Index 2, for example, runs from DRV_PDN2 to XO_MUXBUF2.
        /// GetSetting lists its cases in the same interleaved order, so comparing the two lists
        /// shows a missing index quickly.
        /// </summary>
        public static String DRV_PDN0 = "DRV_PDN0"; 
        public static String ID_EN_VDDB0 = "ID_EN_VDDB0"; 
        public static String DRV_DIV0 = "DRV_DIV0"; 
        public static String XO_MUXBUF0 = "XO_MUXBUF0"; 
        public static String DRV_PDN1 = "DRV_PDN1"; 
        public static String ID_EN_VDDB1 = "ID_EN_VDDB1"; 
        public static String DRV_DIV1 = "DRV_DIV1"; 
        public static String XO_MUXBUF1 = "XO_MUXBUF1"; 
        public static String DRV_PDN2 = "DRV_PDN2"; 
        public static String ID_EN_VDDB2 = "ID_EN_VDDB2"; 
        public static String DRV_DIV2 = "DRV_DIV2"; 
        public static String XO_MUXBUF2 = "XO_MUXBUF2"; 
        public static String DRV_PDN3 = "DRV_PDN3"; 
        public static String ID_EN_VDDB3 = "ID_EN_VDDB3"; 
        public static String DRV_DIV3 = "DRV_DIV3"; 
        public static String XO_MUXBUF3 = "XO_MUXBUF3";

        /// <summary>
        /// DRV_VDDID0 to DRV_VDDID3 are grouped by setting rather than by index, unlike the block
        /// just above.
        /// </summary>
        public static String DRV_VDDID0 = "DRV_VDDID0"; 
        public static String DRV_VDDID1 = "DRV_VDDID1"; 
        public static String DRV_VDDID2 = "DRV_VDDID2"; 
        public static String DRV_VDDID3 = "DRV_VDDID3"; 
        /// <summary>
        /// These come as triples for each index 0 to 3: type, then invert, then slew. The text of
        /// each is returned exactly as stored, with no normalizing of spelling or case.
        /// </summary>
        public static String DRV_TYPE0 = "DRV_TYPE0"; 
        public static String DRV_INVERT0 = "DRV_INVERT0"; 
        public static String DRV_SLEW0 = "DRV_SLEW0"; 
        public static String DRV_TYPE1 = "DRV_TYPE1"; 
        public static String DRV_INVERT1 = "DRV_INVERT1"; 
        public static String DRV_SLEW1 = "DRV_SLEW1"; 
        public static String DRV_TYPE2 = "DRV_TYPE2"; 
        public static String DRV_INVERT2 = "DRV_INVERT2"; 
        public static String DRV_SLEW2 = "DRV_SLWE2"; 
        public static String DRV_TYPE3 = "DRV_TYPE3"; 
        public static String DRV_INVERT3 = "DRV_INVERT3"; 
        public static String DRV_SLEW3 = "DRV_SLEW3";

        /// <summary>
        /// DRV_TRIM0 to DRV_TRIM3 are split by FIXREGS_EN. The split has no effect, since each name
        /// is reached only through its own case label.
        /// </summary>
        public static String DRV_TRIM0 = "DRV_TRIM0"; 
        public static String DRV_TRIM1 = "DRV_TRIM1"; 
        public static String DRV_TRIM2 = "DRV_TRIM2";
        public static String FIXREGS_EN = "FIXREGS_EN";
        public static String DRV_TRIM3 = "DRV_TRIM3";
        /// <summary>
        /// VCOREGTRIMOVRD is a separate entry from VCO_REGCALTRIM, declared later. The two names
        /// are different text, not spellings of one name.
        /// </summary>
        public static String VCOREGTRIMOVRD = "VCOREGTRIMOVRD";
        /// <summary>
        /// XO_PDNFBHYST and XO_PDNREFHYST are another FB and REF pair, declared FB first. The
        /// XO_HYSTCTRLREF and XO_HYSTCTRLFB pair below is declared REF first.
        /// </summary>
        public static String XO_PDNFBHYST = "XO_PDNFBHYST";
        public static String XO_PDNREFHYST = "XO_PDNREFHYST";
        /// <summary>
        /// DRV_DLYCTRL runs over indexes 0 to 3. The GetSetting case for index 2 is written without
        /// spaces around the assignment but behaves the same as the others.
        /// </summary>
        public static String DRV_DLYCTRL0 = "DRV_DLYCTRL0"; 
        public static String DRV_DLYCTRL1 = "DRV_DLYCTRL1"; 
        public static String DRV_DLYCTRL2 = "DRV_DLYCTRL2"; 
        public static String DRV_DLYCTRL3 = "DRV_DLYCTRL3";
        
        /// <summary>
        /// These are PLL and calibration names. Most keep their constant name as text, but
        /// SELDCPATHREF, SELDCPATHFB and PLL_KPHI below switch to mixed case.
        /// </summary>
        public static String PLL_FCAL = "PLL_FCAL";
        public static String XO_HYSTCTRLREF = "XO_HYSTCTRLREF";
        public static String XO_HYSTCTRLFB = "XO_HYSTCTRLFB";
        /// <summary>
        /// SELDCPATHREF and SELDCPATHFB map to "Seldcpathref" and "Seldcpathfb", with only the
        /// first letter capitalized. PLL_KPHI maps to "PLL_Kphi", so
        /// GetSetting(Si533xField.PLL_KPHI) returns "PLL_Kphi", not "PLL_KPHI".
        /// </summary>
        public static String SELDCPATHREF = "Seldcpathref";
        public static String SELDCPATHFB = "Seldcpathfb";
        public static String PLL_KPHI = "PLL_Kphi";
        /// <summary>
        /// From PLL_FBCLKEXTSEL to ID_PIBYPASS3 the text equals the constant name.
        /// </summary>
        public static String PLL_FBCLKEXTSEL = "PLL_FBCLKEXTSEL";
        public static String PLL_BWSELB = "PLL_BWSELB";
        public static String PLL_R3SEL = "PLL_R3SEL";
        public static String PLL_AVARSEL = "PLL_AVARSEL";
        /// <summary>
        /// FCAL_OVRD is distinct from FCALEN, PLL_FCAL and FCAL_RESULT, which are declared
        /// elsewhere. Each reaches GetSetting through its own label.
        /// </summary>
        public static String FCAL_OVRD = "FCAL_OVRD";
        public static String ID_SLEWCAL = "ID_SLEWCAL";
        public static String PLL_VCOREGPDNB = "PLL_VCOREGPDNB";
        public static String PLL_PFDLDOPDNB = "PLL_PFDLDOPDNB";
        public static String ID_PICAL = "ID_PICAL";
        /// <summary>
        /// ID_PIBYPASS0 to ID_PIBYPASS3 cover the four indexes. The FB member of this set,
        /// ID_PIBYPASSFB, is declared later with the ID test names.
        /// </summary>
        public static String ID_PIBYPASS0 = "ID_PIBYPASS0";
        public static String ID_PIBYPASS1 = "ID_PIBYPASS1";
        public static String ID_PIBYPASS2 = "ID_PIBYPASS2";
        public static String ID_PIBYPASS3 = "ID_PIBYPASS3";
        
        /// <summary>
        /// Each of U0 to U3 has the same eight names in the same order: PHASESTEPCTRL, SSCMODE,
        /// FRQSTEPDIS, FRQSTEPCTRL, SSC_NVM, INTDIV, RES and N. For example,
        /// GetSetting(Si533xField.U3_RES) returns "U3_RES". A further index would need eight more
        /// constants and eight more cases.
        /// </summary>
        public static String U0_PHASESTEPCTRL = "U0_PHASESTEPCTRL";
        public static String U0_SSCMODE = "U0_SSCMODE"; 
        public static String U0_FRQSTEPDIS = "U0_FRQSTEPDIS"; 
        public static String U0_FRQSTEPCTRL = "U0_FRQSTEPCTRL"; 
        public static String U0_SSC_NVM = "U0_SSC_NVM"; 
        /// <summary>
        /// INTDIV, RES and N are three separate entries for each index. GetSetting returns only the
        /// one asked for, never a combination.
        /// </summary>
        public static String U0_INTDIV = "U0_INTDIV"; 
        public static String U0_RES="U0_RES"; 
        public static String U0_N = "U0_N"; 
        public static String U1_PHASESTEPCTRL = "U1_PHASESTEPCTRL"; 
        public static String U1_SSCMODE = "U1_SSCMODE"; 
        public static String U1_FRQSTEPDIS = "U1_FRQSTEPDIS"; 
        public static String U1_FRQSTEPCTRL = "U1_FRQSTEPCTRL"; 
        public static String U1_SSC_NVM = "U1_SSC_NVM"; 
        public static String U1_INTDIV = "U1_INTDIV"; 
        public static String U1_RES= "U1_RES"; 
        public static String U1_N = "U1_N"; 
        public static String U2_PHASESTEPCTRL = "U2_PHASESTEPCTRL"; 
        public static String U2_SSCMODE = "U2_SSCMODE"; 
        public static String U2_FRQSTEPDIS = "U2_FRQSTEPDIS"; 
        public static String U2_FRQSTEPCTRL = "U2_FRQSTEPCTRL"; 
        public static String U2_SSC_NVM = "U2_SSC_NVM"; 
        public static String U2_INTDIV = "U2_INTDIV"; 
        public static String U2_RES= "U2_RES"; 
        public static String U2_N = "U2_N"; 
        public static String U3_PHASESTEPCTRL = "U3_PHASESTEPCTRL"; 
        public static String U3_SSCMODE = "U3_SSCMODE"; 
        public static String U3_FRQSTEPDIS = "U3_FRQSTEPDIS"; 
        public static String U3_FRQSTEPCTRL = "U3_FRQSTEPCTRL"; 
        public static String U3_SSC_NVM = "U3_SSC_NVM"; 
        public static String U3_INTDIV = "U3_INTDIV"; 
        public static String U3_RES= "U3_RES"; 
        public static String U3_N = "U3_N"; 
        /// <summary>
        /// The FB set differs from the U sets. It has FB_ZEROFRQSTEP and FB_FRQSTEPEN where the U
        /// sets have FRQSTEPCTRL, and its SSC_NVM entry comes last instead of fifth. Code that
        /// builds names from a prefix and a suffix would find no FB_FRQSTEPCTRL entry here.
        /// </summary>
        public static String FB_PHASESTEPCTRL = "FB_PHASESTEPCTRL"; 
        public static String FB_SSCMODE = "FB_SSCMODE"; 
        public static String FB_FRQSTEPDIS = "FB_FRQSTEPDIS"; 
        public static String FB_ZEROFRQSTEP = "FB_ZEROFRQSTEP"; 
        public static String FB_FRQSTEPEN = "FB_FRQSTEPEN"; 
        public static String FB_INTDIV = "FB_INTDIV"; 
        public static String FB_RES= "FB_RES"; 
        public static String FB_N = "FB_N"; 
        public static String FB_SSC_NVM = "FB_SSC_NVM";
        /// <summary>
        /// XO_NOTERMR_FB comes after the FB set. Its REF partner, XO_NOTERMR_REF, is declared in
        /// the next group, between U2_PHASEOFFSET and U2_PHASESTEPSIZE.
        /// </summary>
        public static String XO_NOTERMR_FB = "XO_NOTERMR_FB";
        
        /// <summary>
        /// For each index 0 to 3 this group has PHASEOFFSET, PHASESTEPSIZE and DRV_STATE, with
        /// other names in a few slots. STD_SSCDNSTEPSIZERES follows U0_PHASEOFFSET,
        /// STD_SSCDNSTEPSIZEN follows U1_PHASEOFFSET, and XO_NOTERMR_REF follows U2_PHASEOFFSET.
        /// GetSetting keeps the same interleaving.
        /// </summary>
        public static String U0_PHASEOFFSET = "U0_PHASEOFFSET"; 
        public static String STD_SSCDNSTEPSIZERES = "STD_SSCDNSTEPSIZERES"; 
        public static String U0_PHASESTEPSIZE = "U0_PHASESTEPSIZE"; 
        public static String DRV_STATE0 = "DRV_STATE0"; 
        public static String U1_PHASEOFFSET = "U1_PHASEOFFSET"; 
        public static String STD_SSCDNSTEPSIZEN = "STD_SSCDNSTEPSIZEN"; 
        public static String U1_PHASESTEPSIZE = "U1_PHASESTEPSIZE"; 
        public static String DRV_STATE1 = "DRV_STATE1"; 
        public static String U2_PHASEOFFSET = "U2_PHASEOFFSET"; 
        public static String XO_NOTERMR_REF = "XO_NOTERMR_REF"; 
        public static String U2_PHASESTEPSIZE = "U2_PHASESTEPSIZE"; 
        public static String DRV_STATE2 = "DRV_STATE2"; 
        public static String U3_PHASEOFFSET = "U3_PHASEOFFSET"; 
        public static String U3_PHASESTEPSIZE = "U3_PHASESTEPSIZE"; 
        public static String DRV_STATE3 = "DRV_STATE3";

        /// <summary>
        /// Each U index has DENINIT, FRQNSTEP, DENSTEP and NUM. The U0 block also carries
        /// XO_VP_SEL1P0V, ID_EN_CLKOUT0, CRC_BANKX and ODC_SM_TEST, whose names have no U prefix.
        /// </summary>
        public static String U0_DENINIT = "U0_DENINIT"; 
        public static String XO_VP_SEL1P0V = "XO_VP_SEL1P0V"; 
        public static String U0_FRQNSTEP = "U0_FRQNSTEP"; 
        public static String U0_DENSTEP = "U0_DENSTEP"; 
        public static String U0_NUM = "U0_NUM"; 
        public static String ID_EN_CLKOUT0 = "ID_EN_CLKOUT0";
        public static String CRC_BANKX = "CRC_BANKX";
        public static String ODC_SM_TEST = "ODC_SM_TEST";
        
        /// <summary>
        /// The U1 block has the same four names as U0 but none of the extra entries.
        /// </summary>
        public static String U1_DENINIT = "U1_DENINIT"; 
        public static String U1_FRQNSTEP = "U1_FRQNSTEP"; 
        public static String U1_DENSTEP = "U1_DENSTEP"; 
        public static String U1_NUM = "U1_NUM";
        
        public static String U2_DENINIT = "U2_DENINIT"; 
        public static String U2_FRQNSTEP = "U2_FRQNSTEP"; 
        public static String U2_DENSTEP = "U2_DENSTEP"; 
        public static String U2_NUM = "U2_NUM"; 
        public static String U3_DENINIT = "U3_DENINIT"; 
        public static String U3_FRQNSTEP = "U3_FRQNSTEP"; 
        public static String U3_DENSTEP = "U3_DENSTEP"; 
        public static String U3_NUM = "U3_NUM";

        /// <summary>
        /// These five status names are the mask names from the top of the class without the "mask"
        /// suffix. Both forms are separate enum cases, so GetSetting(Si533xField.SYS_CAL) returns
        /// "SYS_CAL" while GetSetting(Si533xField.SYS_CAL_MASK) returns "SYS_CALmask".
        /// </summary>
        public static String SYS_CAL = "SYS_CAL"; 
        public static String NVM_DLD_ERR = "NVM_DLD_ERR"; 
        public static String LOS_CLKIN = "LOS_CLKIN"; 
        public static String LOS_FDBK = "LOS_FDBK"; 
        public static String SYS_LOL = "SYS_LOL";

        /// <summary>
        /// From here to RINGO_CLK_OUT each name keeps its constant name as text. NVM_STORE_ERR is
        /// distinct from NVM_STORE, declared later.
        /// </summary>
        public static String NVM_STORE_ERR = "NVM_STORE_ERR"; 
        /// <summary>
        /// FCALEN and VREGCALEN join their words without underscores, unlike FCAL_OVRD. The text is
        /// used exactly as written.
        /// </summary>
        public static String FCALEN = "FCALEN"; 
        public static String VREGCALEN = "VREGCALEN"; 
        public static String PLL_FBIASCONN = "PLL_FBIASCONN";
        public static String PLL_VCPULLUP = "PLL_VCPULLUP";
        public static String PLL_VCPULLDOWN = "PLL_VCPULLDOWN";
        public static String PLL_FBIASPDNB = "PLL_FBIASPDNB";
        public static String PLL_COMPLATCH = "PLL_COMPLATCH";
        public static String PLL_COMPPDNB = "PLL_COMPPDNB";
        /// <summary>
        /// NVM_ADDR0 and NVM_ADDR1 are two separate entries, not a range. GetSetting returns one
        /// name for each call.
        /// </summary>
        public static String NVM_RBDIS = "NVM_RBDIS";
        public static String NVM_DCT_ENA = "NVM_DCT_ENA";
        public static String NVM_BIAS = "NVM_BIAS";
        public static String NVM_DLOAD = "NVM_DLOAD";
        public static String READ_FORCE = "READ_FORCE";
        public static String NVM_ADDR0 = "NVM_ADDR0";
        public static String NVM_ADDR1 = "NVM_ADDR1";
        public static String NO_BURST = "NO_BURST";
        /// <summary>
        /// XO_TMDC_EN and XO_TMDCADDR place their underscores differently. Each is returned as
        /// written.
        /// </summary>
        public static String XO_XTALRST = "XO_XTALRST";
        public static String XO_AMPCONFIG = "XO_AMPCONFIG";
        public static String XO_TMDC_EN = "XO_TMDC_EN";
        public static String XO_TMDCADDR = "XO_TMDCADDR";
        /// <summary>
        /// DCTESTMODESELHV and DCTESTMODESELLV differ only in their last two letters, so a typo in
        /// either would silently point to the other's setting name.
        /// </summary>
        public static String DCTESTMODESELHV = "DCTESTMODESELHV";
        public static String DCTESTMODESELLV = "DCTESTMODESELLV";
        public static String BG_CLK_OUT = "BG_CLK_OUT";
        public static String RINGO_CLK_OUT = "RINGO_CLK_OUT";

        /// <summary>
        /// The ID test names include the FB members ID_EN_VDDFBB and ID_PIBYPASSFB. After them,
        /// DRV_TST and VDDO_GOOD_OVRD alternate for each index 0 to 3.
        /// </summary>
        public static String ID_TM_DCSEL = "ID_TM_DCSEL";
        public static String ID_EN_VDDFBB = "ID_EN_VDDFBB";
        public static String ID_PIBYPASSFB = "ID_PIBYPASSFB";
        public static String ID_RESET_SYNC = "ID_RESET_SYNC";
        public static String DRV_TST0 = "DRV_TST0";
        public static String VDDO_GOOD_OVRD0 = "VDDO_GOOD_OVRD0";
        public static String DRV_TST1 = "DRV_TST1";
        public static String VDDO_GOOD_OVRD1 = "VDDO_GOOD_OVRD1";
        public static String DRV_TST2 = "DRV_TST2";
        public static String VDDO_GOOD_OVRD2 = "VDDO_GOOD_OVRD2";
        public static String DRV_TST3 = "DRV_TST3";
        public static String VDDO_GOOD_OVRD3 = "VDDO_GOOD_OVRD3";
        public static String VCO_REGCALTRIM = "VCO_REGCALTRIM";
        /// <summary>
        /// OEB_0 to OEB_3 have an underscore before the index, unlike the DRV names. OEB_ALL is a
        /// fifth, separate entry, and GetSetting returns each of them on its own without combining
        /// them.
        /// </summary>
        public static String OEB_0 = "OEB_0";
        public static String OEB_1 = "OEB_1";
        public static String OEB_2 = "OEB_2";
        public static String OEB_3 = "OEB_3";
        public static String OEB_ALL = "OEB_ALL";
        /// <summary>
        /// The POR, DREG and RINGO names from here to POR_EN_VPHREF keep their constant names as
        /// text.
        /// </summary>
        public static String POR_SENSE_BG = "POR_SENSE_BG";
        public static String POR_FORCE_I = "POR_FORCE_I";
        public static String POR_CHOP_DIS = "POR_CHOP_DIS";
        public static String DREG_SNS_VP = "DREG_SNS_VP";
        public static String RINGO_FC = "RINGO_FC";
        public static String RINGO_BP = "RINGO_BP";
        public static String POR_EN_VPHREF = "POR_EN_VPHREF";
        /// <summary>
        /// CLKIN_MUX, CLKINB_MUX, FDBK_MUX and FDBKB_MUX keep the MUX suffix in their text. The pad
        /// group near the top maps instead to PAD_ names.
        /// </summary>
        public static String CRC_RESULT = "CRC_RESULT";
        public static String CLKIN_MUX = "CLKIN_MUX";
        public static String CLKINB_MUX = "CLKINB_MUX";
        public static String FDBK_MUX = "FDBK_MUX";
        public static String FDBKB_MUX = "FDBKB_MUX";
        public static String FCAL_RESULT = "FCAL_RESULT";
        /// <summary>
        /// ISBLOWN and REG_NVM_BLOW, declared further down, are separate entries with separate
        /// cases.
        /// </summary>
        public static String ISBLOWN = "ISBLOWN";
        /// <summary>
        /// The six PAD_DEBUG names have text equal to their constant names.
        /// </summary>
        public static String PAD_DEBUGPUE = "PAD_DEBUGPUE";
        public static String PAD_DEBUGPU = "PAD_DEBUGPU";
        public static String PAD_DEBUGOEB = "PAD_DEBUGOEB";
        public static String PAD_DEBUGOD = "PAD_DEBUGOD";
        public static String PAD_DEBUGFROMCORE = "PAD_DEBUGFROMCORE";
        public static String PAD_DEBUGAE = "PAD_DEBUGAE";
        /// <summary>
        /// VCOCNTLATCH0 and VCOCNTLATCH1 are written with no space after the equals sign. This is
        /// layout only, and their values match their names.
        /// </summary>
        public static String VCOCNTLATCH0 ="VCOCNTLATCH0";
        public static String VCOCNTLATCH1 ="VCOCNTLATCH1";

        /// <summary>
        /// From MS_LWAIT to PAGEBIT the text equals the constant name, except for PROGSCALE.
        /// </summary>
        public static String MS_LWAIT = "MS_LWAIT";
        public static String DIS_REFLOS = "DIS_REFLOS";
        public static String DIS_FBLOS = "DIS_FBLOS";
        public static String DIS_LOL = "DIS_LOL";
        /// <summary>
        /// XO_DIS_XOCLK puts DIS after the XO prefix, while the other disable names begin with
        /// DIS_.
        /// </summary>
        public static String XO_DIS_XOCLK = "XO_DIS_XOCLK";
        public static String DCLK_DIS = "DCLK_DIS";
        public static String DEBUG_LATCH = "DEBUG_LATCH";
        /// <summary>
        /// GENCRC, CHECKCRC, TMCRCSTART and TMCRCLENGTH are four independent entries. None of them
        /// is derived from another.
        /// </summary>
        public static String GENCRC = "GENCRC";
        public static String CHECKCRC = "CHECKCRC";
        public static String XO_PDIVRST = "XO_PDIVRST";
        public static String POR_CK_CHOP_HOLD = "POR_CK_CHOP_HOLD";
        public static String REG_NVM_BLOW = "REG_NVM_BLOW";
        public static String PLL_TM_DCSEL = "PLL_TM_DCSEL";
        public static String TMCRCSTART = "TMCRCSTART";
        public static String TMCRCLENGTH = "TMCRCLENGTH";
        /// <summary>
        /// These four reset names are each their own enum case and their own string.
        /// </summary>
        public static String POR_RESET = "POR_RESET";
        public static String SOFT_SM_RESET = "SOFT_SM_RESET";
        public static String SOFT_DIG_RESET = "SOFT_DIG_RESET";
        public static String DRV_DIV_RESET = "DRV_DIV_RESET";
        public static String INTR_HOLD = "INTR_HOLD";
        /// <summary>
        /// PROGSCALE maps to "progScale", with a lowercase first letter, unlike NVMSCALE's
        /// "NVM_Scale".
        /// </summary>
        public static String PROGSCALE = "progScale";
        /// <summary>
        /// The CSTATE names end in _CSTATE and are matched like any other entry. PLL_COMPBIT sits
        /// among them.
        /// </summary>
        public static String MAIN_CSTATE = "MAIN_CSTATE";
        public static String I2C_CSTATE = "I2C_CSTATE";
        public static String NVMCOMMAND_CSTATE = "NVMCOMMAND_CSTATE";
        public static String PLL_COMPBIT = "PLL_COMPBIT";
        public static String NVMTIMING_CSTATE = "NVMTIMING_CSTATE";
        /// <summary>
        /// SCANTESTMODE, SCANTESTCOMPRESS and OCCTESTMODE keep their names as text.
        /// </summary>
        public static String SCANTESTMODE = "SCANTESTMODE";
        public static String SCANTESTCOMPRESS = "SCANTESTCOMPRESS";
        public static String OCCTESTMODE = "OCCTESTMODE";
        /// <summary>
        /// NVM_STORE is distinct from NVM_STORE_ERR, declared earlier. A lookup of one never
        /// returns the other's text.
        /// </summary>
        public static String NVM_STORE = "NVM_STORE";
        public static String NVM_BANK = "NVM_BANK";
        public static String PAGEBIT = "PAGEBIT";

        /// <summary>
        /// FB_INTDIVTM, FB_RESTM and FB_NTM are separate from FB_INTDIV, FB_RES and FB_N declared
        /// earlier. Each has its own case, so GetSetting(Si533xField.FB_RESTM) returns "FB_RESTM"
        /// and never "FB_RES".
        /// </summary>
        public static String FB_INTDIVTM = "FB_INTDIVTM";
        public static String FB_FRQNSTEP = "FB_FRQNSTEP";
        public static String FB_RESTM = "FB_RESTM";
        public static String FB_NTM = "FB_NTM";
        public static String FB_PHASEOFFSET = "FB_PHASEOFFSET";
        public static String FB_PHASESTEPSIZE = "FB_PHASESTEPSIZE";
        /// <summary>
        /// The SSC step names come as an UP set and a DN set, each of RES, N and I. FB_SSCNSTEP
        /// sits between the two sets and FB_SSCNCLOCK comes after them. The U0 to U3 groups below
        /// repeat this layout with their own prefix.
        /// </summary>
        public static String FB_SSCUPSTEPSIZERES = "FB_SSCUPSTEPSIZERES";
        public static String FB_SSCUPSTEPSIZEN = "FB_SSCUPSTEPSIZEN";
        public static String FB_SSCUPSTEPSIZEI = "FB_SSCUPSTEPSIZEI";
        public static String FB_SSCNSTEP = "FB_SSCNSTEP";
        public static String FB_SSCDNSTEPSIZERES = "FB_SSCDNSTEPSIZERES";
        public static String FB_SSCDNSTEPSIZEN = "FB_SSCDNSTEPSIZEN";
        public static String FB_SSCDNSTEPSIZEI = "FB_SSCDNSTEPSIZEI";
        public static String FB_SSCNCLOCK = "FB_SSCNCLOCK";
        /// <summary>
        /// The FB override names are two VAL entries followed by the two matching names without
        /// VAL.
        /// </summary>
        public static String FB_PHASEINTERPOVRDVAL = "FB_PHASEINTERPOVRDVAL";
        public static String FB_INTDIVOVRDVAL = "FB_INTDIVOVRDVAL";
        public static String FB_PHASEINTERPOVRD = "FB_PHASEINTERPOVRD";
        public static String FB_INTDIVOVRD = "FB_INTDIVOVRD";

        /// <summary>
        /// U0 repeats the FB layout from FB_SSCUPSTEPSIZERES to FB_INTDIVOVRD with a U0 prefix,
        /// giving twelve names per index; U1 to U3 follow in order. The STD_SSCDNSTEPSIZERES and
        /// STD_SSCDNSTEPSIZEN names declared earlier are separate entries from these.
        /// </summary>
        public static String U0_SSCUPSTEPSIZERES = "U0_SSCUPSTEPSIZERES";
        public static String U0_SSCUPSTEPSIZEN = "U0_SSCUPSTEPSIZEN";
        public static String U0_SSCUPSTEPSIZEI = "U0_SSCUPSTEPSIZEI";
        public static String U0_SSCNSTEP = "U0_SSCNSTEP";
        public static String U0_SSCDNSTEPSIZERES = "U0_SSCDNSTEPSIZERES";
        public static String U0_SSCDNSTEPSIZEN = "U0_SSCDNSTEPSIZEN";
        public static String U0_SSCDNSTEPSIZEI = "U0_SSCDNSTEPSIZEI";
        public static String U0_SSCNCLOCK = "U0_SSCNCLOCK";
        public static String U0_PHASEINTERPOVRDVAL = "U0_PHASEINTERPOVRDVAL";
        public static String U0_INTDIVOVRDVAL = "U0_INTDIVOVRDVAL";
        public static String U0_PHASEINTERPOVRD = "U0_PHASEINTERPOVRD";
        public static String U0_INTDIVOVRD = "U0_INTDIVOVRD";
        /// <summary>
        /// The U1 block has the same twelve names as U0.
        /// </summary>
        public static String U1_SSCUPSTEPSIZERES = "U1_SSCUPSTEPSIZERES";
        public static String U1_SSCUPSTEPSIZEN = "U1_SSCUPSTEPSIZEN";
        public static String U1_SSCUPSTEPSIZEI = "U1_SSCUPSTEPSIZEI";
        public static String U1_SSCNSTEP = "U1_SSCNSTEP";
        public static String U1_SSCDNSTEPSIZERES = "U1_SSCDNSTEPSIZERES";
        public static String U1_SSCDNSTEPSIZEN = "U1_SSCDNSTEPSIZEN";
        public static String U1_SSCDNSTEPSIZEI = "U1_SSCDNSTEPSIZEI";
        public static String U1_SSCNCLOCK = "U1_SSCNCLOCK";
        public static String U1_PHASEINTERPOVRDVAL = "U1_PHASEINTERPOVRDVAL";
        public static String U1_INTDIVOVRDVAL = "U1_INTDIVOVRDVAL";
        public static String U1_PHASEINTERPOVRD = "U1_PHASEINTERPOVRD";
        public static String U1_INTDIVOVRD = "U1_INTDIVOVRD";

        /// <summary>
        /// The U2 block has the same twelve names as U0.
        /// </summary>
        public static String U2_SSCUPSTEPSIZERES = "U2_SSCUPSTEPSIZERES";
        public static String U2_SSCUPSTEPSIZEN = "U2_SSCUPSTEPSIZEN";
        public static String U2_SSCUPSTEPSIZEI = "U2_SSCUPSTEPSIZEI";
        public static String U2_SSCNSTEP = "U2_SSCNSTEP";
        public static String U2_SSCDNSTEPSIZERES = "U2_SSCDNSTEPSIZERES";
        public static String U2_SSCDNSTEPSIZEN = "U2_SSCDNSTEPSIZEN";
        public static String U2_SSCDNSTEPSIZEI = "U2_SSCDNSTEPSIZEI";
        public static String U2_SSCNCLOCK = "U2_SSCNCLOCK";
        public static String U2_PHASEINTERPOVRDVAL = "U2_PHASEINTERPOVRDVAL";
        public static String U2_INTDIVOVRDVAL = "U2_INTDIVOVRDVAL";
        public static String U2_PHASEINTERPOVRD = "U2_PHASEINTERPOVRD";
        public static String U2_INTDIVOVRD = "U2_INTDIVOVRD";
        /// <summary>
        /// The U3 block has the same twelve names.
        /// </summary>
        public static String U3_SSCUPSTEPSIZERES = "U3_SSCUPSTEPSIZERES";
        public static String U3_SSCUPSTEPSIZEN = "U3_SSCUPSTEPSIZEN";
        public static String U3_SSCUPSTEPSIZEI = "U3_SSCUPSTEPSIZEI";
        public static String U3_SSCNSTEP = "U3_SSCNSTEP";
        public static String U3_SSCDNSTEPSIZERES = "U3_SSCDNSTEPSIZERES";
        public static String U3_SSCDNSTEPSIZEN = "U3_SSCDNSTEPSIZEN";
        public static String U3_SSCDNSTEPSIZEI = "U3_SSCDNSTEPSIZEI";
        public static String U3_SSCNCLOCK = "U3_SSCNCLOCK";
        public static String U3_PHASEINTERPOVRDVAL = "U3_PHASEINTERPOVRDVAL";
        public static String U3_INTDIVOVRDVAL = "U3_INTDIVOVRDVAL";
        public static String U3_PHASEINTERPOVRD = "U3_PHASEINTERPOVRD";
        /// <summary>
        /// This is the last constant, and its case is the last before default in GetSetting.
        /// </summary>
        public static String U3_INTDIVOVRD = "U3_INTDIVOVRD";

        /// <summary>
        /// Looks up the settings name for type by testing it against one case label per constant,
        /// then returns that constant's current text. It only reads fields and writes nothing, so
        /// calling it has no side effects. The enum is a value type, so type cannot be null. An
        /// integer cast to Si533xField that matches no case label is still accepted and yields an
        /// empty string.
        /// </summary>
        public static String GetSetting(Si533xField type)
        {
            // Starting from an empty string means the default path returns "" instead of null, so
            // callers can detect an unknown field with String.IsNullOrEmpty. A field reassigned to
            // null would still come back as null, because the case copies the field as it stands.
            String ret="";
            // C# requires each case label to be a distinct constant. If two Si533xField members
            // ever shared one numeric value, the duplicate labels would fail to compile. The order
            // of the cases has no effect on which one is chosen.
            switch (type)
            {
                // The cases follow the declaration order of the constants above, so a new constant
                // and its case can go at matching positions and be checked side by side.
                case Si533xField.REVID:
                    ret = REVID;
                    break;
                case Si533xField.PROFILE:
                    ret = PROFILE;
                    break;
                // These are the cases for CRC_EN1 to CRC_EN3. The CRC_EN0 case is placed further
                // down, next to its field's neighbours.
                case Si533xField.CRC_EN1:
                    ret = CRC_EN1;
                    break;
                case Si533xField.CRC_EN2:
                    ret = CRC_EN2;
                    break;
                case Si533xField.CRC_EN3:
                    ret = CRC_EN3;
                    break;
                case Si533xField.FREQ_INC_DIS:
                    ret = FREQ_INC_DIS;
                    break;
                case Si533xField.PHASE_INC_DIS:
                    ret = PHASE_INC_DIS;
                    break;
                case Si533xField.SSC_DIS:
                    ret = SSC_DIS;
                    break;
                case Si533xField.SPEED_GRADE:
                    ret = SPEED_GRADE;
                    break;
                case Si533xField.PART_TYP:
                    ret = PART_TYP;
                    break;
                case Si533xField.PIN_I2C:
                    ret = PIN_I2C;
                    break;
                case Si533xField.INT_ID:
                    ret = INT_ID;
                    break;
                case Si533xField.SYS_CAL_MASK:
                    ret = SYS_CAL_MASK;
                    break;
                case Si533xField.NVM_DLD_ERR_MASK:
                    ret = NVM_DLD_ERR_MASK;
                    break;
                case Si533xField.LOS_CLKIN_MASK:
                    ret = LOS_CLKIN_MASK;
                    break;
                case Si533xField.LOS_FDBK_MASK:
                    ret = LOS_FDBK_MASK;
                    break;
                case Si533xField.SYS_LOL_MASK:
                    ret = SYS_LOL_MASK;
                    break;
                case Si533xField.I2C_FILTBYPASS:
                    ret = I2C_FILTBYPASS;
                    break;
                case Si533xField.I2C_HOLD_COUNT:
                    ret = I2C_HOLD_COUNT;
                    break;
                case Si533xField.POR_BGTRIM:
                    ret = POR_BGTRIM;
                    break;
                case Si533xField.POR_ITRIM:
                    ret = POR_ITRIM;
                    break;
                case Si533xField.PLL_AVARTRIM:
                    ret = PLL_AVARTRIM;
                    break;
                case Si533xField.PLL_FBIASFIXSEL:
                    ret = PLL_FBIASFIXSEL;
                    break;
                case Si533xField.BG_DIV2:
                    ret = BG_DIV2;
                    break;
                case Si533xField.PLL_FBIASTRIM:
                    ret = PLL_FBIASTRIM;
                    break;
                case Si533xField.PLL_REGTRIM:
                    ret = PLL_REGTRIM;
                    break;
                case Si533xField.PLL_PFDLDOSELVP:
                    ret = PLL_PFDLDOSELVP;
                    break;
                case Si533xField.DCLK_DIV32:
                    ret = DCLK_DIV32;
                    break;
                case Si533xField.ID_SEL_VDD:
                    ret = ID_SEL_VDD;
                    break;
                case Si533xField.CRC_EN0:
                    ret = CRC_EN0;
                    break;
                case Si533xField.POR_DRV_REFTRIM:
                    ret = POR_DRV_REFTRIM;
                    break;
                // As a trace, type = Si533xField.NVMSCALE matches here, ret becomes "NVM_Scale",
                // and break leaves the switch so that value is returned.
                case Si533xField.NVMSCALE:
                    ret = NVMSCALE;
                    break;
                case Si533xField.XO_VP_SEL:
                    ret=XO_VP_SEL;
                    break;
                case Si533xField.PAD_TF:
                    ret=PAD_TF;
                    break;
                case Si533xField.DREG_SEL_VP:
                    ret = DREG_SEL_VP;
                    break;
                case Si533xField.SCL_MUX:
                    ret = SCL_MUX;
                    break;
                case Si533xField.SDA_MUX:
                    ret = SDA_MUX;
                    break;
                case Si533xField.CMOS_MUX:
                    ret = CMOS_MUX;
                    break;
                case Si533xField.CMOSFB_MUX:
                    ret = CMOSFB_MUX;
                    break;
                // There are twelve FIXREGS cases, A then D for each index 0 to 5. Leaving one out
                // would send that enum value to default and give an empty name.
                case Si533xField.FIXREGSA0:
                    ret = FIXREGSA0;
                    break;
                case Si533xField.FIXREGSD0:
                    ret = FIXREGSD0;
                    break;
                case Si533xField.FIXREGSA1:
                    ret = FIXREGSA1;
                    break;
                case Si533xField.FIXREGSD1:
                    ret = FIXREGSD1;
                    break;
                case Si533xField.FIXREGSA2:
                    ret = FIXREGSA2;
                    break;
                case Si533xField.FIXREGSD2:
                    ret = FIXREGSD2;
                    break;
                case Si533xField.FIXREGSA3:
                    ret = FIXREGSA3;
                    break;
                case Si533xField.FIXREGSD3:
                    ret = FIXREGSD3;
                    break;
                case Si533xField.FIXREGSA4:
                    ret = FIXREGSA4;
                    break;
                case Si533xField.FIXREGSD4:
                    ret = FIXREGSD4;
                    break;
                case Si533xField.FIXREGSA5:
                    ret = FIXREGSA5;
                    break;
                case Si533xField.FIXREGSD5:
                    ret = FIXREGSD5;
                    break;
                case Si533xField.CRC_BANK0:
                    ret = CRC_BANK0;
                    break;
                // I2C_DEVADDR and I2C_1P8_SEL return lowercase text, so a reader of the settings
                // receives "i2c_devaddr", not the uppercase member name.
                case Si533xField.I2C_DEVADDR:
                    ret = I2C_DEVADDR;
                    break;
                case Si533xField.I2C_1P8_SEL:
                    ret = I2C_1P8_SEL;
                    break;
                case Si533xField.XO_RATE:
                    ret = XO_RATE;
                    break;
                case Si533xField.XO_EXTCLK_SELB:
                    ret = XO_EXTCLK_SELB;
                    break;
                case Si533xField.XO_EXTCLK_FMT:
                    ret = XO_EXTCLK_FMT;
                    break;
                case Si533xField.XO_XOCLK_SEL:
                    ret = XO_XOCLK_SEL;
                    break;
                case Si533xField.XO_FBCLK_FMT:
                    ret = XO_FBCLK_FMT;
                    break;
                case Si533xField.XO_REFREG_PDN:
                    ret = XO_REFREG_PDN;
                    break;
                case Si533xField.XO_FBREG_PDN:
                    ret = XO_FBREG_PDN;
                    break;
                case Si533xField.XO_REFPDIVRATIO:
                    ret = XO_REFPDIVRATIO;
                    break;
                case Si533xField.XO_REFMUXIN:
                    ret = XO_REFMUXIN;
                    break;
                case Si533xField.XO_REFMUXOUT:
                    ret = XO_REFMUXOUT;
                    break;
                case Si533xField.XO_FBPDIVRATIO:
                    ret = XO_FBPDIVRATIO;
                    break;
                case Si533xField.XO_FBMUXIN:
                    ret = XO_FBMUXIN;
                    break;
                case Si533xField.XO_FBMUXOUT:
                    ret = XO_FBMUXOUT;
                    break;
                // The per-index quadruple cases start here. With type = Si533xField.DRV_DIV1 the
                // match comes six cases later, and "DRV_DIV1" is returned.
                case Si533xField.DRV_PDN0:
                    ret = DRV_PDN0;
                    break;
                case Si533xField.ID_EN_VDDB0:
                    ret = ID_EN_VDDB0;
                    break;
                case Si533xField.DRV_DIV0:
                    ret = DRV_DIV0;
                    break;
                case Si533xField.XO_MUXBUF0:
                    ret = XO_MUXBUF0;
                    break;
                case Si533xField.DRV_PDN1:
                    ret = DRV_PDN1;
                    break;
                case Si533xField.ID_EN_VDDB1:
                    ret = ID_EN_VDDB1;
                    break;
                case Si533xField.DRV_DIV1:
                    ret = DRV_DIV1;
                    break;
                case Si533xField.XO_MUXBUF1:
                    ret = XO_MUXBUF1;
                    break;
                case Si533xField.DRV_PDN2:
                    ret = DRV_PDN2;
                    break;
                case Si533xField.ID_EN_VDDB2:
                    ret = ID_EN_VDDB2;
                    break;
                case Si533xField.DRV_DIV2:
                    ret = DRV_DIV2;
                    break;
                case Si533xField.XO_MUXBUF2:
                    ret = XO_MUXBUF2;
                    break;
                case Si533xField.DRV_PDN3:
                    ret = DRV_PDN3;
                    break;
                case Si533xField.ID_EN_VDDB3:
                    ret = ID_EN_VDDB3;
                    break;
                case Si533xField.DRV_DIV3:
                    ret = DRV_DIV3;
                    break;
                case Si533xField.XO_MUXBUF3:
                    ret = XO_MUXBUF3;
                    break;
                // The DRV_VDDID cases for 0 to 3 come together, matching the field block.
                case Si533xField.DRV_VDDID0:
                    ret = DRV_VDDID0;
                    break;
                case Si533xField.DRV_VDDID1:
                    ret = DRV_VDDID1;
                    break;
                case Si533xField.DRV_VDDID2:
                    ret = DRV_VDDID2;
                    break;
                case Si533xField.DRV_VDDID3:
                    ret = DRV_VDDID3;
                    break;
                // The type, invert and slew cases for each index follow the field order.
                case Si533xField.DRV_TYPE0:
                    ret = DRV_TYPE0;
                    break;
                case Si533xField.DRV_INVERT0:
                    ret = DRV_INVERT0;
                    break;
                case Si533xField.DRV_SLEW0:
                    ret = DRV_SLEW0;
                    break;
                case Si533xField.DRV_TYPE1:
                    ret = DRV_TYPE1;
                    break;
                case Si533xField.DRV_INVERT1:
                    ret = DRV_INVERT1;
                    break;
                case Si533xField.DRV_SLEW1:
                    ret = DRV_SLEW1;
                    break;
                case Si533xField.DRV_TYPE2:
                    ret = DRV_TYPE2;
                    break;
                case Si533xField.DRV_INVERT2:
                    ret = DRV_INVERT2;
                    break;
                case Si533xField.DRV_SLEW2:
                    ret = DRV_SLEW2;
                    break;
                case Si533xField.DRV_TYPE3:
                    ret = DRV_TYPE3;
                    break;
                case Si533xField.DRV_INVERT3:
                    ret = DRV_INVERT3;
                    break;
                case Si533xField.DRV_SLEW3:
                    ret = DRV_SLEW3;
                    break;
                // The FIXREGS_EN case sits between DRV_TRIM2 and DRV_TRIM3, as its field does. Its
                // position has no effect on the trim cases.
                case Si533xField.DRV_TRIM0:
                    ret = DRV_TRIM0;
                    break;
                case Si533xField.DRV_TRIM1:
                    ret = DRV_TRIM1;
                    break;
                case Si533xField.DRV_TRIM2:
                    ret = DRV_TRIM2;
                    break;
                case Si533xField.FIXREGS_EN:
                    ret = FIXREGS_EN;
                    break;
                case Si533xField.DRV_TRIM3:
                    ret = DRV_TRIM3;
                    break;
                case Si533xField.VCOREGTRIMOVRD:
                    ret = VCOREGTRIMOVRD;
                    break;
                case Si533xField.XO_PDNFBHYST:
                    ret = XO_PDNFBHYST;
                    break;
                case Si533xField.XO_PDNREFHYST:
                    ret = XO_PDNREFHYST;
                    break;
                case Si533xField.DRV_DLYCTRL0:
                    ret = DRV_DLYCTRL0;
                    break;
                case Si533xField.DRV_DLYCTRL1:
                    ret = DRV_DLYCTRL1;
                    break;
                case Si533xField.DRV_DLYCTRL2:
                    ret=DRV_DLYCTRL2;
                    break;
                case Si533xField.DRV_DLYCTRL3:
                    ret = DRV_DLYCTRL3;
                    break;
                // The PLL cases from here to ID_PIBYPASS3 mirror the field block of the same span.
                case Si533xField.PLL_FCAL:
                    ret = PLL_FCAL;
                    break;
                case Si533xField.XO_HYSTCTRLREF:
                    ret = XO_HYSTCTRLREF;
                    break;
                case Si533xField.XO_HYSTCTRLFB:
                    ret = XO_HYSTCTRLFB;
                    break;
                // These two cases and the PLL_KPHI case return mixed-case text, so the result is
                // not equal to the enum member's ToString.
                case Si533xField.SELDCPATHREF:
                    ret = SELDCPATHREF;
                    break;
                case Si533xField.SELDCPATHFB:
                    ret = SELDCPATHFB;
                    break;
                case Si533xField.PLL_KPHI:
                    ret = PLL_KPHI;
                    break;
                case Si533xField.PLL_FBCLKEXTSEL:
                    ret = PLL_FBCLKEXTSEL;
                    break;
                case Si533xField.PLL_BWSELB:
                    ret = PLL_BWSELB;
                    break;
                case Si533xField.PLL_R3SEL:
                    ret = PLL_R3SEL;
                    break;
                case Si533xField.PLL_AVARSEL:
                    ret = PLL_AVARSEL;
                    break;
                case Si533xField.FCAL_OVRD:
                    ret = FCAL_OVRD;
                    break;
                case Si533xField.ID_SLEWCAL:
                    ret = ID_SLEWCAL;
                    break;
                case Si533xField.PLL_VCOREGPDNB:
                    ret = PLL_VCOREGPDNB;
                    break;
                case Si533xField.PLL_PFDLDOPDNB:
                    ret = PLL_PFDLDOPDNB;
                    break;
                case Si533xField.ID_PICAL:
                    ret = ID_PICAL;
                    break;
                case Si533xField.ID_PIBYPASS0:
                    ret = ID_PIBYPASS0;
                    break;
                case Si533xField.ID_PIBYPASS1:
                    ret = ID_PIBYPASS1;
                    break;
                case Si533xField.ID_PIBYPASS2:
                    ret = ID_PIBYPASS2;
                    break;
                case Si533xField.ID_PIBYPASS3:
                    ret = ID_PIBYPASS3;
                    break;
                // The U index cases follow in blocks of eight per index. A missing case in one
                // block would send only that member to default, while the others would still
                // resolve.
                case Si533xField.U0_PHASESTEPCTRL:
                    ret = U0_PHASESTEPCTRL;
                    break;
                case Si533xField.U0_SSCMODE:
                    ret = U0_SSCMODE;
                    break;
                case Si533xField.U0_FRQSTEPDIS:
                    ret = U0_FRQSTEPDIS;
                    break;
                case Si533xField.U0_FRQSTEPCTRL:
                    ret = U0_FRQSTEPCTRL;
                    break;
                case Si533xField.U0_SSC_NVM:
                    ret = U0_SSC_NVM;
                    break;
                case Si533xField.U0_INTDIV:
                    ret = U0_INTDIV;
                    break;
                case Si533xField.U0_RES:
                    ret = U0_RES;
                    break;
                case Si533xField.U0_N:
                    ret = U0_N;
                    break;
                case Si533xField.U1_PHASESTEPCTRL:
                    ret = U1_PHASESTEPCTRL;
                    break;
                case Si533xField.U1_SSCMODE:
                    ret = U1_SSCMODE;
                    break;
                case Si533xField.U1_FRQSTEPDIS:
                    ret = U1_FRQSTEPDIS;
                    break;
                case Si533xField.U1_FRQSTEPCTRL:
                    ret = U1_FRQSTEPCTRL;
                    break;
                case Si533xField.U1_SSC_NVM:
                    ret = U1_SSC_NVM;
                    break;
                case Si533xField.U1_INTDIV:
                    ret = U1_INTDIV;
                    break;
                case Si533xField.U1_RES:
                    ret = U1_RES;
                    break;
                case Si533xField.U1_N:
                    ret = U1_N;
                    break;
                case Si533xField.U2_PHASESTEPCTRL:
                    ret = U2_PHASESTEPCTRL;
                    break;
                case Si533xField.U2_SSCMODE:
                    ret = U2_SSCMODE;
                    break;
                case Si533xField.U2_FRQSTEPDIS:
                    ret = U2_FRQSTEPDIS;
                    break;
                case Si533xField.U2_FRQSTEPCTRL:
                    ret = U2_FRQSTEPCTRL;
                    break;
                case Si533xField.U2_SSC_NVM:
                    ret = U2_SSC_NVM;
                    break;
                case Si533xField.U2_INTDIV:
                    ret = U2_INTDIV;
                    break;
                case Si533xField.U2_RES:
                    ret = U2_RES;
                    break;
                case Si533xField.U2_N:
                    ret = U2_N;
                    break;
                case Si533xField.U3_PHASESTEPCTRL:
                    ret = U3_PHASESTEPCTRL;
                    break;
                case Si533xField.U3_SSCMODE:
                    ret = U3_SSCMODE;
                    break;
                case Si533xField.U3_FRQSTEPDIS:
                    ret = U3_FRQSTEPDIS;
                    break;
                case Si533xField.U3_FRQSTEPCTRL:
                    ret = U3_FRQSTEPCTRL;
                    break;
                case Si533xField.U3_SSC_NVM:
                    ret = U3_SSC_NVM;
                    break;
                case Si533xField.U3_INTDIV:
                    ret = U3_INTDIV;
                    break;
                case Si533xField.U3_RES:
                    ret = U3_RES;
                    break;
                case Si533xField.U3_N:
                    ret = U3_N;
                    break;
                // The FB cases follow the FB field order, including FB_ZEROFRQSTEP and
                // FB_FRQSTEPEN, with FB_SSC_NVM after FB_N.
                case Si533xField.FB_PHASESTEPCTRL:
                    ret = FB_PHASESTEPCTRL;
                    break;
                case Si533xField.FB_SSCMODE:
                    ret = FB_SSCMODE;
                    break;
                case Si533xField.FB_FRQSTEPDIS:
                    ret = FB_FRQSTEPDIS;
                    break;
                case Si533xField.FB_ZEROFRQSTEP:
                    ret = FB_ZEROFRQSTEP;
                    break;
                case Si533xField.FB_FRQSTEPEN:
                    ret = FB_FRQSTEPEN;
                    break;
                case Si533xField.FB_INTDIV:
                    ret = FB_INTDIV;
                    break;
                case Si533xField.FB_RES:
                    ret = FB_RES;
                    break;
                case Si533xField.FB_N:
                    ret = FB_N;
                    break;
                case Si533xField.FB_SSC_NVM:
                    ret = FB_SSC_NVM;
                    break;
                case Si533xField.XO_NOTERMR_FB:
                    ret = XO_NOTERMR_FB;
                    break;
                // The phase offset cases keep the interleaved STD and XO names at the same places
                // as the fields.
                case Si533xField.U0_PHASEOFFSET:
                    ret = U0_PHASEOFFSET;
                    break;
                case Si533xField.STD_SSCDNSTEPSIZERES:
                    ret = STD_SSCDNSTEPSIZERES;
                    break;
                case Si533xField.U0_PHASESTEPSIZE:
                    ret = U0_PHASESTEPSIZE;
                    break;
                case Si533xField.DRV_STATE0:
                    ret = DRV_STATE0;
                    break;
                case Si533xField.U1_PHASEOFFSET:
                    ret = U1_PHASEOFFSET;
                    break;
                case Si533xField.STD_SSCDNSTEPSIZEN:
                    ret = STD_SSCDNSTEPSIZEN;
                    break;
                case Si533xField.U1_PHASESTEPSIZE:
                    ret = U1_PHASESTEPSIZE;
                    break;
                case Si533xField.DRV_STATE1:
                    ret = DRV_STATE1;
                    break;
                case Si533xField.U2_PHASEOFFSET:
                    ret = U2_PHASEOFFSET;
                    break;
                case Si533xField.XO_NOTERMR_REF:
                    ret = XO_NOTERMR_REF;
                    break;
                case Si533xField.U2_PHASESTEPSIZE:
                    ret = U2_PHASESTEPSIZE;
                    break;
                case Si533xField.DRV_STATE2:
                    ret = DRV_STATE2;
                    break;
                case Si533xField.U3_PHASEOFFSET:
                    ret = U3_PHASEOFFSET;
                    break;
                case Si533xField.U3_PHASESTEPSIZE:
                    ret = U3_PHASESTEPSIZE;
                    break;
                case Si533xField.DRV_STATE3:
                    ret = DRV_STATE3;
                    break;
                // These are the U0 DENINIT block cases, including the four names without a U
                // prefix.
                case Si533xField.U0_DENINIT:
                    ret = U0_DENINIT;
                    break;
                case Si533xField.XO_VP_SEL1P0V:
                    ret = XO_VP_SEL1P0V;
                    break;
                case Si533xField.U0_FRQNSTEP:
                    ret = U0_FRQNSTEP;
                    break;
                case Si533xField.U0_DENSTEP:
                    ret = U0_DENSTEP;
                    break;
                case Si533xField.U0_NUM:
                    ret = U0_NUM;
                    break;
                case Si533xField.ID_EN_CLKOUT0:
                    ret = ID_EN_CLKOUT0;
                    break;
                case Si533xField.CRC_BANKX:
                    ret = CRC_BANKX;
                    break;
                case Si533xField.ODC_SM_TEST:
                    ret = ODC_SM_TEST;
                    break;
                case Si533xField.U1_DENINIT:
                    ret = U1_DENINIT;
                    break;
                case Si533xField.U1_FRQNSTEP:
                    ret = U1_FRQNSTEP;
                    break;
                case Si533xField.U1_DENSTEP:
                    ret = U1_DENSTEP;
                    break;
                case Si533xField.U1_NUM:
                    ret = U1_NUM;
                    break;
                case Si533xField.U2_DENINIT:
                    ret = U2_DENINIT;
                    break;
                case Si533xField.U2_FRQNSTEP:
                    ret = U2_FRQNSTEP;
                    break;
                case Si533xField.U2_DENSTEP:
                    ret = U2_DENSTEP;
                    break;
                case Si533xField.U2_NUM:
                    ret = U2_NUM;
                    break;
                case Si533xField.U3_DENINIT:
                    ret = U3_DENINIT;
                    break;
                case Si533xField.U3_FRQNSTEP:
                    ret = U3_FRQNSTEP;
                    break;
                case Si533xField.U3_DENSTEP:
                    ret = U3_DENSTEP;
                    break;
                case Si533xField.U3_NUM:
                    ret = U3_NUM;
                    break;
                // These are the status cases. Their mask counterparts are matched far earlier, so
                // editing one family leaves the other unchanged.
                case Si533xField.SYS_CAL:
                    ret = SYS_CAL;
                    break;
                case Si533xField.NVM_DLD_ERR:
                    ret = NVM_DLD_ERR;
                    break;
                case Si533xField.LOS_CLKIN:
                    ret = LOS_CLKIN;
                    break;
                case Si533xField.LOS_FDBK:
                    ret = LOS_FDBK;
                    break;
                case Si533xField.SYS_LOL:
                    ret = SYS_LOL;
                    break;
                // From NVM_STORE_ERR to RINGO_CLK_OUT each case returns text equal to its member
                // name.
                case Si533xField.NVM_STORE_ERR:
                    ret = NVM_STORE_ERR;
                    break;
                case Si533xField.FCALEN:
                    ret = FCALEN;
                    break;
                case Si533xField.VREGCALEN:
                    ret = VREGCALEN;
                    break;
                case Si533xField.PLL_FBIASCONN:
                    ret = PLL_FBIASCONN;
                    break;
                case Si533xField.PLL_VCPULLUP:
                    ret = PLL_VCPULLUP;
                    break;
                case Si533xField.PLL_VCPULLDOWN:
                    ret = PLL_VCPULLDOWN;
                    break;
                case Si533xField.PLL_FBIASPDNB:
                    ret = PLL_FBIASPDNB;
                    break;
                case Si533xField.PLL_COMPLATCH:
                    ret = PLL_COMPLATCH;
                    break;
                case Si533xField.PLL_COMPPDNB:
                    ret = PLL_COMPPDNB;
                    break;
                case Si533xField.NVM_RBDIS:
                    ret = NVM_RBDIS;
                    break;
                case Si533xField.NVM_DCT_ENA:
                    ret = NVM_DCT_ENA;
                    break;
                case Si533xField.NVM_BIAS:
                    ret = NVM_BIAS;
                    break;
                case Si533xField.NVM_DLOAD:
                    ret = NVM_DLOAD;
                    break;
                case Si533xField.READ_FORCE:
                    ret = READ_FORCE;
                    break;
                case Si533xField.NVM_ADDR0:
                    ret = NVM_ADDR0;
                    break;
                case Si533xField.NVM_ADDR1:
                    ret = NVM_ADDR1;
                    break;
                case Si533xField.NO_BURST:
                    ret = NO_BURST;
                    break;
                case Si533xField.XO_XTALRST:
                    ret = XO_XTALRST;
                    break;
                case Si533xField.XO_AMPCONFIG:
                    ret = XO_AMPCONFIG;
                    break;
                case Si533xField.XO_TMDC_EN:
                    ret = XO_TMDC_EN;
                    break;
                case Si533xField.XO_TMDCADDR:
                    ret = XO_TMDCADDR;
                    break;
                case Si533xField.DCTESTMODESELHV:
                    ret = DCTESTMODESELHV;
                    break;
                case Si533xField.DCTESTMODESELLV:
                    ret = DCTESTMODESELLV;
                    break;
                case Si533xField.BG_CLK_OUT:
                    ret = BG_CLK_OUT;
                    break;
                case Si533xField.RINGO_CLK_OUT:
                    ret = RINGO_CLK_OUT;
                    break;
                // The ID test cases come first, then DRV_TST and VDDO_GOOD_OVRD alternate for each
                // index.
                case Si533xField.ID_TM_DCSEL:
                    ret = ID_TM_DCSEL;
                    break;
                case Si533xField.ID_EN_VDDFBB:
                    ret = ID_EN_VDDFBB;
                    break;
                case Si533xField.ID_PIBYPASSFB:
                    ret = ID_PIBYPASSFB;
                    break;
                case Si533xField.ID_RESET_SYNC:
                    ret = ID_RESET_SYNC;
                    break;
                case Si533xField.DRV_TST0:
                    ret = DRV_TST0;
                    break;
                case Si533xField.VDDO_GOOD_OVRD0:
                    ret = VDDO_GOOD_OVRD0;
                    break;
                case Si533xField.DRV_TST1:
                    ret = DRV_TST1;
                    break;
                case Si533xField.VDDO_GOOD_OVRD1:
                    ret = VDDO_GOOD_OVRD1;
                    break;
                case Si533xField.DRV_TST2:
                    ret = DRV_TST2;
                    break;
                case Si533xField.VDDO_GOOD_OVRD2:
                    ret = VDDO_GOOD_OVRD2;
                    break;
                case Si533xField.DRV_TST3:
                    ret = DRV_TST3;
                    break;
                case Si533xField.VDDO_GOOD_OVRD3:
                    ret = VDDO_GOOD_OVRD3;
                    break;
                case Si533xField.VCO_REGCALTRIM:
                    ret = VCO_REGCALTRIM;
                    break;
                // These are the OEB cases, with OEB_ALL as its own case after the four indexed
                // ones.
                case Si533xField.OEB_0:
                    ret = OEB_0;
                    break;
                case Si533xField.OEB_1:
                    ret = OEB_1;
                    break;
                case Si533xField.OEB_2:
                    ret = OEB_2;
                    break;
                case Si533xField.OEB_3:
                    ret = OEB_3;
                    break;
                case Si533xField.OEB_ALL:
                    ret = OEB_ALL;
                    break;
                case Si533xField.POR_SENSE_BG:
                    ret = POR_SENSE_BG;
                    break;
                case Si533xField.POR_FORCE_I:
                    ret = POR_FORCE_I;
                    break;
                case Si533xField.POR_CHOP_DIS:
                    ret = POR_CHOP_DIS;
                    break;
                case Si533xField.DREG_SNS_VP:
                    ret = DREG_SNS_VP;
                    break;
                case Si533xField.RINGO_FC:
                    ret = RINGO_FC;
                    break;
                case Si533xField.RINGO_BP:
                    ret = RINGO_BP;
                    break;
                case Si533xField.POR_EN_VPHREF:
                    ret = POR_EN_VPHREF;
                    break;
                // These are the result and mux cases; the four MUX cases here return names that
                // keep the suffix.
                case Si533xField.CRC_RESULT:
                    ret = CRC_RESULT;
                    break;
                case Si533xField.CLKIN_MUX:
                    ret = CLKIN_MUX;
                    break;
                case Si533xField.CLKINB_MUX:
                    ret = CLKINB_MUX;
                    break;
                case Si533xField.FDBK_MUX:
                    ret = FDBK_MUX;
                    break;
                case Si533xField.FDBKB_MUX:
                    ret = FDBKB_MUX;
                    break;
                case Si533xField.FCAL_RESULT:
                    ret = FCAL_RESULT;
                    break;
                case Si533xField.ISBLOWN:
                    ret = ISBLOWN;
                    break;
                case Si533xField.PAD_DEBUGPUE:
                    ret = PAD_DEBUGPUE;
                    break;
                case Si533xField.PAD_DEBUGPU:
                    ret = PAD_DEBUGPU;
                    break;
                case Si533xField.PAD_DEBUGOEB:
                    ret = PAD_DEBUGOEB;
                    break;
                case Si533xField.PAD_DEBUGOD:
                    ret = PAD_DEBUGOD;
                    break;
                case Si533xField.PAD_DEBUGFROMCORE:
                    ret = PAD_DEBUGFROMCORE;
                    break;
                case Si533xField.PAD_DEBUGAE:
                    ret = PAD_DEBUGAE;
                    break;
                case Si533xField.VCOCNTLATCH0:
                    ret = VCOCNTLATCH0;
                    break;
                case Si533xField.VCOCNTLATCH1:
                    ret = VCOCNTLATCH1;
                    break;
                // The control cases run from MS_LWAIT onward, in the same order as their fields.
                case Si533xField.MS_LWAIT:
                    ret = MS_LWAIT;
                    break;
                case Si533xField.DIS_REFLOS:
                    ret = DIS_REFLOS;
                    break;
                case Si533xField.DIS_FBLOS:
                    ret = DIS_FBLOS;
                    break;
                case Si533xField.DIS_LOL:
                    ret = DIS_LOL;
                    break;
                case Si533xField.XO_DIS_XOCLK:
                    ret = XO_DIS_XOCLK;
                    break;
                case Si533xField.DCLK_DIS:
                    ret = DCLK_DIS;
                    break;
                case Si533xField.DEBUG_LATCH:
                    ret = DEBUG_LATCH;
                    break;
                case Si533xField.GENCRC:
                    ret = GENCRC;
                    break;
                case Si533xField.CHECKCRC:
                    ret = CHECKCRC;
                    break;
                case Si533xField.XO_PDIVRST:
                    ret = XO_PDIVRST;
                    break;
                case Si533xField.POR_CK_CHOP_HOLD:
                    ret = POR_CK_CHOP_HOLD;
                    break;
                case Si533xField.REG_NVM_BLOW:
                    ret = REG_NVM_BLOW;
                    break;
                case Si533xField.PLL_TM_DCSEL:
                    ret = PLL_TM_DCSEL;
                    break;
                case Si533xField.TMCRCSTART:
                    ret = TMCRCSTART;
                    break;
                case Si533xField.TMCRCLENGTH:
                    ret = TMCRCLENGTH;
                    break;
                case Si533xField.POR_RESET:
                    ret = POR_RESET;
                    break;
                case Si533xField.SOFT_SM_RESET:
                    ret = SOFT_SM_RESET;
                    break;
                case Si533xField.SOFT_DIG_RESET:
                    ret = SOFT_DIG_RESET;
                    break;
                case Si533xField.DRV_DIV_RESET:
                    ret = DRV_DIV_RESET;
                    break;
                case Si533xField.INTR_HOLD:
                    ret = INTR_HOLD;
                    break;
                // A lookup of Si533xField.PROGSCALE stops here and returns the lowercase-first
                // text. No other case returns that text.
                case Si533xField.PROGSCALE:
                    ret = PROGSCALE;
                    break;
                case Si533xField.MAIN_CSTATE:
                    ret = MAIN_CSTATE;
                    break;
                case Si533xField.I2C_CSTATE:
                    ret = I2C_CSTATE;
                    break;
                case Si533xField.NVMCOMMAND_CSTATE:
                    ret = NVMCOMMAND_CSTATE;
                    break;
                case Si533xField.PLL_COMPBIT:
                    ret = PLL_COMPBIT;
                    break;
                case Si533xField.NVMTIMING_CSTATE:
                    ret = NVMTIMING_CSTATE;
                    break;
                case Si533xField.SCANTESTMODE:
                    ret = SCANTESTMODE;
                    break;
                case Si533xField.SCANTESTCOMPRESS:
                    ret = SCANTESTCOMPRESS;
                    break;
                case Si533xField.OCCTESTMODE:
                    ret = OCCTESTMODE;
                    break;
                case Si533xField.NVM_STORE:
                    ret = NVM_STORE;
                    break;
                case Si533xField.NVM_BANK:
                    ret = NVM_BANK;
                    break;
                case Si533xField.PAGEBIT:
                    ret = PAGEBIT;
                    break;
                // The FB test-mode and FB SSC cases come before the U0 to U3 SSC blocks, in the
                // same order as their fields.
                case Si533xField.FB_INTDIVTM:
                    ret = FB_INTDIVTM;
                    break;
                case Si533xField.FB_FRQNSTEP:
                    ret = FB_FRQNSTEP;
                    break;
                case Si533xField.FB_RESTM:
                    ret = FB_RESTM;
                    break;
                case Si533xField.FB_NTM:
                    ret = FB_NTM;
                    break;
                case Si533xField.FB_PHASEOFFSET:
                    ret = FB_PHASEOFFSET;
                    break;
                case Si533xField.FB_PHASESTEPSIZE:
                    ret = FB_PHASESTEPSIZE;
                    break;
                case Si533xField.FB_SSCUPSTEPSIZERES:
                    ret = FB_SSCUPSTEPSIZERES;
                    break;
                case Si533xField.FB_SSCUPSTEPSIZEN:
                    ret = FB_SSCUPSTEPSIZEN;
                    break;
                case Si533xField.FB_SSCUPSTEPSIZEI:
                    ret = FB_SSCUPSTEPSIZEI;
                    break;
                case Si533xField.FB_SSCNSTEP:
                    ret = FB_SSCNSTEP;
                    break;
                case Si533xField.FB_SSCDNSTEPSIZERES:
                    ret = FB_SSCDNSTEPSIZERES;
                    break;
                case Si533xField.FB_SSCDNSTEPSIZEN:
                    ret = FB_SSCDNSTEPSIZEN;
                    break;
                case Si533xField.FB_SSCDNSTEPSIZEI:
                    ret = FB_SSCDNSTEPSIZEI;
                    break;
                case Si533xField.FB_SSCNCLOCK:
                    ret = FB_SSCNCLOCK;
                    break;
                // These are the FB override cases: two VAL values, then the two names without VAL.
                case Si533xField.FB_PHASEINTERPOVRDVAL:
                    ret = FB_PHASEINTERPOVRDVAL;
                    break;
                case Si533xField.FB_INTDIVOVRDVAL:
                    ret = FB_INTDIVOVRDVAL;
                    break;
                case Si533xField.FB_PHASEINTERPOVRD:
                    ret = FB_PHASEINTERPOVRD;
                    break;
                case Si533xField.FB_INTDIVOVRD:
                    ret = FB_INTDIVOVRD;
                    break;
                // The per-index SSC and override blocks start here, with twelve cases each for U0
                // to U3.
                case Si533xField.U0_SSCUPSTEPSIZERES:
                    ret = U0_SSCUPSTEPSIZERES;
                    break;
                case Si533xField.U0_SSCUPSTEPSIZEN:
                    ret = U0_SSCUPSTEPSIZEN;
                    break;
                case Si533xField.U0_SSCUPSTEPSIZEI:
                    ret = U0_SSCUPSTEPSIZEI;
                    break;
                case Si533xField.U0_SSCNSTEP:
                    ret = U0_SSCNSTEP;
                    break;
                case Si533xField.U0_SSCDNSTEPSIZERES:
                    ret = U0_SSCDNSTEPSIZERES;
                    break;
                case Si533xField.U0_SSCDNSTEPSIZEN:
                    ret = U0_SSCDNSTEPSIZEN;
                    break;
                case Si533xField.U0_SSCDNSTEPSIZEI:
                    ret = U0_SSCDNSTEPSIZEI;
                    break;
                case Si533xField.U0_SSCNCLOCK:
                    ret = U0_SSCNCLOCK;
                    break;
                case Si533xField.U0_PHASEINTERPOVRDVAL:
                    ret = U0_PHASEINTERPOVRDVAL;
                    break;
                case Si533xField.U0_INTDIVOVRDVAL:
                    ret = U0_INTDIVOVRDVAL;
                    break;
                case Si533xField.U0_PHASEINTERPOVRD:
                    ret = U0_PHASEINTERPOVRD;
                    break;
                case Si533xField.U0_INTDIVOVRD:
                    ret = U0_INTDIVOVRD;
                    break;
                // This is the U1 block of twelve cases.
                case Si533xField.U1_SSCUPSTEPSIZERES:
                    ret = U1_SSCUPSTEPSIZERES;
                    break;
                case Si533xField.U1_SSCUPSTEPSIZEN:
                    ret = U1_SSCUPSTEPSIZEN;
                    break;
                case Si533xField.U1_SSCUPSTEPSIZEI:
                    ret = U1_SSCUPSTEPSIZEI;
                    break;
                case Si533xField.U1_SSCNSTEP:
                    ret = U1_SSCNSTEP;
                    break;
                case Si533xField.U1_SSCDNSTEPSIZERES:
                    ret = U1_SSCDNSTEPSIZERES;
                    break;
                case Si533xField.U1_SSCDNSTEPSIZEN:
                    ret = U1_SSCDNSTEPSIZEN;
                    break;
                case Si533xField.U1_SSCDNSTEPSIZEI:
                    ret = U1_SSCDNSTEPSIZEI;
                    break;
                case Si533xField.U1_SSCNCLOCK:
                    ret = U1_SSCNCLOCK;
                    break;
                case Si533xField.U1_PHASEINTERPOVRDVAL:
                    ret = U1_PHASEINTERPOVRDVAL;
                    break;
                case Si533xField.U1_INTDIVOVRDVAL:
                    ret = U1_INTDIVOVRDVAL;
                    break;
                case Si533xField.U1_PHASEINTERPOVRD:
                    ret = U1_PHASEINTERPOVRD;
                    break;
                case Si533xField.U1_INTDIVOVRD:
                    ret = U1_INTDIVOVRD;
                    break;
                // This is the U2 block of twelve cases.
                case Si533xField.U2_SSCUPSTEPSIZERES:
                    ret = U2_SSCUPSTEPSIZERES;
                    break;
                case Si533xField.U2_SSCUPSTEPSIZEN:
                    ret = U2_SSCUPSTEPSIZEN;
                    break;
                case Si533xField.U2_SSCUPSTEPSIZEI:
                    ret = U2_SSCUPSTEPSIZEI;
                    break;
                case Si533xField.U2_SSCNSTEP:
                    ret = U2_SSCNSTEP;
                    break;
                case Si533xField.U2_SSCDNSTEPSIZERES:
                    ret = U2_SSCDNSTEPSIZERES;
                    break;
                case Si533xField.U2_SSCDNSTEPSIZEN:
                    ret = U2_SSCDNSTEPSIZEN;
                    break;
                case Si533xField.U2_SSCDNSTEPSIZEI:
                    ret = U2_SSCDNSTEPSIZEI;
                    break;
                case Si533xField.U2_SSCNCLOCK:
                    ret = U2_SSCNCLOCK;
                    break;
                case Si533xField.U2_PHASEINTERPOVRDVAL:
                    ret = U2_PHASEINTERPOVRDVAL;
                    break;
                case Si533xField.U2_INTDIVOVRDVAL:
                    ret = U2_INTDIVOVRDVAL;
                    break;
                case Si533xField.U2_PHASEINTERPOVRD:
                    ret = U2_PHASEINTERPOVRD;
                    break;
                case Si533xField.U2_INTDIVOVRD:
                    ret = U2_INTDIVOVRD;
                    break;
                // This is the U3 block of twelve cases.
                case Si533xField.U3_SSCUPSTEPSIZERES:
                    ret = U3_SSCUPSTEPSIZERES;
                    break;
                case Si533xField.U3_SSCUPSTEPSIZEN:
                    ret = U3_SSCUPSTEPSIZEN;
                    break;
                case Si533xField.U3_SSCUPSTEPSIZEI:
                    ret = U3_SSCUPSTEPSIZEI;
                    break;
                case Si533xField.U3_SSCNSTEP:
                    ret = U3_SSCNSTEP;
                    break;
                case Si533xField.U3_SSCDNSTEPSIZERES:
                    ret = U3_SSCDNSTEPSIZERES;
                    break;
                case Si533xField.U3_SSCDNSTEPSIZEN:
                    ret = U3_SSCDNSTEPSIZEN;
                    break;
                case Si533xField.U3_SSCDNSTEPSIZEI:
                    ret = U3_SSCDNSTEPSIZEI;
                    break;
                case Si533xField.U3_SSCNCLOCK:
                    ret = U3_SSCNCLOCK;
                    break;
                case Si533xField.U3_PHASEINTERPOVRDVAL:
                    ret = U3_PHASEINTERPOVRDVAL;
                    break;
                case Si533xField.U3_INTDIVOVRDVAL:
                    ret = U3_INTDIVOVRDVAL;
                    break;
                case Si533xField.U3_PHASEINTERPOVRD:
                    ret = U3_PHASEINTERPOVRD;
                    break;
                // This is the last explicit case; any value not matched by now reaches default.
                case Si533xField.U3_INTDIVOVRD:
                    ret = U3_INTDIVOVRD;
                    break;
                // default only leaves the switch, so ret keeps its initial empty string. For
                // example, (Si533xField)(-1) returns "" if no member has that value. No exception
                // is raised, so a missing case shows up as an empty settings name rather than as a
                // failure.
                default:
                    break;
            }
            // This is the single exit point: each matching case and the default path reach this
            // return through break.
            return ret;


        }


    }
}
