// ================================================================================
// Crosstalk_Wizard_Engine_Page_Adjust_Manually
// ================================================================================
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Inline;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Crosstalk;
using A;

namespace Com.ValmeRix.Timing.Device.WPF.Crosstalk
  {
  internal partial class CrosstalkManualAdjustPage: WizardPageControl
    {
    /// <summary>
    /// Lets the user reorder the design's clock outputs, either by dragging a row within the list
    /// or, when every output is relocatable, by rotating the whole list with the shift buttons.
    /// Show builds the rows from the engine's Original_Outputs. SimpleDragDrop calls
    /// Capture_Drag_Data when a drag starts, Foreshadow_Drop while hovering and Drop_Item on
    /// release, and all three share Mark_Drop_Target for the green insertion line. When the wizard
    /// moves forward, Leaving_Page hands the current row order to the engine, and the approve page
    /// then shows that order.
    /// </summary>
    private readonly SimpleDragDrop Drag_Drop;
    // ■■■■■
    public CrosstalkManualAdjustPage()
      {
      InitializeComponent ( );
      if (UIUtils.Is_Run_Time (this))
        {
        List_Outputs.Items.Clear ( );
        // The list is both drag source and drop target and only Move is offered, so a drag
        // reorders rows instead of copying them.
        Drag_Drop = new SimpleDragDrop (List_Outputs, DragDropEffects.Move, DragDropEffects.Move);

        Drag_Drop.CaptureDragData    += Capture_Drag_Data;
        Drag_Drop.ForeshadowDrop     += Foreshadow_Drop;
        Drag_Drop.Drop               += Drop_Item;
        }
      }
    // ■■■■■
    public override void Show (WizardShowPageMode mode)
      {
      base.Show (mode);

      Wizard.Set_Header ("Relocatable output groups", null);
      Wizard [WizardButtonID.Next]     = WizardButtonState.Enabled;
      Wizard [WizardButtonID.Finish]   = WizardButtonState.Hidden;

      // Each showing starts again from Original_Outputs, so an order set on an earlier visit is
      // not restored here; only the order handed over in Leaving_Page persists.
      List_Outputs.Items.Clear ( );
      PelsaRelViewItem <IDesignCrosstalkativeClockOutputConfig>.Initialize_ListView (List_Outputs, new CrosstalkOutputListViewItem (null, null, null, true));

      CrosstalkWizardEngine engine = Wizard as CrosstalkWizardEngine;
      if (engine != null)
        {
        // With any non-relocatable output the shift buttons are hidden, because rotating would
        // move pinned rows; dragging of relocatable rows still works.
        Boolean allRelocatable = engine.Original_Outputs.All (K => Is_Relocatable (K));

        Button_Shift_Up.SetVisible (allRelocatable, false);
        Button_Shift_Down.SetVisible (allRelocatable, false);

        foreach (IDesignCrosstalkativeClockOutputConfig deIn in engine.Original_Outputs) List_Outputs.Items.Add (new CrosstalkOutputListViewItem (List_Outputs, engine.Design, deIn, Is_Relocatable (deIn)));
        // Clears any leftover insertion highlight from an earlier drag.
        Mark_Drop_Target (null, false);
        }
      }
    // ■■■■■ Drag, Drop
    private object Capture_Drag_Data (MouseEventArgs e, ref bool cancel)
      {
      // The row under the mouse becomes the drag data that Drop_Item reads back with Get_Data;
      // pressing on empty space (null) or on a fixed output cancels the drag.
      CrosstalkOutputListViewItem deTarget = UIUtils.Find_Item_At_Point <CrosstalkOutputListViewItem> (List_Outputs, e.GetPosition (List_Outputs));
      cancel = (Is_Relocatable (deTarget) == false);

      return deTarget;
      }

    private DragDropEffects Foreshadow_Drop (SimpleDragDrop.SimpleDropArgs args)
      {
      DragDropEffects deOut = DragDropEffects.None;
      // --------------------------------------------------
      if (args.Coarse_Drag_Source == List_Outputs)
        {
        CrosstalkOutputListViewItem dePointed  = UIUtils.Find_Item_At_Point <CrosstalkOutputListViewItem> (List_Outputs, args.Get_Position (List_Outputs));
        if (Is_Relocatable (dePointed))
          {
          // A relocatable row under the pointer is highlighted, and the line is drawn below it
          // only when Is_Drop_After_Last holds.
          Mark_Drop_Target      (dePointed, Is_Drop_After_Last (dePointed, args));
          deOut   = DragDropEffects.Move;
          }
        else
          Mark_Drop_Target      (null, false);
        }
      // --------------------------------------------------
      return deOut;
      }

    private DragDropEffects Drop_Item (SimpleDragDrop.SimpleDropArgs args)
      {
      DragDropEffects deOut = DragDropEffects.None;
      // --------------------------------------------------
      if (args.Coarse_Drag_Source == List_Outputs)
        {
        CrosstalkOutputListViewItem deSource    = args.Get_Data <CrosstalkOutputListViewItem> ( );
        CrosstalkOutputListViewItem dePointed   = UIUtils.Find_Item_At_Point <CrosstalkOutputListViewItem> (List_Outputs, args.Get_Position (List_Outputs));
        // Dropping a row on itself or on empty space changes nothing.
        if (deSource != null && dePointed != null && deSource != dePointed)
          {
          // Removal comes first so that IndexOf sees the shortened list. With A,B,C,D, dropping A
          // on C gives B,C,D after removal; C is at index 1 and inserting A there gives B,A,C,D,
          // so the row lands before the one it was dropped on.
          List_Outputs.Items.Remove (deSource);
          // Only the lower quarter of the last row appends the row, and this is the only way to
          // place a row after the last one.
          if (Is_Drop_After_Last (dePointed, args))
            List_Outputs.Items.Add (deSource);
          else
            List_Outputs.Items.Insert (List_Outputs.Items.IndexOf (dePointed), deSource);

          List_Outputs.SelectedItem = deSource;
          Mark_Drop_Target      (null, false);
          List_Outputs.Items.Refresh ( );
          deOut   = DragDropEffects.Move;
          }
        }
      // --------------------------------------------------
      return deOut;
      }

    protected override void Leaving_Page ( )
      {
      base.Leaving_Page ( );
      // ----------------------------------------
      if (Wizard.Goto_Direction == WizardDirection.Forward)
        {
        CrosstalkWizardEngine engine = Wizard as CrosstalkWizardEngine;
        if (engine != null)
          engine.Refine_Outputs (List_Outputs.Items.OfType <CrosstalkOutputListViewItem> ( ).Select (item => item.Data));
        }
      }
    // ■■■■■
    private void Mark_Drop_Target (CrosstalkOutputListViewItem target, Boolean below)
      {
      // Every generated row gets the same 2-pixel border, on top or, when below is true, on the
      // bottom, but only the target's border is dark green; a null target makes every border
      // transparent.
      Thickness deThickness = below ? new Thickness (0, 0, 0, 2) : new Thickness (0, 2, 0, 0);

      foreach (CrosstalkOutputListViewItem deUIK in List_Outputs.Items.OfType <CrosstalkOutputListViewItem> ( ))
        {
        ListViewItem deLVItem  = List_Outputs.ItemContainerGenerator.ContainerFromItem (deUIK) as ListViewItem;
        // Rows that have no generated container are skipped.
        if (deLVItem != null)
          {
          deLVItem.BorderThickness  = deThickness;
          deLVItem.BorderBrush      = (deUIK == target) ? Brushes.DarkGreen : Brushes.Transparent;
          }
        }
      }

    private void Button_Shift_Up_Click (Object sender, RoutedEventArgs e)
      {
      Shift_Items (true);
      }

    private void Button_Shift_Down_Click (Object sender, RoutedEventArgs e)
      {
      Shift_Items (false);
      }

    /// <summary>
    /// Rotates the list by one place. Up moves the first row to the end (A,B,C becomes B,C,A), and
    /// down moves the last row to the front (A,B,C becomes C,A,B); an empty list is left alone.
    /// </summary>
    private void Shift_Items (Boolean up)
      {
      IEnumerable <CrosstalkOutputListViewItem> UIKS  = List_Outputs.Items.OfType <CrosstalkOutputListViewItem> ( );

      CrosstalkOutputListViewItem    deUIK            = up ? UIKS.FirstOrDefault ( ) : UIKS.LastOrDefault ( );
      if (deUIK != null)
        {
        // Removing the selected item from Items drops the selection, so it is remembered here and
        // restored after the reinsertion.
        Boolean seSelected        = (deUIK == List_Outputs.SelectedItem);
        List_Outputs.Items.Remove (deUIK);
        if (up)
          List_Outputs.Items.Add (deUIK);
        else
          List_Outputs.Items.Insert (0, deUIK);

        if (seSelected) List_Outputs.SelectedItem = deUIK;

        List_Outputs.Items.Refresh ( );
        }
      }

    /// <summary>
    /// True only for the last row when the pointer is below 75% of its height: for a 20-pixel row,
    /// Y 16 counts and Y 15 does not. Both callers pass a non-null row found under the pointer, so
    /// Last has an element to return.
    /// </summary>
    private Boolean Is_Drop_After_Last (CrosstalkOutputListViewItem item, SimpleDragDrop.SimpleDropArgs args)
      {
      Boolean deOut = false;
      if (args != null)
        {
        if (item == List_Outputs.Items.OfType <CrosstalkOutputListViewItem> ( ).Last ( ))
          {
          ListViewItem dePresenter   = List_Outputs.ItemContainerGenerator.ContainerFromItem (item) as ListViewItem;
          if (dePresenter != null) deOut = args.Get_Position (dePresenter).Y > 0.75 * dePresenter.ActualHeight;
          }
        }
      return deOut;
      }

    private static Boolean Is_Relocatable (CrosstalkOutputListViewItem item)
      {
      // A null row, meaning nothing under the pointer, counts as not relocatable.
      if (item != null) return Is_Relocatable (item.Data);

      return false;
      }

    /// <summary>
    /// Expects a non-null output; the CrosstalkOutputListViewItem overload does the null check.
    /// </summary>
    private static Boolean Is_Relocatable (IDesignCrosstalkativeClockOutputConfig output)
      {
      return output.Is_Relocatable_Output;
      }
    // ■■■■■
    }
  }
