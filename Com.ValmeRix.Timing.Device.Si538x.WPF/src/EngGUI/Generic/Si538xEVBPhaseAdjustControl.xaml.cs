/*
 * Manages five phase-adjust cells and enables them only once the helper reports the DUT as Known.
 * Construction and every identification change run Update_UI. Update_UI creates a fresh design for
 * the DUT's part, takes its assignable N dividers, and shows only the cells whose index is in that
 * list. Each shown cell then binds itself to the DUT and its own index.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic.Internal;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic {
  internal partial class Si538xEVBPhaseAdjustControl:UserControl, IUnbindableControl, IRefreshableEVBControl, ISetDUTIdentificationState {
    private Device.API.IDUTEVBDeviceAPI _evbDeviceAPI;
    private Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs _helperWithPrefs;
    private Si538xPhaseAdjustCellControl[] _cellControls;

    public Si538xEVBPhaseAdjustControl( Device.API.IDUTEVBDeviceAPI api, Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs helper ) {
      InitializeComponent();
      _evbDeviceAPI = api;
      var board_type = _evbDeviceAPI.Board_Type;
      _helperWithPrefs = helper;
      // A cell's position in this array is the divider index it receives, so cell k must stay at
      // position k.
      _cellControls = new Si538xPhaseAdjustCellControl[] { _phaseControl_0, _phaseControl_1, _phaseControl_2, _phaseControl_3, _phaseControl_4 };
      // The task is not awaited, but the method contains no await, so Update_UI has already run
      // when the constructor returns; the argument itself is ignored.
      var task = Set_DUT_Identification_State( DUTIdentificationState.NOT_IDENTIFIED );
    }
    private Device.Si538x.IO.Si538xDUT DUT { get { return (Device.Si538x.IO.Si538xDUT)_evbDeviceAPI.DUT; } }
    public void Unbind() { }

    public async System.Threading.Tasks.Task Refresh( EVBControlRefreshReason reason ) {
      if( _evbDeviceAPI != null ) {
        Refresh_Controls();
      }
    }
    public async System.Threading.Tasks.Task Set_DUT_Identification_State( DUTIdentificationState state ) {
      this.Unbind();
      Update_UI();
    }
    private void Update_UI() {
      // The state comes from the helper rather than from any argument, so all callers get the same
      // result.
      var enabled = _helperWithPrefs.DUT_Identification_State == DUTIdentificationState.Known;
      this.IsEnabled = enabled;
      int[] indecies_to_bind = null;
      if( enabled ) {
        var master_design = (Device.Si538x.Data.Si538xDesign)_evbDeviceAPI.Family_Service.Create_New_Design( DUT.Part_ID );
        // The returned indices are matched against cell positions 0 to 4 below.
        var n_dividers = master_design.Meta.Assignable_N_Dividers( 1 );
        indecies_to_bind = n_dividers.ToArray();
      }
      var n = _cellControls.Length;
      for( int i = 0; i < n; ++i ) {
        var control = _cellControls[i];
        // A cell is shown if the control is disabled or its index is assignable. The leading
        // !enabled keeps Contains off the null array. For example, dividers {0, 2} with a known
        // DUT show cells 0 and 2 and hide cells 1, 3 and 4.
        var unused = !enabled || indecies_to_bind.Contains( i );
        control.SetVisible( unused );
        if( unused ) {
          // Only shown cells are told to update; hidden cells keep whatever they last displayed.
          control.Update_UI( DUT, i );
        }
      }
      // Only the first visible cell control shows the horizontal border on top
      var visible_cell_controls = _cellControls.Where( x => x.Visibility == Visibility.Visible ).ToList();
      // For example, if cells 1 and 3 are visible, cell 1 gets the border and cell 3 does not.
      for( int k = 0; k < visible_cell_controls.Count; ++k ) {
        visible_cell_controls[k].Show_Top_Border = (k == 0);
      }
    }
    private void Refresh_Controls() {
    }
  }
}
