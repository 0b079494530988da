/*
 * Wraps a register editor bound to a multi-byte register programmer and sets how many address
 * bytes it uses. With a helper, the count is the helper's factory or normal value, depending on
 * whether factory register access is an enabled locked feature. The count is recomputed when
 * locked-feature enablement changes. The editor is enabled in every identification state except
 * Unknown and Rescan_Needed.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>
	/// SimpleRegistorEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class SimpleRegistorEditor : ISetDUTIdentificationState
	{
		readonly IEVBGUIHelper	Helper		= null;

		public SimpleRegistorEditor()
		{
			InitializeComponent();
		}

		public SimpleRegistorEditor( IRegisterProgrammerMultiByte rp) : this()
		{
			Bind( rp );
		}

		/// <summary>
		/// Chains through the programmer constructor, so the editor is bound before Helper is set
		/// and the state is applied.
		/// </summary>
		public SimpleRegistorEditor( IEVBGUIHelper helper, IRegisterProgrammerMultiByte rp ) : this( rp )
		{
			Helper		= helper;

			Set_DUT_Identification_State( helper.DUT_Identification_State ).Wait();

			UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged( this, v =>
				{
					Update_Num_Reg_Address_Bytes();
				} );
		}

		public void	Bind( IRegisterProgrammerMultiByte rp )
		{
			RegisterEditor.Bind( rp );
		}

		public Task Set_DUT_Identification_State( DUTIdentificationState state )
		{
			IsEnabled = state != DUTIdentificationState.Unknown && state != DUTIdentificationState.Rescan_Needed;
			if ( IsEnabled )
			{
				Update_Num_Reg_Address_Bytes();
			}

			return TaskX.Completed;
		}

		void	Update_Num_Reg_Address_Bytes()
		{
			if ( Helper == null ) return;

			try
			{
				RegisterEditor.Num_Address_Bytes = TimingAPI.Is_Locked_Feature_Enabled( TimingAPI.LockedFeature.Factory_Register_Access, LockedFeatureCheckMode.Silent ) ? Helper.Num_Register_Address_Bytes_Factory : Helper.Num_Register_Address_Bytes_Normal;
			}
			catch( Exception ex )
			{
				// An exception from the feature check or the helper is logged, and the previous
				// address-byte count is kept.
				EventLog.Log( "Ignoring error: {0}", ex.Detailed_Exception_Message() );
			}
		}
	}
}
