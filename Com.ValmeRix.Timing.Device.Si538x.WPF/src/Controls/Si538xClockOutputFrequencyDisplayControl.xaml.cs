/*
 * Wraps a shared frequency display control named CL for one Si538x output clock. Its Mode and
 * Max_Decimal_Places properties are joined to CL's through two-way bindings. Bind passes the
 * design's output list and a clock name on to CL. When CL asks for a label for an output assigned
 * to ZDB, the handler replaces it with the text ZDB.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public partial class Si538xClockOutputFrequencyDisplayControl
		: UserControl,
			  ISi538xBindClock
	{
		/// <summary>
		/// AddOwner reuses FrequencyDisplayControl's property, metadata and default, so the
		/// bindings below join two values of the same property.
		/// </summary>
		public static readonly DependencyProperty Mode_Property = FrequencyDisplayControl.Mode_Property.AddOwner(typeof(Si538xClockOutputFrequencyDisplayControl));

		[Category("ValmeRix"), Description("Display mode")]
		public RationalFraction.FormatMode Mode
		{
			get { return (RationalFraction.FormatMode)GetValue(Mode_Property); }
			set { SetValue(Mode_Property, value); }
		}

		public static readonly DependencyProperty Max_Decimal_Places_Property = FrequencyDisplayControl.Max_Decimal_Places_Property.AddOwner(typeof(Si538xClockOutputFrequencyDisplayControl));

		[Category("ValmeRix"), Description("Up to this many decimal places will be shown")]
		public int Max_Decimal_Places
		{
			get { return (int)GetValue(Max_Decimal_Places_Property); }
			set { SetValue(Max_Decimal_Places_Property, value); }
		}

		public Si538xClockOutputFrequencyDisplayControl()
		{
			this.InitializeComponent();

			// CL raises CustomLabel so the host can replace its text; the handler below does this
			// for ZDB outputs.
			CL.CustomLabel += Freq_Control_CustomLabel;

			{
				// Create the binding description.
				Binding b = new Binding();
				// With this control as source and TwoWay mode, setting Mode on either control
				// updates the other, so the wrapper and CL never disagree.
				b.Source = this;
				b.Path = new PropertyPath(nameof(Mode));
				b.Mode = BindingMode.TwoWay;
				// Bind the source and target properties.
				BindingExpressionBase be = CL.SetBinding(FrequencyDisplayControl.Mode_Property, b);
			}
			{
				// Create the binding description.
				Binding b = new Binding();
				b.Source = this;
				b.Path = new PropertyPath(nameof(Max_Decimal_Places));
				b.Mode = BindingMode.TwoWay;
				// Bind the source and target properties.
				BindingExpressionBase be = CL.SetBinding(FrequencyDisplayControl.Max_Decimal_Places_Property, b);
			}
		}

		public void Bind(
			Si538xDesign design,
			string clock_name)
		{
			// The cast reaches the typed Outputs list of the config; if Config is not that generic
			// type, it throws InvalidCastException.
			CL.Bind(((DesignConfig<Si538xDesign, Si538xDesignClockInputConfigList, Si538xDesignClockOutputConfigList>)design.Config).Outputs, clock_name);
		}

		private void Freq_Control_CustomLabel(
			object sender,
			FrequencyDisplayControl.CustomLabelEventArgs e)
		{
			// Clocks of another type, or null, leave e untouched, so CL keeps its own label;
			// Handled tells CL that the text came from here.
			Si538xClockOutputConfig c = e.Clock as Si538xClockOutputConfig;
			if (null != c)
				if (c.Is_Assigned_To_ZDB)
				{
					e.Text = "ZDB";
					e.Handled = true;
				}
		}
	}
}
