using System;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Newtonsoft.Json;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Defines the  <see cref="Si55xxOutputGroupDictionary" /> 
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Si55xxOutputGroupDictionary : SubclassDictionary<int, Si55xxOutputGroup>, IDesignCheck, PyCBProEngine.IDefineConfig
    {
        /// <summary>
        /// Defines the _design
        /// </summary>
        private Si55xxDesign _design;

        /// <summary>
        /// Initializes a new instance of the <see cref="Si55xxOutputGroupDictionary"/> class.
        /// </summary>
        public Si55xxOutputGroupDictionary()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Si55xxOutputGroupDictionary"/> class.
        /// </summary>
        /// <param name="design">The <see cref="Si55xxDesign"/></param>
        public Si55xxOutputGroupDictionary(Si55xxDesign design)
        {
            // Design must be set before syncing, because the sync reads the chip metadata through
            // it.
            Design = design;
            _design_post_initialize();
        }

        /// <summary>
        /// Gets the Design
        /// </summary>
        public Si55xxDesign Design
        {
            get { return _design; }
            private set { _design = value; }
        }

        /// <summary>
        /// The Check
        /// </summary>
        /// <param name="ignore_incomplete_data_entry">The ignore_incomplete_data_entry <see cref="bool"/></param>
        /// <returns>The <see cref="DesignCheckResult"/></returns>
        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            return DesignCheckResult.From_Range(ignore_incomplete_data_entry, Values);
        }

        /// <summary>
        /// The Write
        /// </summary>
        /// <param name="vars">The vars <see cref="PyCBProDictionary"/></param>
        public void Write(PyCBProDictionary vars)
        {
            Values.Write(vars);
        }

        /// <summary>
        /// The _design_post_initialize
        /// </summary>
        /// <param name="design">The design <see cref="Si55xxDesign"/></param>
        internal void VY(Si55xxDesign design) { _design_post_initialize(design); }

        internal void _design_post_initialize(Si55xxDesign design)
        {
            Design = design;
            // Re-binds every existing group to the given design without adding or removing
            // entries. This suits a dictionary that already holds its groups.
            Values.ForEach(og => og._design_post_initialize(design));
            Values.ForEach(og => Watch(og));
        }

        /// <summary>
        /// The _design_post_initialize
        /// </summary>
        internal void _design_post_initialize()
        {
            // Syncs the dictionary with the chip metadata, which is treated as the authority.
            // Entries whose number is not in the metadata are dropped, missing numbers get a new
            // group, and existing matches keep their settings.
            var supply_infos = Design.Meta.Output_Groups();
            // ToList takes a snapshot first, so removing entries inside the loop does not change
            // the collection being enumerated.
            foreach(var og in this.Values.ToList())
            {
                if(!supply_infos.Any(si => si.Number == og.Number))
                {
                    Remove(og.Number);
                }
            }
            foreach(var supply_info in supply_infos)
            {
                if(!ContainsKey(supply_info.Number))
                {
                    // Only absent numbers are added, so a group that is already configured is
                    // never replaced.
                    this[supply_info.Number] = new Si55xxOutputGroup(Design, supply_info);
                }
            }
            Values.ForEach(og => Watch(og));
            // The null-conditional skips this step when the design has no output configurations.
            // Each output configuration is re-bound after the groups exist.
            Design.Config.Outputs?.ForEach(cfg => cfg._design_post_initialize(Design));
        }

        /// <summary>
        /// Raised when a property of one of the output groups changes.
        /// </summary>
        public event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;

        private void Watch(Si55xxOutputGroup og)
        {
            og.PropertyChanged -= Item_PropertyChanged;
            og.PropertyChanged += Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(this, new ItemPropertyChangedEventArgs(sender, e.PropertyName));
        }
    }
}
