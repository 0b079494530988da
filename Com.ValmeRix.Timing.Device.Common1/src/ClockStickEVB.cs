namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	using System;
    using System.Linq;
    using System.Threading;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.IO;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.USBXp;


	/// <summary>
	/// Base class that models an EVB using a Common Platform 1 MCU
	/// </summary>
	public abstract class ClockStickEVB<TDesign> : EVB<TDesign>, IRegisterProgrammerMultiByte, IBoard
        where TDesign : ISingleDeviceDesign
	{
        #region Constructor
		/// <summary>
		/// Constructs a ClockStick on the USB of the given MCU, reading the MCU firmware version and board serial number
		/// </summary>
		public ClockStickEVB( CommonMCU1 mcu, PartID part_id )
            : base( mcu.USB )
		{
			// The firmware version and serial number are read once here, so they cost a USB round
			// trip only at construction time.
			MCU = mcu;
            Part_ID = part_id;
            MCU_Firmware_Version = MCU.Firmware_Version;
			MCU_Board_Serial_Number = MCU.Read_Motherboard_Serial_Number(HexFormat.Compact);
        }
        #endregion

		#region MCU-related properties
		private PartID m_Part_ID;
		/// <summary>
		/// Part ID from constructor
		/// </summary>
		public PartID Part_ID
		{
			get { return m_Part_ID; }
			private set { m_Part_ID = value; }
		}

		private CommonMCU1 m_MCU;
		/// <summary>
		/// The Common Platform 1 MCU provided at construction
		/// </summary>
		public CommonMCU1 MCU
		{
			get { return m_MCU; }
			private set { m_MCU = value; }
		}

        private Version m_MCU_Firmware_Version;
        /// <summary>
        /// Saved MCU firmware version, retrieved at constructor
        /// </summary>
        public Version MCU_Firmware_Version
        {
            get { return m_MCU_Firmware_Version; }
            private set { m_MCU_Firmware_Version = value; }
        }

        private string m_MCU_Board_Serial_Number;
        /// <summary>
        /// Saved MCU Board Serial Number, retrieved at constructor
        /// </summary>
		public string MCU_Board_Serial_Number
    	{
    		get { return m_MCU_Board_Serial_Number; }
			private set { m_MCU_Board_Serial_Number = value; }
    	}
        #endregion

        #region Read/Write DUT (from IRegisterProgrammer)

        #region Properties and fields for access to the DUT (device under test)
        /// <summary>
        /// The DUT register that selects the page, address 1 unless a derived class changes it.
        /// </summary>
        protected byte
			PAGE_Register_Address = 1;
        protected abstract int Num_Address_Bytes {get;}
        #endregion

        #region Low level access to the DUT registers, to be implemented by derived classes
		/// <summary>
		/// Reads 1 byte at an address from the DUT
		/// </summary>
        protected abstract byte
            Do_Read_DUT_Byte( UInt32 address );
		/// <summary>
		/// Reads a given number of bytes starting at an address from the DUT
		/// </summary>
        protected abstract byte[]
            Do_Read_DUT_Bytes( UInt32 address, int num_bytes );
		/// <summary>
		/// Writes 1 byte to an address in the DUT
		/// </summary>
        protected abstract void
            Do_Write_DUT_Byte( UInt32 address, byte data );
		/// <summary>
		/// Writes bytes to the DUT starting at an address
		/// </summary>
        protected abstract void
            Do_Write_DUT_Bytes( UInt32 address, params byte[] data );
        #endregion

        #region API as required by IRegisterProgrammer
        public byte
            Read_DUT_Byte( UInt32 address )
        {
            // When Fast_Mode is above zero the debug text is empty so that no formatting is done
            // on fast paths.
            string debug = ( Fast_Mode > 0 ) ? ""
                : string.Format( "Read_DUT_Byte:  Address = {0}", Format_Address( address ) );
            return Run_And_Log_And_Return( debug, () => Do_Read_DUT_Byte( address ) );
        }
        public byte[]
            Read_DUT_Bytes( UInt32 address, int num_bytes )
        {
            string debug = ( Fast_Mode > 0 ) ? ""
                : string.Format( "Read_DUT_Bytes:  Address = {0}, Num_Bytes = {1}", Format_Address( address ), num_bytes );
            return Run_And_Log_And_Return( debug, () => Do_Read_DUT_Bytes( address, num_bytes ) );
        }
        public void
            Write_DUT_Byte( UInt32 address, byte data )
        {
            string debug = ( Fast_Mode > 0 ) ? ""
                : string.Format( "Write_DUT_Byte:  Address = {0}, Data = {1}", Format_Address( address ), data );
			Run_And_Log_Void( debug, () => Do_Write_DUT_Byte( address, data ) );
        }
        public void
            Write_DUT_Bytes( UInt32 address, params byte[] data )
        {
            // The data is logged reversed so the hex string reads most significant byte first,
            // with data[0] as the least significant byte; this reversal affects only the log, not
            // the bytes written.
            string debug = ( Fast_Mode > 0 ) ? "" : string.Format( "Write_DUT_Bytes:  Address = {0}, Data = {1}", 
                Format_Address( address ), 
                Utility.Bytes_To_Hex( data.Reverse().ToArray() ) // so that byte[0] is least significant
            );
			Run_And_Log_Void( debug, () => Do_Write_DUT_Bytes( address, data ) );
        }
        #endregion
        #region internal
		/// <summary>
		/// Every logged operation of this board runs under Lock(), so register reads and writes
		/// from different threads do not interleave on the USB link.
		/// </summary>
		protected override T
		    Run_And_Log_And_Return<T>( string debug, Func<T> action )
        {
			using ( Lock() )
			{
                return base.Run_And_Log_And_Return( debug, action );
			}
        }
		protected override void
		    Run_And_Log_Void( string debug, Action action )
        {
			using ( Lock() )
			{
				base.Run_And_Log_Void( debug, action );
			}
        }
		protected virtual string
			Format_Address( uint address )
		{
			// The address is padded to two hex digits per address byte; for example, 2 address
			// bytes give the format "0x4X8" and the text "0x0012" for address 18.
			int num_address_hex_chars = Num_Address_Bytes * 2;
			// The "X8" in the format string is treated as literal text after the width digits, so
			// the output is the padded address followed by "X8".
			return string.Format( "0x" + num_address_hex_chars.ToString() + "X8", address );
		}
        #endregion
        #endregion

        #region IBoard

		PartID IBoard.Board_ID
		{
			get { return Part_ID;}
		}
		PartID IBoard.Part_ID_Or_Fallback
		{
			get { return Part_ID; }
		} 
		PartFamilyID IBoard.Part_Family_ID
		{
			// Throws if Part_ID has no entry in TimingDeviceGlobals.Parts.
			get { return TimingDeviceGlobals.Parts[Part_ID].Family_ID; }
		}
        #endregion
	}
}
