/*
 * Exposes one element of an MxxInputConfigList as its own property-grid row, so each input appears
 * as a separate expandable entry labelled "Input N" rather than the list appearing as a single
 * value. Reads and writes go straight to the list by index, and Pin_ID converts the zero-based
 * index into a one-based pin number.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	public class MxxInputListPropertyDescriptor : PropertyDescriptor
	{
		public MxxInputListPropertyDescriptor(MxxInputConfigList list, int idx) : base("#Item" + idx.ToString(), null)
		{
			this.list = list;
			this.index = idx;
		}

		public int Pin_ID
		{
			get
			{
				// One-based pin number, so index 0 gives pin 1; DisplayName and Description show
				// this same number.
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
				return "Input " + (this.index + 1).ToString();
			}
		}

		public override string Description
		{
			get
			{
				return "Configuration of Input pin " + this.Pin_ID.ToString();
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
			MxxInputConfig mxxInputConfig = this.list[this.index];
			// The element is read again on each call, so the grid always shows whatever object the
			// list holds now.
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
				// Uses the element's runtime type rather than the list's type, so the grid offers
				// the element's own properties for expansion.
				return this.list[this.index].GetType();
			}
		}

		public override void SetValue(object component, object value)
		{
			this.list[this.index] = (MxxInputConfig)value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		private MxxInputConfigList list;

		/// <summary>
		/// The -1 default never survives because the only constructor sets the index.
		/// </summary>
		private int index = -1;
	}
}
