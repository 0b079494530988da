/*
 * A wizard page that fills its parent and, each time the wizard shows it, binds its PLL editor to
 * the wizard's design and to the PLL that the page data's tag selects.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.PageControls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for PLLPageControl.xaml
	/// </summary>
	public partial class PLLPageControl : Si538xWizardPageControl
	{
		public PLLPageControl()
		{
			this.InitializeComponent();
			this.Sizes_To_Parent(); 
		}

		/// <summary>
		/// When PLL_Tag is set, it must hold a boxed int, because the unboxing cast throws for any
		/// other type, even a long.
		/// </summary>
		public override void Show(WizardShowPageMode mode)
		{
			base.Show(mode);

			// A null PLL_Tag selects PLL index 0.
			this.PLLControl.Bind( this.Design, this.Data.PLL_Tag == null ? 0 : (int) this.Data.PLL_Tag );
		}
	}
}
