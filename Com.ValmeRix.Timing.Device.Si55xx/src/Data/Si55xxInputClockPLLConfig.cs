/*
 * Holds, for one pairing of an input clock with a PLL, whether the input is assigned to that PLL,
 * its priority, and whether it is deselected on loss of signal or out of frequency. It also
 * defines a dictionary of these pairings for one PLL, keyed by input name. Values live in the base
 * class's property store under the string keys below, read with GetProperty and written with
 * TestAndSetProperty. Clock and PLL are not serialized, so after deserialization Init must attach
 * them again before Channel, Name or Assigned's PLL check can use them. The dictionary queries
 * keep only assigned pairs whose clock is in the frequency plan, with ZDB clocks left out unless
 * asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MiscSupport;
using Com.ValmeRix.Timing.Translator;

using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable]
    public class Si55xxInputClockPLLConfig : Si55xxNotifyPropertyChanged
    {   
        internal int DUT_Priority;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; Clock, PLL and Design stay unset until
        /// Init is called.
        /// </summary>
        public Si55xxInputClockPLLConfig() { }

        /// <summary>
        /// New pairings start unassigned, with both deselect flags on.
        /// </summary>
        public Si55xxInputClockPLLConfig(Si55xxInputConfig clock, Si55xxPLLConfig pll) : base(clock.Design)
        {
            Clock    = clock;
            PLL      = pll;
            Assigned = false;
            Deselect_On_LOS = true;
            Deselect_On_OOF = true;
        }

        /// <summary>
        /// These keys are both the storage keys and the property names that change notifications
        /// carry, which is why OnPropertyChanged compares against them.
        /// </summary>
        public static readonly string Priority_Key          = "Priority";
        public static readonly string Deselect_On_OOF_Key   = "Deselect on out of frequency";
        public static readonly string Deselect_On_LOS_Key   = "Deselect on loss of signal";
        public static readonly string Assigned_Key          = "Assigned";

        public int Priority { get { return GetProperty<int>(Priority_Key); } set { TestAndSetProperty(Priority_Key, value); } }
        /// <summary>
        /// Reads through Clock, so it fails until the constructor or Init has set Clock.
        /// </summary>
        public int Channel { get { return Clock.Info.Channel; } }

        public bool Deselect_On_OOF { get { return GetProperty<bool>(Deselect_On_OOF_Key); } set { TestAndSetProperty(Deselect_On_OOF_Key, value); } }
        public bool Deselect_On_LOS { get { return GetProperty<bool>(Deselect_On_LOS_Key); } set { TestAndSetProperty(Deselect_On_LOS_Key, value); } }

        // Assignment status
        public bool Assigned { get { if (PLL?.Is_Anti_PTP_PLLB ?? false) return false; return GetProperty<bool>(Assigned_Key); } set { Design.RaiseRefreshSupressionFollowedBy(() => { TestAndSetProperty(Assigned_Key, value); }); } }

        #region init
        [XmlIgnore]
        public Si55xxInputConfig Clock { get; internal set; } = null;
        [XmlIgnore]
        public Si55xxPLLConfig PLL { get; private set; } = null;

        /// <summary>
        /// XmlSerializer writes only read/write properties, so the empty setter gets Name written
        /// out while discarding it on read.
        /// </summary>
        public string Name { get { return Clock.Name; } set { } }

        /// <summary>
        /// Attaches the design, clock and PLL again after deserialization without touching the
        /// stored property values.
        /// </summary>
        internal void Init(Si55xxInputConfig clock, Si55xxPLLConfig pll)
        {
            this.Design = clock.Design;
            this.Clock = clock;
            this.PLL   = pll;
        }

        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            // A null Design counts as still constructing, so nothing is handled before Init has
            // run.
            if ((Design?.Is_Constructing_Or_Deserializing ?? true) == false)
            {
                if (property == Assigned_Key)
                {
                    Clock.Handle_If_Required_Clock();
                }
            }
        }
        #endregion init
    }

    [Serializable]
    public class Si55xxInputClockPLLConfigDictionary : NotifyDictionary<string, Si55xxInputClockPLLConfig>
    {
        public Si55xxInputClockPLLConfigDictionary()
        {
        }

        /// <summary>
        /// Creates one pairing per input and reference clock, all sharing the same PLL; a later
        /// clock with the same name replaces an earlier one.
        /// </summary>
        public Si55xxInputClockPLLConfigDictionary(Si55xxDesign design, Si55xxPLLConfig pll)
        {
            foreach (Si55xxInputConfig clock in (design.Meta.Inputs_And_Ref()))
            {
                this[clock.Name] = new Si55xxInputClockPLLConfig(clock, pll);
            }
        }

        /// <summary>
        /// Counts after the ZDB filter, so with include_zdb false, ZDB clocks are not counted.
        /// </summary>
        public int Num_Assigned(bool include_zdb) { return Used_Configs_Sorted_By_Priority(include_zdb).Count(); }

        public IEnumerable<Si55xxInputConfig> Used_Clocks_Sorted_By_Priority(bool include_zdb) { return Used_Configs_Sorted_By_Priority(include_zdb).Select(x => x.Clock); }
        public IEnumerable<Si55xxInputConfig> Used_Clocks(bool include_zdb = false)
        {
            // A null Clock is dropped by the ?? false, and Assigned already reads false when the
            // PLL is the anti-PTP PLLB.
            var all = Values.Where(pllz => (pllz.Assigned && (pllz.Clock?.Include_In_Freq_Plan ?? false))).Select(pllz => pllz.Clock);

            if (!include_zdb)
                return all.Where(clk => !clk.Is_ZDB);
            return all;
        }

        public string Used_Clock_Names(bool include_zdb) { return string.Join("", Used_Clocks(include_zdb).Select(x => x.Name)); }
        public IEnumerable<Si55xxInputClockPLLConfig> Used_Configs_Sorted_By_Priority(bool include_zdb = false)
        {
            var assigned = Values.Where(iTemp => (iTemp.Assigned && (iTemp.Clock?.Include_In_Freq_Plan ?? false))).ToList();
            // OrderBy is stable, so for priorities 2, 1, 2 the result is the priority-1 pairing
            // followed by the two priority-2 pairings in dictionary order.
            var sorted = assigned.OrderBy(iTemp => iTemp.Priority);

            if (!include_zdb)
                return sorted.Where(i => !i.Clock.Is_ZDB);
            return sorted;
        }

        /// <summary>
        /// Existing entries are re-attached and missing inputs are added, but entries whose names
        /// are no longer among the design's inputs remain.
        /// </summary>
        internal virtual void Init(Si55xxDesign design, Si55xxPLLID pll_id)
        {
            var pll = design.Config.PLLs[pll_id];

            foreach (var clock in design.Meta.Inputs_And_Ref())
            {
                if (ContainsKey(clock.Name))
                    this[clock.Name].Init(clock, pll);
                else
                    this[clock.Name] = new Si55xxInputClockPLLConfig(clock, pll);
            }
        }
    }
}
