using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// The object that Si538xCEVB's constructor creates and keeps in its KF field; nothing reads
    /// it, and the code holds no more of it.
    /// </summary>
    internal sealed class FGF
    {
    }

    public partial class Si538xCEVB
    {
        /// <summary>
        /// Offline: the board that carries the part is looked up in the board list, as the other
        /// families' CEVBs do, and the board is set up with its ID code.
        /// </summary>
        public Si538xCEVB(Si538xMCU mcu, PartID part_id) : base(mcu)
        {
            this.KF = new FGF();
            this.OG = 10;
            base.Tables = new InfoTables();
            byte? board_id = null;
            foreach (BoardInfo board in new BoardInfoList())
                if (board.Part_ID == part_id) { board_id = board.ID_Code; break; }
            this.Initialize_Board(board_id);
        }

        /// <summary>A filter of the addresses the DUT may be written at (LL).</summary>
        public interface IDUTWriteFilter
        {
            bool Allow_Write_To_Address(uint address);
        }

        // Allow_DUT_Write_To_Address asks it when there is one; nothing in the code sets one, so
        // every address may be written.
        private IDUTWriteFilter LL = null;

        /// <summary>Measure_Regulator's measurement of one regulator on this board.</summary>
        private sealed class TwoPinRegulatorMeasurer
        {
            public Si538xCEVB Owner;
            public RegulatorID Regulator;

            public RegulatorMeasurement Measure()
            {
                return Owner.Measure_Regulator_2pin_Scheme(Regulator);
            }
        }
    }
}
