/*
 * Adds PLL queries and edit validation to the Si538x design metadata, plus a collection of input
 * settings that can be indexed by input clock ID. N divider enumeration picks its result from part
 * flags. Hardware PLL enumeration scans fixed indexes and maps each one to a display name.
 * Validation checks the PLL edits and yields a message for each bandwidth rule they break. The
 * input collection is pre-filled with one slot per input so that indexing by ID finds an element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Core.Runtime;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Frequencies;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.History;
using Com.ValmeRix.Timing.Device.Si538x.PhaseMuxUsage;
using Com.ValmeRix.Timing.Device.Si538x.Undo;
using MathNet.Numerics;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    ///
    /// Contains all non-"fixed" data about the Si538x device.
    ///
    /// </summary>
    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign,
                                Si538xConfig,
                                ISi538xRefOrInputConfig,
                                Si538xClockOutputConfig,
                                Si538xPLLID,
                                DummyDesignProfiles> {
        #region "Methods"

        #region "Used to enumerate the N dividers available to a PLL"
        /// <summary>
        /// A W part always gets dividers 0, 1 and 4, whatever pll_index is. On a multi-PLL part of
        /// the DSPLLB-like kind, only the designated PLL gets dividers: its own index plus every
        /// index from Num_PLLs_Avail up to Max_Num_N_Dividers. For example, with designated index
        /// 1, two PLLs and five dividers, the result is 1, 2, 3, 4. A single-PLL part gets every
        /// divider. Any other multi-PLL part gets none.
        /// </summary>
        public IEnumerable<int> N_Dividers_Available_To_PLL(int pll_index) {
            if (Is_W_Part) {
                foreach (int n_divider in new int[] { 0, 1, 4 }) {
                    yield return n_divider;
                }
            } else if (Is_Multi_PLL_That_Supports_45_Like_DSPLLB) {
                if (pll_index != PLL_Index_That_Multiple_N_Dividers_Are_On) {
                    yield break;
                }
                for (int n_divider = 0; n_divider < Max_Num_N_Dividers; n_divider++) {
                    if (n_divider == PLL_Index_That_Multiple_N_Dividers_Are_On || n_divider >= Num_PLLs_Avail) {
                        yield return n_divider;
                    }
                }
            } else if (1 == Num_PLLs_Avail) {
                for (int n_divider = 0; n_divider < Max_Num_N_Dividers; n_divider++) {
                    yield return n_divider;
                }
            }
        }
        #endregion

        #region "Used to enumerate the available PLLs"
        public IEnumerable<int> Hardware_PLLs_Available_Indexes() {
            // The bound is inclusive, so indexes 0 to 3 are tested.
            for (int index = 0; index <= 3; index++) {
                if (Is_PLL_Hardware_Available(index)) {
                    yield return index;
                }
            }
        }

        public IEnumerable<string> Hardware_PLLs_Available_Names() {
            foreach (int index in Hardware_PLLs_Available_Indexes()) {
                yield return TimingUtils.PLL_Name(index, false);
            }
        }

        #endregion

        #region "Validates the edits to the MultiPLLDesign before it gets passed to Si538xDesign.Clone"

        protected virtual IEnumerable<string> Validate_DSPLLB_Related_Edits(CheckEditsForErrorsInput input) {
            var pll_edits = input.PLL_Edits.OfType<Si538xPLLEdit>();
            // Distinct means each PLL is checked once, even when it has several edits.
            var pll_indexes = pll_edits.Select(temp => temp.Index).Distinct();
            foreach (int i in pll_indexes) {
                // PLLs without the bandwidth feature are not checked.
                if (!Is_PLL_Feature_Available(Si538xPLLFeature.Bandwidth, i)) {
                    continue;
                }

                var pll_name = PLL_User_Name(i);
                var edits_of_pll = pll_edits.Where(temp => temp.Index == i);

                // i comes from the edits, so edits_of_pll is never empty, and Any plus All only
                // holds when every edit of this PLL breaks the limit. Mixed edits produce no
                // message.
                if (edits_of_pll.Any(temp => temp.Bandwidth < 1000.0) && edits_of_pll.All(temp => temp.Bandwidth < 1000.0)) {
                    yield return "Can't set a " + pll_name + " bandwidth value less than 1 kHz.";
                }

                if (edits_of_pll.Any(temp => temp.Bandwidth > 20000.0) && edits_of_pll.All(temp => temp.Bandwidth > 20000.0)) {
                    yield return "Can't set a " + pll_name + " bandwidth value greater than 20 kHz.";
                }

                // The four checks are independent, so one PLL can get more than one message. For
                // example, edits all at 500 Hz yield both the below 1 kHz message and the above
                // 150 Hz message.
                if (edits_of_pll.Any(temp => temp.Bandwidth < 100.0) && edits_of_pll.All(temp => temp.Bandwidth < 100.0)) {
                    yield return "To set a bandwidth lower than 100 Hz for " + pll_name + ", the chip's firmware has to be updated (which is included in the newer ClockBuilder Pro).";
                }

                if (edits_of_pll.Any(temp => temp.Bandwidth > 150.0) && edits_of_pll.All(temp => temp.Bandwidth > 150.0)) {
                    yield return "To set a bandwidth greater than 150 Hz for " + pll_name + ", the chip's firmware has to be updated (which is included in the newer ClockBuilder Pro).";
                }
            }
        }
        #endregion

        #endregion "Methods"
    }

    #region "class extends observableCollection<T>"
    /// <summary>
    /// A collection whose elements can be read and written by Si538xInputClockID as well as by
    /// integer position.
    /// </summary>
    [Serializable]
    public class Si538xInputObservableCollection<T> : ExtendedObservableCollection<T> where T : System.ComponentModel.INotifyPropertyChanged {
        public Si538xInputObservableCollection() { }

        /// <summary>
        /// Adds default(T), which is null for reference types, once for each of the part's inputs
        /// so that ID-based indexing has a slot to read or replace. The parameterless constructor
        /// leaves the collection empty.
        /// </summary>
        public Si538xInputObservableCollection(Si538xDesign design) {
            for(int i = 0; i < design.Part.Num_Inputs; i++) {
                Add(default(T));
            }
        }

        public T this[Si538xInputClockID input_id] {
            // The ID is cast to its integer value, so that value must be a position below the
            // collection's count.
            get { return this[(int)input_id]; }
            set { this[(int)input_id] = value; }
        }
    }
    #endregion ///
}
