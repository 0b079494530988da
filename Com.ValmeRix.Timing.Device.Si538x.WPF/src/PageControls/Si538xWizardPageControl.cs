/*
 * Shared base for the Si538x wizard pages. It fixes the generic base to Si538xDesign, Si538xAPI
 * and Si538xWizardPageID, so derived pages receive a typed Design. It also adds Config as a
 * shortcut to that design's configuration, which the derived pages subscribe to and query when
 * deciding Next and Ready_For_Calculation.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.PageControls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Windows;
using WpfPageTransitions;
using Ookii.Dialogs.Wpf;
using Com.ValmeRix.Timing.Device.Data.Config;
using Com.ValmeRix.Timing.Device.Data.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.Si538x.Docs;
using Com.ValmeRix.Timing.Err;
using Com.ValmeRix.Timing.Device.WPF.Dialogs.RABO;
using Com.ValmeRix.Timing.Device.WPF.Dialogs.SRM;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Dialogs.SRM;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.PageControls.WriteDesign;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Intended to be a common base for all Wizard pages related to Si538x device
	/// </summary>
	public class Si538xWizardPageControl : CBProPartWizardPageControl < Si538xDesign, Si538xAPI, Si538xWizardPageID >
	{
		public Si538xWizardPageControl()
		{
		}
		
		/// <summary>
		/// This is read through Design on each access rather than stored, so it always returns the
		/// configuration of whichever design is current.
		/// </summary>
		public Si538xConfig Config => this.Design.Config;
	}
}
