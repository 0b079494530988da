/*
 * Remembers one window's last normal-state bounds and reapplies them when a window is bound. Bind
 * first detaches any earlier window, then copies the saved Window_Bounds onto the new one
 * according to the restore mode. If no position was applied, it centers the window over its owner.
 * It then subscribes to visibility, size, location and closing events, whose handlers keep
 * Window_Bounds current until Closing detaches them and clears Window.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.Misc {

  /// <summary>Serializable object to store a window's last known size and position, to save and restore on app run.</summary>
  [Serializable, AutoLog(true, false)]
  public class WindowPrefs : NotifyPropertyChanged {

    public enum RestoreMode {
      SizeOnly,
      LocationOnly,
      SizeAndLocation,
    }

    /// <summary>
    /// XmlIgnore keeps the live window out of XML serialization, so only Window_Bounds is
    /// persisted.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Window Window { get; set; }

    /// <summary>
    /// Bounds count as saved only when both width and height are positive, so a default value
    /// leaves the window's own size and placement alone.
    /// </summary>
    public Rect Window_Bounds { get; set; }

    public void Bind(Window window) {
      this.Bind(window, null);
    }

    public void Bind(Window window, Window parent_window) {
      this.Bind(window, parent_window, RestoreMode.SizeAndLocation);
    }

    /// <summary>
    /// Never reset, not even by Unbind, so a rebound window is forced on screen only once per
    /// instance.
    /// </summary>
    private bool Did_Force_Onscreen = false;

    public void Bind(Window window, Window parent_window, RestoreMode restore_mode) {
      // Unbinding first stops handlers from an earlier window from updating these bounds.
      this.Unbind();
      this.Window = window;
      var restore_bounds = window.RestoreBounds;
      bool was_has_saved_size = this.Window_Bounds.Width > 0 && this.Window_Bounds.Height > 0;
      bool did_set_pos = false;
      if (restore_mode != RestoreMode.SizeOnly && was_has_saved_size) {
        window.WindowStartupLocation = WindowStartupLocation.Manual;
        window.Top = this.Window_Bounds.Top;
        window.Left = this.Window_Bounds.Left;
        did_set_pos = true;
      }
      if (restore_mode != RestoreMode.LocationOnly && was_has_saved_size) {
        window.Width = this.Window_Bounds.Width;
        window.Height = this.Window_Bounds.Height;
      }
      // Example: with SizeOnly and saved 800x600 bounds, the size is applied but no position is
      // set, so the window is centered over parent_window.
      if (!did_set_pos) {
        window.Owner = parent_window;    // Don't center this window over the parent if it was previously moved to another position.
        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
      Bind_Window_Events();
    }

    #region Event Bindings and Handlers

    private void Parent_Window_Closing(object sender, CancelEventArgs e) {
      // Be sure to unbind this window first so its event handlers don't get deleted out from under the system:
      this.Unbind();
    }

    private void Window_On_LocationChanged(object sender, EventArgs e) {
      this.Capture_Window_Bounds();
    }

    private void Window_On_SizeChanged(object sender, SizeChangedEventArgs e) {
      this.Capture_Window_Bounds();
    }

    private void Window_On_Is_Visible_Changed(object sender, DependencyPropertyChangedEventArgs e) {
      // The first visible transition only forces the window on screen and does not capture; any
      // later change calls Capture_Window_Bounds, which ignores a hidden window.
      if (Window.Visibility == Visibility.Visible && !this.Did_Force_Onscreen) {
        this.Did_Force_Onscreen = true;
        Window.Force_Window_On_Screen();    // Sometimes windows load moved completely off screen.
      } else {
        this.Capture_Window_Bounds();
      }
    }

    #endregion Event Bindings and Handlers

    #region Utilities

    private void Bind_Window_Events() {
      if (this.Window != null) {
        this.Window.IsVisibleChanged += this.Window_On_Is_Visible_Changed;
        this.Window.SizeChanged += this.Window_On_SizeChanged;
        this.Window.LocationChanged += this.Window_On_LocationChanged;
        this.Window.Closing += Parent_Window_Closing;
      }
    }

    private void Unbind() {
      if (this.Window != null) {
        this.Window.IsVisibleChanged -= this.Window_On_Is_Visible_Changed;
        this.Window.SizeChanged -= this.Window_On_SizeChanged;
        this.Window.LocationChanged -= this.Window_On_LocationChanged;
        this.Window.Closing -= Parent_Window_Closing;
        this.Window = null;
      }
    }

    #endregion Utilities

    private void Capture_Window_Bounds() {
      if (this.Window != null) {
        if (this.Window.IsVisible) {
          // Maximized or minimized states are skipped so they never overwrite the normal-state
          // bounds.
          if (this.Window.WindowState == WindowState.Normal) {
            this.Window_Bounds = this.Window.RestoreBounds;
          }
        }
      }
    }
  }
}
