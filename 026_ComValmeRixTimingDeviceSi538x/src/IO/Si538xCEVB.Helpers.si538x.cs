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

        // Initialize_Board's names for the setups: the DUT signal tables and the voltage-mux
        // tables. The obfuscator's names run W, Z, A, F, K, L, O, G, B, R, Y, I, D, Q, S, J, E,
        // H, C, M, U in declaration order (027's TMK); S to U are these seven, in the order the
        // signal tables and then the mux tables stand in these files.
        private void SJ() { AddDefaultDUT_Signals_Si5380(); }
        private void JJ() { Initialize_DUT_Signals(); }
        private void EJ() { Setup_Voltage_Muxes_EB4_To_EB7P(); }
        private void HJ() { Setup_Voltage_Muxes_EB5P_1(); }
        private void CJ() { Setup_Voltage_Muxes_EB5P_2(); }
        private void MJ() { Setup_Voltage_Muxes_EB7_8(); }
        private void UJ() { Setup_Voltage_Muxes_EB8_Rev_1_0(); }

        /// <summary>A filter of the addresses the DUT may be written at (LL).</summary>
        public interface IDUTWriteFilter
        {
            bool Allow_Write_To_Address(uint address);
        }

        // Allow_DUT_Write_To_Address asks it when there is one; nothing in the code sets one, so
        // every address may be written.
        private IDUTWriteFilter LL = null;

        /// <summary>Measure_Regulator's measurement of one regulator (ZZ) on this board (WZ).</summary>
        private sealed class LGF
        {
            public Si538xCEVB WZ;
            public RegulatorID ZZ;

            public RegulatorMeasurement AZ()
            {
                return WZ.Measure_Regulator_2pin_Scheme(ZZ);
            }
        }
    }
}

namespace Q
{
    /// <summary>A.AGL, the formatted exception, under the name the CEVB's signal table throws.</summary>
    internal class AGL : A.AGL
    {
        public AGL(string format, params object[] args) : base(format, args) { }
    }
}
