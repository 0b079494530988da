/*
 * Shows the loss-of-signal settings of one design as one row control per LOS clock entry. It also
 * switches between the LOS grid and the bound-control grid according to the design's enhanced
 * clock validation flag. Bind attaches the control once, and later change events from the design's
 * Meta or the LOS config refresh it on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.WPF.Misc;
using Si530XXDieRevAlpha = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public partial class Si538xLOSConfigControl : UserControl 
	{
		private Si538xDesign m_device;
		/// <summary>
		/// Filled once in Bind, in Clocks order, so that Update_Controls can tell each row to
		/// refresh.
		/// </summary>
		private List<Si538xLOSConfigRowControl> m_rows = new List<Si538xLOSConfigRowControl>();

		public Si538xLOSConfigControl() 
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Dereferences m_device, so it is valid only after Bind.
		/// </summary>
		private Si538xLOSConfig LOS_Config { get { return m_device.Config.Monitor.LOS; } }
		public void Bind(Si538xDesign design)
		{
			this.UCF_Label.SetVisible(design.Meta.Use_Enhanced_Clock_Validation);
			this.UCF_Label_Off.Text = design.Meta.Use_Enhanced_Clock_Validation ? "UCF/FRQTOL used for clock validation" : "LOS used for clock validation";
			// Binding the same design again only refreshes, without adding handlers or rows a
			// second time.
			if (m_device == design) 
			{
				this.Update_Controls();
				return;
			}
			else if (m_device != null) 
			{
				throw new Exception("CPLD_Configuration_Control bound to two different devices");
			}
			m_device = design;
			m_device.PropertyChanged += Design_PropertyChanged;
			this.LOS_Config.PropertyChanged += this.LOS_Config_PropertyChanged;
			foreach (Si538xLOSClockConfig config in this.LOS_Config.Clocks) 
			{
				Si538xLOSConfigRowControl rowControl = new Si538xLOSConfigRowControl(config);
				this.m_rows.Add(rowControl);
				this.Config_StackPanel.Children.Add(rowControl);
			}
			this.Update_Controls();
		}

		private void LOS_Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The event may be raised off the UI thread, so the refresh is run there
			// synchronously.
			UIUtils.Run_On_UI_Thread_Sync(this.Update_Controls);
		}

		private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e) 
		{
			// Only Meta matters here, because the grid visibility depends on
			// Meta.Use_Enhanced_Clock_Validation.
			if (e.PropertyName == nameof(Si538xDesign.Meta))
				UIUtils.Run_On_UI_Thread_Sync(this.Update_Controls);
		}
		private void Update_Controls() 
		{
			// The crystal grid is shown only for the Si538xM architecture with a write die
			// revision below A0.
			this.XTAL_Grid.SetVisible(this.m_device.Arch_ID == Si538xArchID.Si538xM && this.m_device.Die_Revision_For_Write < Si530XXDieRevAlpha.A0);
			this.m_rows.ForEach(row => row.Model_Updated());
			this.Config_Grid.SetVisible(!this.m_device.Meta.Use_Enhanced_Clock_Validation);
			this.BoundControl_Grid.SetVisible(this.m_device.Meta.Use_Enhanced_Clock_Validation);
		}
	}
}
