/*
 * Shows and edits the hitless-switching setup of one PLL: its assigned HSW-capable inputs, whether
 * switching is used, the chosen standards and the pull-in range, with a popup for picking
 * standards. Bind stores the config and moves the PropertyChanged subscription to it. It then
 * rebinds any existing popup and refreshes, and each later property change on that config reruns
 * Update_Popup. The popup is bound in Bind if it already exists, or in PM_CreatedControl once the
 * manager creates it.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
  using Design = Si538xDesign;
  using HSW_Helper = Si538xHitlessSwitchingHelper;
  using HSW_PLC = Si538xHitlessSwitchingHelper.PLLConfig;
  using Config = Si538xConfig;
  using PLL_Config = Si538xPLLConfig;
  using In_Config = ISi538xRefOrInputConfig;
  using Label = Si538xHitlessSwitchingHelper.StandardLabel;
  using ID = Si538xHitlessSwitchingHelper.StandardID;

  internal partial class Si538xHitlessSwitchingControl : UserControl
  {
    /// <summary>
    /// Its Control stays null until the popup is created, which is why binding also happens in
    /// PM_CreatedControl.
    /// </summary>
    private PopupManager<Si538xHitlessSwitchingPopup> PM;
    /// <summary>
    /// The config currently shown; the Design and HSW_Helper properties read through it, so they
    /// work only after Bind has set it.
    /// </summary>
    private HSW_PLC PLL_Config;
    //===============================================================
    public Si538xHitlessSwitchingControl()
    {
      InitializeComponent();
      PM = new PopupManager<Si538xHitlessSwitchingPopup>( null, null );
      PM.CreatedControl += PM_CreatedControl;
    }// ctor
      //===============================================================
    private HSW_Helper HSW_Helper { get { return PLL_Config.Design.Config.HSW_Helper;  } }
    private Design Design { get { return PLL_Config.Design; } }
    //===============================================================
    public void Bind( HSW_PLC config, bool stack )
    {
      Popup_Panel.SetVisible( stack );

      // stacked group
      PLL_Config PLL_Config = config.PLL;
      // This local PLL_Config is the PLL itself (config.PLL), not the hitless-switching config,
      // and shadows the field, which is reached below through this.
      var capable_inputs = PLL_Config.Assigned_HSW_Capable_Inputs;

      int num_assigned_inputs = capable_inputs.Count();
      textBlock_Stack_PLL_Name.Text = PLL_Config.Name;
      // With no capable inputs, the Use checkbox is unbound first and then forced unchecked and
      // disabled.
      if( num_assigned_inputs == 0 )
      {
        textBlock_Input_With_Standards.Text = "No inputs are available";
        checkEdit_Si.Unbind();
        checkEdit_Si.IsChecked = false;
        checkEdit_Si.IsEnabled = false;
      }
      else
      {
        // For example, inputs named IN0 and IN1 display as "IN0, IN1".
        var list = capable_inputs.Select( X => X.Name );
        textBlock_Input_With_Standards.Text = String.Join( ", ", list );
        checkEdit_Si.Bind( config, nameof( HSW_PLC.Use ) );
        checkEdit_Si.IsEnabled = true; ;
      }

      // Tell the old one that it's no longer relevant
      if( this.PLL_Config != null )
        this.PLL_Config.PropertyChanged -= this.PLL_Config_PropertyChanged;
      // The field must be set before Update_Visibility and Update_Popup, which read it through
      // Design and directly.
      this.PLL_Config = config;
      // Listen for events from the new one
      this.PLL_Config.PropertyChanged += PLL_Config_PropertyChanged;
      // An already-created popup is rebound to the new config.
      if( PM.Control != null )
        PM.Control.Bind( this.PLL_Config );

      // Update grid-column width
      Update_Visibility( Design, gridSingle );

      Update_Popup();
    } // Bind
    //===============================================================
    private void Button_Select_Standards_Click( object sender, RoutedEventArgs e )
    {
      PM.Show( button_Select_Standards );
    }
    //===============================================================
    private void PM_CreatedControl( object sender, EventArgs e )
    {
      PM.Control.Bind( PLL_Config );
    }
    //===============================================================
    private void PLL_Config_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      Update_Popup();
    }
    //===============================================================
    private void Update_Popup()
    {
      // Every control that edits standards follows Use; when Use is false the section shows "None"
      // and the button is not flagged as needing input.
      bool use = PLL_Config.Use;
      textBlock_Si.IsEnabled = use;
      textBlock_Range.IsEnabled = use;
      button_Select_Standards.IsEnabled = use;
      checkEdit_Int.IsEnabled = use;

      // The previous binding is dropped on every refresh and restored below only when more than
      // one capable input exists.
      checkEdit_Int.Unbind();

      if( ! PLL_Config.Use )
      {
        checkEdit_Int.IsChecked = false;

        textBlock_Si.Text = "None";
        textBlock_Range.Text = "None";

        UIUtils.Set_Input_Needed( button_Select_Standards, false );

        return;
      }

      // Stacked-meta-checkbox
      if( PLL_Config.PLL.Assigned_HSW_Capable_Inputs.Count() == 1 )
      {
        checkEdit_Int.IsChecked = true;
        checkEdit_Int.IsEnabled = false;
      }
      else
        checkEdit_Int.Bind( PLL_Config, nameof( HSW_PLC.Has_Si_Standards ) );

      // Si standards
      textBlock_Si.Text = PLL_Config.Standards_Text( Label.Short, "None" );

      // Pull-in range
      textBlock_Range.Text = double.IsNaN( PLL_Config.Range )
        ? "No inputs are available"
        : "< " + PLL_Config.Range.ToString() + " Hz";

      // The standards button is marked as needing input while no standard bit is set.
      UIUtils.Set_Input_Needed( button_Select_Standards, PLL_Config.Standard_ID == ID.None );
    }
    //===============================================================
    internal static void Update_Visibility( Design design, Grid grid )
    {
      // Only single-PLL parts change: column 0 is hidden with width "0" and column 1 takes all
      // remaining width, while grids for parts with more PLLs are left as they are.
      if( design.Part.Num_PLLs == 1 )
      {
        UIUtils.Set_Grid_Col_Visibility( grid, 0, false, "0" );
        UIUtils.Set_Grid_Col_Width( grid, 1, "*" );
      }
    }
    //===============================================================
  }// of Si538xHitlessSwitchingControl
} // namespace
