using Free.WPF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Com.ValmeRix.Timing.WPF.Controls {
    /// <summary>
    /// Interaction logic for PriorityControl.xaml
    /// </summary>
    public partial class PriorityControl : UserControl {
        /// <summary>
        /// The items in their current priority order.
        /// </summary>
        List<object> Items;

        const string Default_Item_Label = "Items";
        const string Default_Item_Description = "items";

        public PriorityControl() {
            InitializeComponent();

            Header_Control.Text = Default_Item_Label;
            RUN_Default_Item_Description.Text = Default_Item_Description;

            // Event handlers are attached only at run time, so the designer shows the layout
            // without any behaviour.
            if (!Misc.UIUtils.Is_Design_Time(this)) {
                List_Box_Items.SelectedIndexChanged += List_Box_Items_SelectedIndexChanged;
                Arrow_Control_Up.MouseUp += Arrow_Up_MouseUp;
                Arrow_Control_Down.MouseUp += Arrow_Down_MouseUp;
            }
        }

        /// <summary>
        /// Dependency property as the backing store for Item_Label property
        /// </summary>
        public static DependencyProperty Item_Label_Property = DependencyProperty.Register(nameof(Item_Label), typeof(string), typeof(PriorityControl),
            new FrameworkPropertyMetadata(Default_Item_Label, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((PriorityControl)d).On_Item_Label_Changed(e);
            })
        );
        /// <summary>
        /// This is inserted into the help near the arrows.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("This is inserted into the help near the arrows.")]
        public string Item_Label {
            get { return (string)GetValue(Item_Label_Property); }
            set { SetValue(Item_Label_Property, value); }
        }

        /// <summary>
        /// Dependency property as the backing store for Item_Description property
        /// </summary>
        public static DependencyProperty Item_Description_Property = DependencyProperty.Register(nameof(Item_Description), typeof(string), typeof(PriorityControl),
            new FrameworkPropertyMetadata(Default_Item_Description, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((PriorityControl)d).On_Item_Description_Changed(e);
            })
        );
        /// <summary>
        /// This is displayed in VS.NET property editor
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("This is displayed in VS.NET property editor")]
        public string Item_Description {
            get { return (string)GetValue(Item_Description_Property); }
            set { SetValue(Item_Description_Property, value); }
        }

        /// <summary>
        /// Event fired when the user changes the order of the items.
        /// </summary>
        public event EventHandler OrderChanged;



        /// <summary>
        /// Client calls this to cause this control to show a prioritized list of items.
        /// </summary>
        /// <typeparam name="T">Type of the items in the list to show. Should have a nice ToString method.</typeparam>
        /// <param name="items">The actually items to show.</param>
        public void Set<T>(IEnumerable<T> items) {
            List<string> Numbers = new List<string>();
            // Copies the items into a new list, so reordering never changes the caller's
            // collection. Get relies on Items being set here first.
            Items = items.Cast<object>().ToList();
            // Labels are 1-based, and the first row is tested before the last. For 4 items this
            // gives "1 (highest)", "2", "3", "Last". A single item shows only "1 (highest)".
            for (int i = 1 ; i <= Items.Count ; i++) {
                string s;
                if (i == 1) {
                    s = "1 (highest)";
                } else if (i == Items.Count) {
                    s = "Last";
                } else {
                    s = i.ToString();
                }
                Numbers.Add(s);
            }
            List_Box_Item_Numbers.ItemsSource = Numbers;
            List_Box_Items.ItemsSource = Items;
            // The item count may have changed, so the arrow states are recomputed.
            Update_Arrows_Enabled();
        }

        /// <summary>
        /// Gets the list that the user has prioritized.
        /// </summary>
        /// <typeparam name="T">Type of the items in item list. Should be same type passed into set methods</typeparam>
        /// <returns>The prioritized list.</returns>
        public IList<T> Get<T>() {
            // Every item must be castable to T, or the cast throws when the list is enumerated.
            return Items.Cast<T>().ToList();
        }

        /// <summary>
        /// Called when the selected item in the list box changes.  Updates the arrow status.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        void List_Box_Items_SelectedIndexChanged(object sender, RoutedEventArgs e) {
            Update_Arrows_Enabled();
        }

        /// <summary>
        /// Moves the selected item down.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        void Arrow_Down_MouseUp(object sender, MouseButtonEventArgs e) {
            int x = List_Box_Items.SelectedIndex;
            Swap(x, x + 1);
            // OrderChanged is raised even when Swap returns early at an end of the list, in which
            // case the order is unchanged.
            OnOrderChanged();
        }

        /// <summary>
        /// Moves the selected item up.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        void Arrow_Up_MouseUp(object sender, MouseButtonEventArgs e) {
            int x = List_Box_Items.SelectedIndex;
            Swap(x, x - 1);
            OnOrderChanged();
        }

        #region Property Changed Methods
        /// <summary>
        /// When the Item_Label property changes so does this control.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Item_Label_Changed(DependencyPropertyChangedEventArgs e) {
            Header_Control.Text = Item_Label;
        }

        /// <summary>
        /// When the Item_Description property changes so does the help text on this control.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Item_Description_Changed(DependencyPropertyChangedEventArgs e) {
            RUN_Default_Item_Description.Text = Item_Description;
        } 
        #endregion

        #region Private Methods
        /// <summary>
        /// Used to prioritize a list.
        /// </summary>
        /// <param name="prioritize_index">The moving item's index.</param>
        /// <param name="demote_index">The index the moving item goes to.</param>
        void Swap(int prioritize_index, int demote_index) {
            // Only the target index is range-checked. Swap expects prioritize_index to already be
            // a valid selection.
            if (demote_index < 0 || demote_index >= Items.Count) {
                return;
            }
            object Tmp = Items[prioritize_index];
            Items[prioritize_index] = Items[demote_index];
            Items[demote_index] = Tmp;

            // The same List instance is reassigned without change notification. Clearing
            // ItemsSource first forces the list box to re-read the new order.
            List_Box_Items.ItemsSource = null;
            List_Box_Items.ItemsSource = Items;
            // Moves the selection with the item, so repeated arrow clicks keep moving the same
            // item.
            List_Box_Items.SelectedIndex = demote_index;

            Update_Arrows_Enabled();
        }

        /// <summary>
        /// Manages enabled state of arrows.
        /// </summary>
        void Update_Arrows_Enabled() {
            int x = List_Box_Items.SelectedIndex;

            // With no selection both arrows are disabled. Index 0 is tested before the last index,
            // so a single item enables only the down arrow.
            if (x == -1) {
                Enable_Arrow(Arrow_Control_Down, false);
                Enable_Arrow(Arrow_Control_Up, false);
            } else {
                if (x == 0) {
                    Enable_Arrow(Arrow_Control_Down, true);
                    Enable_Arrow(Arrow_Control_Up, false);
                } else if (x == Items.Count - 1) {
                    Enable_Arrow(Arrow_Control_Up, true);
                    Enable_Arrow(Arrow_Control_Down, false);
                } else {
                    Enable_Arrow(Arrow_Control_Down, true);
                    Enable_Arrow(Arrow_Control_Up, true);
                }
            }
        }

        /// <summary>
        /// Shortcut for enabling or disabling a single arrow.
        /// </summary>
        /// <param name="arrow">Which arrow.</param>
        /// <param name="value">On(true) or off(false)?</param>
        void Enable_Arrow(ArrowControl2 arrow, bool value) {
            arrow.IsEnabled = value;
        } 
        #endregion

        #region Events
        protected virtual void OnOrderChanged() {
            OrderChanged?.Invoke(this, new EventArgs());
        } 
        #endregion
    }
}
