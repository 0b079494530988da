/*
 * Popup that lets the user pick hitless-switching standards for one PLL config as checkboxes, plus
 * a custom option with its own pull-in range spin editor. Bind moves the PropertyChanged
 * subscription to the new config, rebuilds one checkbox per standard, and wires each checkbox to
 * toggle its bit in the config's Standard_ID flags. Any config change reruns Update, which enables
 * the spin editor only while the Custom bit is set.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
  using Design = Si538xDesign;
  using HSW_Helper = Si538xHitlessSwitchingHelper;
  using HSW_PLC = Si538xHitlessSwitchingHelper.PLLConfig;
  using PLL_Config = Si538xPLLConfig;
  using Stnd = Si538xHitlessSwitchingHelper.Standard;
  using StndID = Si538xHitlessSwitchingHelper.StandardID;

  internal partial class Si538xHitlessSwitchingPopup : UserControl
  {
    /// <summary>
    /// Null until the first Bind, and read by Update.
    /// </summary>
    HSW_PLC PLL_Config;
    //===============================================================
    public Si538xHitlessSwitchingPopup()
    {
      InitializeComponent();
    }
    //===============================================================
    public void Bind( HSW_PLC PLL_Config )
    {
      if ( this.PLL_Config != null )
        this.PLL_Config.PropertyChanged -= PLL_Config_PropertyChanged;
      this.PLL_Config = PLL_Config;

      this.PLL_Config.PropertyChanged += PLL_Config_PropertyChanged;

      spinEdit_spin.Bind( PLL_Config, nameof( HSW_PLC.Range ) );

      // Update the checkboxes that show which standards are supported
      UIUtils.Clear_Children( stackPanel_Si_Standards );
      // The panel is rebuilt on every Bind, so checkboxes made for an earlier config are removed
      // from it.
      foreach ( Stnd std in HSW_Helper.Standards )
      {
        SiCheckEdit check = new SiCheckEdit();
        check.SetMarginBottom( 3 );
        // Spaces in the pattern split the digits into groups of three, and the value is
        // right-aligned in a 17-character field so the ranges line up.
        check.Content = std.Long_Label + string.Format( " (<{0,17:### ### ### ### ### ### ### ##0}Hz pull-in range)", std.Range );
        check.IsChecked = PLL_Config.Standard_ID.HasFlag( std.ID );
        // Each checkbox changes only its own flag, leaving the other bits of Standard_ID as they
        // are; an unset IsChecked counts as false.
        check.EditValueChanged += (s, ee) => PLL_Config.Standard_ID = PLL_Config.Standard_ID.Set_Bit( std.ID, check.IsChecked == true );
        stackPanel_Si_Standards.Children.Add( check );
      }
      checkEdit_spin.IsChecked = PLL_Config.Standard_ID.HasFlag( StndID.Custom );
      // Each Bind call adds another handler. The lambda sets the bit idempotently on the config
      // bound now, so repeated handlers give the same result and never write to an earlier one.
      checkEdit_spin.EditValueChanged += (s, ee) => this.PLL_Config.Standard_ID = this.PLL_Config.Standard_ID.Set_Bit( StndID.Custom, checkEdit_spin.IsChecked == true );

      Update();
    }// Bind
     //===============================================================
    private void PLL_Config_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      Update();
    }
    //===============================================================
    private void Update()
    {
      // Because Update also runs on every config change, clearing the Custom bit anywhere disables
      // the spin editor too.
      spinEdit_spin.IsEnabled = PLL_Config.Standard_ID.HasFlag( StndID.Custom );
    }
    //===============================================================
  }// of Si538xHitlessSwitchingPopup
}// namespace
