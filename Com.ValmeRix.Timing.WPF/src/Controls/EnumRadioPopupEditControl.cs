/*
 * Shows a drop-down editor that lists enum values as radio buttons inside a popup and keeps the
 * caption in step with a bound TEnum property. Items are registered with Add, and Bind attaches a
 * GenericBinding to the target property. On the first popup after items or the binding change,
 * Manager_BeforePopup builds a panel of radios, each bound to that same property with its own
 * value. When the bound property changes, Set_State updates Input_Needed and the caption, then
 * SelectedItemChanged fires and the popup hides. EnumRadioPopupEditControl2 refills the items from
 * abstract methods on every Bind and blocks Clear_Items.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Makes SelectedItemChanged the event the designer offers by default for this control.
    /// </summary>
    [DefaultEvent("SelectedItemChanged")]
    public class EnumRadioPopupEditControl<TEnum>
        : PopupEditControlWithManager<UserControl>,
        ISimpleBinding,
        IInputNeeded
    {
        /// <summary>
        /// Read only while the popup panel is built, so a change takes effect when the panel is
        /// next rebuilt.
        /// </summary>
        public static DependencyProperty Bold_Label1_Property = DependencyProperty.Register("Bold_Label1",
            typeof(EnumRadioPopupBoldLabel1),
            typeof(EnumRadioPopupEditControl<TEnum>),
            new FrameworkPropertyMetadata(EnumRadioPopupBoldLabel1.OnlyIfAnyLabel2NotEmpty));

        /// <summary>
        /// Default 200; it sets the width of every radio and of the footnote text.
        /// </summary>
        public static DependencyProperty Popup_Width_Property = DependencyProperty.Register("Popup_Width",
            typeof(int),
            typeof(EnumRadioPopupEditControl<TEnum>),
            new FrameworkPropertyMetadata(200));

        /// <summary>
        /// Default true; Set_State reads it each time to decide whether to overwrite Input_Needed.
        /// </summary>
        public static DependencyProperty Auto_Set_Input_Needed_Property = DependencyProperty.Register("Auto_Set_Input_Needed",
            typeof(bool),
            typeof(EnumRadioPopupEditControl<TEnum>),
            new FrameworkPropertyMetadata(true));

        public static DependencyProperty Footnote_Property = DependencyProperty.Register("Footnote",
            typeof(string),
            typeof(EnumRadioPopupEditControl<TEnum>),
            new FrameworkPropertyMetadata(null));

        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Outside design time, it binds to a private placeholder source so Value, Has_Selection
        /// and the caption work before any real Bind call. In the designer Bound_Member stays null.
        /// </summary>
        public EnumRadioPopupEditControl()
        {
            Items = new PelsaRel<RadioItem>();
            if (!UIUtils.Is_Design_Time(this))
            {
                Manager.BeforePopup += Manager_BeforePopup;
                Bind(new Default_Binding_Source(), nameof(Default_Binding_Source.Prop));
            }
        }

        private static EnumRadioPopupBoldLabel1 Default_Bold_Label1;
        private static int Default_Popup_Width;
        private static string Default_Caption_No_Selection;
        private static bool Default_Auto_Set_Input_Needed;

        [Description("Defines when to bold Label1 in a EnumRadioPopupEditControl")]
        [Category("ValmeRix")]
        public EnumRadioPopupBoldLabel1 Bold_Label1
        {
            get { return (EnumRadioPopupBoldLabel1)this.GetValue(Bold_Label1_Property); }
            set { this.SetValue(Bold_Label1_Property, value); }
        }

        [Description("Width of the popup")]
        [Category("ValmeRix")]
        public int Popup_Width
        {
            get { return (int)this.GetValue(Popup_Width_Property); }
            set { this.SetValue(Popup_Width_Property, value); }
        }
        /// <summary>
        /// Reads and writes go through Bound_Member, so setting Value changes the bound object's
        /// property and raises the same change path as a user click.
        /// </summary>
        public TEnum Value
        {
            get {
                if (UIUtils.Is_Design_Time(this)) return default(TEnum);
                return Bound_Member.OZ<TEnum>();
            }
            set { Bound_Member.Set_With_Catch(value); }
        }

        /// <summary>
        /// True when any item passes the A.IBL.DA test against the current Value; this choice
        /// drives both the caption and Input_Needed.
        /// </summary>
        public bool Has_Selection
        {
            get { return Items.Any(item => A.IBL.DA(item.Value, Value)); }
        }

        [Description("Whether to automatically set Input_Needed to true when any 'None' item is selected.")]
        [Category("ValmeRix")]
        public bool Auto_Set_Input_Needed
        {
            get { return (bool)this.GetValue(Auto_Set_Input_Needed_Property); }
            set { this.SetValue(Auto_Set_Input_Needed_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("An optional footnote to display under all of the radio buttons.")]
        public string Footnote
        {
            get { return (string)this.GetValue(Footnote_Property); }
            set { this.SetValue(Footnote_Property, value); }
        }

        /// <summary>
        /// An empty radio_label1 falls back to the caption. A value that is already present throws
        /// before anything is added.
        /// </summary>
        public void Add(TEnum value, string caption, string radio_label1 = "", string radio_label2 = "", string toolTip = null)
        {
            if (string.IsNullOrEmpty(radio_label1)) radio_label1 = caption;
            Check_Like_Caption_Not_Used(value);
            Items.Add(new RadioItem(value, caption, radio_label1, radio_label2) { Tool_Tip = toolTip });
        }

        /// <summary>
        /// Caption and label1 both become value.ToString(), and label2 stays empty.
        /// </summary>
        public void Add(TEnum value)
        {
            Check_Like_Caption_Not_Used(value);
            Items.Add(new RadioItem(value));
        }

        /// <summary>
        /// Adds every enum member in declaration order. When A.IBL.CL holds for TEnum, the Nullable
        /// wrapper is stripped first so Enum.GetValues receives the enum type, for example Foo?
        /// becomes Foo. Calling this twice throws on the first repeated value.
        /// </summary>
        public void Add()
        {
            Type type = typeof(TEnum);
            if (A.IBL.CL(type)) type = Nullable.GetUnderlyingType(type);
            foreach (TEnum v in Enum.GetValues(type))
                Add(v);
        }

        /// <summary>
        /// The list order is the order of the radios in the popup.
        /// </summary>
        protected readonly List<RadioItem> Items;
        protected class RadioItem
        {
            public TEnum Value;
            public string Caption;
            public string Radio_Label1;
            public string Radio_Label2;
            /// <summary>
            /// Stays null until Manager_BeforePopup builds the panel, and it is replaced on each
            /// rebuild.
            /// </summary>
            public RadioButtonWithTextWrap Radio;
            /// <summary>Shown over the item's radio (none when null).</summary>
            public string Tool_Tip;

            public RadioItem(TEnum value, string caption, string label1, string label2)
            {
                Value = value;
                Caption = caption;
                Radio_Label1 = label1;
                Radio_Label2 = label2;
            }

            public RadioItem(TEnum value) : this(value, value.ToString(), value.ToString(), "") {}

            public override string ToString()
            {
                return Value.ToString() + " (" + Caption + ", " + Radio_Label1;
            }
        }

        /// <summary>
        /// Lazy-build flag: while it is true, BeforePopup reuses the existing panel. Clear_Items
        /// and Bind reset it so the next popup rebuilds.
        /// </summary>
        private bool Manager_Content_Set = false;
        /// <summary>
        /// A panel that is already built keeps its old radios until the next popup rebuilds it.
        /// </summary>
        public virtual void Clear_Items()
        {
            Manager_Content_Set = false;
            Items.Clear();
        }
        private GenericBinding Bound_Member = null;
        /// <summary>
        /// The previous binding is disposed before the new one is created, so the old source no
        /// longer calls Bound_Member_PropertyChanged. The property type must equal TEnum exactly; a
        /// plain enum property does not match a nullable TEnum.
        /// </summary>
        public virtual void Bind(object obj, string property)
        {
            if (obj == null) throw new ArgumentNullException(A.HJL.ZZ(18540));
            if (string.IsNullOrEmpty(property)) throw new ArgumentNullException(A.HJL.ZZ(18547));
            if (Bound_Member != null) Bound_Member.Dispose();
            Bound_Member = new GenericBinding(obj, property, Bound_Member_PropertyChanged);
            if (Bound_Member.Property_Type != typeof(TEnum)) throw new ArgumentException(A.HJL.ZZ(18564));
            Manager_Content_Set = false;
            Set_State();
        }

        public void Refresh_Caption()
        {
            Manager.Popup_Edit.Caption = Has_Selection ? Caption_Selection(Value) : Caption_No_Selection(Value);
        }

        /// <summary>
        /// Placeholder binding target that lets an unbound control still hold a value.
        /// </summary>
        private class Default_Binding_Source : NotifyPropertyChanged {
            public static string Description;

            public TEnum Prop
            {
                get { return SLZ<TEnum>(); }
                set { var changed = TLZ(value);  }
            }
        }

        /// <summary>
        /// Order matters: state and caption are updated before handlers of SelectedItemChanged run,
        /// and the popup closes last.
        /// </summary>
        private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Set_State();
            OnSelectedItemChanged();
            Manager.Hide();
        }

        /// <summary>
        /// The Before_Popup hook runs before the panel is built, so overrides can still change
        /// Items.
        /// </summary>
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            if (Manager_Content_Set) return;
            Before_Popup();
            StackPanel panel = new StackPanel();
            UIUtils.Clear_Children(panel);
            panel.Orientation = Orientation.Vertical;
            panel.Margin = new Thickness(5);

            // Computed over all items, so with OnlyIfAnyLabel2NotEmpty every label1 is bolded, or
            // none is.
            bool has_label2 = Items.Any(item => !string.IsNullOrEmpty(item.Radio_Label2));

            foreach (RadioItem r in Items)
            {
                RadioButtonWithTextWrap.BoldText1 shoud_bold;
                switch (Bold_Label1)
                {
                    case EnumRadioPopupBoldLabel1.Always:
                        shoud_bold = RadioButtonWithTextWrap.BoldText1.Always;
                        break;
                    case EnumRadioPopupBoldLabel1.Never:
                        shoud_bold = RadioButtonWithTextWrap.BoldText1.Never;
                        break;
                    case EnumRadioPopupBoldLabel1.OnlyIfAnyLabel2NotEmpty:
                        shoud_bold = has_label2 ? RadioButtonWithTextWrap.BoldText1.Always : RadioButtonWithTextWrap.BoldText1.Never;
                        break;
                    default:
                        // Any Bold_Label1 value outside the three handled cases throws.
                        throw new Exception(A.HJL.ZZ(18633));
                }
                
                r.Radio = new RadioButtonWithTextWrap { Text1 = r.Radio_Label1, Text2 = r.Radio_Label2, Bold_Text1 = shoud_bold, Width = Popup_Width, ToolTip = r.Tool_Tip };
                // Every radio targets the same object and property as Bound_Member and carries its
                // own item value.
                r.Radio.Bind(Bound_Member.Object, Bound_Member.Property, r.Value);
                panel.Children.Add(r.Radio);
            }

            // A light grey 1-pixel rule separates the footnote from the radios, and the text wraps
            // at Popup_Width.
            if (!string.IsNullOrEmpty(Footnote))
            {
                Rectangle hr = new Rectangle();
                hr.Height = 1;
                hr.SetMarginLeft(3);
                hr.SetMarginRight(3);
                hr.SetMarginTop(7);
                hr.Fill = new SolidColorBrush(Colors.LightGray);
                panel.Children.Add(hr);

                TextBlock tb = new TextBlock();
                tb.Text = Footnote;
                tb.TextWrapping = TextWrapping.Wrap;
                tb.SetMarginLeft(3);
                tb.SetMarginTop(5);
                tb.Width = Popup_Width;
                panel.Children.Add(tb);
            }

            Manager.Control.Content = panel;
            // The flag is set only after the content is assigned, so an exception while building
            // leaves it false and the next popup retries.
            Manager_Content_Set = true;
        }

        /// <summary>
        /// Override point that runs just before the popup content is built.
        /// </summary>
        protected virtual void Before_Popup() {}

        protected virtual void OnSelectedItemChanged()
        {
            SelectedItemChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs after each Bind and after each bound property change.
        /// </summary>
        protected void Set_State()
        {
            if (Auto_Set_Input_Needed) Input_Needed = !Has_Selection;
            Refresh_Caption();
        }

        /// <summary>
        /// Duplicate values are rejected, which lets Caption_Selection rely on a single match.
        /// </summary>
        private void Check_Like_Caption_Not_Used(TEnum value)
        {
            if (Items.Any(item => A.IBL.DA(item.Value, value)))
                throw new A.AGL(A.HJL.ZZ(18704), value);
        }
        /// <summary>
        /// Refresh_Caption calls this only when Has_Selection is true, so Find always returns an
        /// item here.
        /// </summary>
        protected virtual string Caption_Selection(TEnum value)
        {
            return Items.Find(item => A.IBL.DA(item.Value, value)).Caption;
        }

        /// <summary>
        /// Returns fixed text and ignores value; override it to vary the empty-selection caption.
        /// </summary>
        protected virtual string Caption_No_Selection(TEnum value) { return A.HJL.ZZ(18775); }
    }

    /// <summary>
    /// Items come from the abstract members and are rebuilt on every Bind.
    /// </summary>
    public abstract class EnumRadioPopupEditControl2<TEnum> : EnumRadioPopupEditControl<TEnum>
    {
        protected abstract IEnumerable<TEnum> Values();
        protected abstract string Value_Caption(TEnum mode);
        protected abstract string Value_Label1(TEnum mode);
        protected abstract string Value_Label2(TEnum mode);

        public EnumRadioPopupEditControl2() { }

        /// <summary>
        /// Items are owned by Bind, so clearing them from outside is refused.
        /// </summary>
        public override void Clear_Items()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses base.Clear_Items to bypass the throwing override. The base constructor's Bind call
        /// dispatches here too, so outside design time Values() and the caption methods run before
        /// the derived constructor body.
        /// </summary>
        public override void Bind(object obj, string property)
        {
            base.Clear_Items();
            foreach (TEnum v in Values())
                Add(v, Value_Caption(v), Value_Label1(v), Value_Label2(v));
            base.Bind(obj, property);
        }
    }
}
