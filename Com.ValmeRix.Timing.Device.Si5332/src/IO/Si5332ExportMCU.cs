/*
 * Turns I2C traffic into C source text instead of driving a bus: writes and register waits are
 * appended to String_Builder as I2C_Transmit calls and polling loops. Reads alone still go to the
 * base class.
 */
using System.Text;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332ExportMCU : Si5332CEVBMCU
    {
        public string Comment_String = "//";
        public Si5332ExportMCU() : base(true)
        {
            String_Builder = new StringBuilder();
        }

        public StringBuilder String_Builder { get; set; }

        public override void I2C_Send_Message(byte i2c_bus, bool ignore_ack_nack, params byte[] data)
        {
            // A message send becomes only a comment line holding the formatted bytes. The bus
            // number and ack flag are dropped.
            String_Builder.Append("\t//Sending clock configuration to I2C" + HexFormat.Format24.Format(data) + "\r\n");
        }
        public override byte[] I2C_Read(byte i2c_bus, byte i2c_slave_address, byte number_bytes_to_read)
        {
            // Reads are not recorded in the text and pass straight to the base class.
            return base.I2C_Read(i2c_bus, i2c_slave_address, number_bytes_to_read);
        }
        public override void I2C_Write(byte i2c_bus, byte i2c_slave_address, params byte[] data)
        {
            String_Builder.Append(string.Format("\tI2C_Transmit(0x{0:X2}, {1});\r\n".ToString(), i2c_slave_address, HexFormat.Format24.Format(data)));
        }
        public void I2C_Wait_Until_Value(byte i2c_slave_address, byte address, byte value, byte mask, string comment = "")
        {
            if (!string.IsNullOrEmpty(comment))
                String_Builder.Append(Comment_String + " " + comment + "\r\n");
            // Emits a loop that spins until the masked register equals value. Mask and value carry
            // no format, so they print in decimal: mask 4 and value 4 give "& 4) != 4".
            String_Builder.Append(string.Format("\twhile (((I2C_Receive_Single(0x{0:X2}, 0x{1:X2})) & {3}) != {2}); //Wait for value\r\n".ToString(), i2c_slave_address, address, value, mask));
        }
    }
}
