namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// One register of a register image: its address and value.
    /// </summary>
    public class RegisterAddrValuePair
    {
        public uint Address;
        public byte Value;

        public override string ToString() { return string.Format("0x{0:X4} = 0x{1:X2}", Address, Value); }
    }
}
