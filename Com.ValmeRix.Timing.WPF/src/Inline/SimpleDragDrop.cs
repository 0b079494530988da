/*
 * Adds drag-source and drop-target behaviour to a UIElement or ContentElement through preview
 * input events. As a source, a left press records a start point; moving past the system minimum
 * drag distance asks CaptureDragData for the payload, which may cancel, and then runs
 * DragDrop.DoDragDrop. Escape cancels a running drag. As a target, ForeshadowDrop chooses the
 * effect shown during drag-over and Drop performs the drop, each receiving SimpleDropArgs. Drop
 * handlers act only when the drag's allowed effects overlap the drop mask.
 */
namespace Com.ValmeRix.Timing.WPF.Inline
{
 using System;
 using System.Windows;
 using System.Windows.Input;

 public class SimpleDragDrop
 {
  # region drag_details

  public delegate object SimpleDragBeginEventHandler( MouseEventArgs args ,ref bool cancel );
  public event SimpleDragBeginEventHandler CaptureDragData;

  Point Drag_Start = new Point();
  /// <summary>
  /// A move can start a drag only in Inside_Element, which is set by a left press. Drag_Cancelled
  /// blocks further attempts until the next press.
  /// </summary>
  DragStateLocation drag_state_location = DragStateLocation.Outside_Element;

  enum DragStateLocation
  {
   Outside_Element ,
   Inside_Element ,
   In_Drag ,
   Drag_Cancelled
  }

  # endregion

  # region drop_details

  // Too Eager Event
  public delegate DragDropEffects SimpleDropEventHandler( SimpleDropArgs args );
  public event SimpleDropEventHandler ForeshadowDrop;

  public class SimpleDropArgs
  {
   public readonly IInputElement Coarse_Drag_Source;
   public readonly IInputElement Fine_Drag_Source;

   DragEventArgs deargs;

   internal SimpleDropArgs( DragEventArgs args )
   {
    deargs = args;
    // With null arguments both sources stay null and Get_Data returns null.
    if( deargs != null )
    {
     Coarse_Drag_Source = deargs.Source as IInputElement;
     Fine_Drag_Source = deargs.OriginalSource as IInputElement;
    }
   }

   public Point Get_Position( IInputElement relative_to )
   {
    return deargs.GetPosition( relative_to );
   }

   public T Get_Data<T>() where T : class
   {
    T rv = default( T );
    if( deargs != null )
     if( deargs.Data.GetDataPresent( typeof( T ) ) )
     {
      rv = ( T )deargs.Data.GetData( typeof( T ) );
     }
    return rv;
   }
  };

  // Final Event
  public event SimpleDropEventHandler Drop;

  # endregion

  public SimpleDragDrop( UIElement element ,DragDropEffects allowed_drag_effects ,DragDropEffects allowed_drop_effects )
   : this( ( IInputElement )element ,allowed_drag_effects ,allowed_drop_effects )
  {
   if( element != null )
   {
    if( allowed_drag_effects != DragDropEffects.None )
    {
     element.PreviewQueryContinueDrag += this.Preview_QueryContinueDrag;
    }
    if( allowed_drop_effects != DragDropEffects.None )
    {
     element.AllowDrop = true;
     element.PreviewDrop += this.Preview_Drop;
     element.PreviewDragOver += this.Preview_DragOver;
    }
   }
  }

  public SimpleDragDrop( ContentElement element ,DragDropEffects allowed_drag_effects ,DragDropEffects allowed_drop_effects )
   : this( ( IInputElement )element ,allowed_drag_effects ,allowed_drop_effects )
  {
   if( element != null )
   {
    if( allowed_drag_effects != DragDropEffects.None )
    {
     element.PreviewQueryContinueDrag += this.Preview_QueryContinueDrag;
    }
    if( allowed_drop_effects != DragDropEffects.None )
    {
     element.AllowDrop = true;
     element.PreviewDrop += this.Preview_Drop;
     element.PreviewDragOver += this.Preview_DragOver;
    }
   }
  }

  /// <summary>
  /// Shared by both public constructors: stores the two masks and, for a drag source, hooks the
  /// mouse events that are common to both element types.
  /// </summary>
  SimpleDragDrop( IInputElement element ,DragDropEffects allowed_drag_effects ,DragDropEffects allowed_drop_effects )
  {
   drag_effect_mask = allowed_drag_effects;
   drop_effect_mask = allowed_drop_effects;
   if( element != null )
   {
    if( drag_effect_mask != DragDropEffects.None )
    {
     element.PreviewMouseLeftButtonDown += this.Left_Mouse_Button_Down;
     element.PreviewMouseMove += this.Drag_Move;
    }
   }
  }

  void Left_Mouse_Button_Down( object sender ,MouseButtonEventArgs e )
  {
   IInputElement ie = sender as IInputElement;
   if( e.LeftButton == MouseButtonState.Pressed )
   {
    drag_state_location = DragStateLocation.Inside_Element;
    Drag_Start = e.GetPosition( ie );
   }
  }

  void Drag_Move( object sender ,MouseEventArgs e )
  {
   IInputElement ie = sender as IInputElement;
   if( drag_state_location == DragStateLocation.Inside_Element )
   {
    if( e.LeftButton == MouseButtonState.Pressed )
    {
     Point pos = e.GetPosition( ie );
     // Either axis alone is enough; for example, with a horizontal minimum of 4, moving 4 pixels
     // right and 0 down starts the drag.
     if( ( Math.Abs( pos.X - Drag_Start.X ) >= SystemParameters.MinimumHorizontalDragDistance ) || ( Math.Abs( pos.Y - Drag_Start.Y ) >= SystemParameters.MinimumVerticalDragDistance ) )
     {
      bool cancel = false;
      object drag_data = null;
      if( CaptureDragData != null )
      {
       drag_data = CaptureDragData( e ,ref cancel );
      }
      if( !cancel )
      {
       drag_state_location = DragStateLocation.In_Drag;
       // DoDragDrop blocks until the drop completes or is cancelled, so resetting the state
       // afterwards ends the gesture.
       DragDrop.DoDragDrop( sender as DependencyObject ,drag_data ,drag_effect_mask );
       drag_state_location = DragStateLocation.Outside_Element;
      }
      else
      {
       drag_state_location = DragStateLocation.Drag_Cancelled;
      }
     }
    }
   }
  }

  void Preview_QueryContinueDrag( object sender ,QueryContinueDragEventArgs e )
  {
   if( e.EscapePressed )
   {
    drag_state_location = DragStateLocation.Drag_Cancelled;
    // While DoDragDrop is running, the Drag_Cancelled state set here is replaced by
    // Outside_Element when that call returns.
    e.Action = DragAction.Cancel;
    e.Handled = true;
   }
  }

  void Preview_DragOver( object sender ,DragEventArgs e )
  {
   if( ForeshadowDrop != null )
   {
    // Skipped if an earlier handler already handled the event; marking it handled keeps later
    // handlers from overriding the chosen effect.
    if( !e.Handled )
     if( ( e.AllowedEffects & drop_effect_mask ) != DragDropEffects.None )
     {
      e.Effects = ForeshadowDrop( new SimpleDropArgs( e ) );
      e.Handled = true;
     }
   }
  }

  void Preview_Drop( object sender ,DragEventArgs e )
  {
   if( Drop != null )
   {
    if( !e.Handled )
     if( ( e.AllowedEffects & drop_effect_mask ) != DragDropEffects.None )
     {
      DragDropEffects result = Drop( new SimpleDropArgs( e ) );
      // A None result leaves the event unhandled, so other drop handlers may still process it.
      if( result != DragDropEffects.None )
      {
       e.Effects = result;
       e.Handled = true;
      }
     }
   }
  }

  readonly DragDropEffects drag_effect_mask;
  readonly DragDropEffects drop_effect_mask;
 }
}
