/*
 * Provides a popup editor for the spread spectrum settings of an attached Si535x design. The
 * popup's caption summarises the mode and amplitude, and the embedded edit control lets the user
 * change them. SpreadPopupWithManager holds the design and refreshes its label when the mode, the
 * amplitude or the feature flag changes. Just before each popup opens, it hands the design to the
 * edit control. SpreadEditControl binds its two inputs to the design's config and recomputes the
 * allowed amplitude range when the mode changes. Both classes skip their updates until
 * Attach_SiDesign has been called.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using RangeAndResolution = Com.ValmeRix.Timing.WPF.Misc.MinMaxRange;

namespace Com.ValmeRix.Si535x.WPF
{
    public partial class SpreadEditControl: UserControl, System.Windows.Markup.IComponentConnector
	{
		private Com.ValmeRix.Timing.Device.Si535x.Data.Si535xDesign design=null;

        #region Constructors
        public SpreadEditControl()
		{
			InitializeComponent();
			this.incrementControl.Round_When_Value_Set=true;
			
		}
		#endregion
		
		#region Public Functions
		public void Attach_SiDesign(Com.ValmeRix.Timing.Device.Si535x.Data.Si535xDesign si_design)
		{
			this.design=si_design;

			// The range and enabled state are set from the current mode first, because the handler
			// registered below only reacts to later mode changes.
			this.OnConfig_Change();

			this.incrementControl.Bind(this.design.Config,"Spread_Spectrum_Amplitude");

			this.modeControl.Bind(this.design.Config,"Spread_Spectrum_Mode");
			
			this.design.Config.Add_PropertyChanged_Weak_Handler(OnConfig_PropertyChanged);
		}
		
		#endregion
		
		#region Private Functions
		private void OnConfig_PropertyChanged(Object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName=="Spread_Spectrum_Mode")
			{
				this.OnConfig_Change();
			}
		}
		
		private void OnConfig_Change()
		{
			//If no design has been attached, simply return
			if (this.design==null) return ;

			// Amplitude can be edited only while a spread mode other than None is selected.
			this.incrementControl.IsEnabled=this.design.Config.Spread_Spectrum_Mode!=0;

			double min=0,max=0;

			// Example: Down allows 0.001 to 0.025, shown as 0.10% to 2.50% by the popup label. Any
			// mode not listed here keeps the range 0 to 0.
			switch (this.design.Config.Spread_Spectrum_Mode)
			{

				case SpreadSpectrumMode.None:
					min=0;max=0;
					this.incrementControl.Value=0;
					break;

				case SpreadSpectrumMode.Center:
					min=0.001;
					max=0.015;
					break;
				case SpreadSpectrumMode.Down:
					min=0.001;
					max=0.025;
					break;
			}

			// After the range is narrowed, a value outside it is brought back with Do_Spin_Down or
			// Do_Spin_Up.
			this.incrementControl.Set_Range_And_Resolution(new RangeAndResolution(min,max,0.0));

			//Now bound check...
			if (this.incrementControl.Value>max)
				this.incrementControl.Do_Spin_Down();
			else
			if (this.incrementControl.Value<min)
				this.incrementControl.Do_Spin_Up();
		}
		#endregion
		
	}
	
	public class SpreadPopupWithManager : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<SpreadEditControl>
	{
		private Com.ValmeRix.Timing.Device.Si535x.Data.Si535xDesign design=null;
		
		#region Constructors
		public SpreadPopupWithManager()
		{
			// The design is passed to the edit control at each opening rather than here, since
			// Attach_SiDesign may be called after construction.
			this.Manager.BeforePopup+=Manager_BeforePopup;
		}
		#endregion
		
		#region Public Functions

		public void Attach_SiDesign(Com.ValmeRix.Timing.Device.Si535x.Data.Si535xDesign si_design)
		{
			this.design=si_design;

			this.design.Config.Add_PropertyChanged_Weak_Handler(OnConfig_Change);

			this.Update_Label();
		
		}
		
		#endregion
		
		#region Private Functions
		
		private void Manager_BeforePopup(Object sender, EventArgs e)
		{
			if (this.design==null) return;

			this.Manager.Control.Attach_SiDesign(this.design);
		}

		private void OnConfig_Change(Object sender, PropertyChangedEventArgs args)
		{
			// Other config properties do not affect the caption and are ignored.
			if (args.PropertyName=="Spread_Spectrum_Mode" || args.PropertyName=="Spread_Spectrum_Amplitude" || args.PropertyName=="Spread_Spectrum_Feature_Enabled")
				this.Update_Label();
		}

		private void Update_Label()
		{
			//If no design has been attached, simply return
			if (this.design==null) return;

			SpreadSpectrumMode mode=this.design.Config.Spread_Spectrum_Mode;

			switch (mode)
			{
				case SpreadSpectrumMode.None:

					// With no spread, the caption depends on the feature flag: "No Spread" marks
					// input as needed, while "N/A" disables the popup.
					if (this.design.Config.Spread_Spectrum_Feature_Enabled)
					{					
						this.Caption="No Spread";
						this.IsEnabled=true;
						this.Input_Needed=true;
					}
					else
					{
						this.Caption="N/A";
						this.IsEnabled=false;
					}

					break;

				default:
					string spread_desc=string.Empty;

					spread_desc+="Spread: ";
					switch (mode)
					{
						case SpreadSpectrumMode.Center:
							spread_desc+="Center,";
							break;
						case SpreadSpectrumMode.Down:
							spread_desc+="Down,";
							break;						
					}

					// Example: Down mode with amplitude 0.025 gives "Spread: Down, 2.50%", where
					// the space comes from the format string.
					spread_desc+=$"{this.design.Config.Spread_Spectrum_Amplitude*100: 0.00}%";

					this.Input_Needed=false;
					this.IsEnabled=true;
					this.Caption=spread_desc;
					break;
			}

		}


		
		#endregion
		
	}
}
