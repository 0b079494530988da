/*
 * Names the DCO dividers; the A.DFL strings differ from the member names for MRV, IDA and IDB.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxDCODividerID
    {
        [A.DFL("MR")]
        MRV,

        [A.DFL("MA")]
        MA,

        [A.DFL("MB")]
        MB,

        [A.DFL("NA")]
        IDA,

        [A.DFL("NB")]
        IDB
    }
}
