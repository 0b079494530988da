/*
 * Holds a 16-bit register address together with its page and in-page register split, computed once
 * in either constructor and then read-only through private setters; ToString shows all three in
 * hex.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class PagedAddress16
    {
        #region private fields

        private ushort address;

        private byte page;

        private byte reg;

        #endregion

        #region constructors & finalizers

        /// <param name="page_size">256 for Si5332 C code, 128 for Si53X8 C code</param>
        public PagedAddress16(ushort address, uint page_size = 256)
        {
            this.Address = address;
            // With the default size 256, address 0x1234 gives page 0x12 and reg 0x34; with size
            // 128, page 0x24 and reg 0x34. The byte casts keep only the low 8 bits, and page_size
            // must be nonzero.
            this.Page = (byte)(address / page_size);
            this.Reg = (byte)(address % page_size);
        }

        public PagedAddress16(byte page, byte reg, uint page_size = 256)
        {
            this.Page = page;
            this.Reg = reg;
            // Reverses the split: page 0x12 and reg 0x34 with size 256 give 0x1234. Reg is not
            // checked against page_size, and the sum is cast to ushort.
            this.Address = (ushort)(page * page_size + reg);
        }

        #endregion

        #region public properties

        public ushort Address
        {
            get
            {
                return address;
            }

            private set
            {
                address = value;
            }
        }

        public byte Page
        {
            get
            {
                return page;
            }

            private set
            {
                page = value;
            }
        }

        public byte Reg
        {
            get
            {
                return reg;
            }

            private set
            {
                reg = value;
            }
        }



        #endregion

        #region public methods

        public override string ToString()
        {
            return "0x{0:X2} (0x{1:X2}, 0x{2:X2})".F(Address, Page, Reg);
        }
        #endregion
    }

}
