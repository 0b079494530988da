/*
 * Static WPF helpers shared across the program's views: marshalling work onto the UI dispatcher,
 * clipboard export, logical and visual tree searches, grid row and column sizing, dialogs and
 * window placement, fade animations, saving files, and lifetime hooks tied to an element's Loaded
 * and Unloaded events. The tree searches build on one another: Find_Controls walks panels and
 * content controls through Get_Child_Elements, and the Find_Logical_Children family feeds the tab
 * and text-block editing helpers. Run_Load_Unload is the common lifetime mechanism, attaching
 * event subscriptions such as the TimingAPI handlers on load and detaching them on unload.
 * Clear_Children raises Unloaded through a panel's tree so that this detaching runs before the
 * children are removed. The one private static record is the set of URIs that
 * Load_Shared_Resources has already merged into the application resources.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Windows;
using Free.WPF.Html2Xaml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Com.ValmeRix.Timing.WPF.Misc
{
  public static class UIUtils
  {
    public static string Lorem_Ipsum;
    /// <summary>
    /// Records each URI that Load_Shared_Resources has merged, so a second request for the same URI
    /// does not add a duplicate dictionary. Only true is ever stored, and the record lasts for the
    /// whole process.
    /// </summary>
    private static Dictionary<Uri, bool> Loaded_Shared_Resources = new Dictionary<Uri, bool>();
    public static bool Log_Run_On_Load_Change = false;

    /// <summary>
    /// The reverse of Is_Design_Time: true when the object is not being hosted by a designer.
    /// </summary>
    public static bool Is_Run_Time(this DependencyObject dep_obj)
    {
      return !UIUtils.Is_Design_Time(dep_obj);
    }

    /// <summary>
    /// Reads the DesignerProperties attached flag, which a designer sets and a running application
    /// leaves false.
    /// </summary>
    public static bool Is_Design_Time(this DependencyObject dep_obj)
    {
      return DesignerProperties.GetIsInDesignMode(dep_obj);
    }

    /// <summary>
    /// At design time this returns quietly. At run time it always throws MethodAccessException, so
    /// a member that calls it can only execute inside a designer.
    /// </summary>
    public static void Prohibit_Runtime_Execution(DependencyObject dep_obj)
    {
      if (!UIUtils.Is_Run_Time(dep_obj))
        return;
      throw new MethodAccessException(A.HJL.ZZ(14009));
    }

    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public static void Do_Events()
    {
      // Pushes a nested dispatcher frame on the calling thread's own dispatcher, not the
      // Application dispatcher. The frame keeps pumping messages until Exit_Frame clears Continue.
      DispatcherFrame frame = new DispatcherFrame();
      // Exit_Frame is queued at Background priority, so every pending operation of higher
      // priority, such as input, layout and render work, runs before the frame ends and PushFrame
      // returns.
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, (Delegate) new DispatcherOperationCallback(UIUtils.Exit_Frame), (object) frame);
      Dispatcher.PushFrame(frame);
    }

    /// <summary>
    /// Ends the frame pushed by Do_Events. The return value is ignored by the dispatcher.
    /// </summary>
    private static object Exit_Frame(object frame)
    {
      ((DispatcherFrame) frame).Continue = false;
      return (object) null;
    }

    public static Dispatcher Dispatcher
    {
      get
      {
        // Always the application's dispatcher, whatever thread reads it. The Run_On_UI_Thread
        // members therefore target the main UI thread even from background threads.
        return System.Windows.Application.Current.Dispatcher;
      }
    }

    public static void Run_On_UI_Thread_After_Delay(
      int delay_in_msec,
      Action callback)
    {
      // A thread-pool thread sleeps for the delay and then queues the callback, so the UI thread
      // is never blocked. The callback runs no sooner than delay_in_msec, plus however long the
      // dispatcher queue takes.
      Task.Run((Action) (() =>
      {
        Thread.Sleep(delay_in_msec);
        UIUtils.Run_On_UI_Thread_Async(callback);
      }));
    }

    public static void Run_On_UI_Thread_Sync(Action callback)
    {
      // On the UI thread the callback runs inline at once. From any other thread, Invoke blocks
      // the caller until the UI thread has run it, so exceptions surface in the caller either way.
      if (UIUtils.Dispatcher.CheckAccess())
        callback();
      else
        UIUtils.Dispatcher.Invoke((Delegate) callback);
    }

    public static void Run_On_UI_Thread_Async(Action callback)
    {
      // Returns at once. The callback runs later at the dispatcher's default Normal priority,
      // after operations already queued at that priority.
      UIUtils.Dispatcher.BeginInvoke((Delegate) callback);
    }

    public static void Run_On_UI_Thread_Async(
      DispatcherPriority priority,
      Action callback)
    {
      // Same as the other overload, but the caller picks the priority. For example, Background
      // lets pending input and rendering go first.
      UIUtils.Dispatcher.BeginInvoke((Delegate) callback, priority, new object[0]);
    }

    public static void Copy_HTML_To_Clipboard(string HTML, string Text = "")
    {
      // The HTML clipboard format counts positions in bytes, so every length below is a UTF-8 byte
      // count, not a character count.
      Encoding encoding = Encoding.UTF8;
      string str1 = A.HJL.ZZ(14247) + Environment.NewLine + A.HJL.ZZ(14270) + Environment.NewLine + A.HJL.ZZ(14311) + Environment.NewLine + A.HJL.ZZ(14348) + Environment.NewLine + A.HJL.ZZ(14397) + Environment.NewLine;
      string str2 = A.HYL.GZ(A.HJL.ZZ(14442) + encoding.WebName + A.HJL.ZZ(14596));
      string str3 = A.HYL.GZ(A.HJL.ZZ(14746));
      // Byte offsets are built from the encoded lengths. Example: a header of 100 bytes gives 84
      // after subtracting 16; with a 20-byte prefix, 50-byte HTML and 10-byte suffix, the four
      // values passed below are 84, 164, 104 and 154.
      int byteCount = encoding.GetByteCount(str1) - 16;
      int num1 = encoding.GetByteCount(str2);
      int num2 = encoding.GetByteCount(HTML);
      int num3 = encoding.GetByteCount(str3);
      // The four computed offsets and the HTML are passed as format arguments together with the
      // concatenated header, prefix, separator and suffix text. The offsets follow the order base,
      // total end, start of HTML, end of HTML.
      string str4 = A.HYL.GZ(str1 + str2 + A.HJL.ZZ(14827) + str3, (object) byteCount, (object) (byteCount + num1 + num2 + num3), (object) (byteCount + num1), (object) (byteCount + num1 + num2), (object) HTML);
      try
      {
        System.Windows.DataObject data = new System.Windows.DataObject();
        // The HTML goes in as a stream of the encoded bytes, so the byte offsets line up with what
        // readers of the clipboard see.
        data.SetData(System.Windows.DataFormats.Html, (object) new MemoryStream(encoding.GetBytes(str4)));
        // A plain-text alternative is added only when Text is non-empty. Otherwise pasting into a
        // text-only target gets nothing from this data object.
        if (!string.IsNullOrEmpty(Text))
          data.SetData(System.Windows.DataFormats.Text, (object) Text);
        // Passing true keeps the data on the clipboard after the application exits. Clipboard
        // access can fail while another process holds the clipboard, and that failure lands in the
        // catch.
        System.Windows.Clipboard.SetDataObject((object) data, true);
      }
      catch (Exception ex)
      {
        // Any failure is handed to A.EPK.DZ with a fixed message and goes no further, so callers
        // never see an exception from copying.
        A.EPK.DZ(ex, A.HJL.ZZ(14834));
      }
    }

    public static void Copy_HTML_To_Clipboard(string HTML)
    {
      UIUtils.Copy_HTML_To_Clipboard(HTML, "");
    }

    public static void Copy_Text_To_Clipboard(object obj)
    {
      // A null object is copied as an empty string, so the clipboard is still replaced.
      if (obj == null)
        obj = (object) "";
      System.Windows.DataObject data = new System.Windows.DataObject();
      try
      {
        data.SetData(System.Windows.DataFormats.Text, (object) obj.ToString());
        System.Windows.Clipboard.SetDataObject((object) data, true);
      }
      catch (Exception ex)
      {
        A.EPK.DZ(ex, A.HJL.ZZ(14834));
      }
    }

    public static void Set_Visible(Visibility visibility, params UIElement[] controls)
    {
      // Null entries in controls are filtered out before each remaining control is handed on with
      // the action that sets its Visibility, so callers may pass controls that may not exist yet.
      A.UFL.WZ<UIElement>(controls.Where<UIElement>(control => control != null), control => control.Visibility = visibility);
    }

    public static void Set_Visible(bool visible, params UIElement[] controls)
    {
      // Same null filtering as the Visibility overload; the boolean is applied through the
      // SetVisible extension.
      A.UFL.WZ<UIElement>(controls.Where<UIElement>(control => control != null), control => control.SetVisible(visible));
    }

    public static void Set_Enabled(bool enabled, params UIElement[] controls)
    {
      A.UFL.WZ<UIElement>(controls.Where<UIElement>(control => control != null), control => control.IsEnabled = enabled);
    }

    public static T Find_Item_At_Point<T>(ItemsControl host, Point pt) where T : class
    {
      T obj = default (T);
      if (host != null)
      {
        // pt is in the host's own coordinates. HitTest returns the top-most visual under it, or
        // null when nothing there is hit.
        HitTestResult hitTestResult = VisualTreeHelper.HitTest((Visual) host, pt);
        if (hitTestResult != null)
          obj = UIUtils.Find_Item_From_Container<T>(host, hitTestResult.VisualHit);
      }
      return obj;
    }

    public static T Find_Ancestor<T>(ItemsControl host, IInputElement child) where T : class
    {
      // The child may sit anywhere inside an item's template. A child that is not a
      // DependencyObject, such as a content element exposed only as IInputElement, becomes null
      // and yields default.
      return UIUtils.Find_Item_From_Container<T>(host, child as DependencyObject);
    }

    private static T Find_Item_From_Container<T>(ItemsControl items_control, DependencyObject element) where T : class
    {
      T obj1 = default (T);
      if (items_control != null && element != null)
      {
        // Only ListBoxItem and TreeViewItem, or types derived from them, count as item containers
        // here. Containers of other item controls, such as ComboBoxItem or ListViewItem, are
        // matched only through derivation.
        Type[] source = new Type[2]
        {
          typeof (ListBoxItem),
          typeof (TreeViewItem)
        };
        DependencyObject obj2 = element;
        DependencyObject dependencyObject = null;
        // Walks up the visual tree until it reaches the host, or the root when the element is not
        // inside the host. Each matching container overwrites the previous one, so the last match
        // is the outermost container, the one nearest the host.
        for (; obj2 != null && obj2 != items_control; obj2 = VisualTreeHelper.GetParent(obj2))
        {
          Type element_type = obj2.GetType();
          if (source.Any<Type>(container_type => container_type.IsAssignableFrom(element_type)))
            dependencyObject = obj2;
        }
        // ItemFromContainer only knows the host's own direct containers. For nested TreeViewItems
        // this therefore returns the top-level data item, and the as T cast yields null when the
        // item is of another type.
        if (dependencyObject != null)
          obj1 = items_control.ItemContainerGenerator.ItemFromContainer(dependencyObject) as T;
      }
      return obj1;
    }

    public static TDependencyObject Find_Visual_Child<TDependencyObject>(
      DependencyObject obj)
      where TDependencyObject : DependencyObject
    {
      // Depth-first search in visual-tree order. Each child is tested before its own descendants,
      // and a whole subtree is searched before the next sibling, so the first match found wins.
      // obj itself is never returned.
      for (int childIndex = 0; childIndex < VisualTreeHelper.GetChildrenCount(obj); ++childIndex)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, childIndex);
        if (child != null && child is TDependencyObject)
          return (TDependencyObject) child;
        TDependencyObject visualChild = UIUtils.Find_Visual_Child<TDependencyObject>(child);
        if ((object) visualChild != null)
          return visualChild;
      }
      return default (TDependencyObject);
    }

    /// <summary>
    /// Follows the logical Parent chain, not the visual tree. A null element, a missing parent, or
    /// a parent that is not a FrameworkElement ends the search with default.
    /// </summary>
    public static T Find_Parent<T>(FrameworkElement child_element) where T : FrameworkElement
    {
      if (child_element == null)
        return default (T);
      if (child_element.Parent == null)
        return default (T);
      T parent = child_element.Parent as T;
      if ((object) parent == null)
        parent = UIUtils.Find_Parent<T>(child_element.Parent as FrameworkElement);
      return parent;
    }

    /// <summary>
    /// Returns every logical ancestor of type T, nearest first. child_element must not be null, and
    /// the walk stops at the first parent that is not a FrameworkElement.
    /// </summary>
    public static List<T> Find_Parents<T>(FrameworkElement child_element) where T : FrameworkElement
    {
      List<T> objList = new List<T>();
      while (true)
      {
        DependencyObject parent = child_element.Parent;
        if (parent == null)
          break;
        if (parent is T)
          objList.Add((T) parent);
        if (!(parent is FrameworkElement frameworkElement))
          break;
        child_element = frameworkElement;
      }
      return objList;
    }

    /// <summary>
    /// Repeats Find_Parent, each time starting from the last T found, so the result is the
    /// outermost T in the logical chain. It is default when there is none.
    /// </summary>
    public static T Find_Top_Parent<T>(FrameworkElement child_element) where T : FrameworkElement
    {
      T obj = default (T);
      while (true)
      {
        T parent = UIUtils.Find_Parent<T>(child_element);
        if ((object) parent == null)
          return obj;
        obj = parent;
        child_element = (FrameworkElement) parent;
      }
    }

    /// <summary>
    /// Search order: the element itself, then its nearest logical ancestor of type T, then the
    /// first descendant that Find_Controls returns.
    /// </summary>
    public static T Find_Nearest_Parent_Or_Child<T>(
      FrameworkElement element)
      where T : FrameworkElement
    {
      if ((object) (element as T) != null)
        return (T) element;
      T parent = UIUtils.Find_Parent<T>(element);
      if ((object) parent != null)
        return parent;
      List<T> objList = UIUtils.Find_Controls<T>(new FrameworkElement[1]
      {
        element
      });
      // The element is first in the Find_Controls list but was already ruled out above, so index 0
      // here is the first matching descendant in pre-order.
      return objList.Count > 0 ? objList[0] : default (T);
    }

    /// <summary>
    /// Pre-order search: each root is added before its descendants, and each Panel child is
    /// searched fully before the next child. Only Panel and ContentControl children are followed,
    /// so controls inside templates or other containers are not reached.
    /// </summary>
    public static List<T> Find_Controls<T>(params System.Windows.FrameworkElement[] parent_elements) where T : class
    {
      List<T> objList = new List<T>();
      foreach (System.Windows.FrameworkElement parent in parent_elements)
      {
        T obj = parent as T;
        if ((object) obj != null)
          objList.Add(obj);
        foreach (System.Windows.FrameworkElement parent_elements1 in UIUtils.Get_Child_Elements((DependencyObject) parent))
          objList.AddRange((IEnumerable<T>) UIUtils.Find_Controls<T>(parent_elements1));
      }
      return objList;
    }

    /// <summary>
    /// Children of a Panel are returned directly. For a ContentControl the content is not itself
    /// returned; the lookup continues into it, so a ContentControl whose content is a Panel yields
    /// that panel's children.
    /// </summary>
    private static IList Get_Child_Elements(DependencyObject element)
    {
      switch (element)
      {
        case System.Windows.Controls.Panel panel:
          return (IList) panel.Children;
        case ContentControl contentControl:
          if (contentControl.Content is DependencyObject content)
            return UIUtils.Get_Child_Elements(content);
          break;
      }
      // Any other element, and a ContentControl whose content is not a DependencyObject such as a
      // string, has no children here.
      return (IList) new System.Windows.FrameworkElement[0];
    }

    /// <summary>
    /// Lazy, depth-first pre-order walk of the logical tree. Each child is yielded before its
    /// descendants, and non-DependencyObject children such as plain strings in content are skipped.
    /// </summary>
    public static IEnumerable<DependencyObject> Find_Logical_Children(
      DependencyObject root)
    {
      foreach (DependencyObject child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
      {
        yield return child;
        foreach (DependencyObject descendant in UIUtils.Find_Logical_Children(child))
          yield return descendant;
      }
    }

    public static T Find_Child_Under_Active_Tab<T>(TabControl tab_control)
    {
      // Takes the first selected TabItem anywhere in the logical tree under the control, which
      // includes tab items of nested tab controls. First throws when none is selected, while
      // FirstOrDefault returns default when the tab has no T.
      return UIUtils.Find_Logical_Children<T>((DependencyObject) UIUtils.Find_Logical_Children<TabItem>((DependencyObject) tab_control).First<TabItem>(tab_item => tab_item.IsSelected)).FirstOrDefault<T>();
    }

    public static IEnumerable<T> Find_Logical_Children<T>(
      this DependencyObject root,
      bool include_root)
    {
      // The root is yielded first only when asked for and when it is itself a T. The descendants
      // then follow in the same order as Find_Logical_Children.
      if (include_root && root is T)
        yield return (T) (object) root;
      foreach (T child in UIUtils.Find_Logical_Children<T>(root))
        yield return child;
    }

    public static IEnumerable<T> Find_Logical_Children<T>(
      this DependencyObject root)
    {
      return UIUtils.Find_Logical_Children(root).OfType<T>();
    }

    /// <summary>
    /// Looks first among the element's siblings for T. When none match it climbs one parent and
    /// looks among that parent's siblings, and so on. It returns null, not an empty list, when
    /// nothing is found up to the root.
    /// </summary>
    public static List<T> Find_Nearest_Controls<T>(FrameworkElement element) where T : class
    {
      if (element.Parent != null)
      {
        List<T> objList = (List<T>) null;
        foreach (System.Windows.FrameworkElement parent in UIUtils.Get_Child_Elements(element.Parent))
        {
          // The element itself is excluded, but everything else in its parent's child list is a
          // candidate, in child order.
          if (parent != element && parent is T)
          {
            if (objList == null)
              objList = new List<T>();
            objList.Add(parent as T);
          }
        }
        if (objList != null)
          return objList;
        return element.Parent is System.Windows.FrameworkElement parent1 ? UIUtils.Find_Nearest_Controls<T>(parent1) : (List<T>) null;
      }
      return (List<T>) null;
    }

    public static List<System.Windows.FrameworkElement> Find_Controls(
      params System.Windows.FrameworkElement[] parent_elements)
    {
      return UIUtils.Find_Controls<System.Windows.FrameworkElement>(parent_elements);
    }

    public static ResourceDictionary Load_Shared_Resources(string url)
    {
      // The string is used as given, so the same resource written once as a relative and once as
      // an absolute URI counts as two different keys.
      Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
      if (!UIUtils.Loaded_Shared_Resources.ContainsKey(uri))
      {
        // Merged into the application resources only on the first request for this URI. Later
        // calls skip straight to the lookup below.
        System.Windows.Application.Current.Resources.MergedDictionaries.Add(SharedResourceDictionary.Resource_Dictionary(uri));
        UIUtils.Loaded_Shared_Resources[uri] = true;
      }
      // The lookup passes a predicate that matches a merged dictionary whose Source equals the
      // same URI.
      return A.QGL.ZZ<ResourceDictionary>((IEnumerable<ResourceDictionary>) System.Windows.Application.Current.Resources.MergedDictionaries, dictionary => dictionary.Source == uri);
    }

    public static void Copy_Style(FrameworkElement target_element, Type source_element_type)
    {
      // Uses the type as the resource key, which is how an implicit style for that type is stored.
      // As a resource reference, the target keeps following the style if the resources change
      // later.
      target_element.SetResourceReference(FrameworkElement.StyleProperty, (object) source_element_type);
    }

    public static object Create_From_XAML_String(string xaml)
    {
      // The string must be complete XAML with the WPF namespaces declared. XamlReader.Parse throws
      // XamlParseException otherwise.
      return XamlReader.Parse(xaml);
    }

    public static void Set_Placeholder_Tooltip(params Control[] controls)
    {
      foreach (Control control in controls)
      {
        // A control keeps its tooltip when it is a non-string object or a string with visible
        // text. Only a null tooltip, or an empty or whitespace-only string, gets the placeholder.
        if (control.ToolTip != null)
        {
          if (control.ToolTip is string)
          {
            if (!string.IsNullOrWhiteSpace(control.ToolTip.ToString()))
              continue;
          }
          else
            continue;
        }
        control.ToolTip = (object) A.HJL.ZZ(14887);
      }
    }

    public static bool Is_Mouse_Inside_Element(
      MouseButtonEventArgs e,
      FrameworkElement element)
    {
      // The position is relative to the element's own top-left. The bounds check is inclusive on
      // all four sides, so a point exactly on the edge counts as inside.
      Point position = e.GetPosition((IInputElement) element);
      return position.X >= 0.0 && position.Y >= 0.0 && (position.X <= element.ActualWidth && position.Y <= element.ActualHeight);
    }

    public static Point Position_In_Window(FrameworkElement element)
    {
      // The window is found through the logical parent chain, so an element whose chain does not
      // reach a Window has no window to measure against.
      return UIUtils.Position_In_Parent(element, (FrameworkElement) UIUtils.Find_Parent<Window>(element));
    }

    public static Point Position_In_Parent(
      FrameworkElement child,
      FrameworkElement parent)
    {
      return child.TranslatePoint(new Point(0.0, 0.0), (UIElement) parent);
    }

    public static Point Position_In_Parent(Visual child, Visual parent)
    {
      // TransformToAncestor requires parent to be a visual ancestor of child and throws
      // InvalidOperationException otherwise.
      return child.TransformToAncestor(parent).Transform(new Point(0.0, 0.0));
    }

    public static Point Position_In_Parent(FrameworkElement child)
    {
      // The logical Parent is used as the visual ancestor, which holds when the element sits
      // directly in a panel or similar host.
      return UIUtils.Position_In_Parent((Visual) child, (Visual) child.Parent);
    }

    public static int Index_In_Parent(FrameworkElement child)
    {
      // The logical parent must be a Panel. Otherwise the cast gives null and the Children access
      // throws.
      return (child.Parent as Panel).Children.IndexOf((UIElement) child);
    }

    public static System.Windows.Rect Rect_In_Parent(Control child, Visual parent)
    {
      // Rect from the control's top-left in parent's coordinates and its actual rendered size,
      // which is zero before the first layout pass.
      return new System.Windows.Rect(UIUtils.Position_In_Parent((Visual) child, parent), new Size(child.ActualWidth, child.ActualHeight));
    }

    public static void Focus_First(FrameworkElement element)
    {
      // Moves keyboard focus to the first focusable element within this element, in tab order.
      element.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
    }

    public static void Move_Control(FrameworkElement element, Panel new_parent)
    {
      (element.Parent as Panel).Children.Remove((UIElement) element);
      new_parent.Children.Add((UIElement) element);
    }

    public static void Swap_Controls(FrameworkElement element1, FrameworkElement element2)
    {
      UIElementCollection children1 = element1.Parent_Panel().Children;
      UIElementCollection children2 = element2.Parent_Panel().Children;
      // Both elements must share one parent panel. Swapping across panels is refused with
      // NotSupportedException.
      if (children1 != children2)
        throw new NotSupportedException();
      int num1 = element1.Index_In_Parent();
      int num2 = element2.Index_In_Parent();
      children1.Remove((UIElement) element1);
      children1.Remove((UIElement) element2);
      // After both removals the list is two shorter, so the lower index is filled first to restore
      // the positions. Example: [a,e1,b,c,e2,d] with indices 1 and 4 becomes [a,b,c,d], then
      // [a,e2,b,c,d], then [a,e2,b,c,e1,d].
      if (num1 < num2)
      {
        children1.Insert(num1, (UIElement) element2);
        children1.Insert(num2, (UIElement) element1);
      }
      else
      {
        children1.Insert(num2, (UIElement) element1);
        children1.Insert(num1, (UIElement) element2);
      }
    }

    public static BitmapSource Get_Bitmap_Source_From_Resource(
      string assembly_name,
      string resource_name)
    {
      // A pack-style URI is built from fixed text, the assembly name, more fixed text and the
      // resource path.
      Uri uri = new Uri(A.HJL.ZZ(15781) + assembly_name + A.HJL.ZZ(15828) + resource_name, UriKind.RelativeOrAbsolute);
      // Names ending with a particular fixed suffix go through BitmapDecoder and take only the
      // first frame. Every other name is loaded as a single BitmapFrame.
      return !resource_name.EndsWith(A.HJL.ZZ(15851)) ? (BitmapSource) BitmapFrame.Create(uri) : (BitmapSource) BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.Default).Frames[0];
    }

    public static BitmapSource Get_Bitmap_Source_From_Resource(
      Assembly assembly,
      string resource_name)
    {
      // Passes the assembly's full display name, including version and culture, into the URI.
      return UIUtils.Get_Bitmap_Source_From_Resource(assembly.GetName().FullName, resource_name);
    }

    public static BitmapSource Get_Bitmap_Source_From_Resource(string resource_name)
    {
      // The resource is looked up in the assembly whose code calls this overload.
      return UIUtils.Get_Bitmap_Source_From_Resource(Assembly.GetCallingAssembly(), resource_name);
    }

    public static BitmapSource To_Bitmap_Source(System.Drawing.Icon icon)
    {
      // Int32Rect.Empty takes the whole icon, and the empty size options keep its native pixel
      // size.
      return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }

    public static void Bind_Boolean_Radios(
      RadioButtonWithTextWrap radio_button_true,
      RadioButtonWithTextWrap radio_button_false,
      object obj,
      string property)
    {
      // Both radios are bound to the same property, each with the value it stands for: true for
      // the first and false for the second.
      radio_button_true.Bind(obj, property, (object) true);
      radio_button_false.Bind(obj, property, (object) false);
    }

    public static void Run_Type_Initializers(Assembly assembly)
    {
      // Forces the static constructor of every public type to run now rather than on first use.
      // RunClassConstructor does nothing for a type whose initializer has already run.
      foreach (Type exportedType in assembly.GetExportedTypes())
      {
        try
        {
          RuntimeHelpers.RunClassConstructor(exportedType.TypeHandle);
        }
        catch
        {
        }
      }
    }

    public static GridLength Parse_Grid_Length(string def)
    {
      // A fixed keyword, compared in lower case, selects Auto sizing before any pattern matching.
      if (def.ToLower() == A.HJL.ZZ(15860))
        return new GridLength(1.0, GridUnitType.Auto);
      Match match = Regex.Match(def, A.HJL.ZZ(15869));
      // Text that does not match the pattern throws A.AGL with the offending text as its argument.
      if (!match.Success)
        throw new A.AGL(A.HJL.ZZ(15906), new object[1]
        {
          (object) def
        });
      string text = match.Result(A.HJL.ZZ(15965));
      // When the second result group is non-empty the length is star-sized, and an empty number is
      // replaced by a fixed default text before parsing. Otherwise the number is taken as pixels.
      // double.Parse follows the current culture's decimal separator.
      return match.Result(A.HJL.ZZ(15970)).Length > 0 ? new GridLength(double.Parse(text.Length != 0 ? text : A.HJL.ZZ(15975)), GridUnitType.Star) : new GridLength(double.Parse(text), GridUnitType.Pixel);
    }

    public static string Get_Grid_Row_Height(this System.Windows.Controls.Grid grid, int row_i)
    {
      return grid.RowDefinitions[row_i].Height.ToString();
    }

    public static void Set_Grid_Row_Height(
      this System.Windows.Controls.Grid grid,
      int row_i,
      string height_spec)
    {
      grid.RowDefinitions[row_i].Height = UIUtils.Parse_Grid_Length(height_spec);
    }

    public static void Set_Grid_Row_Visibility(
      this System.Windows.Controls.Grid grid,
      int row_i,
      bool visible,
      string height_spec_if_visible = "*")
    {
      // Only children whose Grid.Row is exactly row_i are shown or hidden. A child that starts in
      // another row but spans into this one is left alone.
      UIUtils.For_Each_Child_In_Row(grid, row_i, child => child.SetVisible(visible));
      // A hidden row is given a fixed spec instead of the visible height, so it takes no space as
      // well as showing nothing.
      grid.RowDefinitions[row_i].Height = UIUtils.Parse_Grid_Length(visible ? height_spec_if_visible : A.HJL.ZZ(15978));
    }

    /// <summary>
    /// The form the Si5332 spread spectrum panes call: visibility names the same state as visible
    /// ("Visible" or "Collapsed"); a visible row sizes to its content.
    /// </summary>
    public static void Set_Grid_Row_Visibility(
      this System.Windows.Controls.Grid grid,
      int rows,
      bool visible,
      string visibility,
      bool auto_height = true)
    {
      UIUtils.Set_Grid_Row_Visibility(grid, rows, visible, auto_height ? "Auto" : "*");
    }

    public static void Set_Grid_Row_Enabled(
      this System.Windows.Controls.Grid grid,
      int row_i,
      bool enabled)
    {
      // Matches on the starting row only, as in Set_Grid_Row_Visibility.
      UIUtils.For_Each_Child_In_Row(grid, row_i, child => child.IsEnabled = enabled);
    }

    /// <summary>
    /// A child with no Grid.Row set reports row 0, so it is treated as part of the first row.
    /// </summary>
    private static void For_Each_Child_In_Row(
      System.Windows.Controls.Grid grid,
      int row_i,
      Action<UIElement> action)
    {
      foreach (UIElement child in grid.Children)
      {
        if (System.Windows.Controls.Grid.GetRow(child) == row_i)
          action(child);
      }
    }

    public static void Set_Grid_Col_Width(
      this System.Windows.Controls.Grid grid,
      int col_i,
      string width_spec)
    {
      grid.ColumnDefinitions[col_i].Width = UIUtils.Parse_Grid_Length(width_spec);
    }

    public static void Add_Grid_Col(this System.Windows.Controls.Grid grid, string width_spec)
    {
      grid.ColumnDefinitions.Add(new ColumnDefinition());
      // The new column is last, so its index is Count - 1, and the width spec is parsed by
      // Parse_Grid_Length.
      grid.Set_Grid_Col_Width(grid.ColumnDefinitions.Count - 1, width_spec);
    }

    public static void Add_Grid_Row(this System.Windows.Controls.Grid grid, string height_spec)
    {
      grid.RowDefinitions.Add(new RowDefinition());
      // Same as Add_Grid_Col, for a row at index Count - 1.
      grid.Set_Grid_Row_Height(grid.RowDefinitions.Count - 1, height_spec);
    }

    public static string Get_Grid_Col_Width(this System.Windows.Controls.Grid grid, int col_i)
    {
      return grid.ColumnDefinitions[col_i].Width.ToString();
    }

    public static void Set_Grid_Col_Visibility(
      this System.Windows.Controls.Grid grid,
      int col_i,
      bool visible,
      string width_spec_if_visible = "*")
    {
      // Only children whose Grid.Column equals col_i change visibility, matching the row helpers.
      grid.For_Each_Child_In_Col(col_i, child => child.SetVisible(visible));
      System.Windows.Controls.ColumnDefinition columnDefinition = grid.ColumnDefinitions[col_i];
      // Hidden columns get the same fixed spec as hidden rows.
      string width_spec = visible ? width_spec_if_visible : A.HJL.ZZ(15978);
      GridLength gridLength = UIUtils.Parse_Grid_Length(width_spec);
      columnDefinition.Width = gridLength;
    }

    private static void For_Each_Child_In_Col(
      this System.Windows.Controls.Grid grid,
      int col_i,
      Action<UIElement> action)
    {
      foreach (UIElement child in grid.Children)
      {
        if (System.Windows.Controls.Grid.GetColumn(child) == col_i)
          action(child);
      }
    }

    public static FlowDocument Xaml2FlowDocument(this string xaml)
    {
      FlowDocument flowDocument = new FlowDocument();
      // UTF-8 encoding keeps non-ASCII characters intact when the XAML is loaded.
      using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
      {
        // The range spans the whole empty document, so the loaded XAML becomes its entire content.
        System.Windows.Documents.TextRange textRange = new System.Windows.Documents.TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
        MemoryStream stream = memoryStream;
        // TextRange.Load throws when the text is not valid XAML for rich-text content.
        textRange.Load((Stream) stream, System.Windows.DataFormats.Xaml);
      }
      return flowDocument;
    }

    public static FlowDocument Html2FlowDocument(this string html)
    {
      // The HTML is first converted to a XAML string, which Xaml2FlowDocument then loads.
      return UIUtils.Xaml2FlowDocument(HtmlToXamlConverter.ConvertHtmlToXaml(html, false));
    }

    public static FlowDocument Text2FlowDocument(this string text)
    {
      FlowDocument flowDocument = new FlowDocument();
      Paragraph block = new Paragraph();
      // The whole text becomes one Run in one paragraph. Line breaks in the text are not turned
      // into separate paragraphs.
      block.Inlines.Add(text);
      flowDocument.Blocks.Add((Block) block);
      return flowDocument;
    }

    public static void Copy_To_Clipboard(FlowDocument flow_document)
    {
      System.Windows.Documents.TextRange textRange = new System.Windows.Documents.TextRange(flow_document.ContentStart, flow_document.ContentEnd);
      System.Windows.DataObject data = new System.Windows.DataObject();
      using (Stream stream = (Stream) new MemoryStream())
      {
        // The RTF is written into memory and read back as a UTF-8 string for the clipboard.
        textRange.Save(stream, System.Windows.DataFormats.Rtf);
        try
        {
          // A failure to store the RTF is discarded, and the plain text below is still copied.
          data.SetData(System.Windows.DataFormats.Rtf, (object) Encoding.UTF8.GetString(((MemoryStream) stream).ToArray()));
        }
        catch
        {
        }
      }
      try
      {
        // Plain text is added beside the RTF, and both go onto the clipboard together.
        data.SetData(System.Windows.DataFormats.Text, (object) textRange.Text);
        // Passing true keeps the data after the application exits. Clipboard failures are
        // discarded, so the caller gets no signal that the copy failed.
        System.Windows.Clipboard.SetDataObject((object) data, true);
      }
      catch
      {
      }
    }

    public static Exception Run_With_Catch(
      string error_explain_preamble,
      string error_explain_postscript,
      string error_window_title,
      Action action)
    {
      try
      {
        // Returns null on success. On failure the exception is returned instead of rethrown, so
        // callers test the result to learn whether the action ran to completion.
        action();
        return (Exception) null;
      }
      catch (Exception ex)
      {
        // The exception is passed to A.EPK.DZ with the preamble, or with the window title when the
        // preamble is empty.
        if (!string.IsNullOrEmpty(error_explain_preamble))
          A.EPK.DZ(ex, error_explain_preamble);
        else
          A.EPK.DZ(ex, error_window_title);
        // The error dialog is modal, so this call returns only after the user dismisses it.
        MessageWindow.Do_Show_Ex_Messages_Dialog(error_explain_preamble, ex, error_explain_postscript, error_window_title, "");
        return ex;
      }
    }

    public static Exception Run_With_Catch(
      string error_explain_preamble,
      string error_window_title,
      Action action)
    {
      return UIUtils.Run_With_Catch(error_explain_preamble, "", error_window_title, action);
    }

    public static Exception Run_With_Catch(string error_window_title, Action action)
    {
      return UIUtils.Run_With_Catch("", "", error_window_title, action);
    }

    public static Exception Run_With_Catch(Action action)
    {
      // Both the preamble and the dialog title come from fixed text.
      return UIUtils.Run_With_Catch(A.HJL.ZZ(15981), A.HJL.ZZ(3809), action);
    }

    public static Window Get_Active_Window()
    {
      try
      {
        IntPtr main_window_handle = Process.GetCurrentProcess().MainWindowHandle;
        IEnumerable<Window> source = ((IEnumerable) System.Windows.Application.Current.Windows).OfType<Window>().Where<Window>(window => window.IsLoaded);
        // No loaded window at all gives null. A single loaded window is returned whatever its
        // handle.
        if (!source.Any<Window>())
          return (Window) null;
        if (source.Count<Window>() == 1)
          return source.First<Window>();
        // With several loaded windows, only the one whose handle equals the process's main window handle is returned. If
        // more than one matches, SingleOrDefault throws and the catch returns null.
        return source.SingleOrDefault<Window>(window => new WindowInteropHelper(window).Handle == main_window_handle);
      }
      catch
      {
        return (Window) null;
      }
    }

    public static bool Show_Dialog(
      Window dialog,
      WindowStartupLocation loc = WindowStartupLocation.CenterOwner,
      Window owner = null)
    {
      // With no owner given, the active window found by Get_Active_Window becomes the owner, which
      // may still be null.
      if (owner == null)
        owner = UIUtils.Get_Active_Window();
      dialog.WindowStartupLocation = loc;
      // A window cannot own itself in WPF, so the owner is left unset when the dialog is that
      // active window.
      if (dialog != owner)
        dialog.Owner = owner;
      // ShowDialog blocks until the dialog closes. A null result, as when the window closes
      // without setting DialogResult, counts as false.
      return dialog.ShowDialog().GetValueOrDefault();
    }

    public static void Show(
      Window window,
      WindowStartupLocation loc = WindowStartupLocation.CenterOwner,
      Window owner = null)
    {
      if (owner == null)
        owner = UIUtils.Get_Active_Window();
      window.WindowStartupLocation = loc;
      // Unlike Show_Dialog, the owner is set even when it is the window itself, and Show returns
      // at once without waiting.
      window.Owner = owner;
      window.Show();
    }

    public static void Show_To_Do()
    {
      // The dialog shows fixed text, and the button the user picks is not acted on.
      MessageWindow.ResultID resultID = MessageWindow.Do_Show_Dialog(A.HJL.ZZ(16090), A.HJL.ZZ(16163), "");
    }

    public static bool Prompt_Yes_No(string msg)
    {
      // Only the Yes button gives true. No, or closing the dialog any other way, gives false.
      return MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNo, msg, "", "") == MessageWindow.ResultID.Yes;
    }

    public static Size MeasureString(string text, System.Windows.Controls.Control control)
    {
      // Measures with the control's own font family, style, weight, stretch and size. The brush
      // has no effect on the size.
      FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(control.FontFamily, control.FontStyle, control.FontWeight, control.FontStretch), control.FontSize, (System.Windows.Media.Brush) System.Windows.Media.Brushes.Black);
      // FormattedText.Width leaves out trailing whitespace, so text ending in spaces measures
      // narrower than its full advance.
      return new Size(formattedText.Width, formattedText.Height);
    }

    public static void RunOnPropertyChange(
      FrameworkElement element,
      string propertyName,
      PropertyChangedCallback callback)
    {
      // The binding reads propertyName from the element itself. Each change of that property is
      // pushed into the new attached property below, whose metadata callback then fires.
      Binding binding = new Binding(propertyName)
      {
        Source = (object) element
      };
      // Each call registers a new attached property under a unique name.
      DependencyProperty dependencyProperty = DependencyProperty.RegisterAttached(A.HJL.ZZ(16174) + propertyName + Guid.NewGuid().ToString("N"), typeof (object), element.GetType(), new PropertyMetadata(callback));
      element.SetBinding(dependencyProperty, (BindingBase) binding);
    }

    public static void Center_In_Work_Area(Window window)
    {
      System.Windows.Rect workArea = SystemParameters.WorkArea;
      // Centres on the primary screen's work area and clamps to its top-left. Example: a 1920x1040
      // area at 0,0 and an 800x600 window give left 560 and top 220, while a 2000-wide window is
      // clamped to left 0.
      double left = (workArea.Width - window.Width) / 2.0 + workArea.Left;
      if (left < workArea.Left)
        left = workArea.Left;
      double top = (workArea.Height - window.Height) / 2.0 + workArea.Top;
      if (top < workArea.Top)
        top = workArea.Top;
      window.Left = left;
      window.Top = top;
    }

    public static void Force_Window_On_Screen(this Window window)
    {
      double screenLeft = SystemParameters.VirtualScreenLeft;
      double screenTop = SystemParameters.VirtualScreenTop;
      double num = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth;
      // Only the left, top and right edges are compared with the virtual screen spanning all
      // monitors. A window that passes stays where it is.
      if (window.Left >= screenLeft && window.Top >= screenTop && window.Right() <= num)
        return;
      // A window found outside is moved back by centring it on the primary work area.
      UIUtils.Center_In_Work_Area(window);
    }

    public static void Activate(Window window)
    {
      // Restoring to Normal first brings back a minimized window, and also un-maximizes a
      // maximized one, before it is brought to the front.
      window.WindowState = WindowState.Normal;
      window.Activate();
    }

    public static Storyboard FadeTo(
      this System.Windows.Controls.Image image_control,
      ImageSource new_image_source,
      double new_opacity,
      uint durationInMilliseconds = 250,
      bool begin_immediately = true)
    {
      Storyboard storyboard = (Storyboard) null;
      if (image_control != null)
      {
        storyboard = new Storyboard();
        // The duration is split in half with integer division: 250 ms gives 125 ms out and 125 ms
        // in, and 251 ms also gives 125 ms each.
        Duration duration = new Duration(TimeSpan.FromMilliseconds((double) (durationInMilliseconds / 2U)));
        // The first half fades from the current opacity down to 0.
        DoubleAnimation element1 = new DoubleAnimation(image_control.Opacity, 0.0, duration);
        storyboard.Children.Add((Timeline) element1);
        Storyboard.SetTargetProperty((DependencyObject) element1, new PropertyPath((object) UIElement.OpacityProperty));
        if (new_image_source != null)
        {
          ObjectAnimationUsingKeyFrames element3 = new ObjectAnimationUsingKeyFrames();
          // The new source is swapped in at the midpoint, when the image is fully transparent, so
          // the change is not seen.
          element3.KeyFrames.Add((ObjectKeyFrame) new DiscreteObjectKeyFrame((object) new_image_source, KeyTime.FromTimeSpan(duration.TimeSpan)));
          storyboard.Children.Add((Timeline) element3);
          Storyboard.SetTargetProperty((DependencyObject) element3, new PropertyPath((object) System.Windows.Controls.Image.SourceProperty));
        }
        DoubleAnimation element5 = new DoubleAnimation(0.0, new_opacity, duration);
        // The second fade starts at the midpoint and runs from 0 to the requested opacity.
        element5.BeginTime = new TimeSpan?(duration.TimeSpan);
        storyboard.Children.Add((Timeline) element5);
        Storyboard.SetTargetProperty((DependencyObject) element5, new PropertyPath((object) UIElement.OpacityProperty));
        foreach (Timeline child in storyboard.Children)
          Storyboard.SetTarget((DependencyObject) child, (DependencyObject) image_control);
        if (begin_immediately)
        {
          // The storyboard is frozen, when it can be, only when it is started here. A returned
          // storyboard that was not started stays mutable.
          if (storyboard.CanFreeze)
            storyboard.Freeze();
          image_control.BeginStoryboard(storyboard);
        }
      }
      // Null when there is no image control. When begin_immediately is false, the caller must
      // start the returned storyboard itself.
      return storyboard;
    }

    public static UIElement FadeFromTo(
      UIElement uiElement,
      double fromOpacity,
      double toOpacity,
      int durationInMilliseconds,
      bool loopAnimation,
      bool showOnStart,
      bool collapseOnFinish)
    {
      TimeSpan timeSpan = TimeSpan.FromMilliseconds((double) durationInMilliseconds);
      DoubleAnimation doubleAnimation = new DoubleAnimation(fromOpacity, toOpacity, new Duration(timeSpan));
      if (loopAnimation)
        doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
      // SnapshotAndReplace stops any running opacity animation on the element and starts this one
      // from fromOpacity.
      uiElement.BeginAnimation(UIElement.OpacityProperty, (AnimationTimeline) doubleAnimation, HandoffBehavior.SnapshotAndReplace);
      if (showOnStart)
      {
        // Clears any running Visibility animation, such as a pending collapse from an earlier
        // fade-out. An animated value would otherwise override the Visible set next.
        uiElement.ApplyAnimationClock(UIElement.VisibilityProperty, (AnimationClock) null);
        uiElement.Visibility = Visibility.Visible;
      }
      if (collapseOnFinish)
      {
        // The keyframe sets Collapsed at the very end of the fade. With the default fill behaviour
        // the animation then holds that value, so the element stays collapsed.
        ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames()
        {
          Duration = new Duration(timeSpan)
        };
        ObjectKeyFrameCollection keyFrames = animation.KeyFrames;
        DiscreteObjectKeyFrame keyFrame = new DiscreteObjectKeyFrame((object) Visibility.Collapsed, KeyTime.FromTimeSpan(timeSpan));
        keyFrames.Add((ObjectKeyFrame) keyFrame);
        uiElement.BeginAnimation(UIElement.VisibilityProperty, (AnimationTimeline) animation);
      }
      return uiElement;
    }

    public static UIElement FadeIn(UIElement uiElement, int durationInMilliseconds)
    {
      // A fade-in starts from 0 unless the element is already visible and fully opaque, in which
      // case nothing is animated.
      return uiElement.Visibility != Visibility.Visible || uiElement.Opacity != 1.0 ? UIUtils.FadeFromTo(uiElement, 0.0, 1.0, durationInMilliseconds, false, true, false) : uiElement;
    }

    public static UIElement FadeOut(UIElement uiElement, int durationInMilliseconds)
    {
      // Only a visible element fades out. Its opacity always animates from 1 to 0 and it is
      // collapsed at the end.
      return uiElement.Visibility == Visibility.Visible ? UIUtils.FadeFromTo(uiElement, 1.0, 0.0, durationInMilliseconds, false, false, true) : uiElement;
    }

    public static void Supress_Script_Errors(System.Windows.Controls.WebBrowser browser, bool supress)
    {
      // Reads a non-public field of the WebBrowser by reflection. If the field cannot be found,
      // nothing happens.
      FieldInfo field = typeof (System.Windows.Controls.WebBrowser).GetField(A.HJL.ZZ(16203), BindingFlags.Instance | BindingFlags.NonPublic);
      if (field == (FieldInfo) null)
        return;
      object obj = field.GetValue(browser);
      if (obj != null)
      {
        // Sets a property on the object held in that field through late binding, passing the
        // supress flag as the value.
        obj.GetType().InvokeMember(A.HJL.ZZ(16234), BindingFlags.SetProperty, (Binder) null, obj, new object[1]
        {
          (object) supress
        });
      }
      else
      {
        // When the field is still null, the call is retried once the browser has loaded.
        browser.Loaded += (sender, e) => UIUtils.Supress_Script_Errors(browser, supress);
      }
    }

    public static string Save_Text_File_Via_Dialog(
      string text,
      string default_filename,
      string dialog_filter = "",
      string default_extension = "",
      Encoding encoding = null)
    {
      // A null encoding falls back to the platform's default encoding.
      if (encoding == null)
        encoding = Encoding.Default;
      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog()
      {
        Filter = string.IsNullOrEmpty(dialog_filter) ? A.HJL.ZZ(16247) : dialog_filter,
        AddExtension = true,
        DefaultExt = string.IsNullOrEmpty(default_extension) ? A.HJL.ZZ(16294) : default_extension
      };
      // A full path fills in both the starting folder and the file name. A bare name leaves the
      // folder empty, so the dialog chooses its own.
      if (!string.IsNullOrEmpty(default_filename))
      {
        saveFileDialog.InitialDirectory = Path.GetDirectoryName(default_filename);
        saveFileDialog.FileName = Path.GetFileName(default_filename);
      }
      // Cancelling the dialog skips the write, and the method returns an empty string.
      if (saveFileDialog.ShowDialog().GetValueOrDefault())
      {
        try
        {
          File.WriteAllText(saveFileDialog.FileName, text, encoding);
          // The chosen path is returned only after a successful write.
          return saveFileDialog.FileName;
        }
        catch (Exception ex)
        {
          // A write failure is shown to the user with the file name in the message. The caller
          // then gets an empty string, the same as for a cancel.
          MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(16301) + saveFileDialog.FileName + A.HJL.ZZ(4699), ex, "", "", "");
        }
      }
      return string.Empty;
    }

    public static void Save_HTML_Via_Dialog(string html, string default_filename = "")
    {
      // The saved path is discarded, so the caller cannot tell whether anything was saved.
      UIUtils.Save_Text_File_Via_Dialog(html, default_filename, A.HJL.ZZ(16334), A.HJL.ZZ(16395));
    }

    public static void Save_CSV_Via_Dialog(string csv, string default_filename = "")
    {
      UIUtils.Save_Text_File_Via_Dialog(csv, default_filename, A.HJL.ZZ(16404), A.HJL.ZZ(16449));
    }

    public static void Save_Txt_Via_Dialog(string txt, string default_filename = "")
    {
      UIUtils.Save_Text_File_Via_Dialog(txt, default_filename, A.HJL.ZZ(16247), A.HJL.ZZ(16294));
    }

    public static void Cursor_Busy()
    {
      // OverrideCursor applies across the whole application until Cursor_Normal resets it, so the
      // two calls must be paired, including on error paths.
      System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
    }

    public static void Cursor_Normal()
    {
      System.Windows.Input.Mouse.OverrideCursor = (System.Windows.Input.Cursor) null;
    }

    public static void Save_Bitmap_Source_To_PNG_File(BitmapSource image, string path)
    {
      // FileMode.Create overwrites an existing file. The finally block closes the file even when
      // encoding fails.
      FileStream fileStream = new FileStream(path, FileMode.Create);
      try
      {
        PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
        pngBitmapEncoder.Frames.Add(BitmapFrame.Create(image));
        pngBitmapEncoder.Save((Stream) fileStream);
      }
      finally
      {
        if (fileStream != null)
          fileStream.Dispose();
      }
    }

    public static bool Is_Modal(Window window)
    {
      // Reads a non-public Window field by reflection and casts it to bool.
      return (bool) typeof (Window).GetField(A.HJL.ZZ(16456), BindingFlags.Instance | BindingFlags.NonPublic).GetValue((object) window);
    }

    public static bool Is_Showing_Modal_Window()
    {
      // The thread-modal flag is checked first. Each open window is then asked whether it is shown
      // modally, and the first one that is gives true.
      if (ComponentDispatcher.IsThreadModal)
        return true;
      foreach (object item in (IEnumerable) System.Windows.Application.Current.Windows)
      {
        if (item is Window window && UIUtils.Is_Modal(window))
          return true;
      }
      return false;
    }

    public static void Edit_TextBlock_Exact(
      this UIElement parent_container_or_textblock,
      string template_text,
      string replacement_text,
      bool required)
    {
      // Matches text blocks whose text is the template or already the replacement. A repeat call
      // therefore finds the same blocks again and the required check still passes.
      IEnumerable<TextBlock> textBlocks = UIUtils.Find_Logical_Children<TextBlock>((DependencyObject) parent_container_or_textblock, true).Where<TextBlock>(text_block => text_block.Text == template_text || text_block.Text == replacement_text);
      // The non-short-circuit & always evaluates Any. Nothing found only throws when required is
      // true.
      if (!textBlocks.Any<TextBlock>() & required)
        throw new A.AGL(A.HJL.ZZ(16489), new object[1]
        {
          (object) template_text
        });
      // Each matching text block, including an already replaced one, is handed on with the action
      // that sets the replacement text.
      A.UFL.WZ<TextBlock>(textBlocks, text_block => text_block.Text = replacement_text);
    }

    /// <summary>The form the Si538x lock view calls: the text blocks are edited where found, none is required.</summary>
    public static void Edit_TextBlock_Exact(
      this UIElement parent_container_or_textblock,
      string template_text,
      string replacement_text)
    {
      UIUtils.Edit_TextBlock_Exact(parent_container_or_textblock, template_text, replacement_text, false);
    }

    public static void Edit_TextBlock_Substring(
      this DependencyObject parent_container_or_textblock,
      string macro_text,
      string replacement_text,
      bool required)
    {
      // Matches on a substring. Blocks that were already edited no longer match unless the
      // replacement itself contains macro_text, and an empty macro_text makes string.Replace throw
      // ArgumentException.
      IEnumerable<TextBlock> textBlocks = UIUtils.Find_Logical_Children<TextBlock>(parent_container_or_textblock, true).Where<TextBlock>(text_block => text_block.Text.Contains(macro_text));
      if (!textBlocks.Any<TextBlock>() & required)
        throw new A.AGL(A.HJL.ZZ(16489), new object[1]
        {
          (object) macro_text
        });
      // Each block has every occurrence of macro_text replaced. The per-block check is off, as the
      // blocks were chosen because they contain it.
      A.UFL.WZ<TextBlock>(textBlocks, text_block => UIUtils.Replace_Text(text_block, macro_text, replacement_text, false));
    }

    public static void Run_On_Hover(
      UIElement element,
      Action enter_action,
      Action leave_action)
    {
      if (element == null)
        throw new ArgumentNullException(A.HJL.ZZ(11392));
      if (enter_action == null)
        throw new ArgumentNullException(A.HJL.ZZ(16665));
      if (leave_action == null)
        throw new ArgumentNullException(A.HJL.ZZ(16690));
      // The handlers are never removed, so each call adds another pair that lasts as long as the
      // element.
      element.MouseEnter += (sender, e) => enter_action();
      element.MouseLeave += (sender, e) => leave_action();
    }

    public static void Define_Hover_Image(
      System.Windows.Controls.Image image,
      BitmapSource bitmap_source)
    {
      // The source is captured now. Leaving the image restores this value even if the source was
      // changed in between.
      ImageSource original_source = image.Source;
      image.MouseEnter += (sender, e) => image.Source = (ImageSource) bitmap_source;
      image.MouseLeave += (sender, e) => image.Source = original_source;
    }

    public static void Show_Context_Menu_On_Left_Click(
      object sender,
      MouseButtonEventArgs e)
    {
      // Only a press of the left button on an element that has a context menu opens it. Other
      // buttons and releases pass through untouched.
      if (!(sender is FrameworkElement frameworkElement) || frameworkElement.ContextMenu == null || e.ChangedButton != MouseButton.Left || e.ButtonState != MouseButtonState.Pressed)
        return;
      frameworkElement.ContextMenu.IsOpen = true;
      // Marking the event handled stops it from bubbling further, so parent handlers do not also
      // react to the click.
      e.Handled = true;
    }

    public static void Tweak_Fonts_For_XP(params FrameworkElement[] parent_elements)
    {
      // Does nothing unless A.PlatformInfo.IZ is true.
      if (!A.PlatformInfo.IZ)
        return;
      // Every text block or control reachable through Find_Controls that has SemiBold weight is
      // set to Normal. Other weights are left alone.
      foreach (FrameworkElement parentElement in UIUtils.Find_Controls<FrameworkElement>(parent_elements))
      {
        if (parentElement is System.Windows.Controls.TextBlock textBlock && textBlock.FontWeight == FontWeights.SemiBold)
          textBlock.FontWeight = FontWeights.Normal;
        if (parentElement is System.Windows.Controls.Control control && control.FontWeight == FontWeights.SemiBold)
          control.FontWeight = FontWeights.Normal;
      }
    }

    public static void Bind_To_Dep_Prop(
      FrameworkElement element,
      DependencyProperty dp,
      object obj,
      string property)
    {
      Binding binding = new Binding(property);
      binding.Source = obj;
      // The binding's direction and update trigger are the defaults that dp's metadata declares.
      element.SetBinding(dp, (BindingBase) binding);
    }

    public static bool Launch_URL(this string url, string error_title = "Error")
    {
      try
      {
        // Process.Start is given the string as is, so it can be a link or a file path that the
        // shell opens with its associated program.
        Process.Start(url);
        return true;
      }
      catch (Exception ex)
      {
        // On failure the user sees a dialog naming the url, and the caller gets false.
        MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(13165) + url + A.HJL.ZZ(4699), ex, "", error_title, "");
        return false;
      }
    }

    public static void Set_Text(this System.Windows.Documents.Span span, string text)
    {
      // All existing inlines, including formatting, are replaced by a single plain run.
      span.Inlines.Clear();
      span.Inlines.Add(text);
    }

    public static void Set_Text(this Paragraph para, string text)
    {
      para.Inlines.Clear();
      para.Inlines.Add(text);
    }

    public static void Select_First_Visible_Tab(DevExpress.Xpf.Core.DXTabControl tab_control)
    {
      // Every item is cast to DXTabItem, so items must be tab items and not data objects.
      foreach (DevExpress.Xpf.Core.DXTabItem item_v in (IEnumerable) ((System.Windows.Controls.ItemsControl) tab_control).Items)
      {
        // Hidden and Collapsed tabs are skipped. With no visible tab, the selection is left as it
        // was.
        if (((UIElement) item_v).Visibility == Visibility.Visible)
        {
          tab_control.SelectedItem = (object) item_v;
          break;
        }
      }
    }

    public static void Scroll_To_End(DevExpress.Xpf.Editors.TextEdit text_edit, UIElement focus_on_after = null)
    {
      // The work runs on the UI thread after at least 100 ms, queued from a pool thread.
      UIUtils.Run_On_UI_Thread_After_Delay(100, () =>
      {
        text_edit.Focus();
        // Placing the caret at the text length moves it to the end. A null text puts the caret at
        // 0.
        text_edit.SelectionStart = text_edit.Text != null ? text_edit.Text.Length : 0;
        if (focus_on_after == null)
          return;
        // Focus can be handed to another element afterwards, leaving the text box with its caret
        // at the end.
        focus_on_after.Focus();
      });
    }

    public static bool Get_Input_Needed(this DependencyObject obj)
    {
      return UIElementDepProps.GetInput_Needed(obj);
    }

    public static void Set_Input_Needed(this DependencyObject obj, bool value)
    {
      UIElementDepProps.SetInput_Needed(obj, value);
    }

    public static void Monitor_And_Fix_Maximized_For_Fixed_Width(
      Window window,
      bool allow_move_when_maximized)
    {
      // These locals are captured by the handler below and hold one window's state between a
      // maximize and the next one.
      bool is_fixed = false;
      System.Windows.Rect restore_bounds = default (System.Windows.Rect);
      double saved_max_height = 0.0;
      double saved_min_height = 0.0;
      window.StateChanged += (sender, e) =>
      {
        // The first maximize is turned back into Normal and replaced by a full-height window at
        // the working area's top-left. Width is not changed.
        if (window.WindowState == WindowState.Maximized && !is_fixed)
        {
          // Setting Normal raises StateChanged again. That nested call falls into the else branch
          // and returns, because the state is no longer Maximized.
          window.WindowState = WindowState.Normal;
          is_fixed = true;
          // Read after returning to Normal, so a later maximize can put the window back at its
          // earlier place and size.
          restore_bounds = window.RestoreBounds;
          System.Windows.Rect workingArea = WpfScreenHelper.Screen.FromWindow(window).WorkingArea;
          saved_max_height = window.MaxHeight;
          saved_min_height = window.MinHeight;
          // Equal min, max and actual heights pin the height to the working area of the monitor
          // the window is on.
          window.Height = workingArea.Height;
          window.MaxHeight = window.Height;
          window.MinHeight = window.Height;
          window.Top = workingArea.Top;
          window.Left = workingArea.Left;
          if (allow_move_when_maximized)
            return;
          UIUtils.Set_Movable(window, false);
        }
        else
        {
          // A maximize while the window is already pinned acts as a toggle: it undoes the pinning
          // and restores the saved bounds and height limits.
          if (window.WindowState != WindowState.Maximized || !is_fixed)
            return;
          window.WindowState = WindowState.Normal;
          is_fixed = false;
          window.MaxHeight = saved_max_height;
          window.MinHeight = saved_min_height;
          window.Top = restore_bounds.Top;
          window.Left = restore_bounds.Left;
          window.Width = restore_bounds.Width;
          window.Height = restore_bounds.Height;
          if (allow_move_when_maximized)
            return;
          UIUtils.Set_Movable(window, true);
        }
      };
    }

    private static void Set_Movable(Window window, bool enable)
    {
      // The window must already have a handle, which means it has been shown, for HwndSource to
      // find its message source.
      HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
      if (enable)
        hwndSource.RemoveHook(new HwndSourceHook(UIUtils.Block_Move_Hook));
      else
        hwndSource.AddHook(new HwndSourceHook(UIUtils.Block_Move_Hook));
    }

    private static IntPtr Block_Move_Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      // wParam is masked with 65520, which clears its low four bits, before it is compared with
      // 61456. Marking the message handled keeps it from the default window procedure.
      if (msg == 274 && (wParam.ToInt32() & 65520) == 61456)
        handled = true;
      return IntPtr.Zero;
    }

    private static void Replace_Text(
      System.Windows.Controls.TextBlock text_block,
      string old_text,
      string new_text,
      bool required)
    {
      // With required set, text that lacks old_text throws A.AGL naming it. Otherwise a missing
      // match leaves the text unchanged.
      if (required && !text_block.Text.Contains(old_text))
        throw new A.AGL(A.HJL.ZZ(16715), new object[1]
        {
          (object) old_text
        });
      // string.Replace changes every occurrence, not just the first.
      text_block.Text = text_block.Text.Replace(old_text, new_text);
    }

    public static void Render_Offscreen_To_PNG(
      System.Windows.Controls.Control control,
      double w_inches,
      double h_inches,
      int dpi,
      string filename)
    {
      // The control must not have a parent already, because it is added to a new grid below and
      // WPF allows only one parent.
      if (control.Parent != null)
        throw new Exception(A.HJL.ZZ(16792));
      System.Windows.Controls.Grid element = new System.Windows.Controls.Grid();
      element.Children.Add((UIElement) control);
      // The control is sized in inches scaled by DPI.Current.
      control.Width = w_inches * Com.ValmeRix.WinForms.DPI.Current;
      control.Height = h_inches * Com.ValmeRix.WinForms.DPI.Current;
      Viewbox viewbox = new Viewbox()
      {
        Child = (UIElement) element
      };
      Size size1 = new Size(double.PositiveInfinity, double.PositiveInfinity);
      // Measuring and arranging by hand lays out a tree that is not in any window. Without this
      // the render below would draw an unmeasured, empty control.
      viewbox.Measure(size1);
      System.Windows.Rect rect = new System.Windows.Rect(viewbox.DesiredSize);
      viewbox.Arrange(rect);
      viewbox.UpdateLayout();
      // The bitmap's pixel size is inches times dpi, truncated to an integer. Example: 2.5 inches
      // at 150 dpi gives 375 pixels.
      RenderTargetBitmap bitmapSource = new RenderTargetBitmap((int) (w_inches * (double) dpi), (int) (h_inches * (double) dpi), (double) dpi, (double) dpi, System.Windows.Media.PixelFormats.Pbgra32);
      bitmapSource.Render((Visual) viewbox);
      PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
      pngBitmapEncoder.Frames.Add(BitmapFrame.Create((BitmapSource) bitmapSource));
      FileStream fileStream = new FileStream(filename, FileMode.Create);
      // FileMode.Create overwrites any existing file of that name.
      pngBitmapEncoder.Save((Stream) fileStream);
      fileStream.Close();
    }

    /// <summary>The crosstalk indicator's form: the action takes no argument.</summary>
    public static void Run_On_TimingAPI_LockedFeatureEnableChanged(this FrameworkElement element, Action action)
    {
      UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(element, (A.ZRL.VBL e) => action());
    }

    public static void Run_On_TimingAPI_LockedFeatureEnableChanged(
      this FrameworkElement element,
      Action<A.ZRL.VBL> action)
    {
      // The same handler instance is used for both subscribing and unsubscribing, so -= removes
      // exactly what += added.
      EventHandler<A.ZRL.VBL> handler = (sender, e) => action(e);
      // The subscription starts at once even before the element has loaded. It is dropped on
      // Unloaded and made again on the next Loaded.
      UIUtils.Run_Load_Unload(element, () => { A.ZRL.WZ += handler; }, true, () => { A.ZRL.WZ -= handler; });
    }

    public static void Run_Load_Unload(
      FrameworkElement element,
      Action startup_code,
      bool run_startup_code_now_even_if_element_is_not_loaded_yet,
      Action shutdown_code)
    {
      if (startup_code == null)
        throw new ArgumentNullException(A.HJL.ZZ(16895));
      if (shutdown_code == null)
        throw new ArgumentNullException(A.HJL.ZZ(16920));
      DependencyObject depObj = (DependencyObject) element;
      // In a designer nothing is wired up, so neither the startup code nor the shutdown code ever
      // runs there.
      if (UIUtils.Is_Design_Time(depObj))
        return;
      // Tracks whether startup is owed. It guards against running startup twice without a shutdown
      // in between.
      bool startup_pending = true;
      Action run_startup = () =>
      {
        startup_pending = false;
        startup_code();
      };
      // Runs now when the element is already loaded, or when asked to. Either way the flag is
      // cleared, so the first Loaded event does not repeat it.
      if (element.IsLoaded)
        run_startup();
      else if (run_startup_code_now_even_if_element_is_not_loaded_yet)
        run_startup();
      // After an unload has reset the flag, the next Loaded runs startup again, so load and unload
      // can alternate any number of times.
      element.Loaded += (sender, e) =>
      {
        if (!startup_pending)
          return;
        run_startup();
      };
      element.Unloaded += (sender, e) =>
      {
        startup_pending = true;
        shutdown_code();
      };
    }

    public static void Run_Load_Unload(
      this FrameworkElement element,
      Action startup_code,
      Action shutdown_code)
    {
      UIUtils.Run_Load_Unload(element, startup_code, false, shutdown_code);
    }

    /// <summary>The same for a grid, by its plain name where UIUtils is imported statically (the Si538x DCO view).</summary>
    public static void Clear_Children(System.Windows.Controls.Grid grid)
    {
      // The cast selects the Panel overload. Without it the call would resolve to this Grid
      // overload and recurse without end.
      UIUtils.Clear_Children((System.Windows.Controls.Panel) grid);
    }

    public static void Clear_Children(this System.Windows.Controls.Panel panel)
    {
      // Unloaded is raised on the panel itself and on every descendant Find_Controls reaches.
      // Handlers wired through Run_Load_Unload therefore run their shutdown code before the
      // children are detached.
      foreach (System.Windows.FrameworkElement frameworkElement in UIUtils.Find_Controls<System.Windows.FrameworkElement>((System.Windows.FrameworkElement) panel))
        frameworkElement.RaiseEvent(new RoutedEventArgs(FrameworkElement.UnloadedEvent));
      panel.Children.Clear();
    }

    public static void Run_On_TimingAPI_EngineeringSettingNamesEnableChanged(
      FrameworkElement element,
      Action<A.ZRL.EngineeringSettingNamesEnableChangedArgs> action)
    {
      EventHandler<A.ZRL.EngineeringSettingNamesEnableChangedArgs> handler = (sender, e) => action(e);
      // Same pattern as the LockedFeatureEnableChanged hook, on a different event: the
      // subscription is made now and is dropped and renewed with each unload and load.
      UIUtils.Run_Load_Unload(element, () => { A.ZRL.ZZ += handler; }, true, () => { A.ZRL.ZZ -= handler; });
    }

    public static void Run_On_WebBrowser_Click(
      System.Windows.Controls.WebBrowser browser,
      Action action)
    {
      // A fresh id per call keeps each browser's registered action separate.
      string click_id = Guid.NewGuid().ToString();
      RunOnWebBrowserClick.Register(click_id, action);
      browser.ObjectForScripting = (object) new RunOnWebBrowserClick();
      // After every page load, a script is built around click_id and run in the page through the
      // document's window. This connects clicks in the page to the registered action through the
      // scripting object.
      browser.LoadCompleted += (sender, e) => (browser.Document as mshtml.IHTMLDocument2).parentWindow.execScript(A.HJL.ZZ(33405) + click_id + A.HJL.ZZ(33679), A.HJL.ZZ(33927));
      // The action is unregistered on Unloaded.
      browser.Unloaded += (sender, e) => RunOnWebBrowserClick.Unregister(click_id);
    }

    public static void Set_Lock_Status(
      A.INK fixed_value,
      LockedImageSmallControl lock_control,
      params UIElement[] editors)
    {
      lock_control.Set(fixed_value);
      // Editors are enabled only when fixed_value is null. Any value locks them, and each editor
      // is handed on with that setting.
      A.UFL.WZ<UIElement>((IEnumerable<UIElement>) editors, editor => editor.IsEnabled = (object) fixed_value == null);
    }

    // The export controls' name for launching a link.
    public static void Open_URL(string url) => Launch_URL(url);
    // The device UI's name for opening a file with its program.
    public static void Start_Process(string path) => Com.ValmeRix.Timing.Misc.ProcessUtilities.Start_Process(path);
    // Opens the file or link; a failure shows the error dialog only when show_error is set.
    public static bool Launch_URL(this string url, bool show_error)
    {
      // With show_error set, this defers to the overload that shows the dialog with its default
      // title.
      if (show_error) return Launch_URL(url);
      // With show_error off, any failure gives false without a dialog.
      try { Process.Start(url); return true; } catch (Exception) { return false; }
    }
    // The pack URI of a resource compiled into the assembly that holds type.
    public static string PackURI_To_String(Type type, string resource_path) =>
      "pack://application:,,,/" + type.Assembly.GetName().Name + ";component/" + resource_path.TrimStart('/');

    /// <summary>The element's top edge in its parent's coordinates (0 when it has no parent element).</summary>
    public static double GetTop(this FrameworkElement element)
    {
      // Unlike the Find_Parent helpers, this uses the visual parent.
      FrameworkElement parent = VisualTreeHelper.GetParent(element) as FrameworkElement;
      return parent == null ? 0.0 : UIUtils.Position_In_Parent(element, parent).Y;
    }

    /// <summary>Runs synchronous work (such as a project restore) on the thread pool, so it can be awaited.</summary>
    public static Task<T> Run_Sync_Task<T>(Func<T> function)
    {
      // The function runs on the thread pool. Its exceptions are stored in the returned task and
      // rethrown when it is awaited.
      return Task.Run(function);
    }

    /// <summary>A finished task, for handlers that must return one but do their work at once.</summary>
    public static System.Threading.Tasks.Task WPF_Task()
    {
      // Already completed. The bool result is never looked at, as the return type exposes only the
      // non-generic Task.
      return System.Threading.Tasks.Task.FromResult(true);
    }

    /// <summary>The text with each hyphen-minus shown as a true minus sign (U+2212), as numbers are displayed.</summary>
    public static string Hyphens2Minuses(string text)
    {
      // A null text returns null. Example: -3.5 becomes −3.5.
      return text?.Replace('-', '\u2212');
    }
  }
}
