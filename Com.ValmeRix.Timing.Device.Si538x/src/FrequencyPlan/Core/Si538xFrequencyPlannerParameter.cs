using System;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    // Inside the namespace, so that this alias doesn't clash with the global namespace A.
    using A = Com.ValmeRix.Timing.ComponentModel;

    #region Divider Settings

    /// <summary>
    /// Sets when the /10 divider factor may be used.
    /// </summary>
    public enum Si538xDivideBy10Mode
    {
        /// <summary>
        /// Attribute lines come before the comments; each label is what users see.
        /// </summary>
        [A.DisplayLabel("n/a")]
        // don't apply /10 factor
        NotApplicable = default(int),

        [A.DisplayLabel("enable only N=5 R=10")]
        // allow /10 only with N=5
        NEquals5REquals2,

        [A.DisplayLabel("enable N=10 and N=5")]
        // allow /10 with either N=5 or N=10
        NEquals10REquals1
    }

    /// <summary>
    /// This enum must remain in the same index order as PxMxDividerState1 and PxMxDividerState2
    /// </summary>
    public enum Si538xPxMxDividerState
    {
        /// <summary>
        /// Order must match the related state enums, because values are mapped by index.
        /// </summary>
        IntPIntM = default(int),
        IntPFracM,
        FracPIntM,
        FracPFracM
    }

    /// <summary>
    /// Si538x specific
    /// </summary>
    [Serializable]
    public enum Si538xFreqPlannerPropertyID
    {
        /// <summary>
        /// Serialized by name, so adding entries is safe but renaming breaks stored parameters.
        /// </summary>
        None = default(int),

        /// <summary>
        /// Parameters are grouped as limits for input, phase detector, VCO, DCO and dividers.
        /// </summary>
        Fin_Min_FracP_With_HS_Or_Hold,
        Fin_Min_FracP,

        Fpfd_Min,
        Fpfd_Max,

        Fpfd_Min_With_ZDB,

        Fpfd_Min_IntM,
        Fpfd_Min_IntP,

        /// <summary>
        /// Per-PLL phase detector limits take the place of the general ones for each PLL.
        /// </summary>
        Fpfd_Min_PLLA,
        Fpfd_Max_PLLA,
        Fpfd_Min_PLLB,
        Fpfd_Max_PLLB,
        Fpfd_Min_PLLC,
        Fpfd_Max_PLLC,
        Fpfd_Min_PLLD,
        Fpfd_Max_PLLD,

        Fpfdi_Min,
        Fpfdi_Max,

        Fvco_Min,
        Fvco_Min_For_N_Equals_5,
        Fvco_Max_For_N_Equals_5,
        Fvco_Max,

        /// <summary>
        /// Fvco_Set fixes the VCO frequency instead of searching a range.
        /// </summary>
        Fvco_Set,

        /// <summary>
        /// Max_Num entries cap the number of search variations.
        /// </summary>
        Max_Num_N_Primes_To_Try,

        Fdco_Min_1pps,
        Fdco_Min_With_HS,
        Fdco_Min_With_IO_Delay,

        Fdco_Min,
        Fdco_Max,
        Fdco_Max_1pps,

        Fdco_Min_PLLB,
        Fdco_Max_PLLB,
        // this is for PLLA,PLLC and PLLD 
        Fdco_Min_PLLACD,
        Fdco_Max_PLLACD,

        Fid_Min,
        Fid_Max,

        Min_N,

        Min_Frac_N,

        Allow_R_Equals_1,

        /// <summary>
        /// Applies only when R equals 1.
        /// </summary>
        Min_N_When_R_Equals_1,

        XAXB_Min,
        XAXB_Max,

        Max_Num_Fdco_Variations,
        Max_Num_Fpfd_Variations,
        Max_Num_MXAXB_Variations,

        Max_Num_Int_Mx_Variations,
       
        /// <summary>
        /// Selects which tone scoring version is used.
        /// </summary>
        Tone_Score_Version,
    }

    #endregion
}
