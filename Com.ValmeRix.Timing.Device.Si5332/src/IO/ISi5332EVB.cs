using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    /// <summary>
    /// Adds DUT power cycling to the shared board and output regulator interfaces.
    /// </summary>
    public interface ISi5332EVB : ICommonEVB1, IEVBWithOutputRegulators
    {
        #region "Public Methods"

        /// <summary>
        /// Power cycles the DUT.
        /// </summary>
        /// <exception cref="ArgumentException">If invalid argument passed.</exception>
        /// <exception cref="InvalidOperationException">If hardware is not initialized.</exception>
        /// <exception cref="Exception">Unexpected exception occurred.</exception>
        void DUT_Power_Cycle();
        #endregion
    }
}
