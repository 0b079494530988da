/*
 * Shows a list of per-port telecom settings in a property grid as one expandable row per port.
 * GetProperties builds a descriptor for each index and drops those whose name-keyed condition
 * evaluates to true.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PTPTelecomProfilePortSettingsList : AccuTimePropertyGridCollection<PTPTelecomProfilePortSettings>
    {
        public PTPTelecomProfilePortSettingsList() : base() { }

        [XmlIgnore]
        private readonly ConditionalDictionary<string> Prop_Condition_Dict = new ConditionalDictionary<string>(ConditionalDictionary<string>.EvaluationStrategy.OneOrMoreTrue);


        public override PropertyDescriptorCollection GetProperties()
        {
            var r = new PropertyDescriptorCollection(null);

            // Descriptors are built fresh on each call, so the rows follow the list's Count at
            // that moment.
            for (var i = 0; i < Count; i++)
            {
                var item = new PTPTelecomProfilePortSettingsListPropertyDescriptor(this, i);

                if (!Filter(item))
                {
                    r.Add(item);
                }
            }

            return r;
        }



        #region Filtering

        private bool Filter(PTPTelecomProfilePortSettingsListPropertyDescriptor item)
        {
            // Eval_If_Present gives no value for a name without an entry, so the item is hidden
            // only when a result exists and is true; names take the form "#0", "#1" and so on.
            var res = Prop_Condition_Dict.Eval_If_Present(item.Name);
            var filter = true;
            return res == filter && res.HasValue;
        }
        #endregion

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
