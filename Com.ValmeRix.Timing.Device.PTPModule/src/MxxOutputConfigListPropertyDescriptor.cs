/*
 * Presents one slot of an output config list as its own property grid row: the constructor stores
 * the list and a zero-based index, and GetValue and SetValue read and write that slot directly, so
 * the row always shows whatever the list currently holds there.
 */
using System;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.PTPModule.Collection;
using System.CodeDom.Compiler;
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	/// <summary>
	/// Grid row for one output pin; Pin_ID and the label are one-based.
	/// </summary>
	internal class MxxOutputConfigListPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// The row name is "#Item" plus the index, so index 0 gives "#Item0", which keeps names
		/// unique within one list.
		/// </summary>
		public MxxOutputConfigListPropertyDescriptor(MxxOutputConfigList list, int idx) : base("#Item" + idx.ToString(), null)
		{
			this.list = list;
			this.index = idx;
		}

		public int Pin_ID
		{
			get
			{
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
				return "Output " + (this.index + 1).ToString();
			}
		}

		public override string Description
		{
			get
			{
				return "Configuration of Output pin " + this.Pin_ID;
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
				return this.list.GetType();
			}
		}

		public override void SetValue(object component, object value)
		{
			// The cast throws if the value is not an MxxOutputConfig.
			this.list[this.index] = (MxxOutputConfig)value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		private MxxOutputConfigList list;

		private int index = -1;
	}
}
