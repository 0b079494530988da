using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxHoldoverReferenceType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Use TCXO in holdover mode
        /// </summary>
        TCXO,

        /// <summary>
        /// Use OCXO in holdover mode
        /// </summary>
        OCXO,

        // The holdover-reference view's choices (values of their own).
        AUTO,
        OPER,
        NCO
    }
}
