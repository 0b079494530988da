/*
 * A WPF control that shows a field programmer's target comms, socket and DUT power state, and
 * scans the DUT. Its results fill a fixed set of three label/value pairs, which otherwise show
 * placeholder labels. Bind stores the GUI helper, wraps the API, adjusts prefs for the chosen
 * family, subscribes to socket, DUT-power and prefs events, then starts a socket-change pass.
 * Event handlers move their work to the UI thread, mark a new scan as needed and rerun the
 * scan-and-update path. m_updating_UI makes any pass that starts while another awaits its scan
 * return early.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;


namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
  /// <summary>
  /// Interaction logic for FieldProgrammerEVBGUIConfigControl.xaml
  /// </summary>
  public partial class FieldProgrammerEVBGUIConfigControl : UserControl, IRefreshableEVBControl
  {
    public FieldProgrammerEVBGUIConfigControl()
    {
      this.InitializeComponent();

      // These are the only three pairs; Update_No_Scan and OLD_Scan_DUT throw when asked to show
      // more than three entries.
      m_no_scan_infos = new NoScanInfo[]
      {
        new NoScanInfo( No_Scan_Item1_Label, No_Scan_Item1_Value ),
        new NoScanInfo( No_Scan_Item2_Label, No_Scan_Item2_Value ),
        new NoScanInfo( No_Scan_Item3_Label, No_Scan_Item3_Value )
      };

      m_ext_hlpr = new TextBlockForStatusHelper( target_comms_ext_tb );


      // The helpers receive the subscribe and unsubscribe delegates, which the Wireup calls in
      // Bind then use.
      m_api_es_hlpr = new EventSubscriptionHelper< FieldProgrammerOrEVBAPIWrapper >( this );
      m_api_es_hlpr.Wire = Wire_API;
      m_api_es_hlpr.Unwire = Unwire_API;

      m_prefs_es_hlpr = new EventSubscriptionHelper< FieldProgrammerInterfacePrefs >( this );
      m_prefs_es_hlpr.Wire = Wire_Prefs;
      m_prefs_es_hlpr.Unwire = Unwire_Prefs;
    }

    /// <summary>
    /// A wired programmer is ready once prefs name a family; otherwise a socketed one is ready only
    /// while DUT power is on, and anything else is never ready.
    /// </summary>
    bool Ready_For_Scan
    {
      get
      {
        if ( m_api.FP.Is_Wired && m_prefs.Family != null )
          return ( true );

        if ( m_api.FP.Is_Socketed )
          return ( m_api.FP.Is_Socket_DUT_Power_On );

        return ( false );
      }
    }

    public void Bind( FieldProgrammerEVBGUIHelper evb_gui_helper, FieldProgrammerDeviceAPI api, FieldProgrammerInterfacePrefs prefs )
    {
      m_evb_gui_helper = evb_gui_helper;

      m_api = new FieldProgrammerOrEVBAPIWrapper( api );

      m_prefs = prefs;
      // Prefs with no family skip the adjustment.
      m_prefs.Family?.Fix_Prefs( FieldProgrammerUse.Programmer, m_prefs );

      m_api_es_hlpr.Wireup( m_api );
      m_prefs_es_hlpr.Wireup( m_prefs );

      // The task is discarded; a Socket_Change pass refreshes comms and placeholders without
      // querying the DUT.
      var t = OLD_Scan_DUT_And_Update_UI( Scan_DUT_Type.Socket_Change );
      socket_power_control.Bind( api.FP );
    }

    public async Task Refresh( EVBControlRefreshReason reason )
    {
      // Selecting the tab causes no work; every other reason runs a full DUT scan.
      if ( reason != EVBControlRefreshReason.Tab_Selected )
        await OLD_Scan_DUT_And_Update_UI( Scan_DUT_Type.DUT_Scan );
    }

    private void Prefs_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Fix_Prefs runs on the thread that raised the event, and only the UI work is queued to the
      // UI thread.
      m_prefs.Family?.Fix_Prefs( FieldProgrammerUse.Programmer, m_prefs );

      UIUtils.Run_On_UI_Thread_Async( FP_PropertyChanged );
    }

    private void FP_SocketChanged( object sender, SocketChangedEventArgs e )
    {
      UIUtils.Run_On_UI_Thread_Async( FP_SocketChanged );
    }

    private void FP_DUTPowerChanged( object sender, DUTPowerChangedEventArgs e )
    {
      UIUtils.Run_On_UI_Thread_Async( FP_DUTPowerChanged );
    }

    private void Button_Change_Comms_Click( object sender, System.Windows.RoutedEventArgs e )
    {
      // The popup is created once and reused, but it is rebound on every click so it reflects the
      // current FP and prefs; the family choice appears only for a wired programmer.
      if ( m_config_popup == null )
      {
        m_config_popup = new PopupManager< FieldProgrammerConfigControl >();
        m_config_popup.Control = new FieldProgrammerConfigControl();
      }
      m_config_popup.Control.Bind( new FieldProgrammerConfigControl.Options
      {
        FP = m_api.FP,
        Show_Family = m_api.FP.Is_Wired,
        Prefs = m_prefs,
        Use = FieldProgrammerUse.Programmer
      } );

      m_config_popup.Show( Button_Comms_Config );
    }
    private void Button_DUT_Scan_Click( object sender, System.Windows.RoutedEventArgs e )
    {
      var t = OLD_Scan_DUT_And_Update_UI( Scan_DUT_Type.DUT_Scan );
    }

    private async Task OLD_Scan_DUT_And_Update_UI( Scan_DUT_Type scan_type )
    {
      // Returning before the busy cursor is set leaves the cursor alone for a skipped pass.
      if ( m_updating_UI )
        return;

      UIUtils.Cursor_Busy();

      // Update_Button_DUT_Scan re-enables the button at the end, based on Ready_For_Scan.
      Button_DUT_Scan.IsEnabled = false;

      // The socket power row is shown only for a socketed programmer, animated over the settle
      // time.
      UIUtils.Set_Grid_Row_Visibility(
        grid_for_socket_and_power, (int)SocketAndPowerRow.Socket_Power_Controls, m_api.FP.Is_Socketed, socket_power_settle_and_progress_UI_time );

      m_prefs.Set_Family_If_Socketed( m_api.FP );

      Update_Target_Comms();
      Update_No_Scan();

      // Set just before the await, so a socket or power event raised during the scan cannot start
      // a second overlapping pass.
      m_updating_UI = true;

      await OLD_Scan_DUT( scan_type );

      if ( scan_type == Scan_DUT_Type.DUT_Scan )
      {
        // A null DUT also makes this false, so Known is chosen only for a present DUT that is not
        // SiLF574.
        bool is_not_SiLF574 = ( m_api.DUT != null && m_api.DUT.Part_ID != PartID.SiLF574 );

        await m_evb_gui_helper.Set_DUT_Identification_State(
          is_not_SiLF574 ? DUTIdentificationState.Known : DUTIdentificationState.Identified_And_CONFIG_Common_to_All );
      }

      m_ext_hlpr.Update();

      m_updating_UI = false;

      Update_Button_DUT_Scan();

      UIUtils.Cursor_Normal();
    }

    private void Update_No_Scan()
    {
      // Set on every call; Update_Button_DUT_Scan reads it to decide whether the scan button asks
      // for input.
      m_comms_are_configured = true;

      var labels = m_evb_gui_helper.Part_EVB_GUI_Helper.No_Scan_Labels().ToList();
      // Fewer labels than pairs hides the rest: with two labels, pairs one and two show and pair
      // three is hidden.
      if ( labels.Count > m_no_scan_infos.Length )
        throw ( new Exception( "Not enough No_Scan controls to fit No_Scan labels." ) );

      for ( int i = 0; i < m_no_scan_infos.Length; i++ )
      {
        bool has_label = ( i < labels.Count );

        NoScanInfo n = m_no_scan_infos[i];
        n.SetVisible( has_label );

        if ( has_label )
        {
          n.TB.Text = labels[i];
          // The value is cleared to the blank placeholder in the non-error state.
          n.TBH.Update( no_scan_value_string, true );
        }
      }
    }

    private async Task OLD_Scan_DUT( Scan_DUT_Type scan_type )
    {
      bool can_programming_proceed;

      try
      {
        // A socket that is present but not ready blocks programming and turns DUT power off; with
        // no socket, programming may proceed.
        SocketAndDUTState s = m_api.FP.Check_Socket_And_DUT_State();
        if ( s.Has_Socket )
        {
          if ( s.Is_Ready )
          {
            Update_Text_Block_For_Target_Comms_Ext( m_api.FP.Target_Label, true );
            can_programming_proceed = true;
          }
          else
          {
            Update_Text_Block_For_Target_Comms_Ext( s.Socket.Label + " is not Ready", false );
            can_programming_proceed = false;
            m_api.FP.Set_DUT_Power( false );
          }
        }
        else
        {
          Update_Text_Block_For_Target_Comms_Ext( m_api.FP.Target_Label, true );
          can_programming_proceed = true;
        }
      }
      catch ( Exception e )
      {
        // The error goes to the status text and the return skips the scan, but the caller still
        // finishes its pass.
        Update_Text_Block_For_Target_Comms_Ext( "Exception thrown: " + e.Message, false );
        return;
      }

      // Only an explicit DUT scan queries the part; socket-change passes stop after the state
      // check.
      if ( Ready_For_Scan && can_programming_proceed && scan_type == Scan_DUT_Type.DUT_Scan )
      {
        try
        {
          m_api.Ready_For_Programming( ReadyForProgrammingScan.Quick );
        }
        catch ( Exception e )
        {
          Update_Text_Block_For_Target_Comms_Ext( "Exception thrown: " + e.Message, false );
          return;
        }

        var scan_items = m_evb_gui_helper.Part_EVB_GUI_Helper.Scan_Report().Summary.ToList();
        if ( scan_items.Count > m_no_scan_infos.Length )
          throw ( new Exception( "Not enough No_Scan controls to fit scan results." ) );

        for ( int i = 0; i < m_no_scan_infos.Length; i++ )
        {
          bool has_value = ( i < scan_items.Count );

          NoScanInfo n = m_no_scan_infos[i];
          // Each visibility is set separately, and items flagged as errors show their value in the
          // error state.
          n.TB.SetVisible( has_value );
          n.TBH.TB.SetVisible( has_value );

          if ( has_value )
          {
            var it = scan_items[i];

            n.TB.Text = it.Label;
            n.TBH.Update( it.Value, !( it.Is_Error ) );
          }
        }
      }
    }

    private void Update_Text_Block_For_Target_Comms_Ext( string t, bool b )
    {
      // Callers pass false with error text and true with the target label.
      m_ext_hlpr.Text = t;
      m_ext_hlpr.State = b;
    }

    private void Update_Button_DUT_Scan()
    {
      Button_DUT_Scan.IsEnabled = Ready_For_Scan;
      // Comms config asks for input when a wired programmer has no family; the scan button asks
      // only when a scan is possible and comms are configured.
      UIUtils.Set_Input_Needed( Button_Comms_Config, m_api.FP.Is_Wired && m_prefs.Family == null );
      UIUtils.Set_Input_Needed( Button_DUT_Scan, Ready_For_Scan && m_comms_are_configured );
    }

    private void Wire_API( FieldProgrammerOrEVBAPIWrapper api )
    {
      api.FP.SocketChanged += FP_SocketChanged;
      api.FP.DUTPowerChanged += FP_DUTPowerChanged;
    }

    private void Unwire_API( FieldProgrammerOrEVBAPIWrapper api )
    {
      api.FP.SocketChanged -= FP_SocketChanged;
      api.FP.DUTPowerChanged -= FP_DUTPowerChanged;
    }

    private void Wire_Prefs( FieldProgrammerInterfacePrefs prefs )
    {
      prefs.PropertyChanged += Prefs_PropertyChanged;
    }

    private void Unwire_Prefs( FieldProgrammerInterfacePrefs prefs )
    {
      prefs.PropertyChanged -= Prefs_PropertyChanged;
    }

    private void FP_PropertyChanged()
    {
      m_evb_gui_helper.Set_DUT_Scan_Needed();

      Update_No_Scan();

      Update_Target_Comms();

      Update_Button_DUT_Scan();
    }

    private void FP_SocketChanged()
    {
      // Any open config popup is hidden because its options were bound from the earlier FP state.
      m_config_popup?.Hide();

      var t = m_evb_gui_helper.Set_DUT_Scan_Needed();

      var t2 = OLD_Scan_DUT_And_Update_UI( Scan_DUT_Type.Socket_Change );
    }

    private void FP_DUTPowerChanged()
    {
      var t = m_evb_gui_helper.Set_DUT_Scan_Needed();

      var t2 = OLD_Scan_DUT_And_Update_UI( Scan_DUT_Type.Socket_Change );
    }

    private void Update_Target_Comms()
    {
      target_comms_tb.Text = m_api.FP_Prefs.ToString(
        FieldProgrammerInterfacePrefs.ToStringExtra.Comms_Plus_Part_Number_Note, part_number_note_string );
      // Shows the family label, or the blank placeholder when no family is set.
      target_comms_compatible_tb.Text =
        ( m_api.FP_Prefs.Family == null ) ? not_targetable_tb_string : m_api.FP_Prefs.Family.Label;
    }


    FieldProgrammerOrEVBAPIWrapper m_api;
    FieldProgrammerInterfacePrefs m_prefs;

    readonly TextBlockForStatusHelper m_ext_hlpr;
    NoScanInfo[] m_no_scan_infos;

    PopupManager< FieldProgrammerConfigControl > m_config_popup;

    bool m_updating_UI;
    FieldProgrammerEVBGUIHelper m_evb_gui_helper;
    bool m_comms_are_configured;

    EventSubscriptionHelper< FieldProgrammerOrEVBAPIWrapper > m_api_es_hlpr;
    EventSubscriptionHelper< FieldProgrammerInterfacePrefs > m_prefs_es_hlpr;

    const string socket_power_settle_and_progress_UI_time = Socket_Power_On_Control.socket_power_settle_and_progress_UI_time;
    // Blank placeholder texts, and the separator ToString uses by default.
    const string no_scan_value_string = "";
    const string not_targetable_tb_string = "";
    const string part_number_note_string = "; ";


    #region for No_Scan
    /// <summary>
    /// Pairs a label TextBlock with a status helper for its value so that both are shown or hidden
    /// together.
    /// </summary>
    class NoScanInfo
    {
      public TextBlock TB;
      public TextBlockForStatusHelper TBH;
      public NoScanInfo( TextBlock tb, TextBlock val )
      {
        TB = tb;
        TBH = new TextBlockForStatusHelper( val );
      }
      public void SetVisible( bool show )
      {
        TB.SetVisible( show );
        TBH.TB.SetVisible( show );
      }
    }
    #endregion

    #region for_grid_for_socket_and_power
    /// <summary>
    /// Values are cast to int as grid row indexes: Target_Comms is 0, Socket_Power_Controls 2 and
    /// DUT_Scan 3.
    /// </summary>
    enum SocketAndPowerRow
    {
      Target_Comms,
      Socket_Power_Controls = 2,
      DUT_Scan
    }
    #endregion

    #region for async calls
    /// <summary>
    /// Socket_Change refreshes the display only; DUT_Scan also runs Ready_For_Programming and sets
    /// the identification state.
    /// </summary>
    enum Scan_DUT_Type
    {
      Socket_Change,
      DUT_Scan
    }
    #endregion
  }
}
