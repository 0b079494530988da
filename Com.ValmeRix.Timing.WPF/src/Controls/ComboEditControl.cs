/*
 * Wraps a DevExpress ComboBoxEdit in a Grid and fills it with ComboItem entries built by Init: an
 * optional leading none entry, one entry per fixed item and an optional trailing custom entry, or
 * a lone placeholder when that list is empty. Select maps a model value onto an entry, and
 * Selection maps the editor's index back to a category and item, with No_Selection_Value standing
 * for none. Bind ties the control to a property through a PropertyEntry. Model changes come in
 * through Select, and user choices go out when the popup closes. Counter fields stop these paths
 * from re-triggering each other, and captions come from overridable methods and the CustomCaption
 * event.
 */
#nullable disable

namespace Com.ValmeRix.Timing.WPF.Controls
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;

//============================================================================================================

/// <summary>
/// A DevExpress Combo.  The combo consists of an "item/category/caption" type triple.  The category is the most important
/// piece here.
/// The possible categories are:
///   NoItems, SetToNone, FixedItem, and Custom.
/// If there are no items or the fixed item list is empty, the caption is obtained through Caption_For_Empty(), and the selection
/// category will be "NoItems".  In this case, the item will be the no-selection value.  The category is by far the most important piece,
/// the others are provided for convenience.
/// If the user selects the none entry, the caption is obtained through Caption_For_None() and the selection category will be "SetToNone".
/// If there are fixed items listed, the caption is obtained through the virtual method Caption_Fixed(), which the
/// default version just calls item.ToString().  The category is FixedItem, and the item is the TItem.
/// Lastly, there's the custom entry, if it is allowed.  It works like this:
///   - The category is Custom.
///   - If the custom entry is not selected, its caption is computed by the Caption_Custom_Not_Selected() virtual member.
///   - Once the custom entry is selected, its caption is computed by Caption_Custom_Is_Selected().
/// </summary>
/// <typeparam name="TItem">Fixed item type to use.</typeparam>
[System.ComponentModel.DefaultEvent("SelectedItemChanged")]
public class ComboEditControl<TItem> : Grid, IInputNeeded
   {
   //*****************************************************************************
   //    VARIABLES
   //*****************************************************************************

   private EventHandler SelectedItemChanged_Backer;
   private EventHandler<CustomCaptionEventArgs> CustomCaption_Backer;
   private ComboBoxEdit combo_edit;
   private bool Is_Custom_Allowed;
   private bool Is_Reset_To_None_Allowed;
   /// <summary>
   /// Entries shown in the editor, in display order, so index i here matches the editor's
   /// SelectedIndex i. It is null before the first Init and is the ArtificialItems list when Init
   /// found nothing to list.
   /// </summary>
   private List<ComboItem> items;

   /// <summary>
   /// Sentinel entries: no_items stands alone when there is nothing to list, and set_to_none is
   /// assigned as EditValue whenever Select picks none. The Refresh_No_*_Caption methods replace
   /// them with new instances.
   /// </summary>
   private ComboItem no_items;
   private ComboItem set_to_none;
   protected PropertyEntry Bound_Member;
   /// <summary>
   /// Above zero while Refresh_Caption re-selects, so those internal Select calls don't raise
   /// SelectedItemChanged.
   /// </summary>
   private int Program_Select_Recursion;
   /// <summary>
   /// Starts as an empty list so Select's Contains check works before the first Init.
   /// </summary>
   private IEnumerable<TItem> Fixed_Items;
   /// <summary>
   /// Above zero during Bind, which stops Combo_Edit_PopupClosed from writing the selection back to
   /// the bound member.
   /// </summary>
   private int PMemRecursion;
   /// <summary>
   /// Above zero while this control writes to the bound member, so the property-changed callback
   /// caused by that write doesn't call Select on the value just written.
   /// </summary>
   private int BoundMemberChanged;
   /// <summary>
   /// EditValue captured when the popup opens and compared on close to tell whether the user
   /// changed anything.
   /// </summary>
   private object PreDropDownValue;
   /// <summary>
   /// Holds only no_items. Init uses this list object as items when nothing is to be listed, and
   /// Select recognises that case by reference.
   /// </summary>
   private List<ComboItem> ArtificialItems;
   private object Previous_Selected_Value_Backer;

   //*********************************************************************
   //    CONSTRUCTION
   //*********************************************************************

   public ComboEditControl()
      {
      Combo_Edit = new ComboBoxEdit();
      Combo_Edit.PopupMaxHeight = 500;
      // The popup handlers carry the user-to-model path: opening records the value, and closing
      // compares it, writes back and raises SelectedItemChanged.
      Combo_Edit.PopupOpened += Combo_Edit_PopupOpened;
      Combo_Edit.PopupClosed += Combo_Edit_PopupClosed;
      IsEnabledChanged += ComboEditControl_IsEnabledChanged;
      Height = 24;

      Combo_Edit.EditNonEditableTemplate =  UIUtils.Create_From_XAML_String(
@"<ControlTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" >
   <TextBlock Text=""{TemplateBinding DisplayText}"" Padding=""4,0,0,0""/>
</ControlTemplate>") as ControlTemplate;

      // Each popup row is a TextBlock bound to ComboItem.Popup_Caption, so the row text is
      // whatever Caption returns when the binding reads it.
      Combo_Edit.ItemTemplate = UIUtils.Create_From_XAML_String(
@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" >
   <TextBlock Text=""{Binding Popup_Caption}""/>
</DataTemplate>") as DataTemplate;

      Combo_Edit.IsTextEditable = false;
      Combo_Edit.ApplyItemTemplateToSelectedItem = true;

      Children.Add(Combo_Edit);
      // The sentinels exist before Init so Select and Refresh_Caption can run on a control that
      // has never been initialised.
      no_items = new ComboItem(ComboEditControlSelectionCategory.NoItems, this);
      set_to_none = new ComboItem(ComboEditControlSelectionCategory.SetToNone, this);

      ArtificialItems = new List<ComboItem>();
      ArtificialItems.Add(no_items);
      Fixed_Items = new List<TItem>();
      Loaded += ComboEditControl_Loaded;
      }

   //*********************************************************************
   //    DEPENDENCY PROPERTIES
   //*********************************************************************

   /// <summary>
   /// Whether to automatically set Input_Needed to true when any 'None' item is selected.
   /// </summary>
   public static DependencyProperty Auto_Set_Input_Needed_Property = DependencyProperty.Register(nameof(Auto_Set_Input_Needed),
                                                                                                 typeof(bool), typeof(ComboEditControl<TItem>), 
                                                                                                 new FrameworkPropertyMetadata(true));

   /// <summary>
   /// What to do if Select() is passed a non-null value that's not in the combo.
   /// </summary>
   public static DependencyProperty Action_When_Unknown_Item_Passed_To_Select_Property = DependencyProperty.Register(nameof(Action_When_Unknown_Item_Passed_To_Select),
                                                                                                 typeof(SelectUnknownAction), typeof(ComboEditControl<TItem>),
                                                                                                 new FrameworkPropertyMetadata(SelectUnknownAction.SelectNone));

   //*****************************************************************************
   //    EVENTS
   //*****************************************************************************

   public event EventHandler SelectedItemChanged { add { EventHandler h = SelectedItemChanged_Backer;; EventHandler a; do { a = h; EventHandler b = (EventHandler)Delegate.Combine(a, value); h = System.Threading.Interlocked.CompareExchange<EventHandler>(ref SelectedItemChanged_Backer,b,a); } while(h != a); } remove { EventHandler h = SelectedItemChanged_Backer;; EventHandler a; do { a = h; EventHandler b = (EventHandler) Delegate.Remove(a, value); h = System.Threading.Interlocked.CompareExchange<EventHandler>(ref SelectedItemChanged_Backer,b,a); } while(h != a); }}

   //-------------------------------------------------------------------------------------------------------------

   public event EventHandler<CustomCaptionEventArgs> CustomCaption { add { EventHandler<CustomCaptionEventArgs> h = CustomCaption_Backer;; EventHandler<CustomCaptionEventArgs> a; do { a = h; EventHandler<CustomCaptionEventArgs> b = (EventHandler<CustomCaptionEventArgs>)Delegate.Combine(a, value); h = System.Threading.Interlocked.CompareExchange<EventHandler<CustomCaptionEventArgs>>(ref CustomCaption_Backer,b,a); } while(h != a); } remove { EventHandler<CustomCaptionEventArgs> h = CustomCaption_Backer;; EventHandler<CustomCaptionEventArgs> a; do { a = h; EventHandler<CustomCaptionEventArgs> b = (EventHandler<CustomCaptionEventArgs>) Delegate.Remove(a, value); h = System.Threading.Interlocked.CompareExchange<EventHandler<CustomCaptionEventArgs>>(ref CustomCaption_Backer,b,a); } while(h != a); }}

   //*********************************************************************
   //    PUBLIC PROPS
   //*********************************************************************

   public SelectionInfo Selection
      {
      get
         {
         // Example: with items [None, A, B] and SelectedIndex 2 the result is FixedItem/B, and
         // with index -1 it is SetToNone with No_Selection_Value. Over ArtificialItems, index 0
         // gives NoItems, because that list's only entry carries that category. A new
         // SelectionInfo is built on every read, so compare its fields rather than references.
         if (items == null || items.Count == 0)
            return new SelectionInfo(ComboEditControlSelectionCategory.NoItems, No_Selection_Value);
         if (Combo_Edit.SelectedIndex < 0)
            return new SelectionInfo(ComboEditControlSelectionCategory.SetToNone, No_Selection_Value);

         ComboItem c = items[Combo_Edit.SelectedIndex];
         return new SelectionInfo(c.Category, c.Item);
         }
      // The pages set an item (or null for none) as the selection: the same as Select.
      set { Select(value == null || !value.Has_Selection ? null : (object)value.Item); }
      }

   //-------------------------------------------------------------------------------------------------------------

   public ComboBoxEdit Combo_Edit
      {
      get { return combo_edit; }
      private set { combo_edit = value; }
      }

   //-------------------------------------------------------------------------------------------------------------

   public virtual TItem No_Selection_Value
      {
      get 
         {
         // NaN stands for no selection with double items. Double.Equals treats NaN as equal to
         // itself, so Select's Equals and Contains checks still match it. Other types use default,
         // for example 0 for int or null for a class.
         if (typeof(TItem) == typeof(double))
            return (TItem)(object) double.NaN; // cast through object because TItem is generic

         return default(TItem);
         }
      }

   //*********************************************************************
   //    INTERFACE IMPLEMENTATIONS
   //*********************************************************************

   #region IInputNeeded

   public bool Input_Needed
      {
      // Input_Needed is stored as an attached property on the inner editor, not on this Grid.
      get { return UIElementDepProps.GetInput_Needed(Combo_Edit); }
      set { UIElementDepProps.SetInput_Needed(Combo_Edit, value); }
      }

      #region Dependency Properties

      [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Whether to automatically set Input_Needed to true when any 'None' item is selected.")]
      public bool Auto_Set_Input_Needed
         {
         get { return (bool) GetValue(Auto_Set_Input_Needed_Property); }
         set { SetValue(Auto_Set_Input_Needed_Property, value); }
         }

      //-------------------------------------

      [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("What to do if Select(), Init(), or Bind() are called with a value that is not 'None' or in the fixed list.")]
      public SelectUnknownAction Action_When_Unknown_Item_Passed_To_Select
         {
         get { return (SelectUnknownAction) GetValue(Action_When_Unknown_Item_Passed_To_Select_Property); }
         set { SetValue(Action_When_Unknown_Item_Passed_To_Select_Property, value); }
         }

      #endregion
   #endregion

   //*****************************************************************************
   //    PROTECTED PROPS
   //*****************************************************************************

   protected object Previous_Selected_Value
      {
      get { return Previous_Selected_Value_Backer; }
      set { Previous_Selected_Value_Backer=value; }
      }

   //*********************************************************************
   //    PUBLIC FUNCS
   //*********************************************************************

   /// <summary>
   /// Main initializer, when connecting to something else.
   /// </summary>
   public virtual void Bind(object obj, string property, IEnumerable<TItem> fixed_items, bool allow_reset_to_none=false, bool allow_custom=false)
      {
      // Raised before the old entry is disposed and lowered only after Init's Select, so no popup
      // write-back reaches the bound member mid-bind. It is lowered even when Init throws.
      PMemRecursion++;
      try
         {
      // Only one bound member is kept, and the previous PropertyEntry is disposed before it is
      // replaced.
      if (Bound_Member != null)
         Bound_Member.Dispose();

      Bound_Member = new PropertyEntry(obj, property, Bound_Member_PropertyChanged);
      // Select only moves the editor and never writes to Bound_Member, so initialising from the
      // model's current value doesn't write that value back.
      Init(fixed_items, allow_reset_to_none, allow_custom, Bound_Member.Value); // This calls Select().
         }
      finally
         {
         PMemRecursion--;
         }
      }

   //---------------------------------------------------------------------

   public void Unbind()
      {
      // Once Bound_Member is null, Combo_Edit_PopupClosed skips its write-back.
      if (Bound_Member != null)
         {
         Bound_Member.Dispose();
         Bound_Member = null;
         }
      }

   //---------------------------------------------------------------------

   /// <summary>
   /// Initialize.  Selection can be TItem, or null in which case <see cref="SelectUnknownAction"/>.
   /// Typically user writes wrapper after this one that fills in fixed_items.
   /// </summary>
   public void Init(IEnumerable<TItem> fixed_items, bool allow_reset_to_none, bool allow_custom, object selection)
      {
      // The caller's sequence is kept as given, not copied, and Select enumerates it again for
      // Contains on each call.
      Fixed_Items = fixed_items;
      Is_Reset_To_None_Allowed = allow_reset_to_none;
      Is_Custom_Allowed = allow_custom;

      // Example: fixed items {A, B} with reset and custom allowed give [None, A, B, Custom], and
      // with neither allowed they give [A, B]. A null fixed_items throws in the foreach below.
      items = new List<ComboItem>();

      if (allow_reset_to_none)
         Add_None_To_ItemsSource();

      foreach (TItem f in fixed_items)
         items.Add(new ComboItem(f, ComboEditControlSelectionCategory.FixedItem, this));

      if (allow_custom)
         items.Add(new ComboItem(ComboEditControlSelectionCategory.Custom, this));

      // With nothing to list, the shared ArtificialItems list is shown with its lone no_items
      // entry selected, and the requested selection is ignored.
      if (items.Count == 0)
         {
         items = ArtificialItems;
         Combo_Edit.ItemsSource = items;
         Combo_Edit.SelectedIndex = 0;
         }
      else
         {
         Combo_Edit.ItemsSource = items;
         // Select raises SelectedItemChanged here, because Program_Select_Recursion is zero
         // outside Refresh_Caption.
         Select(selection);
         }

      // Re-selects the current entry with events suppressed so the shown caption is computed anew.
      Refresh_Caption();
      }

   //---------------------------------------------------------------------

   /// <summary>
   /// Use this when the model changes.
   /// </summary>
   public void Select(object selection)
      {
      // The entry selected before this call is kept so it can become Previous_Selected_Value once
      // the new selection is in place.
      object old_value = Combo_Edit.SelectedItem;

      // Before Init there is nothing to select, so the no_items sentinel becomes EditValue with no
      // index selected, and Selection then reports NoItems. Over ArtificialItems, any value just
      // selects the lone entry.
      if (items == null || items.Count == 0)
         {
         Combo_Edit.EditValue = no_items;
         Combo_Edit.SelectedIndex = -1;
         }
      else if (items == ArtificialItems)
         Combo_Edit.SelectedIndex = 0;
      else if (selection == null || (selection.Equals(No_Selection_Value) && !Fixed_Items.Contains(No_Selection_Value)))
         {
         // None branch: reached for null, or for the type's No_Selection_Value when that value is
         // not itself a fixed item. Example: int items {1, 2} with Select(0) land here, while
         // items {0, 1} select the entry holding 0.
         Combo_Edit.EditValue = set_to_none;
         Combo_Edit.SelectedIndex = -1;
         }
      else
         {
         // The loop doesn't stop at the first match, so when several entries match, the last one
         // becomes selected.
         bool found = false;

         foreach (ComboItem i in items)
            if ((i.Category!=ComboEditControlSelectionCategory.SetToNone && i.Category != ComboEditControlSelectionCategory.NoItems) && // these two were already checked above
                 ((i.Item != null && Value_Equals(i.Item, selection)) || (object)i.Item==selection)) // (object)i.Item==selection tests for reference equality when neither is a struct.
               {
               Combo_Edit.SelectedItem = i;
               found = true;
               }

         // An unmatched value either throws or, by default, becomes none through a nested
         // Select(null). That nested call runs its own Input_Needed update,
         // Previous_Selected_Value assignment and event before this call finishes its tail below.
         if (!found)
            if (Action_When_Unknown_Item_Passed_To_Select == SelectUnknownAction.ThrowException)
               throw new Exception("ComboEditControl.Select():  Unknown item '" + selection + "' passed to Select().");
            else
               Select(null); // null is like passing for example 'None', we can just recurse and get into the None branch above.
         }

      Update_Input_Needed();
      Previous_Selected_Value = old_value;

      // Outside Refresh_Caption every call reports a change, even when the selection ends up the
      // same as before.
      if (Program_Select_Recursion == 0)
         OnSelectedItemChanged();
      }

   //---------------------------------------------------------------------

   public virtual void Refresh_Caption()
      {
      // Held up for the whole method, so none of the Select calls below raises
      // SelectedItemChanged.
      Program_Select_Recursion++;

      // The selection is moved away and back so the editor shows a freshly computed caption. For
      // none it goes to the first entry's item and then to none, and otherwise it goes to none and
      // then back to the saved item.
      if(Selection.Is_None)
         {
         if (items != null && items.Count > 0)
            Select(items[0].Item);

         Select(null);
         }
      else
         {
         object save = Selection.Item;
         Select(null);
         Select(save);
         }

       Program_Select_Recursion--;
      }

   //*********************************************************************
   //    EVENTS
   //*********************************************************************

   private void ComboEditControl_Loaded(object sender, RoutedEventArgs e)
      {
      if (UIUtils.Is_Design_Time(this))
         Combo_Edit.Text = "Combo Edit Control";
      }

   //-------------------------------------------------------------------------------------------------------------

   private void ComboEditControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
      Combo_Edit.Foreground = IsEnabled ? Brushes.Black : UIConfig.Fill_Text_Disabled;
      }

   //-------------------------------------------------------------------------------------------------------------

   private void Combo_Edit_PopupOpened(object sender, RoutedEventArgs e)
      {
      // Records the value before the user browses so the close handler can tell whether anything
      // changed.
      PreDropDownValue = Combo_Edit.EditValue;
      }

   //-------------------------------------------------------------------------------------------------------------

   private void Combo_Edit_PopupClosed(object sender, ClosePopupEventArgs e)
      {
      object old = PreDropDownValue;

      // Closing without a change, as RefIs.Equal reports it, returns early with no write-back and
      // no SelectedItemChanged.
      if(RefIs.Equal(PreDropDownValue, Combo_Edit.EditValue))
         return;

      // Selection.Is_None is tested first, so items[0] is read only when a real entry is selected
      // and items is not empty. If reset to none isn't allowed, a leading None entry is dropped
      // once a real choice is made, and RefreshItemsSource makes the popup show the shorter list.
      if (Selection.Is_None == false &&
           Is_Reset_To_None_Allowed == false &&
           items[0].Category==ComboEditControlSelectionCategory.SetToNone) // Selection isn't None, none is in list.
         {
         items.RemoveAt(0);
         Combo_Edit.RefreshItemsSource();
         }

      Update_Input_Needed();
      UIUtils.Do_Events();

      // Writes back only when bound and not inside Bind. The BoundMemberChanged counter stops the
      // model's resulting change notice from calling Select again. Choosing none writes
      // No_Selection_Value, for example NaN for double items.
      if (Bound_Member != null && PMemRecursion == 0)
         {
         BoundMemberChanged++;
         Set_Bound_Member(Selection.Item);
         BoundMemberChanged--;
         }

      // Unlike Select, this path raises SelectedItemChanged whatever Program_Select_Recursion
      // holds, and it records the pre-popup EditValue as the previous value.
      Previous_Selected_Value = old;
      OnSelectedItemChanged();
      } 

   //-------------------------------------------------------------------------------------------------------------

   protected virtual void Set_Bound_Member(object value)
      {
      // Override point for how the selected item is written to the model, and Set_With_Catch
      // performs the write.
      Bound_Member.Set_With_Catch(value);
      }

   //-------------------------------------------------------------------------------------------------------------

   private void Bound_Member_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
      // Model changes made elsewhere arrive here and are applied with Select through
      // Run_On_UI_Thread_Sync. Select never writes back, so this does not loop, and changes caused
      // by this control's own write are skipped by the counter.
      if (BoundMemberChanged == 0)
         UIUtils.Run_On_UI_Thread_Sync(()=>Select(Bound_Member.Value));
      }

   //*********************************************************************
   //    PROTECTED FUNCS
   //*********************************************************************

   protected void Refresh_No_Selected_Caption()
      {
      // A new sentinel instance means the next none selection assigns a different object as
      // EditValue. Refresh_Caption then re-selects, so the caption from Caption_For_None shows.
      set_to_none = new ComboItem(ComboEditControlSelectionCategory.SetToNone, this);
      Refresh_Caption();
      }

   //---------------------------------------------------------------------

   protected void Refresh_No_Item_Caption()
      {
      // Same pattern for the no-items sentinel, whose caption comes from Caption_For_Empty.
      no_items = new ComboItem(ComboEditControlSelectionCategory.NoItems, this);
      Refresh_Caption();
      }

   //---------------------------------------------------------------------

   /// <summary>
   /// Virtual function to allow caption override.
   /// </summary>
   protected virtual string Caption_For_Empty(ComboEditCaptionMode mode)
      {
      // Empty and none share a caption unless a subclass overrides this. mode is the
      // ComboEditCaptionMode the ComboItem asks for.
      return Caption_For_None(mode);
      }

   //-------------------------------------------------------------------------------------------------------------

   protected virtual string Caption_For_None(ComboEditCaptionMode mode)
      {
      return "(none)";
      }

   //-------------------------------------------------------------------------------------------------------------

   protected virtual string Caption_Custom_Not_Selected()
      {
      return "(custom)";
      }

   //-------------------------------------------------------------------------------------------------------------

   protected virtual string Caption_Custom_Is_Selected(ComboEditCaptionMode mode, TItem item)
      {
      // Gives the custom entry's caption while the current selection is custom, and item is that
      // entry's Item.
      return "(custom " + item.ToString() + ")";
      }

   //-------------------------------------------------------------------------------------------------------------

   protected virtual string Caption_Fixed(ComboEditCaptionMode mode, TItem item)
      {
      // Default caption for fixed entries. ComboItem.Caption then passes it through the
      // CustomCaption event, whose handlers may replace it.
      return item.ToString();
      }

   //*********************************************************************
   //    PRIVATE FUNCS
   //*********************************************************************

   private void Add_None_To_ItemsSource()
      {
      // None is always placed at index 0, which Combo_Edit_PopupClosed and
      // Remove_None_From_ItemsSource rely on when they check items[0].
      items.Insert(0, new ComboItem(ComboEditControlSelectionCategory.SetToNone, this));
      }

   //---------------------------------------------------------------------

   private void Remove_None_From_ItemsSource()
      {
      // We always add none to the front, so this function is pretty fast--can assume it's there and just remove it without searching for it.

      if (items[0].Category == ComboEditControlSelectionCategory.SetToNone)
         items.RemoveAt(0);
      }

   //---------------------------------------------------------------------

   protected virtual void OnSelectedItemChanged()
      {
      if (SelectedItemChanged_Backer != null)
         SelectedItemChanged_Backer(this, new EventArgs());
      }

   //---------------------------------------------------------------------

   private void Update_Input_Needed()
      {
      // With Auto_Set_Input_Needed on (the default), Input_Needed becomes true exactly for the
      // none and no-items categories and false for any fixed or custom entry. With it off, the
      // flag is left as the caller set it.
      if (Auto_Set_Input_Needed)
         Input_Needed = (Selection != null && Selection.Is_None);
      }

   //---------------------------------------------------------------------

   protected virtual bool Value_Equals(TItem fixed_item, object property_value)
      {
      // Called only with a non-null fixed_item. The default relies on TItem.Equals, so an int item
      // 5 matches a boxed int 5 but not a boxed long 5, and subclasses override this to compare by
      // another rule.
      return fixed_item.Equals(property_value);
      }

   //---------------------------------------------------------------------

   protected virtual void OnCustomCaption(CustomCaptionEventArgs e)
      {
      // Handlers receive the caption already computed by Caption_Fixed in e.Caption and change it
      // by assigning that field.
      if (CustomCaption_Backer != null)
         CustomCaption_Backer(this, e);
      }

   //*********************************************************************
   //    BACKERS
   //*********************************************************************

   public class CustomCaptionEventArgs : EventArgs
      {
      public ComboEditCaptionMode Mode;
      public TItem Item;
      public string Caption;
      }

   //---------------------------------------------------------------------

   public class SelectionInfo
      {
      /// <summary>
      /// Immutable pair of category and item, and the Selection getter builds a new one on each
      /// read.
      /// </summary>
      private ComboEditControlSelectionCategory Category_Backer;
      private TItem Item_Backer;

      //-------------------------------------------------------------------------------------------------------------

      internal SelectionInfo(ComboEditControlSelectionCategory category, TItem item)
         {
         Category = category;
         Item = item;
         }

      //*********************************************************************
      //    PROPS
      //*********************************************************************

      public ComboEditControlSelectionCategory Category
         {
         get { return Category_Backer; }
         private set { Category_Backer=value; }
         }

      //---------------------------------------------------------------------

      public TItem Item
         {
         get { return Item_Backer; }
         private set { Item_Backer=value; }
         }

      //---------------------------------------------------------------------

      public bool Is_None
         {
         // Is_None and Has_Selection are exact complements, and a custom entry counts as a
         // selection.
         get { return Category==ComboEditControlSelectionCategory.SetToNone || Category==ComboEditControlSelectionCategory.NoItems; }
         }

      //---------------------------------------------------------------------

      public bool Is_Custom
         {
         get { return Category == ComboEditControlSelectionCategory.Custom; }
         }

      //---------------------------------------------------------------------

      public bool Is_Fixed_Item
         {
         get { return Category == ComboEditControlSelectionCategory.FixedItem; }
         }

      //---------------------------------------------------------------------

      public bool Has_Selection
         {
         get { return Category!=ComboEditControlSelectionCategory.SetToNone && Category!=ComboEditControlSelectionCategory.NoItems; }
         }

      //-------------------------------------------------------------------------------------------------------------

      /// <summary>An item set as the selection (Selection = item).</summary>
      public static implicit operator SelectionInfo(TItem item)
         {
         // Lets code write Selection = item. The setter uses only Item and calls Select, so the
         // real category comes from Select's search, not from this FixedItem label, and a null
         // item selects none.
         return new SelectionInfo(ComboEditControlSelectionCategory.FixedItem, item);
         }

      //-------------------------------------------------------------------------------------------------------------

      public override string ToString()
         {
         if (Category == ComboEditControlSelectionCategory.SetToNone)
            return "None";

         return Category + " (" + Item;
         }
      }

   //*********************************************************************
   //    TYPES
   //*********************************************************************

   protected class ComboItem
      {
      /// <summary>
      /// Sentinel and custom entries are built without an item, so Item holds default(TItem) for
      /// them.
      /// </summary>
      public TItem Item;
      private ComboEditControlSelectionCategory Category_Backer;
      private WeakReference Weak_Combo_Backer;

      public ComboItem(TItem item, ComboEditControlSelectionCategory category, ComboEditControl<TItem> combo) : this(category, combo)
         {
         Item = item;
         }

      //---------------------------------------------------------------------

      public ComboItem(ComboEditControlSelectionCategory category, ComboEditControl<TItem> combo)
         {
         Category = category;
         // Only a weak reference to the owning control is held, so entries kept elsewhere don't
         // keep it alive, and Combo returns null once the control is collected.
         Weak_Combo = new WeakReference(combo);
         }

      //*********************************************************************
      //    PROPS
      //*********************************************************************

      public ComboEditControlSelectionCategory Category
         {
         get { return Category_Backer; }
         private set { Category_Backer=value; }
         }

      //---------------------------------------------------------------------

      public WeakReference Weak_Combo
         {
         get { return Weak_Combo_Backer; }
         private set { Weak_Combo_Backer=value; }
         }

      //---------------------------------------------------------------------

      public ComboEditControl<TItem> Combo
         {
         get { return (ComboEditControl<TItem>) Weak_Combo.Target; }
         }

      //-------------------------------------------------------------------------------------------------------------

      public string Popup_Caption
         {
         get { return Caption(ComboEditCaptionMode.Popup); }
         }

      //---------------------------------------------------------------------

      public string Inline_Caption
         {
         get { return Caption(ComboEditCaptionMode.Inline); }
         }

      //-------------------------------------------------------------------------------------------------------------

      private string Caption(ComboEditCaptionMode mode)
         {
         // Captions are computed anew on each read and ComboItem raises no change notification, so
         // a shown caption changes only when the editor reads it again, as after Refresh_Caption's
         // re-select.
         switch (Category)
            {
            case ComboEditControlSelectionCategory.NoItems: return Combo.Caption_For_Empty(mode);
            case ComboEditControlSelectionCategory.SetToNone: return Combo.Caption_For_None(mode);

            case ComboEditControlSelectionCategory.Custom:
               {
               // The custom entry's text depends on the current selection:
               // Caption_Custom_Not_Selected while something else is chosen, and
               // Caption_Custom_Is_Selected once the custom entry is chosen.
               if (Combo.Selection.Is_Custom)
                  return Combo.Caption_Custom_Is_Selected(mode, Item);

               return Combo.Caption_Custom_Not_Selected();
               }

            case ComboEditControlSelectionCategory.FixedItem:
               {
               CustomCaptionEventArgs e = new CustomCaptionEventArgs();
               e.Item = Item;
               e.Mode = mode;
               e.Caption = Combo.Caption_Fixed(mode, Item);
               Combo.OnCustomCaption(e);
               return e.Caption;
               }
            }

         // Reached only for a category value outside the four handled above.
         throw new Exception("ComboEditControl<TItem>.ComboItem.Caption():  Unknown item type in ItemType enum.");
         }

      //---------------------------------------------------------------------

      public override string ToString()
         {
         return "ComboBoxItem:  " + Category + ", " + Item;
         }
      }

   //*********************************************************************
   //    TYPES
   //*********************************************************************

   protected enum ItemType
      {
      Fixed
      }

   //---------------------------------------------------------------------

   public enum SelectUnknownAction
      {
      /// <summary>
      /// ThrowException makes Select throw on an unmatched value, and SelectNone, the default,
      /// turns that value into a none selection.
      /// </summary>
      ThrowException,
      SelectNone
      }

   //---------------------------------------------------------------------

   // The shorter forms the family views call: no selection given (and, with the items alone,
   // neither reset-to-none nor custom).
   public void Init(IEnumerable<TItem> fixed_items, bool allow_reset_to_none, bool allow_custom)
      {
      // A null selection leaves the control on none, or on the no-items entry when the list ends
      // up empty.
      Init(fixed_items, allow_reset_to_none, allow_custom, null);
      }

   public void Init(IEnumerable<TItem> fixed_items, bool allow_reset_to_none)
      {
      Init(fixed_items, allow_reset_to_none, false, null);
      }

   public void Init(IEnumerable<TItem> fixed_items)
      {
      Init(fixed_items, false, false, null);
      }
   }
}
