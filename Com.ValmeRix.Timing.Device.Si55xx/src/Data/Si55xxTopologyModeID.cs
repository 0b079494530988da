/*
 * Preset topologies are named by reference mode, followed by their PLLs and dividers in order;
 * Custom stands for any arrangement outside these seven.
 */
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxTopologyModeID
    {
        Dual_Ref_DSPLLA_Q_DSPLLB_NA_NB,
        Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB,
        Dual_Ref_DSPLLA_Q_NA_NB,
        Single_Ref_RFPLL_Q_DSPLL_NA_DSPLLB_NB,
        Single_Ref_RFPLL_Q_DSPLLB_NA_NB,
        Single_Ref_RFPLL_Q_NA_DSPLLB_NB,
        Single_Ref_RFPLL_Q_NA_NB,
        Custom,
    }
}
