/*
 * Describes one board's capabilities: counts of inputs, outputs and ports, which clock roles and
 * SyncE it supports, and which frequencies, PLLs, ports and output types it offers.
 */
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// Bind appears here and in IAccuTimeBindableProperty with the same signature, so one public
    /// method in an implementing class satisfies both.
    /// </summary>
    public interface IMxxBoardInfo : IAccuTimeBindableProperty
    {
        MxxBoardType Board_Type { get; }

        int Num_Inputs { get; }
        int Num_Outputs { get; }
        int Num_Ports { get; }
        bool Supports_SyncE { get; }
        bool Has_Master_Support { get; }
        bool Has_Boundary_Support { get; }
        bool Has_Slave_Support { get; }


        /// <summary>
        /// Fixed output frequencies are looked up per PLL, while input frequencies are looked up by
        /// a numeric input ID.
        /// </summary>
        IEnumerable<RationalFraction> Fixed_Output_Frequencies(MxxPLL pll);
        IEnumerable<RationalFraction> Fixed_Input_Frequencies(int id);
        IEnumerable<RationalFraction> FREQOUT_Frequencies { get; }

        IEnumerable<MxxPLL> Supported_PLLs { get; }
        IEnumerable<MxxPort> Supported_Ports { get; }

        /// <summary>
        /// Each output type maps to the voltages it can use on this board.
        /// </summary>
        Dictionary<MxxOutputType, IEnumerable<MxxOutputVoltage>> Supported_Output_Types { get; }

        void Bind(PTPModuleConfig Config);
    }
}
