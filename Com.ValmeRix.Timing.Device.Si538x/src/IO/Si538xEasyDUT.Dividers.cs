/*
 * Writes the divider fields of the Si538x register image: P input dividers, inner-loop and
 * outer-loop M dividers, R output dividers and N dividers, plus a few PLL and input-buffer fields
 * that sit beside them. Each method builds a setting name from c_ prefixes with a divider index, a
 * driver index or PLL_Name, then writes through Set, Set_Bit or Set_Bits. Divider values arrive as
 * RationalFraction and are written as a numerator/denominator pair, either as given or
 * left-shifted to the bit widths of a Si538xDividerCategory. Companion flags such as fractional
 * enable, bypass and DCO mode are derived from whether the fraction is an integer. The *_Fupdate
 * methods only write 1 to a separate update field and are called apart from the divider writes.
 */
#region

using System;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;


#endregion

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xEasyDUT
    {
        #region M - Divider

        /// <summary>
        /// Writes the P divider's N/D pair at c_p_base plus the index, then sets that input's
        /// fractional enable, which is true only for a non-integer fraction.
        /// </summary>
        public void Set_P_Divider(int p_index, RationalFraction frac)
        {
            Set_Divider(c_p_base + p_index, frac);

            Set_P_Frac_Enable(p_index, !frac.Integer);
        }

        public void Set_P_Frac_Enable(int p_index, bool is_frac)
        {
            // Si5341 parts get no write here; elsewhere the name is built as "p" + index + "_EN",
            // so index 2 gives "p2_EN".
            if (Variant_ID != Si538xArchID.Si5341)
            {
                Set("p" + p_index + "_EN", is_frac);
            }
        }

        public void Set_P_Fupdate(int n_index)
        {
            // Writes 1 to the update field c_p_base + index + c_fupd; no divider value is touched.
            Set(c_p_base + n_index + c_fupd, 1);
        }

        public void Set_Pxo_Divider(int pxo)
        {
            byte site;

            // Only 1, 2, 4 and 8 are accepted, mapping to codes 0 to 3; for example pxo = 4 writes
            // 2. Any other value throws AGL_DATA_Error before PXO is written.
            switch (pxo)
            {
                case 1:
                    site = 0;
                    break;
                case 2:
                    site = 1;
                    break;
                case 4:
                    site = 2;
                    break;
                case 8:
                    site = 3;
                    break;
                default:
                    throw new AGL_DATA_Error("Cannot compute XO divider number for divider value '{0}'.",
                                             pxo);
            }

            Set(Si5380Field.PXO, site);
        }

        #endregion

        #region M - Divider

        public void Set_M_Inner_Loop_Divider(RationalFraction frac, bool left_shift = true)
        {
            // With the default left_shift the fraction is scaled to the MInner bit widths from
            // Si538xGlobals.Divider_Limits; otherwise the raw N and D are written unchanged.
            if (left_shift)
            {
                Set_Divider_Left_Shifted(c_M_base, frac, Si538xDividerCategory.MInner);
            }
            else
            {
                Set_Divider(c_M_base, frac);
            }
        }

        public void Set_M_Inner_Loop_Fupdate()
        {
            Set(Si5380Field.M_FUPD, 1);
        }

        public void Set_M_Outer_Loop_Divider(int pll_index, RationalFraction frac, bool dco)
        {
            var pll = PLL_Name(pll_index);

            // The outer-loop M divider is always left-shifted to the MOuter bit widths, under the
            // name c_M_base + PLL name.
            Set_Divider_Left_Shifted(c_M_base + pll, frac, Si538xDividerCategory.MOuter);

            // The two flags written here are complements. Fractional mode is on when the fraction
            // is non-integer or dco is set, and the DCO-mode field is on in exactly the remaining
            // case; an integer fraction with dco false gives false and true.
            Set(c_dsmmod + pll + c_frac_mode_en, !frac.Integer || dco);

            Set(c_dsmmod + PLL_Name(pll_index) + c_dsmmod_pll_dco_mode, frac.Integer && !dco);
        }

        public void Set_1Hz_Input_Related(int pll_index)
        {
            var x = PLL_Name(pll_index);

            // Three fixed writes for a PLL on a 1 Hz input: the fastsim regctrl flag, the LOL
            // auto-select field set to 3, and fast lock enabled.
            Set(c_pll_1hz_regctrl + x + "_PLL_LOCK1_FASTSIM_REGCTRL", true);

            Set(c_pll + x + "_RBx_PLLx_LOL_AUTO_SEL", 3);

            Set(c_pll + x + c_fastlock_enable, true);
        }

        public void Phase_Readout_Related(int pll_index, double fvco, double fpfd)
        {
            var x = PLL_Name(pll_index);

            // Computes 0.5·fvco/(250·fpfd), rounded to the nearest integer and cast to ulong. For
            // fvco = 14000 and fpfd = 1 that is 7000/250 = 28. Math.Round sends exact halves to
            // the even integer.
            Set(c_sdm_fpfd_setting_base + x + c_phase_readout_sdm_fpfd,
                (ulong) Math.Round(0.5 * fvco/(250*fpfd)));
        }

        public void Set_1Hz_Output_Related(int pll_index, bool has_1hz_output)
        {
            // Only firmware-based designs get this timeout. It is 0x18 with a 1 Hz output and 0x4
            // without, and pll_index does not select the field.
            if (Design.Meta.Is_Firmware_Based)
            {
                Set(Si5380Field.MS_OD_G_TIMEOUT, (uint)(has_1hz_output ? 0x18 : 0x4));
            }
        }

        #endregion

        #region Input Buffer

        public void Set_REFCLK_HYS_SEL(int input_i, byte value)
        {
            // The value must fit in 3 bits, so anything above 7 throws ArgumentException; a byte
            // cannot be negative.
            if (value > (2*2*2 - 1))
            {
                throw new ArgumentException("Hys setting must be 3 bits - 0 to 7");
            }

            // Each input owns a 3-bit slice of REFCLK_HYS_SEL, so input 2 uses bits 8..6 (lsb 6,
            // msb 8); input_i itself is not range-checked.
            var lsb = 3*input_i;
            var msb = lsb + 2;

            Set_Bits(Si5380Field.REFCLK_HYS_SEL, msb, lsb, value);
        }

        #endregion

        #region M - divider

        /// <summary>
        /// Writes 1 to the update field c_M_base + PLL name + c_fupd, leaving the divider value as
        /// it is.
        /// </summary>
        public void Set_M_Outer_Loop_Fupdate(int pll_index)
        {
            var pll_name = PLL_Name(pll_index);
            var setting = c_M_base + pll_name + c_fupd;
            Set(setting, 1);
        }

        public void Set_M_Outer_Loop_Fstepw(int pll_index, ulong fstepw)
        {
            var pll_name = PLL_Name(pll_index);
            var setting = c_M_base + pll_name + c_fstepw;
            Set(setting, fstepw);
        }

        public void Set_M_Outer_Loop_FINC_FDEC_Enable(int pll_index, bool enable_finc_fdec)
        {
            var pll_name = PLL_Name(pll_index);
            var setting = c_M_base + pll_name + c_fsw_msk;
            // The field is a mask, so enabling FINC/FDEC stores false and disabling stores true.
            Set(setting, !enable_finc_fdec);
        }

        #endregion

        #region R - Dividers

        public void Set_R_Divider(int output_index, uint divider)
        {
            // Driver_Index maps the caller's output index to the driver index used in the tx-die
            // setting names.
            var x = Driver_Index(output_index);

            // Divider 1 is a special case: the R field is 0, the divider-bypass field is set and
            // the one-volt field is set.
            if (divider == 1)
            {
                Set(c_rdiv + x, 0);

                Set(c_tx_die + x + c_output_tx_rb_div_bypass, 1);
                Set(c_tx_die + x + c_output_tx_one_volt, 1);
            }
            else if (divider%2 != 0 || divider < 2)
            {
                // Reached for 0 and for any odd value other than 1.
                throw new ArgumentException(
                        "'divider' must be a number greater than or equal to 2 and an even number (i.e. 0, 2, 4, 6)");
            }
            else
            {
                // The field holds divider/2 − 1, so 2 gives 0 with bypass set and 6 gives 2 with
                // bypass cleared. The one-volt field is cleared for every even divider.
                var is_bypassed = divider/2 - 1 == 0;

                var bypass = is_bypassed ? (byte) 1 : (byte) 0;

                Set(c_rdiv + x, divider/2 - 1);
                Set(c_tx_die + x + c_output_tx_rb_div_bypass, bypass);
                Set(c_tx_die + x + c_output_tx_one_volt, 0);
            }
        }

        public void Set_R_Divider(string output_name, uint divider)
        {
            // Resolves the output by name through Output_Index and reuses the index overload.
            Set_R_Divider(Output_Index(output_name), divider);
        }

        #endregion

        #region N - Divider

        public void Set_N_Divider(int n_index, RationalFraction frac, bool dco)
        {
            bool store_1_insted_of_0;
            bool undivfbckbyp;

            // When RationalFraction.KA(frac, RationalFraction.OA(7.5)) holds, feedback bypass is
            // forced on, frac is replaced by frac.QZ() before it is written, and the swload-mode
            // bit is stored as 1. Otherwise bypass follows whether the fraction is an integer.
            if (RationalFraction.KA(frac, RationalFraction.OA(7.5)))
            {
                undivfbckbyp = true;
                frac = frac.QZ();
                store_1_insted_of_0 = true;
            }
            else
            {
                undivfbckbyp = frac.Integer;
                store_1_insted_of_0 = false;
            }

            // N dividers use the N category bit widths and the name c_nb_divider + index.
            Set_Divider_Left_Shifted(c_nb_divider + n_index, frac, Si538xDividerCategory.N);

            // On Si5380 and Si5381 the swload-mode bit is written for every N divider, as 1 or 0.
            // On other variants it is written only in the 7.5 case above and otherwise keeps its
            // previous value.
            if ((Variant_ID == Si538xArchID.Si5380 ||
                 Variant_ID == Si538xArchID.Si5381) ||
                store_1_insted_of_0)
            {
                Set_Bit(c_nb_swload_mode, n_index, store_1_insted_of_0);
            }

            // The no-feedback-mode bit is written only for N dividers whose design use is Output.
            // It is set when bypass holds and dco is false.
            if (Design.Meta.N_Divider_Use(n_index) == NDivider.UseID.Output)
            {
                Set_Bit(c_nb_no_fb_mode, n_index, undivfbckbyp && !dco);
            }
        }

        public void Set_N_Divider_Is_Used(int n_index, bool used)
        {
            // Marking a divider used sets its two enable bits and clears its disable bit, all at
            // bit n_index; unused does the reverse.
            Set_Bit(Si5380Field.ID_OID_EN_VDD, n_index, used);
            Set_Bit(Si5380Field.ID_OID_CLKOUT_EN, n_index, used);
            Set_Bit(Si5380Field.OID_CLK_DIS, n_index, !used);
        }

        public void Set_N_Fupdate(int n_index)
        {
            Set(c_nb_divider + n_index + c_fupd, 1);
        }

        public void Set_N_Delay(int n_index, ushort delay)
        {
            Set(c_nb_divider + n_index + c_delay, delay);
        }

        public void Set_N_Divider_Fstepw(int n_index, ulong fstepw)
        {
            Set(c_nb_divider + n_index + c_fstepw, fstepw);
        }

        public void Set_N_Divider_FINC_FDEC_Enable(int n_index, bool enable_finc_fdec)
        {
            // N_FSW_MSK is a mask bit, so it stores the inverse of enable_finc_fdec.
            Set_Bit(Si5380Field.N_FSW_MSK, n_index, !enable_finc_fdec);
        }

        #endregion
    }
}
