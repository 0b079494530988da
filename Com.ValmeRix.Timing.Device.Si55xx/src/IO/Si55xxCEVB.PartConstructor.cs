using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public partial class Si55xxCEVB
    {
        /// <summary>
        /// A board for the part: the board ID code is the first one listed for the part.
        /// </summary>
        public Si55xxCEVB(Si55xxCEVBMCU mcu, PartID part_id) : base(mcu)
        {
            Tables = new InfoTables(this);
            byte? board_id = null;
            foreach (BoardInfo board in new BoardInfoList())
                if (board.Part_ID == part_id) { board_id = board.ID_Code; break; }
            Initialize(board_id);
        }
    }
}
