namespace Com.ValmeRix.Timing.Device.Si5332
{
    /// <summary>
    /// The pieces Si5332EasyDUT joins into setting names (a prefix, the index of an input,
    /// output or divider, a suffix), and the settings it names that are not in the field list
    /// (Si5332Field). Their texts are hidden strings that the code does not hold, so each ships
    /// as a blank placeholder.
    /// </summary>
    public static class Si5332FieldPiece
    {
        public static readonly string CKIN0_BUF_TYPE = string.Empty;
        public static readonly string CKIN0_BUF_TYPE_Name = string.Empty;
        public static readonly string CKIN0_UNUSED = string.Empty;
        public static readonly string CKIN0_UNUSED_Name = string.Empty;
        public static readonly string CKIN1_UNUSED = string.Empty;
        public static readonly string N4_N0_INT_NAME = string.Empty;
        public static readonly string N4_Profile_A_Name = string.Empty;
        public static readonly string N4_Profile_B_Name = string.Empty;
        public static readonly string N5_N0 = string.Empty;
        public static readonly string N5_N_ACTIVE_Name = string.Empty;
        public static readonly string N5_SS_N_INT_NAME = string.Empty;
        public static readonly string N5_SS_N_RES_NAME = string.Empty;
        public static readonly string N5_SS_N_STEP_NUM_NAME = string.Empty;
        public static readonly string OUT0_AMP_Name = string.Empty;
        public static readonly string OUT0_DIS = string.Empty;
        public static readonly string OUT0_DIS_Name = string.Empty;
        public static readonly string OUT0_DRV_CMOS_IMP_Name = string.Empty;
        public static readonly string OUT0_DRV_DTYPE_MN_Name = string.Empty;
        public static readonly string OUT0_DRV_DTYPE_Name = string.Empty;
        public static readonly string OUT0_DRV_DTYPE_PN_Name = string.Empty;
        public static readonly string OUT0_DRV_FMT_Name = string.Empty;
        public static readonly string OUT0_DRV_SLEW_Name = string.Empty;
        public static readonly string OUT0_OE_ENx_Name = string.Empty;
        public static readonly string OUT0_SEL_Name = string.Empty;
        public static readonly string PROF_ID_SSCG_DIR_NAME = string.Empty;
        public static readonly string PROF_ID_SYNC_EN_NAME = string.Empty;
        public static readonly string R8_R0_DEN_Name = string.Empty;
        public static readonly string R8_R0_INT_Name = string.Empty;
        public static readonly string R8_R0_PRIMARY1 = string.Empty;
        public static readonly string R8_R0_RES_Name = string.Empty;
        public static readonly string R9_R0 = string.Empty;
        public static readonly string USER_CFG0_U_NVM = string.Empty;
        public static readonly string X5_X0 = string.Empty;
        public static readonly string XO_UNUSED_Name = string.Empty;
    }
}
