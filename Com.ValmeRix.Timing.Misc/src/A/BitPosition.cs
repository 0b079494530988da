/*
 * Locates bit number bit, counted from the array's last byte: length 4, bit 10 gives byte 2, bit
 * 2.
 */
namespace A
{
    public class BitPosition
    {
        public readonly int ByteIndex;
        public readonly int BitIndex;
        public BitPosition(int length, int bit)
        {
            this.ByteIndex = length - (bit / 8) - 1;
            this.BitIndex = bit % 8;
        }
    }
}
