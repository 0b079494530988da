/*
 * Holds the configuration of every DSPLL and controls which of them a property grid shows.
 * GetProperties creates one descriptor per entry and passes in that entry's PLL, so Is_Hidden can
 * hide DSPLLA whenever the network uses SyncE. Every other entry is checked against the
 * string-keyed dictionary, using the descriptor's "#Item" name. Get_PLL finds the configuration
 * for a given PLL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MxxPLLConfigList : AccuTimePropertyGridCollection<MxxPLLConfig>
	{
		[XmlIgnore]
		private readonly ConditionalDictionary<string> Prop_Condition_Dict;

		public MxxPLLConfigList()
		{
			this.Prop_Condition_Dict = new ConditionalDictionary<string>(ConditionalDictionary<string>.EvaluationStrategy.OneOrMoreTrue);
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(null);
			for (int i = 0; i < base.Count; i++)
			{
				// The PLL is read from the entry now and stored in the descriptor, which Is_Hidden
				// reads.
				MxxPLLConfigListPropertyDescriptor mxxPLLConfigListPropertyDescriptor = new MxxPLLConfigListPropertyDescriptor(this, base.List[i].PLL, i);
				if (!this.Is_Hidden(mxxPLLConfigListPropertyDescriptor))
				{
					propertyDescriptorCollection.Add(mxxPLLConfigListPropertyDescriptor);
				}
			}
			return propertyDescriptorCollection;
		}

		public MxxPLLConfig Get_PLL(MxxPLL pll)
		{
			// Returns the first entry with the matching PLL, or null if there is none.
			return (from item in this.List.Items
			where item.PLL == pll
			select item).FirstOrDefault<MxxPLLConfig>();
		}

		public override string ToString()
		{
			return string.Empty;
		}

		private bool Is_Hidden(MxxPLLConfigListPropertyDescriptor descriptor)
		{
			if (descriptor.PLL == MxxPLL.DSPLLA)
			{
				// DSPLLA's visibility depends only on SyncE and never consults the dictionary.
				return this.Config.Network_Config.SyncE;
			}
			// The key is the descriptor Name, "#Item" plus the index, so a condition must be
			// registered under that exact string to take effect.
			bool? num = this.Prop_Condition_Dict.Eval_If_Present(descriptor.Name);
			bool flag = true;
			return num.GetValueOrDefault() == flag & num != null;
		}
	}
}
