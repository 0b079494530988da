/*
 * Keeps one PLL configuration per PLL ID of a design, hands design checks and variable writes to
 * each configuration, and re-raises their property changes as one ItemPropertyChanged event. The
 * design constructor builds an entry for every ID in design.Meta.PLL_IDs(). The parameterless
 * constructor leaves the dictionary empty and without a design until _design_post_initialize
 * attaches one and subscribes to each entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Newtonsoft.Json;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Si55xxPLLConfigDictionary : SubclassDictionary<Si55xxPLLID, Si55xxPLLConfig>, IDesignCheck, PyCBProEngine.IDefineConfig
    {
        private Si55xxDesign _design;

        public Si55xxPLLConfigDictionary()
        {
            
        }

        public Si55xxPLLConfigDictionary(Si55xxDesign design)
        {
            Design = design;
            foreach(var x in design.Meta.PLL_IDs())
            {
                this[x] = new Si55xxPLLConfig(design, x);
                Watch(this[x]);
            }
        }

        public Si55xxDesign Design
        {
            get { return _design; }
            private set { _design = value; }
        }

        public IEnumerable<Si55xxPLLConfig> Assigned_To_Inputs()
        {
            // Only enabled configurations whose PLL offers input clock assignment are returned.
            // The query is lazy, so it reflects the state at the time it is enumerated.
            return Values.Where(cfg => cfg.Enabled && cfg.Is_Feature_Available(Si55xxPLLFeature.InputClockAssignment));
        }

        internal void VY(Si55xxDesign design) { _design_post_initialize(design); }

        internal void _design_post_initialize(Si55xxDesign design)
        {
            Design = design;
            foreach(var (pll_id, pll_cfg) in this)
            {
                // Each configuration is re-bound with its own key, so it learns which PLL ID it
                // belongs to.
                pll_cfg._design_post_initialize(design, pll_id);
                Watch(pll_cfg);
            }
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            return DesignCheckResult.From_Range(ignore_incomplete_data_entry, Values);
        }

        /// <summary>
        /// Raised when a property of one of the PLL configurations changes.
        /// </summary>
        public event EventHandler<Com.ValmeRix.Timing.Misc.CollectionItemChangedEventArgs> ItemPropertyChanged;

        private void Watch(Si55xxPLLConfig pll_cfg)
        {
            // Removing the handler before adding it stops a configuration from being subscribed
            // twice when Watch runs again, so each change raises the event only once.
            pll_cfg.PropertyChanged -= Item_PropertyChanged;
            pll_cfg.PropertyChanged += Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The changed configuration is passed along as the sender, so handlers can tell which
            // entry changed and which property.
            ItemPropertyChanged?.Invoke(this, new Com.ValmeRix.Timing.Misc.CollectionItemChangedEventArgs(sender, e.PropertyName));
        }

        public void Write(PyCBProDictionary vars)
        {
            foreach(var pll_cfg in Values)
            {
                pll_cfg.Write(vars);
            }
        }
    }
}
