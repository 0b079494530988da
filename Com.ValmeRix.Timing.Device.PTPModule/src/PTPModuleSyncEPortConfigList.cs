/*
 * Exposes the per-port SyncE entries to a property grid as one expandable node whose child rows
 * are the list elements, each wrapped in an indexed descriptor. GetProperties builds the rows
 * fresh on every call and leaves out any element whose descriptor name the condition dictionary
 * marks as hidden.
 */
using Com.ValmeRix.Timing.Device.Data;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PTPModuleSyncEPortConfigList : AccuTimePropertyGridCollection<PTPModuleSyncEPortConfig>
    {
        [XmlIgnore]
        private readonly ConditionalDictionary<string> Prop_Condition_Dict;

        public PTPModuleSyncEPortConfigList() : base()
        {
            // Created before Add_Hide_Conditions runs, since that method registers its conditions
            // into this dictionary.
            this.Prop_Condition_Dict = new ConditionalDictionary<string>(ConditionalDictionary<string>.EvaluationStrategy.OneOrMoreTrue);
            Add_Hide_Conditions();
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            // Descriptors are made per index, so the rows follow the list's current order and
            // count, and an empty list yields an empty collection.
            for (int i = 0; i < this.Count; i++)
            {
                var descriptor = new PTPModuleSyncEPortConfigListPropertyDescriptor(this, i);
                if (Prop_Should_Be_Hidden(descriptor) == false)
                    collection.Add(descriptor);
            }
            return collection;
        }

        public override string ToString()
        {
            // An empty string leaves the value text of the collapsed row blank in the grid.
            return String.Empty;
        }

        private bool Prop_Should_Be_Hidden(PTPModuleSyncEPortConfigListPropertyDescriptor pd)
        {
            // Only a result equal to true hides the row; any other result keeps it shown.
            return Prop_Condition_Dict.Eval_If_Present(pd.Name) == true;
        }

        private void Add_Hide_Conditions()
        {

        }
    }
}
