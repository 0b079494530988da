/*
 * Holds the per-pin input settings shown in a property grid and decides which pins and fields are
 * visible. Each MxxInputConfig keeps its values in the base class's property store. It hides its
 * frequency field when the pin is disabled. MxxInputConfigList exposes one property descriptor per
 * list index. It drops pins whose hide conditions evaluate true, and pins 1 and 2 are hidden
 * whenever the bound config has SyncE on. All conditions are lambdas read at evaluation time, so
 * they follow the current config rather than its state at construction.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    #region Class MxxInputConfig

    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class MxxInputConfig : AccuTimeConfigurableProperty<MxxInputConfig>
    {

        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Input", Description = "Specifies whether this input pin should be enabled or disabled.")]
        public bool Enabled
        {
            get { return GetPropertyValue<bool>("Enabled"); }
            set { SetPropertyValue("Enabled", value); }
        }

        [Browsable(false)]
        public int ID
        {
            // The ID is the 1-based position in the config's Input_Pins list, found by IndexOf.
            // The third pin gets ID 3. A pin not in that list gets 0, and a null Config throws.
            get { return (Config as PTPModuleConfig).Input_Pins.IndexOf(this) + 1; }
        }

        [System.ComponentModel.Category("Input Frequencies")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Frequency", Description = "The frequency for this input pin.")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Frequency_String
        {
            get { return GetPropertyValue<string>("Frequency_String"); }
            set { SetPropertyValue("Frequency_String", value); }
        }

        public override string ToString()
        {
            return "";
        }

        public override bool Should_Check()
        {
            // Only enabled pins are checked. Disabled pins are skipped.
            return Enabled;
        }

        protected override void Add_Hide_Conditions()
        {
            // Frequency_String is hidden whenever Enabled is false, and the value is re-read each
            // time the condition runs.
            Prop_Condition_Dict.Add(
                "Frequency_String",
                () => !Enabled
            );
        }
    }

    #endregion

    // MxxInputListPropertyDescriptor is built from MxxInputListPropertyDescriptor.cs.

    #region Class MxxInputConfigList

    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class MxxInputConfigList : AccuTimePropertyGridCollection<MxxInputConfig>
    {
        [XmlIgnore()]
        ConditionalDictionary<Int32> Input_Condition_Dict;

        public MxxInputConfigList() : base()
        {
            // OneOrMoreTrue hides a pin as soon as any one of its conditions is true.
            Input_Condition_Dict = new ConditionalDictionary<Int32>(ConditionalDictionary<Int32>.EvaluationStrategy.OneOrMoreTrue);
            Add_Input_Conditions();
        }

        public bool Pin_Disabled(Int32 id)
        {
            bool? ret_bool = Input_Condition_Dict.Eval_If_Present(id);
            // Pins with no registered condition, such as pin 3, are never hidden.
            return ret_bool ?? false;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);
            for (Int32 i = 0; i < this.Count; i++)
            {
                // The descriptor is built from the list index i. Its Pin_ID is what decides
                // whether the pin is hidden.
                MxxInputListPropertyDescriptor prop = new MxxInputListPropertyDescriptor(this, i);

                if (Hide_Pin(prop))
                    continue;

                props.Add(prop);
            }

            return props;
        }
        private bool Hide_Pin(MxxInputListPropertyDescriptor prop)
        {
            return Pin_Disabled(prop.Pin_ID);
        }

        private void Add_Input_Conditions()
        {
            // Pins 1 and 2 are hidden while Network_Config.SyncE is true. The lambdas defer
            // reading Config, so constructing the list before a config is attached does not fail.
            Input_Condition_Dict.Add(
                1,
                () => (Config as PTPModuleConfig).Network_Config.SyncE
            );
            Input_Condition_Dict.Add(
                2,
                () => (Config as PTPModuleConfig).Network_Config.SyncE
            );
        }
    }

    #endregion
}
