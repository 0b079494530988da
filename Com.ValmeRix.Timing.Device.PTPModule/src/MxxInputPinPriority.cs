/*
 * One slot in a PLL's input priority list, holding the name of an input pin. Bind attaches the
 * slot to the module config, gives it a one-based ID, and records the owning PLL config. Bind also
 * subscribes to the slot's own PropertyChanged so that every change re-runs
 * Clear_Conflicting_Inputs, and runs that check once straight away. Should_Check and the hide
 * condition both read PLL_Config, so Bind must run before either is used.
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
	public class MxxInputPinPriority : AccuTimeConfigurableProperty<MxxInputPinPriority>
	{
		[Browsable(false)]
		public int ID { get; set; }

		[Display(Name = "Input")]
		[RefreshProperties(RefreshProperties.All)]
		[Required]
		public string Input_Pin
		{
			get
			{
				return base.SLZ<string>("Input_Pin");
			}
			set
			{
				base.TLZ("Input_Pin", value);
			}
		}

		public override string Design_Error_Category
		{
			get
			{
				return "Input Pin Priority";
			}
			set
			{
				base.Design_Error_Category = value;
			}
		}

		public override string ToString()
		{
			return string.Empty;
		}

		public void Bind(PTPModuleConfig config, int id, MxxPLLConfig pll)
		{
			base.Bind(config);
			this.ID = id;
			this.PLL_Config = pll;
			// Runs on every property change of this slot, so a new pin choice immediately clears
			// any other slot that conflicts with it.
			base.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
			{
				this.Clear_Conflicting_Inputs();
			};
			this.Clear_Conflicting_Inputs();
		}

		[Browsable(false)]
		private MxxPLLConfig PLL_Config { get; set; }

		public override bool Should_Check()
		{
			// Validation is skipped for slots whose pin the priority list reports as disabled.
			return !this.PLL_Config.Input_Pin_Priority.Input_Disabled(this.ID);
		}

		protected override void Add_Hide_Conditions()
		{
			// The pin choice is hidden whenever the owning PLL's Input_Pin_Priority property is
			// disabled.
			base.Prop_Condition_Dict.Add("Input_Pin", new Func<bool>(this.Input_Pin_Hidden));
		}

		private void Clear_Conflicting_Inputs()
		{
			using (IEnumerator<MxxInputPinPriority> enumerator = (from item in this.PLL_Config.Input_Pin_Priority
			where item.ID != this.ID
			select item).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MxxInputPinPriority mxxInputPinPriority = enumerator.Current;
					// A sibling slot is cleared if it names the same non-empty pin as this slot,
					// or if its pin is not among Config.Input_Pin_Priorities. For example, if slot
					// 1 is set to the pin that slot 2 already holds, slot 2 becomes null. A
					// sibling that is already empty is cleared only when null is not in that
					// collection.
					if ((mxxInputPinPriority.Input_Pin == this.Input_Pin && !string.IsNullOrEmpty(mxxInputPinPriority.Input_Pin)) || !this.Config.Input_Pin_Priorities.Contains(mxxInputPinPriority.Input_Pin))
					{
						mxxInputPinPriority.Input_Pin = null;
					}
				}
			}
		}

		private bool Input_Pin_Hidden()
		{
			return this.PLL_Config.Prop_Disabled("Input_Pin_Priority");
		}
	}
}
