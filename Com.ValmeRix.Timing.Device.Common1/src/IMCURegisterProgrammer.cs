namespace Com.ValmeRix.Timing.Device.Common1.IO {
    /// <summary>
    /// Register programmer for direct control of the MCU's memory and register space
    /// </summary>
    public interface IMCURegisterProgrammer {
        /// <summary>
        /// Read the specified number of bytes the specified starting address
        /// </summary>
        /// <param name="start_addr"></param>
        /// <param name="num_bytes"></param>
        /// <returns>values</returns>
        byte[] Read(uint start_addr, int num_bytes);

        /// <summary>
        /// Write 1 or more bytes at the specified starting address
        /// </summary>
        /// <param name="start_addr"></param>
        /// <param name="data"></param>
        void Write(uint start_addr, params byte[] data);
    }
}
