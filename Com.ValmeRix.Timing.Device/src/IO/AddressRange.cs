/*
 * Holds an inclusive range of unsigned addresses, in which both Start and End count as inside.
 */
namespace Com.ValmeRix.Timing.Device.IO
{
    public class AddressRange
    {
        #region Constructors

        public AddressRange(uint start,uint end)
        {
            Start = start;
            End = end;
        }

        public AddressRange() {}
        #endregion

        #region Public Methods

        /// <summary>
        /// Both ends count, so Start 4 and End 7 give 7 - 4 + 1 = 4. The subtraction is done in
        /// uint before the cast to int.
        /// </summary>
        public int Length { get { return (int)(End - Start) + 1; } }

        public bool Contains(uint addr)
        {
            return addr >= Start && (!(addr > End));
        }

        public override string ToString()
        {
            return string.Format(A.LN.ZZ(11087), Start, End);
        }
        #endregion


        #region Fields

        public uint Start,End;
        #endregion
    }
}
