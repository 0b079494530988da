/*
 * Holds the priority slots for one PLL and controls which of them a property grid shows.
 * GetProperties creates one descriptor per slot and drops any slot whose pin has a hide condition
 * that evaluates true. Prop_Condition_Dict is keyed by input pin ID. Add_Hide_Conditions fills it
 * with an "input not enabled" test for each configured input pin. Input_Disabled lets a slot skip
 * its own validation. The descriptor class below presents each slot as a row named "Pin N", using
 * the same index-to-pin-ID rule as the other list descriptors.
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
	public class MxxInputPinPriorityList : AccuTimePropertyGridCollection<MxxInputPinPriority>
	{
		/// <summary>
		/// Keyed by the ID of each entry in Config.Input_Pins. Lookups elsewhere use the one-based
		/// Pin_ID taken from the slot index.
		/// </summary>
		[XmlIgnore]
		private ConditionalDictionary<int> Prop_Condition_Dict;

		public MxxInputPinPriorityList()
		{
			this.Prop_Condition_Dict = new ConditionalDictionary<int>(ConditionalDictionary<int>.EvaluationStrategy.OneOrMoreTrue);
		}

		public override string ToString()
		{
			return string.Empty;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(null);
			for (int i = 0; i < base.Count; i++)
			{
				MxxInputPinPriorityListPropertyDescriptor mxxInputPinPriorityListPropertyDescriptor = new MxxInputPinPriorityListPropertyDescriptor(this, i);
				// The descriptor's Pin_ID is i + 1, so slot 0 is checked against the condition for
				// pin ID 1. This matches only if input IDs are one-based and follow list order.
				if (!this.Is_Hidden(mxxInputPinPriorityListPropertyDescriptor))
				{
					propertyDescriptorCollection.Add(mxxInputPinPriorityListPropertyDescriptor);
				}
			}
			return propertyDescriptorCollection;
		}

		public bool Input_Disabled(int pin_id)
		{
			bool? num = this.Prop_Condition_Dict.Eval_If_Present(pin_id);
			bool flag = true;
			// True only when a condition exists for the pin and evaluates true. With no entry,
			// Eval_If_Present yields null, so the pin counts as enabled.
			return num.GetValueOrDefault() == flag & num != null;
		}

		private bool Is_Hidden(MxxInputPinPriorityListPropertyDescriptor descriptor)
		{
			bool? num = this.Prop_Condition_Dict.Eval_If_Present(descriptor.Pin_ID);
			bool flag = true;
			// Same null-as-visible rule as Input_Disabled, applied to the descriptor's Pin_ID.
			return num.GetValueOrDefault() == flag & num != null;
		}

		protected override void Add_Hide_Conditions()
		{
			foreach (MxxInputConfig item in this.Config.Input_Pins)
			{
				// Each lambda captures its own loop item and reads Enabled when it is evaluated,
				// so enabling an input later shows its slot again without re-registering the
				// condition.
				this.Prop_Condition_Dict.Add(item.ID, () => !item.Enabled);
			}
		}
	}
	
	public class MxxInputPinPriorityListPropertyDescriptor : PropertyDescriptor
	{
		public MxxInputPinPriorityListPropertyDescriptor(MxxInputPinPriorityList list, int idx) : base("#Item" + idx.ToString(), null)
		{
			this.list = list;
			this.index = idx;
		}

		public int Pin_ID
		{
			get
			{
				// One-based pin number used as the hide-condition key, so index 0 maps to pin 1.
				return this.index + 1;
			}
		}

		public override bool CanResetValue(object component)
		{
			return true;
		}

		public override string DisplayName
		{
			get
			{
				return "Pin " + (this.index + 1).ToString();
			}
		}

		public override string Description
		{
			get
			{
				return "Input Pin Priority List";
			}
		}

		public override Type ComponentType
		{
			get
			{
				return this.list.GetType();
			}
		}

		public override object GetValue(object component)
		{
			MxxInputPinPriority mxxInputPinPriority = this.list[this.index];
			// Returns the live slot object at this index.
			return this.list[this.index];
		}

		public override bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public override void ResetValue(object component)
		{
		}

		public override Type PropertyType
		{
			get
			{
				// Unlike the input descriptor, this reports the list's type rather than the slot's
				// type.
				return this.list.GetType();
			}
		}

		public override void SetValue(object component, object value)
		{
			// The cast throws if the value is not an MxxInputPinPriority.
			this.list[this.index] = (MxxInputPinPriority)value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		private MxxInputPinPriorityList list;

		private int index = -1;
	}
}
