/*
 * Shows a summary of the EEVB's DUT modes as this popup edit's caption, and hands the same EEVB to
 * the popup's modes control so the user can edit the modes there. Bind attaches the EEVB and
 * subscribes to DUTModeUpdated. The caption is refreshed at three points: on Bind, after the popup
 * closes and whenever the EEVB reports a mode change. Bind must run before the popup opens or the
 * caption is read, because both use the stored EEVB.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls.Internal;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls
{
  /// <summary>
  /// A message edit control that provides a popup to configure the DUT modes.
  /// </summary>
  public class Si55xxDUTModesPopupEdit :
   Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<Common1.WPF.EngGUI.EEVB.EEVBDUTModesControl>
  {
    #region Fields
    /// <summary>
    /// Set only by Bind. It is null until then, and the popup and caption code below use it without
    /// a null check.
    /// </summary>
    private ICommonEVB1 EEVB;
    #endregion
    #region Constructors
    public Si55xxDUTModesPopupEdit()
    {

      // Rebinds the popup's control to the current EEVB each time, so a later Bind to another
      // board reaches it the next time the popup opens.
      this.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
      this.Manager.PopupClosed += new EventHandler(Manager_PopupClosed);
      this.Unloaded += new RoutedEventHandler(Si55xxDUTModesPopupEdit_Unloaded);
      
      return ;
    }
    #endregion
    #region Methods
    #region Public
    #region Bind
    public void Bind ( ICommonEVB1 evb )
    {
        // Unsubscribing with a new delegate works because delegates compare equal by target and
        // method. Removing the old handler stops a previously bound EEVB from still updating this
        // caption.
        if (this.EEVB != null)
        { this.EEVB.DUTModeUpdated -= new EventHandler(EEVB_DUTModeUpdated); }

        this.EEVB = evb ;
        // evb must not be null: this subscription dereferences it.
        this.EEVB.DUTModeUpdated += new EventHandler(EEVB_DUTModeUpdated);
        this.Update_Caption();
        return ;
    }
    #endregion Bind
    #endregion Public

    #region Handling
    #region Manager
    private void Manager_BeforePopup(object sender, EventArgs e)
    {
      this.Manager.Control.Bind(this.EEVB);
    }

    private void Manager_PopupClosed(object sender, EventArgs e)
    {
      this.Update_Caption();
      return ;
    }
    #endregion Manager
    #region Si55xxDUTModesPopupEdit_Unloaded
    private void Si55xxDUTModesPopupEdit_Unloaded(object sender, RoutedEventArgs e)
    {
        // Detaches from the EEVB so it no longer calls into the unloaded control.
        if (this.EEVB != null)
        { this.EEVB.DUTModeUpdated -= new EventHandler(EEVB_DUTModeUpdated); }
    }
    #endregion Si55xxDUTModesPopupEdit_Unloaded
    #region EEVB
    private void EEVB_DUTModeUpdated(object sender, EventArgs e)
    {
        this.Update_Caption();
        return ;
    }
    #endregion EEVB
    #endregion Handling
    #region Private

    #region Update_Caption
    private void Update_Caption()
    {
        // Bind, the popup-closed handler and the DUTModeUpdated handler all come here, so the
        // caption write goes through the UI-thread helper rather than being done directly.
        UIUtils.Run_On_UI_Thread_Sync ( this.Update_Caption_NO_Check ) ;
        return ;
    }

    /// <summary>
    /// Updates the caption.
    /// </summary>
    private void Update_Caption_NO_Check()
    {
      this.Caption = this.EEVB.DUT_Modes_Summary();
      return;
    }
    #endregion Update_Caption
    #endregion Private
    #endregion Methods
    }
}
