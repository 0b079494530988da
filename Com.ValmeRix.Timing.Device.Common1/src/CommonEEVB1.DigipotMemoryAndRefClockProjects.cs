namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	using System;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.USBXp;

    /// <summary>
    /// Base class for Emulate an EVB using Common Platform 1
    /// </summary>
    public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> : CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables, CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>, ICommonEEVB1
        where TRegulatorID : struct // enum
        where TDUTSignalID : struct // enum
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
        where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
        where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
        where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
        where TDesign : ISingleDeviceDesign
	{
		#region Read/Write Register

        #region Memory Mode

		const byte MemoryMode_Memory =  128;
		const byte MemoryMode_None   =    0;
		const byte MemoryAddress_Memory = 8;

#if false // repeated: built from CommonEEVB1.EmbeddedDUTsAndSetup.cs (the digipot numbering its callers use)
		/// <summary>
		/// Selects RAM or non-volatile memory mode for one digipot by writing its mode byte at
		/// register 8 on I2C bus 0, then caches the choice in Digipot_Memory_Mode; the cache is
		/// updated only after the write returns without throwing.
		/// </summary>
		public void Set_Digipot_Memory_Mode( int digipot_id, MemoryType memory_type )
		{
            Run_And_Log_Void( null, () =>
            {
                const string method = "Set_Digipot_Memory_Mode";
                // Valid digipot ids are 1 through 7; anything else throws before any bus traffic.
                if ( digipot_id < 1 || digipot_id > 7 )
                {
                    throw new ArgumentException( method, "digipot_id : must be 1 .. " + 7.ToString() );
                }
                byte data = memory_type == MemoryType.Memory ? MemoryMode_Memory : MemoryMode_None;
                // The digipot id maps to its I2C device address.
                byte register_address = Si532x_Si522x_I2C_7bit_Addressing( digipot_id );
                I2C_Write(   I2CBus.I2C_0, register_address, MemoryAddress_Memory, data );
                Digipot_Memory_Mode[digipot_id] = memory_type;
            } );
		}
#endif

		/// <summary>
		/// Reads the mode back from the device rather than from the Digipot_Memory_Mode cache.
		/// </summary>
		public MemoryType Get_Digipot_Memory_Mode( int digipot_id )
		{
            return Run_And_Log_And_Return( null, () =>
            {
                const string method = "Get_Digipot_Memory_Mode";
                if ( digipot_id < 1 || digipot_id > 7 )
                {
                    throw new ArgumentException( method, "digipot_id : must be 1 .. " + 7.ToString() );
                }
                byte register_address = Si532x_Si522x_I2C_7bit_Addressing( digipot_id );
                // Reads 9 bytes from offset 0 so that index 8 is the mode byte written at
                // MemoryAddress_Memory.
                byte[] values = I2C_Read_Register( I2CBus.I2C_0, register_address, 0, 9);
                byte mode = values[8];
                MemoryType memory_type;
                // Only the two values this class writes are accepted; any other mode byte throws
                // instead of being guessed.
                if ( mode == MemoryMode_Memory )
                {
                    memory_type = MemoryType.Memory;
                }
                else if ( mode == MemoryMode_None )
                {
                    memory_type = MemoryType.Volatile;
                }
                else
                {
                    throw new Exception( "Unexpected Digipot Mode: digipot " + digipot_id + " mode was " + mode );
                }
                return memory_type;
            } );
		}
        #endregion

        #region Si5338/Si5346
        #region Si5338

        #region Read/Write Device Project

        #region Write
        /// <summary>
        /// Project and design writes for the embedded Si5338 and Si5346 go through the same locked,
        /// logged wrapper as register access.
        /// </summary>
        public void Write_Si5338_Project( string project )
        {
            Run_And_Log_Void( null, () => Embedded_DUT_Driver( CommonEEVB1.EmbeddedDUT.Si5338 ).Write_Project( project ) );
        }
        public void Write_Si5338_Design( ISingleDeviceDesign design )
        {
            Run_And_Log_Void( null, () => Embedded_DUT_Driver( CommonEEVB1.EmbeddedDUT.Si5338 ).Write_Design( design ) );
        }
        #endregion

        #endregion
        #endregion
        
        #region Si5346

        #region Read/Write Device Project

        #region Write
        public void Write_Si5346_Project( string project )
        {
            Run_And_Log_Void( null, () => Embedded_DUT_Driver( CommonEEVB1.EmbeddedDUT.Si5346 ).Write_Project( project ) );
        }
        public void Write_Si5346_Design( ISingleDeviceDesign design )
        {
            Run_And_Log_Void( null, () => Embedded_DUT_Driver( CommonEEVB1.EmbeddedDUT.Si5346 ).Write_Design( design ) );
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #endregion
    }
}
