/*
 * Decides which input clocks take part in loss-of-signal monitoring, marks inputs and outputs as
 * used with frequency expressions and PLL assignments, applies PLL edits, and answers DCO
 * questions for an Si538x design. The Enable_Input overloads converge: index forms look up the
 * input's name, PLL-ID forms convert to DSPLL indexes, and the name-based forms write the input
 * config and then call Assign_Input_PLLs. The DCO queries depend on DCO_Scheme, and
 * Is_DCO_Configurable gates every per-index enable lookup. Assignable_N_Dividers combines the
 * config's N divider enable flags with one PLL's selections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Core.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles> {

        /// <summary>
        /// On Si5348 the list is built in groups: IN0/IN1 inputs first, then IN2/IN3 when allowed,
        /// then the reference last; other architectures return every input in config order. For
        /// example, an Si5348 below die B0 with filtering on yields IN0a, IN0b, IN1a, IN1b, Ref.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "1")]
        public List<ISi538xInputPortClock> LOS_Clocks(bool filter_by_device_rev) {
            List<ISi538xInputPortClock> ret = new List<ISi538xInputPortClock>();
            if (Design.Arch_ID == Si538xArchID.Si5348) {
                ret.AddRange(Design.Config.Inputs.Items.Where(i => i.Type == Si538xClockInputConfigType.IN0a || i.Type == Si538xClockInputConfigType.IN0b || i.Type == Si538xClockInputConfigType.IN1a || i.Type == Si538xClockInputConfigType.IN1b));
                // IN2/IN3 are included on B0 or later dies, or on any die when the caller turns
                // revision filtering off.
                if (Design.Die_Revision >= Si538xDieRevision.B0 || !filter_by_device_rev) {
                    ret.AddRange(Design.Config.Inputs.Items.Where(i => i.Type == Si538xClockInputConfigType.IN2a || i.Type == Si538xClockInputConfigType.IN2b || i.Type == Si538xClockInputConfigType.IN3a || i.Type == Si538xClockInputConfigType.IN3b));
                }
                ret.Add(Design.Config.Ref);
            } else {
                ret.AddRange(Design.Config.Inputs);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the index to the input's name and reuses the name overload, so PLL assignments
        /// are left untouched.
        /// </summary>
        public void Enable_Input(int clock_index, Si538xInputBufferMode buffer_mode, string freq_expression) {
            Si538xClockInputConfig cfg = Design.Config.Inputs[clock_index];
            Enable_Input(cfg.Name, buffer_mode, freq_expression);
        }

        /// <summary>
        /// Leaves the buffer mode as it is. Assign_Input_PLLs replaces every assignment, so an
        /// empty index list unassigns the input from all PLLs.
        /// </summary>
        public override void Enable_Input(string clock_name, string freq_expression, params int[] pll_indexes_assigned_to) {
            Si538xClockInputConfig input = Design.Config.Inputs[clock_name];
            input.Frequency_User = freq_expression;
            input.Mode = ClockConfigMode.Used;
            Assign_Input_PLLs(clock_name, pll_indexes_assigned_to);
        }

        /// <summary>
        /// Writes only buffer mode, frequency and mode; any existing PLL Assigned flags stay as
        /// they were.
        /// </summary>
        public void Enable_Input(string clock_name, Si538xInputBufferMode buffer_mode, string freq_expression) {
            Si538xClockInputConfig input = Design.Config.Inputs[clock_name];
            input.Buffer_Mode = buffer_mode;
            input.Frequency_User = freq_expression;
            input.Mode = ClockConfigMode.Used;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void Enable_Input(int clock_index, Si538xInputBufferMode buffer_mode, string freq_expression, params int[] pll_indexes_assigned_to) {
            Si538xClockInputConfig cfg = Design.Config.Inputs[clock_index];
            Enable_Input(cfg.Name, buffer_mode, freq_expression, pll_indexes_assigned_to);
        }

        /// <summary>
        /// The input is enabled before its PLL assignments are rewritten.
        /// </summary>
        public void Enable_Input(string clock_name, Si538xInputBufferMode buffer_mode, string freq_expression, params int[] pll_indexes_assigned_to) {
            Enable_Input(clock_name, buffer_mode, freq_expression);
            Assign_Input_PLLs(clock_name, pll_indexes_assigned_to);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void Assign_Input_PLLs(string clock_name, params int[] pll_indexes_assigned_to) {
            for (int i = 0; i < Design.Part.Num_PLLs; ++i) {
                Design.Config.PLLs[i].Inputs[clock_name].Assigned = pll_indexes_assigned_to.Contains(i);
            }//for pi
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void Enable_Input(int clock_index, Si538xInputBufferMode buffer_mode, string freq_expression, params Si538xPLLID[] plls_assigned_to) {
            // PLL IDs are turned into DSPLL indexes and passed to the int[] overload, which does
            // the enabling and assignment.
            Enable_Input(clock_index, buffer_mode, freq_expression, plls_assigned_to.To_DSPLL_Indexes());
        }

        public void Enable_Input(string clock_name, Si538xInputBufferMode buffer_mode, string freq_expression, params Si538xPLLID[] plls_assigned_to) {
            Enable_Input(clock_name, buffer_mode, freq_expression, plls_assigned_to.To_DSPLL_Indexes());
        }

        /// <summary>
        /// The int is cast straight to Si538xPLLID, so index n becomes the ID whose numeric value
        /// is n.
        /// </summary>
        public void Enable_Output(int clock_index, string freq_expression, int pll_index_assigned_to) {
            base.Enable_Output(clock_index, freq_expression, (Si538xPLLID)pll_index_assigned_to);
        }

        public void Enable_Output(string clock_name, string freq_expression, int pll_index_assigned_to) {
            base.Enable_Output(clock_name, freq_expression, (Si538xPLLID)pll_index_assigned_to);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void Edit_PLL(Si538xPLLEdit edit) {
            // An index at or beyond the PLL count throws ArgumentOutOfRangeException naming the
            // part.
            if (edit.Index >= Design.Config.PLLs.Count) {
                throw new ArgumentOutOfRangeException("edit", String.Format("PLL index out of range {0} of {1} ({2})", edit.Index, Design.Config.PLLs.Count, Design.Part_Name));
            }
            Si538xPLLConfig pll_config = Design.Config.PLLs[edit.Index];
            // Edits are rejected for a PLL that is not in use.
            if (pll_config.Is_Used == false) {
                throw new ArgumentException("PLL is unused. Cannot edit " + pll_config.Name);
            }
            if (edit.Bandwidth != null) {
                // Each bandwidth-type change calls the backup helper before its value is
                // overwritten.
                Backup_Input_Indexes_For_PLL_Config_If_First_Time(pll_config);
                pll_config.Bandwidth = (double)edit.Bandwidth;
            }
            if (edit.Fastlock_Bandwidth != null) {
                Backup_Input_Indexes_For_PLL_Config_If_First_Time(pll_config);
                pll_config.Fastlock_Bandwidth = (double)edit.Fastlock_Bandwidth;
            }
            if (edit.Holdover_Bandwidth != null) {
                Backup_Input_Indexes_For_PLL_Config_If_First_Time(pll_config);
                pll_config.Holdover_Bandwidth = (double)edit.Holdover_Bandwidth;
            }
            // Thresholds go to the LOL monitor entry at the PLL's Index rather than to the PLL
            // config, and no backup call is made for them.
            if (edit.Set_Threshold != null) {
                Design.Config.Monitor.LOL[pll_config.Index].Set_Threshold = (double)edit.Set_Threshold;
            }
            if (edit.Clear_Threshold != null) {
                Design.Config.Monitor.LOL[pll_config.Index].Clear_Threshold = (double)edit.Clear_Threshold;
            }
        }

        /// <summary>
        /// Unconfigurable indexes report false without reading the Dividers list.
        /// </summary>
        public bool Is_DCO_Enabled(int pll_or_n_index) {
            if (Is_DCO_Configurable(pll_or_n_index)) {
                return base.Config.DCO.Dividers[pll_or_n_index].Enable;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Only the MOuter scheme can report true here. Unlike Is_DCO_Enabled(int), this skips
        /// Is_DCO_Configurable, checking only that the index is within the Dividers count.
        /// </summary>
        public bool Is_DCO_Mx_Enabled(int pll_index) {
            if (DCO_Scheme == Si538xDCOScheme.MOuter) {
                if (pll_index < Design.Config.DCO.Dividers.Count) {
                    return Design.Config.DCO.Dividers[pll_index].Enable;
                }
            }
            return false;
        }

        /// <summary>
        /// MOuter checks each available PLL and N checks each possible N divider, returning true at
        /// the first enabled one. NotSupported gives false, and any other scheme throws.
        /// </summary>
        public bool Is_DCO_Enabled() {
            switch (DCO_Scheme) {
                case Si538xDCOScheme.NotSupported:
                    return false;
                case Si538xDCOScheme.MInner:
                    // MInner reads divider 0 directly because Is_DCO_Configurable returns false
                    // for MInner outside Si5381, so the per-index form would always give false.
                    return base.Config.DCO.Dividers[0].Enable;
                case Si538xDCOScheme.MOuter: {
                        for (int i = 0; i < Num_PLLs_Avail; ++i) {
                            if (Is_DCO_Enabled(i)) {
                                return true;
                            }
                        }
                        return false;
                    }
                case Si538xDCOScheme.N: {
                        for (int i = 0; i < Max_Num_N_Dividers; ++i) {
                            if (Is_DCO_Enabled(i)) {
                                return true;
                            }
                        }
                        return false;
                    }
                default:
                    throw new NotImplementedException();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public bool Is_DCO_Enabled(Si538xClockOutputConfig output) {
            if (Num_PLLs_Avail > 1) {
                Si538xPLLConfig pll_config = output.PLL_Config;
                if (pll_config != null) {
                    return Is_DCO_Enabled(pll_config.Index);
                }
                return false;
            } else {
                if (output.N_Divider != null) {
                    return Is_DCO_Enabled((int)output.N_Divider);
                }
                return false;
            }
        }

        public bool Is_DCO_Configurable(int pll_or_n_index) {

            // Si5381 is settled before the Supports_DCO and scheme checks. Index 1 is configurable
            // only in DSPLLB DCO MB mode, and other indexes only when that mode is off and the PLL
            // is not free-running.
            if (Design.Arch_ID == Si538xArchID.Si5381) {
                if (pll_or_n_index == 1) {
                    return Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled;
                } else {
                    return !Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled && !Is_Free_Run_PLL(pll_or_n_index);
                }
            }
            if ((!Supports_DCO) || (DCO_Scheme == Si538xDCOScheme.MInner)) {
                return false;
            }
            if (Design.Arch_ID == Si538xArchID.Si5348) {
                if (pll_or_n_index == 1) {
                    // Si5348 DCO does not work in DSPLLB
                    return false;
                }
            }
            if (Design.Part_ID == PartID.Si5378) {
                if (pll_or_n_index == (int)Si538xPLLID.C) {
                    // Si5378 DCO does not work in DSPLLC
                    return false;
                }
            }
            // Si5376 excludes both DSPLLA and DSPLLC, so an Si5376 with index 0 gets false here.
            if (Design.Part_ID == PartID.Si5376) {
                if (pll_or_n_index == (int)Si538xPLLID.A || pll_or_n_index == (int)Si538xPLLID.C) {
                    return false;
                }
            }
            // Under MOuter a free-running PLL is excluded; otherwise any index below the available
            // PLL count is configurable.
            if (Num_PLLs_Avail > 1) {
                if (DCO_Scheme == Si538xDCOScheme.MOuter) {
                    if (Is_Free_Run_PLL(pll_or_n_index)) {
                        return false;
                    }
                }
                return pll_or_n_index < Num_PLLs_Avail;
            } else {
                // With a single PLL the index is treated as a DCO divider index and bounded by the
                // Dividers count.
                return pll_or_n_index < base.Config.DCO.Dividers.Count;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), SuppressMessage("Microsoft.Contracts", "CC1055")]
        public IEnumerable<int> Assignable_N_Dividers(int pll_i) {
            return from i in Enumerable.Range(0, Config.N_Dividers.Count)
                   where Config.N_Dividers[i].Enabled && Design.Config.PLLs[pll_i].N_Dividers[i].Selected
                   select i;
        }

        /// <summary>
        /// Uses the PLL that PLL_Index_That_Multiple_N_Dividers_Are_On reports.
        /// </summary>
        public IEnumerable<int> Assignable_N_Dividers() {
            return Assignable_N_Dividers(this.PLL_Index_That_Multiple_N_Dividers_Are_On);
        }

    }

}
