/*
 * Hosts a settings editor that is enabled only when the device under test is identified as known
 * and has a register map. The constructor that takes a helper applies the helper's current
 * identification state immediately, waiting on the completed task.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.IO.USB;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>
	/// SettingsEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class SettingsEditor : ISetDUTIdentificationState
	{
		IEVBGUIHelper										Helper		= null;
		SettingsEditorControl.SettingsEditorControlPrefs	Prefs		= null;

		public SettingsEditor()
		{
			InitializeComponent();
		}

		public SettingsEditor( IEVBGUIHelper helper, SettingsEditorControl.SettingsEditorControlPrefs prefs ) 
																					: this()
		{
			Helper		= helper;
			Prefs		= prefs;

			Set_DUT_Identification_State( helper.DUT_Identification_State ).Wait();
		}

		public Task Set_DUT_Identification_State( DUTIdentificationState state )
		{
			// Any other state, or a missing DUT or register map, disables the editor and binds the
			// settings control to null.
			bool									supported		= state == DUTIdentificationState.Known && Helper.API.DUT?.Reg_Map != null;
			IsEnabled												= supported;
	
			IDUT									dut				= supported ? Helper.API.DUT : null;
			Settings_Control.Bind( dut, Prefs );

			return TaskX.Completed;
	}
	}
}
