/*
 * Presents one MxxPLLConfig from an MxxPLLConfigList as its own property-grid row, named after the
 * PLL it configures. Value reads and writes go to the list by index. The PLL value is captured at
 * construction so the list can decide visibility without re-reading the element.
 */
using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	public class MxxPLLConfigListPropertyDescriptor : PropertyDescriptor
	{
		public MxxPLLConfigListPropertyDescriptor(MxxPLLConfigList list, MxxPLL pll, int idx) : base("#Item" + idx.ToString(), null)
		{
			this.list = list;
			this.index = idx;
			this.PLL = pll;
		}

		public override Type ComponentType
		{
			get
			{
				return this.list.GetType();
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
				// Uses the element's ToString, so the row is labelled "DSPLL A" for DSPLLA.
				return this.list[this.index].ToString();
			}
		}

		public override object GetValue(object component)
		{
			MxxPLLConfig mxxPLLConfig = this.list[this.index];
			return this.list[this.index];
		}

		public override string Description
		{
			get
			{
				return "PLL Configuration";
			}
		}

		public override Type PropertyType
		{
			get
			{
				// Reports the list's type, not the element's type, matching the priority-list
				// descriptor.
				return this.list.GetType();
			}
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

		public override void SetValue(object component, object value)
		{
			// The cast throws if the value is not an MxxPLLConfig.
			this.list[this.index] = (MxxPLLConfig)value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		private MxxPLLConfigList list;

		/// <summary>
		/// Set once by the constructor. MxxPLLConfigList.Is_Hidden reads it to apply the DSPLLA
		/// SyncE rule.
		/// </summary>
		public MxxPLL PLL;

		private int index = -1;
	}
}
