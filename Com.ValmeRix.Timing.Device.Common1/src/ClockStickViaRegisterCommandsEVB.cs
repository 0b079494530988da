/*
 * Routes the evaluation board's DUT register reads and writes through register commands sent by
 * the MCU. Single-byte reads and writes are wrapped as one-element calls to the multi-byte
 * versions. Those call MCU.Reg_Read and MCU.Reg_Write with the communication mode that the derived
 * class supplies. Writes also pass the burst flag.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.Common1.IO
{
   public abstract class ClockStickViaRegisterCommandsEVB<TDesign> : ClockStickEVB<TDesign>

        where TDesign : Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign
    {
       #region abstract methods

       protected abstract DUTCommunicationMode DUT_Communication_Mode { get; }

       #endregion
        
        #region constructors
        public ClockStickViaRegisterCommandsEVB(CommonMCU1 mcu,Com.ValmeRix.Timing.Device.Misc.PartID part_id) : base (mcu, part_id) { }
        #endregion


        #region protected virtuals
        /// <summary>
        /// Defaults to false; a derived class overrides this to change the burst flag passed to
        /// every Reg_Write.
        /// </summary>
        protected virtual bool Use_SPI_Burst_Write { get { return false; } }
        #endregion

        #region protected overrides


        protected override byte Do_Read_DUT_Byte ( uint address )
        {

            // Reads through the multi-byte path so single and multi-byte reads share one MCU
            // command.
            byte[ ] b = this.Do_Read_DUT_Bytes( address, 1 );

            return b[ 0 ];
        }

        protected override byte[ ] Do_Read_DUT_Bytes ( uint address, int num_bytes )
        {
            // The casts narrow the address to 16 bits and the count to 8 bits before they reach
            // the MCU.
            return this.MCU.Reg_Read( DUT_Communication_Mode, ( ushort ) address, ( byte ) num_bytes);
        }


        protected override void Do_Write_DUT_Byte( uint address, byte data)
        {
            byte[ ] b = new byte[ 1 ] {data};


        Do_Write_DUT_Bytes( address,  b);

        }

        protected override void Do_Write_DUT_Bytes( uint address, params byte[ ] data)
        {
          MCU.Reg_Write( DUT_Communication_Mode, Use_SPI_Burst_Write, ( ushort ) address, data );
        }

        #endregion



    }


}
