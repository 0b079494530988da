/*
 * Extends the partial Si538xEasyDUT with three things: an error type that carries a formatted
 * message, a set of private name-piece constants, and a Set_Divider overload that takes BigInteger
 * parts. The overload narrows both parts to ulong and passes them on with the divider name
 * unchanged. A value outside ulong's range therefore fails at the conversion, before the call that
 * follows. System.Numerics is imported only for that overload's BigInteger parameters.
 */
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>The error Si538xEasyDUT raises for data it cannot write (a formatted message).</summary>
    public class AGL_DATA_Error : A.AGL
    {
        /// <summary>
        /// Passes the format string and its arguments straight to the base constructor. The type
        /// adds no state or behaviour of its own, so a catch can tell this error apart from others
        /// only by its type.
        /// </summary>
        public AGL_DATA_Error(string format, params object[] args) : base(format, args) { }
    }

    public partial class Si538xEasyDUT
    {
        #region Register-field name pieces

        // The pieces that Si538xEasyDUT joins into register-field names (a prefix, a PLL name,
        // an output or divider index, a suffix). They are chip data the code does not hold, so
        // each ships blank: a setting named from them is no Si5380Field, and the write stops
        // there with the DUT's own message.
        private const string c_M_base = "";
        /// <summary>
        /// These are private const values, so they are fixed at build time and copied into each use
        /// inside this class, and nothing outside Si538xEasyDUT can read them. Several names differ
        /// only by a suffix, such as the _B0 and _rev_a4 forms beside their plain counterparts.
        /// When building a name, check which of the pair is meant.
        /// </summary>
        private const string c_addrxtl_nbw_aft_clksw = "";
        private const string c_addtxtl_lol_int_timer_en = "";
        private const string c_addtxtl_lol_int_timer_scl = "";
        private const string c_ampl = "";
        private const string c_cm = "";
        private const string c_delay = "";
        private const string c_dis_st = "";
        private const string c_dsmmod = "";
        private const string c_dsmmod_pll_dco_mode = "";
        private const string c_enable_LOS_Timer = "";
        private const string c_enable_LOS_Timer_B0 = "";
        private const string c_enable_n_delay = "";
        private const string c_enable_n_delay_rev_a4 = "";
        private const string c_fastlock_enable = "";
        private const string c_format = "";
        private const string c_frac_mode_en = "";
        private const string c_fstepw = "";
        private const string c_fsw_msk = "";
        private const string c_fupd = "";
        private const string c_hitless_switch_enable = "";
        private const string c_holdover_avg_time_reg = "";
        private const string c_holdover_delay_time_reg = "";
        private const string c_holdover_enable = "";
        private const string c_holdover_forced = "";
        private const string c_holdover_settle_time_reg = "";
        private const string c_idrv = "";
        private const string c_input_auto_select_los_disable = "";
        private const string c_input_auto_select_oof_disable = "";
        private const string c_input_switch_manual_mode = "";
        private const string c_input_switch_mode = "";
        private const string c_inv = "";
        private const string c_lol_en = "";
        private const string c_lol_fst_clr_thr_sel = "";
        private const string c_lol_fst_detwin_sel = "";
        private const string c_lol_fst_en = "";
        private const string c_lol_fst_set_thr_sel = "";
        private const string c_lol_fst_valwin_sel = "";
        private const string c_lol_los_time_sel = "";
        private const string c_lol_slw_clr_thr_sel = "";
        private const string c_lol_slw_detwin_sel = "";
        private const string c_lol_slw_en = "";
        private const string c_lol_slw_set_thr_sel = "";
        private const string c_lol_slw_valwin_sel = "";
        private const string c_lol_slw_valwin_selx = "";
        private const string c_lol_timer_en = "";
        private const string c_n_adjust = "";
        private const string c_nb_divider = "";
        private const string c_nb_no_fb_mode = "";
        private const string c_nb_swload_mode = "";
        private const string c_ocmb_vdd_sel = "";
        private const string c_ocmb_vdd_sel_en = "";
        private const string c_opn_revision_id = "";
        private const string c_out_source_sel = "";
        private const string c_output_tx_die_cm = "";
        private const string c_output_tx_die_cm_oe = "";
        private const string c_output_tx_mux_sel = "";
        private const string c_output_tx_one_volt = "";
        private const string c_output_tx_rb_div_bypass = "";
        private const string c_p_base = "";
        private const string c_phase_readout_sdm_fpfd = "";
        private const string c_pll = "";
        private const string c_pll_1hz_regctrl = "";
        private const string c_rbx_die_lol_clk_dis = "";
        private const string c_rbx_lol = "";
        private const string c_rdiv = "";
        private const string c_rx_model = "";
        private const string c_rxtl_lol_timer_div_256_1043 = "";
        private const string c_rxtl_nbw_timer_div_4k = "";
        private const string c_rxtl_st_timer_div_4k = "";
        private const string c_sdm_fpfd_setting_base = "";
        private const string c_si538x_opn_id = "";
        private const string c_sync_en = "";
        private const string c_tx_die = "";
        private const string c_txtl_lol_int_timer_div256 = "";

        #endregion

        // A SimpleDivider's parts (BigInteger) are written as the fields' unsigned values.
        public void Set_Divider(string divider_name, BigInteger num, BigInteger den)
        {
            // The explicit BigInteger-to-ulong cast throws OverflowException for a negative value
            // or one above ulong.MaxValue rather than wrapping. For example, num 125 and den 4
            // pass on as 125 and 4, while num −1 or 2^64 throws before the call. The casts run
            // left to right, so a bad num throws even when den is in range.
            Set_Divider(divider_name, (ulong) num, (ulong) den);
        }
    }
}
