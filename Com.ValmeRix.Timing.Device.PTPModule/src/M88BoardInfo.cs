/*
 * Describes a board with three inputs, five outputs, two PTP ports, SyncE and three PLLs. Unlike
 * M64 and M68, it answers frequency queries from real tables. Fixed_Output_Frequencies depends on
 * state: it looks up the PLL's frequency plan in the config given to Bind, so Bind must be called
 * first. Input frequencies depend only on the pin number. The output-type query lists allowed
 * voltages per signalling type. Getters build new arrays and dictionaries on each call, so callers
 * may change them without affecting later answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    // Misc here is the base library's, not Com.ValmeRix.Timing.Device.PTPModule.Misc.
    using Misc = Com.ValmeRix.Timing.Misc;

    public class M88BoardInfo : IMxxBoardInfo, IAccuTimeBindableProperty
    {
        /// <summary>
        /// Set only through Bind. Fixed_Output_Frequencies dereferences it, so calling that method
        /// before Bind throws NullReferenceException.
        /// </summary>
        [XmlIgnoreAttribute()]
        private PTPModuleConfig Config;


        #region IMxx Members

        public MxxBoardType Board_Type
        {
            get { return MxxBoardType.M88; }
        }
        #region Num_Inputs
        public int Num_Inputs
        {
            get { return 3; }
        }
        #endregion
        #region Num_Outputs
        public int Num_Outputs
        {
            get { return 5; }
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
            get { return true; }
        }
        #endregion
        #region Output_Frequencies
        public IEnumerable<Misc.RationalFraction> Fixed_Output_Frequencies(MxxPLL pll)
        {
            // Single throws if Config.PLLs has no entry for this PLL or more than one. Exactly one
            // configured entry per PLL is required.
            var pll_config = Config.PLLs.Single(p => p.PLL == pll);

            // The set of output frequencies follows the PLL's plan. For example, a PLL on TenG
            // offers four values, from 8000 to 156250000. Every plan includes 8000.
            switch (pll_config.Frequency_Plan)
            {
                case PLLFrequencyPlan.OneG:
                    return new Misc.RationalFraction[] { 
                                new Misc.RationalFraction(8000), 
                                new Misc.RationalFraction(10000000), 
                                new Misc.RationalFraction(20000000), 
                                new Misc.RationalFraction(25000000), 
                                new Misc.RationalFraction(125000000) 
                            };
                case PLLFrequencyPlan.TenG:
                    return new Misc.RationalFraction[] { 
                                new Misc.RationalFraction(8000), 
                                new Misc.RationalFraction(25000000), 
                                new Misc.RationalFraction(125000000), 
                                new Misc.RationalFraction(156250000) 
                            };
                case PLLFrequencyPlan.SDH:
                    return new Misc.RationalFraction[] { 
                                new Misc.RationalFraction(8000), 
                                new Misc.RationalFraction(19440000), 
                                new Misc.RationalFraction(155520000) 
                            };
                case PLLFrequencyPlan.PDH:
                    return new Misc.RationalFraction[] {
                                new Misc.RationalFraction(8000), 
                                new Misc.RationalFraction(1544000), 
                                new Misc.RationalFraction(2048000)
                            };
                // A plan value outside the four handled cases throws rather than returning an
                // empty list.
                default:
                    throw new Exception("Unsupported PLL Frequency Plan");
            }

        }
        #endregion
        #region Input_Frequencies
        #endregion
        #region Supports_Input_Frequencies(Dispatcher method)

        /// <summary>
        /// This method is public here, unlike the explicit implementations on M64 and M68, so it
        /// can be called on an M88BoardInfo directly.
        /// </summary>
        public IEnumerable<Misc.RationalFraction> Fixed_Input_Frequencies(int pin_id)
        {
            // Pins are numbered from 1. Pins 1 to 3 take the full list of ten frequencies, and
            // pins 4 and 5 take only 8000. Any other id, such as 0 or 6, falls through to the
            // exception below.
            switch (pin_id)
            {
                case 1:
                case 2:
                case 3:
                    return new Misc.RationalFraction[] { 
                        new Misc.RationalFraction(8000), 
                        new Misc.RationalFraction(1544000), 
                        new Misc.RationalFraction(2048000), 
                        new Misc.RationalFraction(10000000), 
                        new Misc.RationalFraction(19440000), 
                        new Misc.RationalFraction(20000000), 
                        new Misc.RationalFraction(25000000), 
                        new Misc.RationalFraction(125000000), 
                        new Misc.RationalFraction(155520000), 
                        new Misc.RationalFraction(156250000) 
                    };
                case 4:
                case 5:
                    return new Misc.RationalFraction[] { 
                        new Misc.RationalFraction(8000)  // Sync pulse only
                    };
            }
            throw new Exception(String.Format("Unsupported Input Pin ID: {0}", pin_id));
        }

        #endregion
        #region Supported_PLLs
        public IEnumerable<MxxPLL> Supported_PLLs
        {
            get {
                // Only these three PLLs are reported. Fixed_Output_Frequencies still accepts any
                // MxxPLL for which Config.PLLs has an entry.
                return new MxxPLL[] {MxxPLL.DSPLLA, MxxPLL.DSPLLC, MxxPLL.DSPLLD};
            }
        }
        #endregion
        #region FREQOUT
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
        /// Builds a new dictionary on every read. LVDS and LVCMOS allow three voltages each, while
        /// LVPECL allows only ThreeP3 and TwoP5.
        /// </summary>
        public Dictionary<MxxOutputType, IEnumerable<MxxOutputVoltage>> Supported_Output_Types
        {
            get
            {
                Dictionary<MxxOutputType, IEnumerable<MxxOutputVoltage>> supported_type_dict =
                    new Dictionary<MxxOutputType, IEnumerable<MxxOutputVoltage>>();

                supported_type_dict.Add(MxxOutputType.LVDS, new MxxOutputVoltage[] { 
                    MxxOutputVoltage.ThreeP3,
                    MxxOutputVoltage.TwoP5,
                    MxxOutputVoltage.OneP8
                });
                supported_type_dict.Add(MxxOutputType.LVPECL, new MxxOutputVoltage[] { 
                    MxxOutputVoltage.ThreeP3,
                    MxxOutputVoltage.TwoP5
                });
                supported_type_dict.Add(MxxOutputType.LVCMOS, new MxxOutputVoltage[] { 
                    MxxOutputVoltage.ThreeP3,
                    MxxOutputVoltage.TwoP5,
                    MxxOutputVoltage.OneP8
                });
                return supported_type_dict;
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
        public bool Has_Boundary_Support
        {
            get { return true; }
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
        /// Must run before Fixed_Output_Frequencies. A later call replaces the config that method
        /// reads.
        /// </summary>
        public void Bind(PTPModuleConfig config)
        {
            Config = config;
        }

        #endregion
    }
}
