/*
 * Holds the settings of one output pin and the list that exposes those pins in a property grid.
 * MxxOutputConfig stores each setting through SLZ/TLZ, keyed by the property name. It hides
 * frequency, PLL source, type and voltage whenever the output is disabled, and it asks to be
 * validated only while enabled. Filter applies the same disabled-property test to each descriptor
 * by name. MxxOutputConfigList builds one descriptor per output and omits any whose Pin_ID has a
 * hide condition in its int-keyed dictionary that evaluates true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MxxOutputConfig : AccuTimeConfigurableProperty<MxxOutputConfig>
	{
		[Display(Name = "Output", Description = "Specifies whether this output pin should be enabled or disabled.")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Enabled
		{
			get
			{
				return base.SLZ<bool>("Enabled");
			}
			set
			{
				base.TLZ("Enabled", value);
			}
		}

		[Display(Name = "Frequency", Description = "The frequency for this output pin. The availabe frequency options depends on the frequency plan of the DSPLL selected. The frequency plan for the DSPLL can be configured on the PLL section.")]
		[Required(ErrorMessage = "Please select a frequency.")]
		[RefreshProperties(RefreshProperties.All)]
		public string Frequency_String
		{
			get
			{
				return base.SLZ<string>("Frequency_String");
			}
			set
			{
				// TLZ returns a nullable result here that is discarded; only the store matters.
				bool? flag = base.TLZ("Frequency_String", value, false, false, false);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[Display(Name = "PLL Source")]
		public MxxPLL PLL
		{
			get
			{
				return base.SLZ<MxxPLL>("PLL");
			}
			set
			{
				base.TLZ("PLL", value, false, false, false);
			}
		}

		[Required]
		[Display(Name = "Output Voltage", Description = "The output voltage of the pin.")]
		public MxxOutputVoltage? Output_Voltage
		{
			get
			{
				return base.SLZ<MxxOutputVoltage?>("Output_Voltage");
			}
			set
			{
				bool? flag = base.TLZ("Output_Voltage", value, false, false, false);
			}
		}

		[Display(Name = "Output Type", Description = "The output type of the pin.")]
		[RefreshProperties(RefreshProperties.All)]
		public MxxOutputType Output_Type
		{
			get
			{
				return base.SLZ<MxxOutputType>("Output_Type");
			}
			set
			{
				bool? flag = base.TLZ("Output_Type", value, false, false, false);
			}
		}

		public override string ToString()
		{
			return "";
		}

		public override bool Should_Check()
		{
			// A disabled output is not validated, so its empty required fields raise no errors.
			return this.Enabled;
		}

		protected override void Add_Hide_Conditions()
		{
			ConditionalDictionary<string> prop_Condition_Dict = base.Prop_Condition_Dict;
			// One shared delegate that reads Enabled each time it is evaluated, so all four
			// dependent settings appear or disappear together as Enabled changes.
			Func<bool> value = () => !this.Enabled;
			prop_Condition_Dict.Add("Frequency_String", value);
			prop_Condition_Dict.Add("PLL", value);
			prop_Condition_Dict.Add("Output_Type", value);
			prop_Condition_Dict.Add("Output_Voltage", value);
		}

		protected override bool Filter(PropertyDescriptor item)
		{
			// Uses the descriptor's Name, so it applies only to properties registered in
			// Prop_Condition_Dict under that same name.
			return this.Prop_Disabled(item.Name);
		}
	}
}

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MxxOutputConfigList : AccuTimePropertyGridCollection<MxxOutputConfig>
	{
		[XmlIgnore]
		private readonly ConditionalDictionary<int> Prop_Condition_Dict;

		public MxxOutputConfigList()
		{
			// Nothing in this class adds to the dictionary. Until entries exist, every lookup
			// returns null and every output stays visible.
			this.Prop_Condition_Dict = new ConditionalDictionary<int>(ConditionalDictionary<int>.EvaluationStrategy.OneOrMoreTrue);
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(null);
			for (int i = 0; i < base.Count; i++)
			{
				MxxOutputConfigListPropertyDescriptor mxxOutputConfigListPropertyDescriptor = new MxxOutputConfigListPropertyDescriptor(this, i);
				if (!this.Is_Hidden(mxxOutputConfigListPropertyDescriptor))
				{
					// Only outputs that pass Is_Hidden get a row, so the grid's row count can be
					// less than Count.
					propertyDescriptorCollection.Add(mxxOutputConfigListPropertyDescriptor);
				}
			}
			return propertyDescriptorCollection;
		}

		public override string ToString()
		{
			return string.Empty;
		}

		private bool Is_Hidden(MxxOutputConfigListPropertyDescriptor descriptor)
		{
			bool? num = this.Prop_Condition_Dict.Eval_If_Present(descriptor.Pin_ID);
			bool flag = true;
			// Hidden only when a condition for the pin exists and evaluates true; a null result
			// means the output stays visible.
			return num.GetValueOrDefault() == flag & num != null;
		}
	}
}
