using System;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
    /// <summary>
    /// Bandwidth rules for one device: the R-PLL is checked against a fixed range, every other PLL
    /// against a range and default that depend on its input type.
    /// </summary>
    public class Si55xxBandwidthCheckInfo {
        // Correlation to other PLL bandwidth
        public BandwidthRatioCheckMode Bandwidth_Ratio_Check_Mode;

        // Check if the R-PLL bandwidth is within a range
        public HertzRangeDouble R_Range;

        // Check if the other PLL bandwidths is within a range
        public Func<Si55xxPLLConfig, HertzRangeDouble> Other_Range;
        /// <summary>
        /// Returns the default bandwidth for a given PLL; build it with Default_Func so the R-PLL
        /// and input-type cases stay consistent.
        /// </summary>
        public Func<Si55xxPLLConfig, double> Default;

        /// <summary>
        /// Create a function that will return the default PLL bandwidth
        /// given the current device configuration.
        /// </summary>
        public static Func<Si55xxPLLConfig, double> Default_Func(double pll_r_bw, double pll_other_standard, double pll_other_1pps, double pll_other_pp2s) {
            return (pll) => {
                // The R-PLL is tested first, so its default applies even if it also has a 1PPS or
                // PP2S input.
                if (pll.ID == Si55xxPLLID.R) {
                    return pll_r_bw;
                } else {
                    // 1PPS is tested before PP2S, so a PLL reporting both gets the 1PPS default.
                    if (pll.Has_1PPS_Input) {
                        return pll_other_1pps;
                    } else if (pll.Has_PP2S_Input) {
                        return pll_other_pp2s;
                    } else {
                        return pll_other_standard;
                    }
                }
            };
        }

        /// <summary>
        /// Create a function that will return the other PLLs bandwidth range to
        /// be checked given the current device configuration.
        /// </summary>
        public static Func<Si55xxPLLConfig, HertzRangeDouble> Range_Func(double pll_other_min_bw, double pll_other_max_bw, double pll_other_max_bw_1pps, double pll_other_max_bw_pp2s) {
            // The minimum bandwidth is shared by all cases; only the maximum depends on the input
            // type, with 1PPS taking precedence over PP2S.
            return (pll) => {
                if (pll.Has_1PPS_Input) {
                    return new HertzRangeDouble(pll_other_min_bw, pll_other_max_bw_1pps);
                } else if (pll.Has_PP2S_Input) {
                    return new HertzRangeDouble(pll_other_min_bw, pll_other_max_bw_pp2s);
                } else {
                    return new HertzRangeDouble(pll_other_min_bw, pll_other_max_bw);
                }
            };
        }

        /// <summary>
        /// How the R-PLL bandwidth must relate to the bandwidths of the other PLLs.
        /// </summary>
        public enum BandwidthRatioCheckMode {
            R_10x_Higher_Than_Others,
            R_10x_Higher_Or_Lower_Than_Others,
        }
    }
}
