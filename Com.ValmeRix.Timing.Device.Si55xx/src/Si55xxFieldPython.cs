namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// Pieces of the planner's variable names: a per-PLL variable is PLL + the PLL's Py_ID + one of
    /// the suffixes, as the code spells out in full elsewhere ("PLL" + Py_ID + "_HOLD_AVG").
    /// </summary>
    public static class Si55xxFieldPython
    {
        public const string PLL = "PLL";
        public const string FREQ_LOCK_LOSS_AVAIL = "_FREQ_LOCK_LOSS_AVAIL";
        public const string EN_FREQ_LOL = "_EN_FREQ_LOL";
        public const string EN_STAGE_BY_STAGE_FREQ_LOL = "_EN_STAGE_BY_STAGE_FREQ_LOL";
        public const string FAST_INIT_STAGE_BY_STAGE_FREQ_LOL = "_FAST_INIT_STAGE_BY_STAGE_FREQ_LOL";
        public const string FREQ_LOSS_CT_FTW = "_FREQ_LOSS_CT_FTW";
        public const string FREQ_LOSS_ST_FTW = "_FREQ_LOSS_ST_FTW";
    }
}
