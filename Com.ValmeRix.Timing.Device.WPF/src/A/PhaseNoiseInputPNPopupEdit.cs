using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Properties;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace A
{


	internal class PhaseNoiseInputPNPopupEdit : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<Com.ValmeRix.Timing.Device.WPF.Windows.Internal.PhaseNoiseInputControl>
	{
		private Com.ValmeRix.Timing.Device.Misc.IPhaseNoiseSimulator simulator;

		private Com.ValmeRix.Timing.Device.Data.PhaseNoiseEstimatePrefs prefs;

		public PhaseNoiseInputPNPopupEdit()
		{
			base.Unloaded += new System.Windows.RoutedEventHandler(this.PhaseNoiseInputPNPopupEdit_Unloaded);
		}

		public void Bind(Com.ValmeRix.Timing.Device.Misc.IPhaseNoiseSimulator simulator, Com.ValmeRix.Timing.Device.Data.PhaseNoiseEstimatePrefs prefs)
		{
			this.simulator = simulator;
			this.prefs = prefs;
			this.prefs.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Prefs_PropertyChanged);
			base.Manager.Control = new Com.ValmeRix.Timing.Device.WPF.Windows.Internal.PhaseNoiseInputControl();
			base.Manager.Control.Init(simulator, this.prefs);
			this.Update_Caption();
		}

		private void PhaseNoiseInputPNPopupEdit_Unloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.prefs.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.Prefs_PropertyChanged);
			base.Manager.Control.Deinit();
		}

		private void Prefs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.Update_Caption();
		}

		private void Update_Caption()
		{
			switch (this.prefs.Input_Phase_Noise_Mode)
			{
				case Com.ValmeRix.Timing.Device.Misc.PhaseNoiseSimulator.InputPNMode.Flat_Noise_0_Hz:
					base.Caption = A.JEK.ZZ(13112);
					return;
				case Com.ValmeRix.Timing.Device.Misc.PhaseNoiseSimulator.InputPNMode.Flat_Noise_10_MHz:
					base.Caption = A.JEK.ZZ(13482);
					return;
				case Com.ValmeRix.Timing.Device.Misc.PhaseNoiseSimulator.InputPNMode.File:
					base.Caption = A.JEK.ZZ(13543);
					if (string.IsNullOrWhiteSpace(this.prefs.Input_Phase_Noise_CSV_Filename))
					{
						base.Caption = base.Caption + A.JEK.ZZ(13564);
						return;
					}
					base.Caption = base.Caption + System.IO.Path.GetFileName(this.prefs.Input_Phase_Noise_CSV_Filename);
					return;
				default:
					throw new System.NotSupportedException();
			}
		}
	}


	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Resources.resourceMan, null))
				{
					Resources.resourceMan = new System.Resources.ResourceManager(JEK.ZZ(13595), typeof(Resources).Assembly);
				}
				return Resources.resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return Resources.resourceCulture;
			}
			set
			{
				Resources.resourceCulture = value;
			}
		}

		internal static System.Drawing.Bitmap bradefen_logo_black_small
		{
			get
			{
				return (System.Drawing.Bitmap)Resources.ResourceManager.GetObject(JEK.ZZ(13606), Resources.resourceCulture);
			}
		}
	}
}
namespace Com.ValmeRix.Timing.Device.WPF.Properties
{


	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.3.0.0")]
	internal sealed class Settings : System.Configuration.ApplicationSettingsBase
	{
		private static Com.ValmeRix.Timing.Device.WPF.Properties.Settings defaultInstance = (Com.ValmeRix.Timing.Device.WPF.Properties.Settings)System.Configuration.SettingsBase.Synchronized(new Com.ValmeRix.Timing.Device.WPF.Properties.Settings());

		public static Com.ValmeRix.Timing.Device.WPF.Properties.Settings Default
		{
			get
			{
				return Com.ValmeRix.Timing.Device.WPF.Properties.Settings.defaultInstance;
			}
		}
	}
}
