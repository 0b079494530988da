using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class RationalFractionFrequencyListControl : UserControl, IComponentConnector
    {
        public class RowItem
        {
            public RationalFraction Rational;
            public RationalFraction.EOL Pieces;
            private string decimal_Display;
            private string fractional_Display;
            public string Decimal_Display
            {
                get
                {
                    return this.decimal_Display;
                }
                set
                {
                    this.decimal_Display = value;
                }
            }
            public string Fractional_Display
            {
                get
                {
                    return this.fractional_Display;
                }
                set
                {
                    this.fractional_Display = value;
                }
            }
            public RowItem(RationalFraction rational, int max_decimal_places)
            {
                this.Rational = rational;
                this.Pieces = rational.BF(Units.UnitID.MHz, RationalFraction.JOL.INCLUDE_ALL, RationalFraction.HOL.ERROR_AMT_RELATIVE_LESS_THAN_ONE, max_decimal_places, "");
            }
        }
        private class ColumnWidths
        {
            public int Left;
            public int Right;
        }
        private GenericBinding Frequency_Member;
        private int Suppress_Count;
        private List<RationalFractionFrequencyListControl.RowItem> Rows;
        private RationalFractionFrequencyListPopupEdit Parent_Edit;
        private double Full_Width;
        internal DevExpress.Xpf.Grid.GridControl Grid;
        internal DevExpress.Xpf.Grid.GridColumn Decimal_Column;
        internal DevExpress.Xpf.Grid.GridColumn Fraction_Column;
        internal DevExpress.Xpf.Grid.TableView Grid_View;
        private bool Content_Loaded;
        static RationalFractionFrequencyListControl()
        {
            DevExpress.Xpf.Grid.DataControlBase.AllowInfiniteGridSize = true;
        }
        public RationalFractionFrequencyListControl()
        {
            this.InitializeComponent();
            this.Full_Width = base.Width;
            this.Grid_View.FocusedRowChanged += new DevExpress.Xpf.Grid.FocusedRowChangedEventHandler(this.Grid_View_FocusedRowChanged);
        }
        public void Bind(RationalFractionFrequencyListPopupEdit parent, object obj, string property, IEnumerable<RationalFraction> frequencies)
        {
            this.Parent_Edit = parent;
            this.Frequency_Member = new GenericBinding(obj, property, new PropertyChangedEventHandler(this.Frequency_PropertyChanged));
            this.Fraction_Column.Visible = this.Parent_Edit.Do_Show_Fractions_In_Popup;
            this.Grid_View.ShowColumnHeaders = this.Fraction_Column.Visible;
            base.Width = (this.Fraction_Column.Visible ? this.Full_Width : (this.Full_Width / 2.0));
            this.Rows = new List<RationalFractionFrequencyListControl.RowItem>();
            RationalFractionFrequencyListControl.ColumnWidths decimalWidths = new RationalFractionFrequencyListControl.ColumnWidths();
            RationalFractionFrequencyListControl.ColumnWidths fractionWidths = new RationalFractionFrequencyListControl.ColumnWidths();
            using (IEnumerator<RationalFraction> enumerator = frequencies.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    RationalFraction current = enumerator.Current;
                    RationalFractionFrequencyListControl.RowItem rowItem = new RationalFractionFrequencyListControl.RowItem(current, this.Parent_Edit.Max_Decimal_Places);
                    this.Rows.Add(rowItem);
                    decimalWidths.Left = Math.Max(decimalWidths.Left, rowItem.Pieces.AZ.Length);
                    decimalWidths.Right = Math.Max(decimalWidths.Right, rowItem.Pieces.RZ.Length);
                    fractionWidths.Left = Math.Max(fractionWidths.Left, rowItem.Pieces.GZ.Length);
                    fractionWidths.Right = Math.Max(fractionWidths.Right, rowItem.Pieces.BZ.Length);
                }
            }
            using (List<RationalFractionFrequencyListControl.RowItem>.Enumerator enumerator2 = this.Rows.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    RationalFractionFrequencyListControl.RowItem rowItem = enumerator2.Current;
                    rowItem.Decimal_Display = HYL.GZ(JEK.ZZ(71027) + decimalWidths.Left.ToString() + JEK.ZZ(71032) + decimalWidths.Right.ToString() + JEK.ZZ(71043), new object[]
                    {
                        rowItem.Pieces.AZ,
                        rowItem.Pieces.RZ,
                        rowItem.Pieces.LZ
                    });
                    rowItem.Fractional_Display = HYL.GZ(JEK.ZZ(71027) + fractionWidths.Left.ToString() + JEK.ZZ(71052) + fractionWidths.Right.ToString() + JEK.ZZ(71043), new object[]
                    {
                        rowItem.Pieces.GZ,
                        rowItem.Pieces.BZ,
                        rowItem.Pieces.LZ
                    });
                }
            }
            this.Suppress_Count++;
            this.Grid.ItemsSource = this.Rows;
            this.Select_Current_Row();
            this.Suppress_Count--;
        }
        private void Grid_View_FocusedRowChanged(object sender, DevExpress.Xpf.Grid.FocusedRowChangedEventArgs e)
        {
            if (this.Suppress_Count > 0)
            {
                return;
            }
            RationalFractionFrequencyListControl.RowItem rowItem = (RationalFractionFrequencyListControl.RowItem)this.Grid_View.FocusedRow;
            this.Frequency_Member.Set_With_Catch(rowItem.Rational);
        }
        private void Frequency_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Select_Current_Row();
        }
        private void Select_Current_Row()
        {
            if (this.Frequency_Member == null || this.Rows == null)
            {
                return;
            }
            this.Suppress_Count++;
            RationalFraction rational = (RationalFraction)this.Frequency_Member.OZ();
            RationalFractionFrequencyListControl.RowItem focusedRow = this.Rows.Find((RationalFractionFrequencyListControl.RowItem row) => RationalFraction.KA(row.Rational, rational));
            this.Grid_View.FocusedRow = focusedRow;
            this.Suppress_Count--;
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this.Content_Loaded)
            {
                return;
            }
            this.Content_Loaded = true;
            Uri resourceLocator = new Uri(JEK.ZZ(71063), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.Grid = (DevExpress.Xpf.Grid.GridControl)target;
                    break;
                case 2:
                    this.Decimal_Column = (DevExpress.Xpf.Grid.GridColumn)target;
                    break;
                case 3:
                    this.Fraction_Column = (DevExpress.Xpf.Grid.GridColumn)target;
                    break;
                case 4:
                    this.Grid_View = (DevExpress.Xpf.Grid.TableView)target;
                    break;
                default:
                    this.Content_Loaded = true;
                    break;
            }
        }
    }
    public class RationalFractionFrequencyListPopupEdit : PopupEditControlWithManager<RationalFractionFrequencyListControl>
    {
        private GenericBinding Frequency_Member;
        private bool Suppress_Popup_Bind;
        private IEnumerable<RationalFraction> Frequencies;
        private bool do_Show_Fractions_In_Popup;
        private bool Any_Repeating_Decimal;
        public static DependencyProperty Max_Decimal_Places_Property = DependencyProperty.Register(JEK.ZZ(69550), typeof(int), typeof(RationalFractionFrequencyListPopupEdit), new FrameworkPropertyMetadata(16));
        public static DependencyProperty Show_Fractions_In_Popup_Property = DependencyProperty.Register(JEK.ZZ(71375), typeof(RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup), typeof(RationalFractionFrequencyListPopupEdit), new FrameworkPropertyMetadata(RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup.OnlyIfAnyOneFrequencyHasRepeatingDecimal));
        public static DependencyProperty Show_Fractions_In_Caption_Property = DependencyProperty.Register(JEK.ZZ(71422), typeof(RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption), typeof(RationalFractionFrequencyListPopupEdit), new FrameworkPropertyMetadata(RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption.OnlyIfCurrentFrequencyHasRepeatingDecimal));
        [Description("Maximum number of decimal places to show for frequencies."), Category("ValmeRix")]
        public int Max_Decimal_Places
        {
            get
            {
                return (int)base.GetValue(RationalFractionFrequencyListPopupEdit.Max_Decimal_Places_Property);
            }
            set
            {
                base.SetValue(RationalFractionFrequencyListPopupEdit.Max_Decimal_Places_Property, value);
            }
        }
        [Description("When to show the fractions column in the popup."), Category("ValmeRix")]
        public RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup Show_Fractions_In_Popup
        {
            get
            {
                return (RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup)base.GetValue(RationalFractionFrequencyListPopupEdit.Show_Fractions_In_Popup_Property);
            }
            set
            {
                base.SetValue(RationalFractionFrequencyListPopupEdit.Show_Fractions_In_Popup_Property, value);
            }
        }
        [Description("When to show fractions in the popup edit caption"), Category("ValmeRix")]
        public RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption Show_Fractions_In_Caption
        {
            get
            {
                return (RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption)base.GetValue(RationalFractionFrequencyListPopupEdit.Show_Fractions_In_Caption_Property);
            }
            set
            {
                base.SetValue(RationalFractionFrequencyListPopupEdit.Show_Fractions_In_Caption_Property, value);
            }
        }
        internal bool Do_Show_Fractions_In_Popup
        {
            get
            {
                return this.do_Show_Fractions_In_Popup;
            }
            private set
            {
                this.do_Show_Fractions_In_Popup = value;
            }
        }
        public enum ShowFractionsInPopup
        {
            Always,
            Never,
            OnlyIfAnyOneFrequencyHasRepeatingDecimal
        }
        public enum ShowFractionsInCaption
        {
            Always,
            Never,
            OnlyIfAnyOneFrequencyHasRepeatingDecimal,
            OnlyIfCurrentFrequencyHasRepeatingDecimal
        }
        public RationalFractionFrequencyListPopupEdit()
        {
            base.Manager.BeforePopup += new EventHandler(this.Manager_BeforePopup);
            base.IsEnabledChanged += new DependencyPropertyChangedEventHandler(this.RationalFractionFrequencyListPopupEdit_IsEnabledChanged);
        }
        public void Bind(object obj, string property, IEnumerable<RationalFraction> frequencies)
        {
            this.Frequency_Member = new GenericBinding(obj, property, new PropertyChangedEventHandler(this.Frequency_PropertyChanged));
            this.Frequencies = frequencies;
            this.Any_Repeating_Decimal = (frequencies.Count((RationalFraction frequency) => frequency.DZ()) > 0);
            switch (this.Show_Fractions_In_Popup)
            {
                case RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup.Always:
                    this.Do_Show_Fractions_In_Popup = true;
                    break;
                case RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup.Never:
                    this.Do_Show_Fractions_In_Popup = false;
                    break;
                case RationalFractionFrequencyListPopupEdit.ShowFractionsInPopup.OnlyIfAnyOneFrequencyHasRepeatingDecimal:
                    this.Do_Show_Fractions_In_Popup = this.Any_Repeating_Decimal;
                    break;
                default:
                    throw new Exception(JEK.ZZ(71245));
            }
            this.Update_Caption();
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            if (!this.Suppress_Popup_Bind)
            {
                base.Manager.Control.Bind(this, this.Frequency_Member.Object, this.Frequency_Member.Property, this.Frequencies);
            }
        }
        private void Frequency_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Manager.Hide();
            this.Update_Caption();
        }
        private void RationalFractionFrequencyListPopupEdit_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.Update_Caption();
        }
        private void Update_Caption()
        {
            string text = "";
            if (this.Frequency_Member != null)
            {
                RationalFraction rationalFraction = this.Frequency_Member.OZ<RationalFraction>();
                if (RationalFraction.LA(rationalFraction, null))
                {
                    RationalFraction.FormatMode formatMode;
                    switch (this.Show_Fractions_In_Caption)
                    {
                        case RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption.Always:
                            formatMode = RationalFraction.FormatMode.FULL;
                            break;
                        case RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption.Never:
                            formatMode = RationalFraction.FormatMode.DECIMAL_ONLY;
                            break;
                        case RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption.OnlyIfAnyOneFrequencyHasRepeatingDecimal:
                            if (this.Any_Repeating_Decimal)
                            {
                                formatMode = RationalFraction.FormatMode.FULL;
                            }
                            else
                            {
                                formatMode = RationalFraction.FormatMode.DECIMAL_ONLY;
                            }
                            break;
                        case RationalFractionFrequencyListPopupEdit.ShowFractionsInCaption.OnlyIfCurrentFrequencyHasRepeatingDecimal:
                            formatMode = RationalFraction.FormatMode.DECIMAL_OR_FULL;
                            break;
                        default:
                            throw new Exception(JEK.ZZ(71308));
                    }
                    text = rationalFraction.ToFreqString(formatMode, RationalFraction.HOL.ERROR_AMT_RELATIVE_LESS_THAN_ONE, this.Max_Decimal_Places);
                }
            }
            if (base.IsEnabled)
            {
                base.Caption = ((text == "") ? JEK.ZZ(59418) : text);
                base.Input_Needed = (text == "");
                return;
            }
            base.Caption = JEK.ZZ(45499);
            base.Input_Needed = false;
        }
    }
    public class RationalFrequencyInputControl : UserControl, IComponentConnector
    {
        private bool Content_Loaded;
        public RationalFrequencyInputControl()
        {
            this.InitializeComponent();
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this.Content_Loaded)
            {
                return;
            }
            this.Content_Loaded = true;
            Uri resourceLocator = new Uri(JEK.ZZ(71473), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            this.Content_Loaded = true;
        }
    }
}
