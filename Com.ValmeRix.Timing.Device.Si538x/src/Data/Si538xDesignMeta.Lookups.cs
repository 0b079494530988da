/*
 * Gives per-part lookups over the design's config: outputs filtered by domain, the fixed SSU
 * outputs of each part, digital inputs, ref/input lookup by port, and PLL sets filtered by use,
 * free-run state or assignability. Most methods return lazy sequences, so they read the config
 * each time they are enumerated rather than when they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles>
    {
        /// <summary>
        /// Keeps only the outputs from Assigned_Outputs whose PICAL_Domain appears in domains.
        /// </summary>
        public IEnumerable<Si538xClockOutputConfig> Assigned_Outputs_In_Domains(int[] domains)
        {
            foreach (Si538xClockOutputConfig current in Assigned_Outputs())
            {
                if (domains.Contains(current.PICAL_Domain))
                {
                    yield return current;
                }
            }
        }

        /// <summary>
        /// Picks SSU outputs by fixed index for each part. For example, Si5383 yields Outputs[5]
        /// and then Outputs[7]. Any part not listed yields an empty sequence.
        /// </summary>
        public IEnumerable<Si538xClockOutputConfig> ALL_SSU_Outputs()
        {
            checked
            {
                switch (base.Design.Part_ID)
                {
                    case PartID.Si5380:
                        yield return base.Design.Config.Outputs[6];
                        break;
                    case PartID.Si5381:
                    case PartID.Si5382:
                        yield return base.Design.Config.Outputs[5];
                        break;
                    case PartID.Si5383:
                    case PartID.Si5384:
                        {
                            yield return base.Design.Config.Outputs[5];
                            yield return base.Design.Config.Outputs[7];
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Yields every input first and the Ref last. Ref is left out when it is null.
        /// </summary>
        public IEnumerable<ISi538xRefOrInputConfig> Digital_Inputs()
        {
            foreach (Si538xClockInputConfig input in base.Design.Config.Inputs)
            {
                yield return input;
            }
            if (base.Design.Config.Ref != null)
            {
                yield return base.Design.Config.Ref;
            }
        }

        public ISi538xRefOrInputConfig Ref_RO_In_By_Port(Si538xInputPortID port_id)
        {
            // First throws when no ref or input has this port_id.
            ISi538xRefOrInputConfig iSi538xRefOrInputConfig = base.Refs_Ins_RO().First((ISi538xRefOrInputConfig ref_in) => ref_in.Port_ID == port_id);
            if (iSi538xRefOrInputConfig == null)
            {
                throw new Exception($"Failed to find Ref_In_RO by given Port_ID {port_id}.");
            }
            return iSi538xRefOrInputConfig;
        }

        public bool Is_Any_Assignable(int pll_idx)
        {
            // True when some ref or input is assigned to a PLL whose Index differs from pll_idx.
            // For example, an input assigned to PLLs 0 and 2 makes this true for pll_idx 0 because
            // of PLL 2.
            return base.Refs_Ins_RO().Any((ISi538xRefOrInputConfig ref_in) => ref_in.PLLs_Assigned_To().Any((Si538xPLLConfig pll) => pll.Index != pll_idx));
        }

        public IEnumerable<Si538xPLLConfig> Referencing_PLLs(bool to_assignable_only, bool with_free_runs)
        {
            // Includes only used PLLs. to_assignable_only also requires the OutputClockAssignment
            // feature. PLLs with free-run enabled pass only when with_free_runs is true.
            return from pll in base.Design.Config.PLLs
                   where pll.Is_Used && (pll.Is_Feature_Available(Si538xPLLFeature.OutputClockAssignment) || !to_assignable_only)
                   where !pll.Free_Run_Enable | with_free_runs
                   select pll;
        }

        public IEnumerable<Si538xPLLConfig> Assignable_PLLs_By_In(int in_idx)
        {
            // Tests each PLL by its Index with Is_PLL_Assignable_To_Input.
            return from pll in base.Design.Config.PLLs
                   where this.Is_PLL_Assignable_To_Input(pll.Index, in_idx)
                   select pll;
        }

        public IEnumerable<Si538xPLLConfig> Assignable_PLLs_By_Out(int out_idx)
        {
            // Same filter as Assignable_PLLs_By_In, using Is_PLL_Assignable_To_Output for the
            // output index instead.
            return from pll in base.Design.Config.PLLs
                   where this.Is_PLL_Assignable_To_Output(pll.Index, out_idx)
                   select pll;
        }
    }
}
