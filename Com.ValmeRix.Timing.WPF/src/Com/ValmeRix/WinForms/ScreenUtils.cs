/*
 * Places WinForms forms, plain rectangles and WPF windows on a multi-monitor desktop. ScreenMode
 * chooses which area counts as the screen, and Screen_Rect_From_Mode turns that choice into a
 * rectangle. The Force_Rectangle_On_Screen overloads clamp a rectangle against such areas, and the
 * Force_Form_On_Screen overloads apply the same steps to a form's bounds and write them back.
 * Corner_Most_In finds which quadrant a rectangle sits in, so Position_Rectangle_Near_Parent can
 * put a child beside its parent. No state is kept; each call reads the current monitor layout and
 * cursor position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace Com.ValmeRix.WinForms {
  public static class ScreenUtils {
    /// <summary>
    /// None switches a step off in Force_Rectangle_On_Screen but makes Screen_Rect_From_Mode throw;
    /// Screen_Rect_From_Mode treats Automatic exactly like Monitor_Work_Area_Only.
    /// </summary>
    public enum ScreenMode : int {
      None,
      Monitor_Work_Area_Only,
      Full_Monitor,
      Full_Desktop,
      Screen_With_Mouse_Cursor,
      Automatic
    }

    /// <summary>
    /// None asks Position_Rectangle_Near_Parent to pick the corner itself through Corner_Most_In.
    /// </summary>
    public enum Corner : int {
      None,
      TopLeft,
      TopRight,
      BottomLeft,
      BottomRight
    }

    /// <summary>
    /// SystemInformation.WorkingArea is the primary monitor's work area, so the form is centered
    /// there whichever monitor it is on, and the result is not clamped.
    /// </summary>
    public static void Center_Form_On_Screen(Form Form) {
      Center_Form_In_Rectangle(Form, SystemInformation.WorkingArea);
    }

    /// <summary>
    /// Integer halves, no clamping: a 1920x1040 area at 0,0 and an 800x600 form give Left = 960 -
    /// 400 = 560 and Top = 520 - 300 = 220.
    /// </summary>
    public static void Center_Form_In_Rectangle(Form form, Rectangle rect) {
      form.Left = rect.Left + Convert.ToInt32(rect.Width / 2) - Convert.ToInt32(form.Width / 2);
      form.Top = rect.Top + Convert.ToInt32(rect.Height / 2) - Convert.ToInt32(form.Height / 2);
    }

    /// <summary>
    /// The monitor is chosen from the form's bounds before it moves; ScreenMode.None throws
    /// ApplicationException because Screen_Rect_From_Mode has no area for it.
    /// </summary>
    public static void Center_Form_On_Monitor(Form Form, ScreenMode Screen_Mode) {
      Rectangle choice = Screen_Rect_From_Mode(Screen_Mode, Form);
      Center_Form_In_Rectangle(Form, choice);
    }

    /// <summary>
    /// PointToScreen(Point.Empty) gives the control's client origin in screen coordinates, so this
    /// works for controls nested at any depth.
    /// </summary>
    public static void Center_Form_On_Control(Form form, Control center_on_this_control) {
      Point r = center_on_this_control.PointToScreen(Point.Empty);
      Point middle = new Point((Convert.ToInt32((r.X) + (center_on_this_control.Width / 2))), (Convert.ToInt32((r.Y) + (center_on_this_control.Height / 2))));
      Center_Form_On_Location(form, middle);
    }

    public static void Center_Form_On_Monitor(Form Form) {
      Center_Form_On_Monitor(Form, ScreenMode.Monitor_Work_Area_Only);
    }

    public static void Center_Form_On_Parent(Form Child_Form, Form Parent_Form) {
      Center_Form_On_Location(Child_Form, Form_Center_Point(Parent_Form));
    }

    /// <summary>
    /// Unlike Center_Form_In_Rectangle, this clamps: after centering, the form is moved, not
    /// resized, into the work area of the monitor it now overlaps most, so near an edge it ends up
    /// off-center.
    /// </summary>
    public static void Center_Form_On_Location(Form Form, Point Location) {
      Form.Left = Location.X - Convert.ToInt32(Form.Width / 2);
      Form.Top = Location.Y - Convert.ToInt32(Form.Height / 2);

      Force_Form_On_Screen(Form, ScreenMode.Monitor_Work_Area_Only);
    }

    /// <summary>
    /// Halves are integer-divided, so for odd sizes the point lies half a pixel up and left of the
    /// true center.
    /// </summary>
    public static Point Form_Center_Point(Form Form) {
      return new Point((Form.Left + Convert.ToInt32(Form.Width / 2)), (Form.Top + Convert.ToInt32(Form.Height / 2)));
    }

    public static Rectangle Force_Rectangle_On_Screen(Rectangle Rect, ScreenMode Adjust_Location_Mode, ScreenMode Adjust_Size_Mode, ScreenMode Snap_To_Screen_Mode) {
      return Force_Rectangle_On_Screen(Rect, Adjust_Location_Mode, Adjust_Size_Mode, Snap_To_Screen_Mode, 0);
    }

    /// <summary>
    /// Runs three optional steps in a fixed order: shrink to the size area, move inside the
    /// location area, then snap edges within Snap_To_Pixels of the snap area. Shrinking comes first
    /// so the move step can fit the whole rectangle. Each area is looked up from the original Rect,
    /// not the adjusted one. Example: screen 0..1920, X = 1800, Width = 400, location only: Right
    /// 2200 &gt; 1920, so X = 1520.
    /// </summary>
    public static Rectangle Force_Rectangle_On_Screen(Rectangle Rect, ScreenMode Adjust_Location_Mode, ScreenMode Adjust_Size_Mode, ScreenMode Snap_To_Screen_Mode, int Snap_To_Pixels) {
      Rectangle adjusted_rect = new Rectangle(Rect.X, Rect.Y, Rect.Width, Rect.Height);
      Rectangle screen_rect;
      screen_rect = new Rectangle();

      if (!(Adjust_Size_Mode == ScreenMode.None)) {
        screen_rect = Screen_Rect_From_Mode(Adjust_Size_Mode, Rect);
        if (adjusted_rect.Width > screen_rect.Width) adjusted_rect.Width = screen_rect.Width;
        if (adjusted_rect.Height > screen_rect.Height) adjusted_rect.Height = screen_rect.Height;
      }

      if (!(Adjust_Location_Mode == ScreenMode.None)) {
        screen_rect = Screen_Rect_From_Mode(Adjust_Location_Mode, Rect);
        // Left and top are fixed before right and bottom, so a rectangle still wider or taller
        // than the area ends flush with the right or bottom edge and sticks out on the left or
        // top.
        if (adjusted_rect.Left < screen_rect.X) adjusted_rect.X = screen_rect.X;
        if (adjusted_rect.Top < screen_rect.Y) adjusted_rect.Y = screen_rect.Y;
        if (adjusted_rect.Right > screen_rect.Right) adjusted_rect.X = screen_rect.Right - adjusted_rect.Width;
        if (adjusted_rect.Bottom > screen_rect.Bottom) adjusted_rect.Y = screen_rect.Bottom - adjusted_rect.Height;
      }

      if (Snap_To_Pixels > 0 && (Snap_To_Screen_Mode != ScreenMode.None)) {
        screen_rect = Screen_Rect_From_Mode(Snap_To_Screen_Mode, Rect);
        // The snap window is half-open: with 10 pixels and a screen left of 0, a left edge of -10
        // or 7 snaps to 0, but 10 does not. The right and bottom tests use the mirror range (edge
        // - px, edge + px].
        if ((adjusted_rect.Left < screen_rect.Left + Snap_To_Pixels) && (adjusted_rect.Left >= screen_rect.Left - Snap_To_Pixels)) adjusted_rect.X = screen_rect.Left;
        if ((adjusted_rect.Top < screen_rect.Top + Snap_To_Pixels) && (adjusted_rect.Top >= screen_rect.Top - Snap_To_Pixels)) adjusted_rect.Y = screen_rect.Top;
        if ((adjusted_rect.Right > screen_rect.Right - Snap_To_Pixels) && (adjusted_rect.Right <= screen_rect.Right + Snap_To_Pixels)) adjusted_rect.X = screen_rect.Right - adjusted_rect.Width;
        if ((adjusted_rect.Bottom > screen_rect.Bottom - Snap_To_Pixels) && (adjusted_rect.Bottom <= screen_rect.Bottom + Snap_To_Pixels)) adjusted_rect.Y = screen_rect.Bottom - adjusted_rect.Height;
      }
      return adjusted_rect;
    }

    public static Rectangle Force_Rectangle_On_Screen(Rectangle Rect, ScreenMode Adjust_Location_Mode, ScreenMode Adjust_Size_Mode) {
      return Force_Rectangle_On_Screen(Rect, Adjust_Location_Mode, Adjust_Size_Mode, ScreenMode.None, 0);
    }

    /// <summary>
    /// Full_Desktop is the bounding box of all monitors, so space in a gap between monitors of
    /// unequal size still counts as inside.
    /// </summary>
    public static Rectangle Force_Rectangle_On_Screen(Rectangle Rect) {
      return Force_Rectangle_On_Screen(Rect, ScreenMode.Full_Desktop);
    }

    public static Rectangle Force_Rectangle_On_Screen(Rectangle Rect, ScreenMode Adjust_Location_Mode) {
      return Force_Rectangle_On_Screen(Rect, Adjust_Location_Mode, ScreenMode.None, ScreenMode.None, 0);
    }

    public static void Force_Form_On_Screen(Form Form, ScreenMode Adjust_Location_Mode, ScreenMode Adjust_Size_Mode, ScreenMode Snap_To_Screen_Mode) {
      Force_Form_On_Screen(Form, Adjust_Location_Mode, Adjust_Size_Mode, Snap_To_Screen_Mode, 0);
    }

    public static void Force_Form_On_Screen(Form Form, ScreenMode Adjust_Location_Mode, ScreenMode Adjust_Size_Mode) {
      Force_Form_On_Screen(Form, Adjust_Location_Mode, Adjust_Size_Mode, ScreenMode.None, 0);
    }

    public static void Force_Form_On_Screen(Form Form, ScreenMode Adjust_Location_Mode) {
      Force_Form_On_Screen(Form, Adjust_Location_Mode, ScreenMode.None, ScreenMode.None, 0);
    }

    /// <summary>
    /// Location and size are both written back even when only one step ran, so an unchanged size is
    /// set again to its current value.
    /// </summary>
    public static void Force_Form_On_Screen(Form Form, ScreenMode Adjust_Location_Mode, ScreenMode Adjust_Size_Mode, ScreenMode Snap_To_Screen_Mode, int Snap_To_Pixels) {
      Rectangle adjusted_rect = Force_Rectangle_On_Screen(Form_Rectangle(Form), Adjust_Location_Mode, Adjust_Size_Mode, Snap_To_Screen_Mode, Snap_To_Pixels);

      Form.Left = adjusted_rect.Left;
      Form.Top = adjusted_rect.Top;
      Form.Width = adjusted_rect.Width;
      Form.Height = adjusted_rect.Height;
    }

    public static Rectangle Form_Rectangle(Form Form) {
      return new Rectangle(Form.Location, Form.Size);
    }

    /// <summary>
    /// WPF gives these values as doubles; the casts drop fractions toward zero, and no unit
    /// conversion is applied.
    /// </summary>
    public static Rectangle Window_Rectangle(System.Windows.Window window) {
      return new Rectangle((int)window.Left, (int)window.Top, (int)window.Width, (int)window.Height);
    }

    /// <summary>
    /// Uses the full monitor bounds, not the work area. Each test queries Screen.FromControl again,
    /// so after an earlier change it uses whichever monitor the form now overlaps most. Size is
    /// clamped before position, so the right and bottom corrections keep the form inside.
    /// </summary>
    public static void Force_Form_On_Screen(Form Form) {
      if ((Form.Width > Screen.FromControl(Form).Bounds.Width))
        Form.Width = Screen.FromControl(Form).Bounds.Width;
      if ((Form.Height > Screen.FromControl(Form).Bounds.Height))
        Form.Height = Screen.FromControl(Form).Bounds.Height;
      if ((Form.Left < Screen.FromControl(Form).Bounds.Left))
        Form.Left = Screen.FromControl(Form).Bounds.Left;
      if ((Form.Top < Screen.FromControl(Form).Bounds.Top))
        Form.Top = Screen.FromControl(Form).Bounds.Top;
      if ((Form.Right > Screen.FromControl(Form).Bounds.Right))
        Form.Left = (Screen.FromControl(Form).Bounds.Right) - Form.Width;
      if ((Form.Bottom > Screen.FromControl(Form).Bounds.Bottom))
        Form.Top = (Screen.FromControl(Form).Bounds.Bottom) - Form.Height;
    }

    /// <summary>
    /// True only if the whole rectangle lies inside the virtual-screen bounding box; partial
    /// overlap gives false.
    /// </summary>
    public static bool Rectangle_Is_On_Screen(Rectangle rectangle) {
      return Screen_Rect_From_Mode(ScreenMode.Full_Desktop, rectangle).Contains(rectangle);
    }

    public static Corner Corner_Most_In(ScreenMode Mode, Rectangle Rect) {
      return Corner_Most_In(Screen_Rect_From_Mode(Mode, Rect), Rect);
    }

    public static Corner Corner_Most_In(ScreenMode Mode, Form Form) {
      Rectangle Rect = ScreenUtils.Form_Rectangle(Form);
      return Corner_Most_In(Screen_Rect_From_Mode(Mode, Rect), Rect);
    }

    /// <summary>
    /// Compares center points to find the quadrant. Ties go to the earlier test, so a rectangle
    /// centered exactly gives TopLeft. Example: outer 0,0,1920x1080 has center 960,540; inner
    /// 1500,100,200x200 has center 1600,200, giving TopRight.
    /// </summary>
    public static Corner Corner_Most_In(Rectangle Outer_Rect, Rectangle Inner_Rect) {
      Point Outer_Center = new Point(Outer_Rect.Left + Convert.ToInt32(Outer_Rect.Width / 2), Outer_Rect.Top + Convert.ToInt32(Outer_Rect.Height / 2));
      Point Inner_Center = new Point(Inner_Rect.Left + Convert.ToInt32(Inner_Rect.Width / 2), Inner_Rect.Top + Convert.ToInt32(Inner_Rect.Height / 2));
      if (Inner_Center.X <= Outer_Center.X && Inner_Center.Y <= Outer_Center.Y)
        return Corner.TopLeft;
      if (Inner_Center.X >= Outer_Center.X && Inner_Center.Y <= Outer_Center.Y)
        return Corner.TopRight;
      if (Inner_Center.X <= Outer_Center.X && Inner_Center.Y >= Outer_Center.Y)
        return Corner.BottomLeft;
      if (Inner_Center.X >= Outer_Center.X && Inner_Center.Y >= Outer_Center.Y)
        return Corner.BottomRight;
      throw new ApplicationException("Logic error.");
    }

    /// <summary>
    /// Both helpers pass the controls to DPIResize.Custom_Scale_Controls_Font; they differ only in
    /// the second flag.
    /// </summary>
    public static void Adjust_Controls(params Control[] Controls) {
      DPIResize.Custom_Scale_Controls_Font(true, true, Controls);
    }

    public static void Adjust_Controls2(params Control[] Controls) {
      DPIResize.Custom_Scale_Controls_Font(true, false, Controls);
    }

    /// <summary>
    /// Assigning Bounds sets location and size in one step from the computed rectangle.
    /// </summary>
    public static void Position_Child_Form_Near_Parent(Form Parent_Form, Form Child_Form, int Horizontal_Offset, int Vertical_Offset, Corner screen_corner, bool Force_On_Screen) {
      Child_Form.Bounds = Position_Rectangle_Near_Parent(Parent_Form.Bounds, Child_Form.Bounds, Horizontal_Offset, Vertical_Offset, screen_corner, Force_On_Screen);
    }

    public static void Position_Child_Form_Near_Parent(Form Parent_Form, Form Child_Form, int Horizontal_Offset, int Vertical_Offset, Corner screen_corner) {
      Position_Child_Form_Near_Parent(Parent_Form, Child_Form, Horizontal_Offset, Vertical_Offset, screen_corner, true);
    }
    public static void Position_Child_Form_Near_Parent(Form Parent_Form, Form Child_Form, int Horizontal_Offset, int Vertical_Offset) {
      Position_Child_Form_Near_Parent(Parent_Form, Child_Form, Horizontal_Offset, Vertical_Offset, Corner.None, true);
    }

    /// <summary>
    /// Puts the child on the side of the parent away from the corner the parent is in. In a left
    /// corner it goes to the parent's right, in a right corner to its left. In a top corner it
    /// aligns with the parent's top, and in a bottom corner with its bottom, with Vertical_Offset
    /// moving it inward. Example: parent 100,100,400x300 at TopLeft, child 200x150, offsets 10 and
    /// 20 give X = 510, Y = 120.
    /// </summary>
    public static Rectangle Position_Rectangle_Near_Parent(Rectangle parent_rect, Rectangle rect, int Horizontal_Offset, int Vertical_Offset, Corner screen_corner, bool Force_On_Screen) {
      if (screen_corner == Corner.None)
        screen_corner = Corner_Most_In(ScreenMode.Full_Monitor, parent_rect);
      if (screen_corner == Corner.TopLeft) {
        rect.Y = parent_rect.Top + Vertical_Offset;
        rect.X = parent_rect.Right + Horizontal_Offset;
      }
      else if (screen_corner == Corner.BottomLeft) {
        rect.Y = parent_rect.Bottom - rect.Height - Vertical_Offset;
        rect.X = parent_rect.Right + Horizontal_Offset;
      }
      else if (screen_corner == Corner.TopRight) {
        rect.Y = parent_rect.Top + Vertical_Offset;
        rect.X = parent_rect.Left - Horizontal_Offset - rect.Width;
      }
      else if (screen_corner == Corner.BottomRight) {
        rect.Y = parent_rect.Bottom - rect.Height - Vertical_Offset;
        rect.X = parent_rect.Left - Horizontal_Offset - rect.Width;
      }
      // The clamp uses location only against the whole desktop, so the child keeps its size and
      // may still straddle a gap between monitors.
      if (Force_On_Screen)
        rect = Force_Rectangle_On_Screen(rect, ScreenMode.Full_Desktop);
      return rect;
    }

    public static Rectangle Position_Rectangle_Near_Parent(Rectangle parent_rect, Rectangle rect, int Horizontal_Offset, int Vertical_Offset, Corner screen_corner) {
      return Position_Rectangle_Near_Parent(parent_rect, rect, Horizontal_Offset, Vertical_Offset, screen_corner, true);
    }
    public static Rectangle Position_Rectangle_Near_Parent(Rectangle parent_rect, Rectangle rect, int Horizontal_Offset, int Vertical_Offset) {
      return Position_Rectangle_Near_Parent(parent_rect, rect, Horizontal_Offset, Vertical_Offset, Corner.None, true);
    }

    /// <summary>
    /// Depth-first: true as soon as any control or any descendant reports design mode; an empty
    /// collection gives false.
    /// </summary>
    public static bool Is_Design_Mode(Control.ControlCollection Controls) {
      foreach (Control c in Controls) {
        if (Is_Design_Mode(c) || Is_Design_Mode(c.Controls))
          return true;
      }
      return false;
    }

    /// <summary>
    /// A control counts as in design mode if its own Site or any ancestor's Site says so; controls
    /// without a Site are skipped, not treated as false.
    /// </summary>
    public static bool Is_Design_Mode(Control control) {
      ISite s = control.Site;

      if (s != null) {
        if (s.DesignMode)
          return true;
      }
      Control parent = control.Parent;
      while (parent != null) {
        s = parent.Site;
        if (s != null) {
          if (s.DesignMode)
            return true;
        }
        parent = parent.Parent;
      }
      return false;
    }

    /// <summary>
    /// Only the form's controls are checked, so the form's own Site is reached only through a
    /// child's parent walk, and a form with no controls gives false.
    /// </summary>
    public static bool Is_Design_Mode(Form form) {
      return Is_Design_Mode(form.Controls);
    }

    /// <summary>
    /// The virtual screen is the bounding box around all monitors, not the primary monitor alone.
    /// </summary>
    public static Rectangle Screen_Rect() {
      return SystemInformation.VirtualScreen;
    }

    public static Rectangle Screen_Rect_From_Mode(ScreenMode Mode, System.Windows.Window window) {
      return Screen_Rect_From_Mode(Mode, Window_Rectangle(window));
    }
    public static Rectangle Screen_Rect_From_Mode(ScreenMode Mode, Form Form) {
      return Screen_Rect_From_Mode(Mode, Form_Rectangle(Form));
    }

    /// <summary>
    /// Full_Desktop and Screen_With_Mouse_Cursor ignore Rect. The monitor-based modes use the
    /// screen that Screen.FromRectangle picks for Rect, the one holding its largest portion.
    /// Full_Monitor returns that monitor's bounds, while Monitor_Work_Area_Only and Automatic
    /// return its work area. None reaches the throw.
    /// </summary>
    public static Rectangle Screen_Rect_From_Mode(ScreenMode Mode, Rectangle Rect) {
      if (Mode == ScreenMode.Full_Desktop)
        return SystemInformation.VirtualScreen;
      if (Mode == ScreenMode.Screen_With_Mouse_Cursor)
        return Screen.FromPoint(Cursor.Position).WorkingArea;
      if (Mode == ScreenMode.Automatic)
        Mode = ScreenMode.Monitor_Work_Area_Only;
      Screen Scr = Screen.FromRectangle(Rect);
      if (Mode == ScreenMode.Full_Monitor)
        return new Rectangle(Scr.Bounds.X, Scr.Bounds.Y, Scr.Bounds.Width, Scr.Bounds.Height);
      else if (Mode == ScreenMode.Monitor_Work_Area_Only)
        return new Rectangle(Scr.WorkingArea.X, Scr.WorkingArea.Y, Scr.WorkingArea.Width, Scr.WorkingArea.Height);
      throw new ApplicationException("Invalid Screen Mode: " + Mode.ToString() + ".");
    }
  }
}
