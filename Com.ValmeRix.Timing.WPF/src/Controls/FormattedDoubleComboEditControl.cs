namespace Com.ValmeRix.Timing.WPF.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Com.ValmeRix.Timing.WPF.Misc;

    /// <summary>
    /// A combo edit of numbers shown with a number format (Format, "G" by default).
    /// </summary>
    public class FormattedDoubleComboEditControl : ComboEditControl<double>
    {
        public string Format { get; set; } = "G";

        /// <summary>The unit of the numbers: with one, an item shows scaled with its prefix and unit (4 MHz).</summary>
        public UnitUtils.UnitID Units { get; set; } = UnitUtils.UnitID.None;

        /// <param name="wrap_in_set">Whether a bound value that is not among the items joins the list (in order), so it shows as chosen.</param>
        public void Bind(object obj, string property, IEnumerable<double> fixed_items, bool wrap_in_set = true)
        {
            List<double> items = fixed_items.ToList();
            if (wrap_in_set)
            {
                object current;
                using (var member = new GenericBinding(obj, property, null))
                    current = member.Get_With_Catch();
                if (current != null)
                {
                    double value = Convert.ToDouble(current, CultureInfo.InvariantCulture);
                    if (!items.Contains(value))
                    {
                        items.Add(value);
                        items.Sort();
                    }
                }
            }
            Bind(obj, property, items, false, false);
        }

        /// <summary>The values of a setting's range (A.SettingRange) from its minimum to its maximum in steps of its resolution, as the Si538x OOF thresholds list them.</summary>
        public void Bind(object obj, string property, global::A.SettingRange range, bool wrap_in_set = true)
        {
            var items = new List<double>();
            for (double v = range.Minimum; v <= range.Maximum; v += range.Resolution)
            {
                items.Add(v);
                if (range.Resolution <= 0)
                    break;
            }
            if (!items.Contains(range.Maximum))
                items.Add(range.Maximum);
            Bind(obj, property, items, wrap_in_set);
        }

        /// <summary>The form the Si538x output format view fills a fixed list with: sorted or as given, the typed value allowed or not, and the item shown.</summary>
        public void Init(IEnumerable<double> fixed_items, bool autosort, bool editable, double selected_item)
        {
            Init(autosort ? fixed_items.OrderBy(v => v) : fixed_items, false, editable, selected_item);
        }

        // The names the Si538x LOL and MCU loop markup sets: a caption before the combo (Header is the
        // same), a hint shown as its tooltip, and the chosen value's format ('@' a digit) and unit.
        private System.Windows.Controls.TextBlock Caption_Block;
        public string Caption
        {
            get { return Caption_Block?.Text; }
            set
            {
                if (Caption_Block == null)
                {
                    Caption_Block = new System.Windows.Controls.TextBlock { VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new System.Windows.Thickness(0, 0, 6, 0) };
                    ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
                    ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                    Combo_Edit.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);
                    Children.Add(Caption_Block);
                }
                Caption_Block.Text = value;
            }
        }
        public string Header { get { return Caption; } set { Caption = value; } }
        public string HintText { get { return ToolTip as string; } set { ToolTip = value; } }
        public string SelectedValueFormat { get { return Format; } set { Format = value?.Replace('@', '0'); } }
        public string SelectedValueUnit { get; set; }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, double item)
        {
            if (Units != UnitUtils.UnitID.None)
                return UnitUtils.Auto_Scale(item, -1, Units);
            return item.ToString(Format, CultureInfo.CurrentCulture);
        }
    }
}
