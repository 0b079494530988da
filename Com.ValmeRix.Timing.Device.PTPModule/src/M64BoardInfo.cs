/*
 * Describes a fixed board type with two PTP ports and no clock inputs, outputs, PLLs or SyncE, so
 * every answer is a constant. Frequency and port queries return four FREQOUT values and two ports.
 * The PLL, input and output-type queries give empty results. It can act as PTP master and slave
 * but not as a boundary clock. Bind keeps the shared config, but none of the properties read it,
 * so answers are the same before and after binding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    // Misc here is the base library's, not Com.ValmeRix.Timing.Device.PTPModule.Misc.
    using Misc = Com.ValmeRix.Timing.Misc;

    public class M64BoardInfo : IMxxBoardInfo, IAccuTimeBindableProperty
    {
        private PTPModuleConfig Config;


        #region IMxx Members

        public MxxBoardType Board_Type
        {
            get { return MxxBoardType.M64; }
        }
        #region Num_Inputs
        public int Num_Inputs
        {
            get { return 0; }
        }
        #endregion
        #region Num_Outputs
        public int Num_Outputs
        {
            get { return 0; }
        }
        #endregion
        #region Num_Ports
        public int Num_Ports
        {
            get { return 2; }  // PTP
        }
        #endregion
        #region Supports_SyncE
        bool IMxxBoardInfo.Supports_SyncE
        {
            get { return false; }
        }
        #endregion
        #region Output_Frequencies
        /// <summary>
        /// Returns an empty sequence for any PLL argument. This matches Supported_PLLs being empty,
        /// so a caller that loops over PLLs and their frequencies gets nothing.
        /// </summary>
        public IEnumerable<Misc.RationalFraction> Fixed_Output_Frequencies(MxxPLL pll)
        {
            return Enumerable.Empty<Misc.RationalFraction>();
        }
        #endregion
        #region Input_Frequencies
        #endregion
        #region Supports_Input_Frequencies(Dispatcher method)

        /// <summary>
        /// This explicit interface member is reachable only through an IMxxBoardInfo reference. It
        /// returns empty for every pin_id, including pin numbers that the M88 version rejects with
        /// an exception.
        /// </summary>
        IEnumerable<Misc.RationalFraction> IMxxBoardInfo.Fixed_Input_Frequencies(int pin_id)
        {
            return Enumerable.Empty<Misc.RationalFraction>();
        }

        #endregion
        #region Supported_PLLs
        public IEnumerable<MxxPLL> Supported_PLLs
        {
            get { return Enumerable.Empty<MxxPLL>(); }
        }
        #endregion
        #region FREQOUT
        /// <summary>
        /// A new array is built on every read, so callers may change it freely. The same four
        /// values are listed by M68 and M88.
        /// </summary>
        public IEnumerable<Misc.RationalFraction> FREQOUT_Frequencies
        {
            get { 
                return 
                    new Misc.RationalFraction[] {
                        new Misc.RationalFraction(5000000),
                        new Misc.RationalFraction(10000000),
                        new Misc.RationalFraction(20000000),
                        new Misc.RationalFraction(25000000)
                    };
            }
        }
        #endregion
        #region Ports
        public IEnumerable<MxxPort> Supported_Ports
        {
            get { 
                return new MxxPort[] { 
                    MxxPort.Port1,
                    MxxPort.Port2
                }; }
        }
        #endregion
        #region Output_Types
        /// <summary>
        /// Returns a new, empty dictionary each time, so callers see no output types and changes
        /// they make are not kept.
        /// </summary>
        public Dictionary<MxxOutputType, IEnumerable<MxxOutputVoltage>> Supported_Output_Types
        {
            get
            {
                return new Dictionary<MxxOutputType, IEnumerable<MxxOutputVoltage>>();
            }
        }
        #endregion
        #region Supports_1588_App
        public bool Has_Master_Support
        {
            get { return true; }
        }
        #endregion
        #region Supports_Boundary_Mode
        /// <summary>
        /// This flag is the only capability on which M64 differs from M68.
        /// </summary>
        public bool Has_Boundary_Support
        {
            get { return false; }
        }
        #endregion
        #region Supports_1588_Slave
        public bool Has_Slave_Support
        {
            get { return true; }
        }
        #endregion

        #endregion

        #region IAccuTimeBindableProperty Members

        /// <summary>
        /// Only stores the reference. A later call replaces it.
        /// </summary>
        public void Bind(PTPModuleConfig config)
        {
            Config = config;
        }

        #endregion
    }
}
