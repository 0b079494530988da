/*
 * Holds the settings for one DSPLL, identified by PLL, and decides which of them a property grid
 * shows. Bind(config, pll_type) sets the PLL, binds the priority list, and fixes DSPLLA to the
 * OneG plan. The Bind(config) override binds each priority slot with a one-based ID and a
 * back-reference to this object, which those slots need before they can check conflicts or
 * validate. Add_Hide_Conditions registers visibility rules. Some of these depend on the current
 * input selection and input pins, and for DSPLLA also on the network's SyncE setting.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
	[Serializable]
	public class MxxPLLConfig : AccuTimeConfigurableProperty<MxxPLLConfig>
	{
		[Browsable(false)]
		public char PLL_Letter
		{
			get
			{
				// Last character of the enum name, so DSPLLA gives 'A'.
				return this.PLL.ToString().Last<char>();
			}
		}

		[Browsable(false)]
		public override string Design_Error_Category
		{
			get
			{
				// The error category always follows the PLL name, and the setter ignores assigned
				// values.
				return this.ToString();
			}
			set
			{
			}
		}

		[Display(Name = "Input Source", Description = "If manual is selected, you must specify an Input Pin to be this DSPLLs source. If auto is selected, the Si5348 will be choose the inputs for you, but the Input Priority must be specified for each input pin.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(PLLInputSelection.None)]
		public PLLInputSelection Input_Selection
		{
			get
			{
				return base.SLZ<PLLInputSelection>("Input_Selection");
			}
			set
			{
				base.TLZ("Input_Selection", value);
			}
		}

		[Display(Name = "Input Pin", Description = "Select which input pin to use for this DSPLL.")]
		public MxxInputPin Input_Pin
		{
			get
			{
				return base.SLZ<MxxInputPin>("Input_Pin");
			}
			set
			{
				base.TLZ("Input_Pin", value, false, false, false);
			}
		}

		[PTPAdvancedFeature]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Display(Name = "Input Priority", Description = "Sets the priority for which input pin ...")]
		public MxxInputPinPriorityList Input_Pin_Priority
		{
			get
			{
				return base.SLZ<MxxInputPinPriorityList>("Input_Pin_Priority");
			}
			set
			{
				// Uses OLZ rather than TLZ, because this value is a whole list object rather than
				// a simple setting.
				base.OLZ("Input_Pin_Priority", value, false);
			}
		}

		[Browsable(false)]
		[RefreshProperties(RefreshProperties.All)]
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

		[PTPAdvancedFeature]
		[Display(Name = "DCO Control", Description = "Enables/disables the DCO Control of this DSPLL. The outputs derived from a DSPLL whose DCO is turned on will derive their frequency from the PTP with assist from the physical layer input to that DCO. ")]
		public bool DCO_Control
		{
			get
			{
				return base.SLZ<bool>("DCO_Control");
			}
			set
			{
				base.TLZ("DCO_Control", value, true, false, false);
			}
		}

		[DefaultValue(PLLFrequencyPlan.OneG)]
		[RefreshProperties(RefreshProperties.All)]
		[Display(Name = "Frequency Plan", Description = "The frequency plan for the DSPLL. The frequency plan defines the DSPLL output frequency, and determines the possible output frequencies for an output pin using this DSPLL as the source.")]
		public PLLFrequencyPlan Frequency_Plan
		{
			get
			{
				return base.SLZ<PLLFrequencyPlan>("Frequency_Plan");
			}
			set
			{
				base.TLZ("Frequency_Plan", value);
			}
		}

		[DefaultValue(MxxPLLBandwidth.Opt1)]
		[Display(Name = "Bandwidth", Description = "The bandwidth for the DSPLL.")]
		public MxxPLLBandwidth Bandwidth
		{
			get
			{
				return base.SLZ<MxxPLLBandwidth>("Bandwidth");
			}
			set
			{
				base.TLZ("Bandwidth", value);
			}
		}

		public void Bind(PTPModuleConfig config, MxxPLL pll_type)
		{
			base.Bind(config);
			this.PLL = pll_type;
			this.Input_Pin_Priority.Bind(config);
			// DSPLLA always gets the OneG plan. Its Frequency_Plan is hidden, so the user cannot
			// change it afterwards.
			if (this.PLL == MxxPLL.DSPLLA)
			{
				this.Frequency_Plan = PLLFrequencyPlan.OneG;
			}
		}

		public override string ToString()
		{
			string text = this.PLL.ToString();
			// Puts a space before the final letter, so DSPLLA displays as "DSPLL A".
			return text.Substring(0, text.Length - 1) + " " + text[text.Length - 1];
		}

		public override void Bind(PTPModuleConfig config)
		{
			base.Bind(config);
			// Range(1, Num_Inputs) yields the IDs 1 to N, and each ID binds slot ID - 1.
			// Input_Pin_Priority must therefore already hold at least Num_Inputs items, or the
			// indexer fails.
			foreach (int num in Enumerable.Range(1, base.Config.Module.Num_Inputs))
			{
				this.Input_Pin_Priority[num - 1].Bind(config, num, this);
			}
		}

		public override bool Should_Check()
		{
			return true;
		}

		protected override void Add_Hide_Conditions()
		{
			ConditionalDictionary<string> prop_Condition_Dict = base.Prop_Condition_Dict;
			Func<bool> func = () => this.PLL == MxxPLL.DSPLLA;
			Func<bool> func2 = () => this.Config.Network_Config.SyncE;
			prop_Condition_Dict.Add("Frequency_Plan", func);
			// Input_Pin appears only in Manual mode, and the priority list appears only in Auto
			// mode.
			prop_Condition_Dict.Add("Input_Pin", () => this.Input_Selection != PLLInputSelection.Manual);
			prop_Condition_Dict.Add("Input_Pin_Priority", () => this.Input_Selection != PLLInputSelection.Auto);
			// A second condition on the same key hides the priority list when no input pin is
			// enabled.
			prop_Condition_Dict.Add("Input_Pin_Priority", () => this.Config.Input_Pins.All((MxxInputConfig pin) => !pin.Enabled));
			prop_Condition_Dict.Add("DCO_Control", func);
			// func is evaluated once, at registration time. The SyncE conditions are added only if
			// PLL already equals DSPLLA at that moment, and later changes to PLL do not add or
			// remove them.
			if (func())
			{
				prop_Condition_Dict.Add("Input_Pin", func2);
				prop_Condition_Dict.Add("Input_Pin_Priority", func2);
				prop_Condition_Dict.Add("Bandwidth", func2);
				prop_Condition_Dict.Add("Input_Selection", func2);
			}
		}
	}
}
