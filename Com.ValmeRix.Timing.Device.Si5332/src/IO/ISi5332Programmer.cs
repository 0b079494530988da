using Com.ValmeRix.Timing.Device.IO;
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    /// <summary>
    /// Not every family supports each call here, per the notes below, so implementations may have
    /// no effect for some parts.
    /// </summary>
    public interface ISi5332Programmer : IRegisterProgrammer
    {
        #region Public Methods
        // Si5332 does not have NVM write. 
        // Si5357 does not have unlock part as it is not locked
        /// <summary>
        /// Temporarily unlock the NVM for write operation.
        /// </summary>
        /// <exception cref="ArgumentException">If invalid argument passed.</exception>
        /// <exception cref="InvalidOperationException">If hardware is not initialized.</exception>
        /// <exception cref="Exception">Unexpected exception occurred.</exception>
        void Unlock_NVM();

        /// <summary>
        /// Temporarily unlock part for write operation.
        /// </summary>
        /// <exception cref="ArgumentException">If invalid argument passed.</exception>
        /// <exception cref="InvalidOperationException">If hardware is not initialized.</exception>
        /// <exception cref="Exception">Unexpected exception occurred.</exception>
        void Unlock_Part();

        /// <summary>
        /// Lock part to protect from further write operation.
        /// </summary>
        /// <exception cref="ArgumentException">If invalid argument passed.</exception>
        /// <exception cref="InvalidOperationException">If hardware is not initialized.</exception>
        /// <exception cref="Exception">Unexpected exception occurred.</exception>
        void Lock_Part();

        /// <summary>
        /// Changes the DUT state.
        /// </summary>
        /// <param name="state">State to change to.</param>
        /// <exception cref="ArgumentException">If invalid argument passed.</exception>
        /// <exception cref="InvalidOperationException">If hardware is not initialized.</exception>
        /// <exception cref="Exception">Unexpected exception occurred.</exception>
        void Change_DUT_State(Si5332DUTState state);
        #endregion Public Methods
    }

    /// <summary>
    /// Values start at one, so zero is not a valid state and a default field holds none of them.
    /// </summary>
    [Serializable]
    public enum Si5332DUTState
    {
        Ready = 0x01,
        Active = 0x02
    }
}
