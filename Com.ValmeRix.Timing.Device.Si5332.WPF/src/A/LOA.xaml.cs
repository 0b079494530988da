/*
 * Runs one regulator panel on the evaluation board. Setup stores the API, subscribes to its
 * regulator events, and loads the current enable state and voltage level into the slider and
 * combo. User edits to the slider or combo call the CEVB set methods and then Measure, which fills
 * the voltage, current and power labels. Ignore_Events is a nesting counter shared by every
 * handler: code that sets the slider or combo itself raises it, so the change handlers skip
 * writing back to hardware. Unsubscribe removes the handlers that Setup added.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using static Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;
using System.Windows.Controls;
using Free.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace A
{
	/// <summary>
	/// Interaction logic for LOA.xaml
	/// </summary>
	internal partial class LOA : EVBUserControl
    {
		#region -- Private Fields --
		/// <summary>
		/// Assigned only in Setup; the Regulator property and every hardware call go through it.
		/// </summary>
		private Si5332API Api;
		/// <summary>
		/// A counter rather than a flag, because nested ++/-- pairs can overlap (Setup stays raised
		/// while Refresh_Voltage_Combo raises it again). The change handlers act only while it is
		/// zero.
		/// </summary>
		private int Ignore_Events;
		#endregion
		#region -- Public Type Definitions --
		/// <summary>The LOA Dependency Properties</summary>
		public static DependencyProperty Regulator_ID_Property = DependencyProperty.Register("Regulator_ID", 
			typeof(RegulatorID), typeof(LOA), 
			new FrameworkPropertyMetadata(RegulatorID.Regulator_V5P0, FrameworkPropertyMetadataOptions.AffectsRender,
			new PropertyChangedCallback((owner, e)=>((LOA)owner).On_Regulator_ID_Changed(e)))
		);
		#endregion
		#region -- Public Properties --
		/// <summary>
		/// The default from the registration metadata is Regulator_V5P0. A change only refreshes
		/// the name label; the combo and hardware readings are loaded in Setup.
		/// </summary>
		[System.ComponentModel.Description("Which regulator this is for.")]
		[System.ComponentModel.Category("ValmeRix")]
		public RegulatorID Regulator_ID { get { return (RegulatorID)GetValue(Regulator_ID_Property); } set { SetValue(Regulator_ID_Property, value); } }
		/// <summary>The Regulator Info</summary>
		public RegulatorInfo Regulator { get { return Api.CEVB.Tables.Regulators[Regulator_ID]; } }
		/// <summary>The desired output voltage level from the regulator selected in the voltage combobox.</summary>
		public RegulatorVoltageID? Voltage { get { return Combo_Voltage.Selection; } }
		#endregion
		#region -- Constructors and Destructors --
		/// <summary>Default constructor</summary>
		public LOA() { InitializeComponent(); }
		#endregion
		#region -- Public Methods --
		/// <summary>Call to setup the control.</summary>
		/// <param name="api">The Si5332API</param>
		public async void Setup(Si5332API api)
		{
			Api = api;
			// Each subscription here is undone in Unsubscribe; without that, the API's events keep
			// this control alive and keep updating it after the tab closes.
			ZRL.WZ += TimingAPI_UnlockedChanged;
			Api.CEVB.RegulatorEnableChanged += EVB_RegulatorEnableChanged;
			Api.CEVB.RegulatorLevelChanged += EVB_RegulatorLevelChanged;
			//
			++Ignore_Events;
			Slider_On_Off.IsEnabled = Regulator.Allow_Edit(RegulatorEditType.Enable);
			Refresh_Voltage_Combo();
			bool enabled = false;
			var id = Regulator_ID;
			await LXK.AZ("Loading Outputs Tab. Regulator " + id.ToString(), ()=> { enabled = Api.CEVB.Read_Voltage_Regulator_Enable(id); } );
			Slider_On_Off.IsChecked = enabled;
			Update_Name();
			await Read_Voltage_Level_Async();
			--Ignore_Events;
		}
		/// <summary>Call this function to unsubscribe stuff when the tab is closed.</summary>
		public void Unsubscribe()
		{
			Api.CEVB.RegulatorEnableChanged -= EVB_RegulatorEnableChanged;
			Api.CEVB.RegulatorLevelChanged -= EVB_RegulatorLevelChanged;
			ZRL.WZ -= TimingAPI_UnlockedChanged;
		}
		/// <summary>Customized measurement for the output tab.</summary>
		/// <param name="From_SliderOnOff_Changed">True if the regulator was turned off from the Output tab slider check</param>
		public async Task<RegulatorMeasurement> Measure(bool From_SliderOnOff_Changed)
		{
			try
			{
				// Turning the slider off skips the hardware read and clears voltage and current;
				// the power label keeps its last value.
				if(From_SliderOnOff_Changed && Slider_On_Off.IsChecked==false)
				{
					Label_Voltage.Value_Double = Label_Current.Value_Double = null;
					return null;
				}
				var id = Regulator_ID;
				var m = await LXK.WZ(()=>Api.CEVB.Measure_Regulator(id));
				Label_Voltage.Value_Double = m.Voltage_Reg;
				Label_Current.Value_Double = m.Current;
				Label_Power.Value_Double = m.Power;
				return m;
			}
			catch(Exception e)
			{
				// Any failure shows a dialog, blanks all three labels and returns null.
				MessageWindow.Do_Show_Ex_Messages_Dialog(e, "Failed To Measure Regulator!", "");
				Label_Voltage.Value_Double = Label_Current.Value_Double = Label_Power.Value_Double = null;
				return null;
			}
		}
		#endregion
		#region -- Private Methods --
		/// <summary>
		/// Ignores the event args and rebuilds the voltage list, because Append_Custom_Value
		/// depends in part on ZRL.CZ. It then re-reads the level.
		/// </summary>
		private async void TimingAPI_UnlockedChanged(object sender, ZRL.VBL lockedFeatureEnableChangedEventArgs)
		{
			//Refresh all.
			Refresh_Voltage_Combo();
			await Read_Voltage_Level_Async();
		}
		private void Refresh_Voltage_Combo()
		{
			// Covers every selection change made while the combo is rebuilt.
			++Ignore_Events;
			Combo_Voltage.ZI();
			Combo_Voltage.IsEnabled = ((CommonCEVB1WithTables<Si5332CEVB, Si5332Design, Si5332CEVB.InfoTables, Si5332CEVB.BoardInfo, Si5332CEVB.I2CDevice, Si5332CEVB.RegulatorID, Si5332CEVB.RegulatorVoltageID, Si5332CEVB.RegulatorInfo, Si5332CEVB.RegulatorInfoDictionary, Si5332CEVB.VoltageMuxChannel, Si5332CEVB.VoltageMuxInfo, Si5332CEVB.MCUSignalID, Si5332PinID, Si5332DUTSignal, Si5332DUTSignalDictionary>.RegulatorInfoBase)Regulator).Allow_Edit(RegulatorEditType.Voltage);
			// The twelve listed regulators always get a custom-value entry; any other regulator,
			// including the default Regulator_V5P0, gets one only when ZRL.CZ returns true for
			// Custom_Regulator_Voltage.
			bool Append_Custom_Value = (Regulator_ID==RegulatorID.Regulator_V5P0_1 || Regulator_ID==RegulatorID.Regulator_V5P0_2 || Regulator_ID==RegulatorID.Regulator_V5P0_3 || Regulator_ID==RegulatorID.Regulator_V5P0_4 || Regulator_ID==RegulatorID.Regulator_V5P0_HostChip || Regulator_ID==RegulatorID.Regulator_V5P0_DUT || Regulator_ID==RegulatorID.Regulator_V5P0_MCUChip || Regulator_ID==RegulatorID.Regulator_V5P0_Hdr || Regulator_ID==RegulatorID.Regulator_V5P0_Touch_CIPI || Regulator_ID==RegulatorID.Regulator_V5P0_Touch_Hdr || Regulator_ID==RegulatorID.Regulator_VDD_A || Regulator_ID==RegulatorID.Regulator_VDE) || ZRL.CZ(WXK.Custom_Regulator_Voltage);
			Combo_Voltage.XR(Api.CEVB, Append_Custom_Value);
			--Ignore_Events;
		}
		private void EVB_RegulatorLevelChanged(object sender, RegulatorLevelChangedEventArgs<RegulatorID, RegulatorVoltageID> e)
		{
			// The ID check and the combo update both read dependency properties, so they run
			// inside the UI-thread callback. Every LOA instance receives every regulator's events,
			// so events for other regulators are dropped.
			UIUtils.Run_On_UI_Thread_Async(()=>
			{
				if(e.Regulator_ID != Regulator_ID) return;
				++Ignore_Events;
				Combo_Voltage.Selection = e.Voltage_ID;
				--Ignore_Events;
			});
		}
		private void EVB_RegulatorEnableChanged(object sender, RegulatorEnableChangedEventArgs<RegulatorID> e)
		{
			UIUtils.Run_On_UI_Thread_Async(()=>
			{
				if(e.Regulator_ID != Regulator_ID) return;
				++Ignore_Events;
				Slider_On_Off.IsChecked = e.Is_Enabled;
				--Ignore_Events;
			});
		}
		/// <summary>New Voltage Level sent to the combo box.</summary>
		private async void Combo_Voltage_SelectedItemChanged(object sender, EventArgs e)
		{
			try
			{
				//Ignore if reading selected item before combo voltage levels have been read
				if(Ignore_Events > 0 || Voltage==null) return;
				// Remains raised through the catch, so resetting the selection to null there does
				// not re-enter this handler.
				++Ignore_Events;
				Api.CEVB.Set_Voltage_Regulator_Level(Regulator_ID, Voltage.Value, Slider_On_Off.IsChecked, false);
				await Measure(false);
			}
			catch(Exception ex)
			{
				Show_Error_Message(ex, "Cannot set voltage to selected value!");
				Combo_Voltage.Selection = null;
			}
			--Ignore_Events;
		}

		private async void Button_Read_Click(object sender, EventArgs e)
		{
			await Measure(false);
		}

		protected void On_Regulator_ID_Changed(DependencyPropertyChangedEventArgs notUsed)
		{
			Update_Name();
		}

		private async void Slider_On_Off_CheckChanged(object sender, EventArgs e)
		{
			if(Ignore_Events > 0) return;
			++Ignore_Events;
			try
			{
				var id = Regulator_ID;
				bool on = Slider_On_Off.IsChecked;
				// The ID and the on state are copied on the UI thread, because the Task.Run worker
				// cannot read the dependency property or the slider.
				await Task.Run(()=>Api.CEVB.Set_Voltage_Regulator_Enable(id, on, false));
				//Give some time for the voltage to settle
				int settle_time = Api.CEVB.Regulator_Settle_Time(on);
				var end_time = DateTime.Now + TimeSpan.FromMilliseconds(settle_time);
				//
				for(int i=0; i<10; ++i)	//Max 10, stop early on timeout or once a turned off regulator reads no voltage
				{
					await Task.Delay(settle_time / 10);
					var m = await Measure(false);
					if(DateTime.Now >= end_time || !on && m.Voltage_Reg < 0.001) break;
				}
			}
			catch(Exception ex)
			{
				Show_Error_Message(ex, "Failed to change regulator enable state.");
				// The slider is flipped back while Ignore_Events is still raised, so the revert
				// issues no second enable command.
				Slider_On_Off.IsChecked = !Slider_On_Off.IsChecked;
			}
			--Ignore_Events;
		}
		private async Task Read_Voltage_Level_Async()
		{
			var id = Regulator_ID;
			var msg = "Loading " + id.ToString();
			RegulatorVoltageID? v = null;
			// If the read yields null, the combo selection is cleared.
			await LXK.AZ(msg, ()=> v = Api.CEVB.Read_Voltage_Level(id));
			Combo_Voltage.Selection = v;
		}
		private void Update_Name()
		{
			// Example: Regulator_V5P0_DUT is shown as V5P0_DUT.
			Text_Name.Text = Regulator_ID.ToString().Replace("Regulator_", "");
		}
		#endregion

    }
}
