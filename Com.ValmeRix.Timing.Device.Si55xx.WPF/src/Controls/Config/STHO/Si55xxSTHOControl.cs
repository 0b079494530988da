/*
 * Shows a grid with one row per design input for the input's STHO settings: a lock indicator, a
 * manual checkbox, a time entry and an availability checkbox. The first Bind sets up the dynamic
 * grid's columns and creates one Row_Info per input. Later Binds only reapply each row's time
 * range. Each Row_Info binds its own widgets to its input's STHO object. It listens to both the
 * input and the STHO object and recomputes its label and enabled states on any change.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.STHO
{
    public partial class Si55xxSTHOControl : UserControl, ISi55xxDesignBind
    {
        /// <summary>
        /// Set by the first Bind. The grid rows are built only then.
        /// </summary>
        private Si55xxDesign Design;

        public Si55xxSTHOControl()
        {
            InitializeComponent();
        }

        public void Bind(Si55xxDesign design)
        {
            if (Design == null)
            {
                Design = design;

                GridFullyDynamicControl.Init<Row_Info>(GridFullyDynamicControl.GridMode.Views);

                var helper = GridFullyDynamicControl.Helper;

                // Fifteen header slots are given here, while each row adds five cells.
                helper.Add_Sized_Cols(
                   "", "", "", "", "Input",
                   "", "Output", "", "", "Time", "", "Skew", "", "Available", "");

                foreach (Si55xxInputConfig input in Design.Config.Inputs)
                {
                    Row_Info row = new Row_Info(input);

                    helper.Add_Cells(row.Label, row.Checkbox_Lock, row.Checkbox_STHO, row.Entry, row.Checkbox_Available);
                    helper.Add_Row(row);
                }
            }
            else
            {
                // Rows already exist, so only the time limits are refreshed, in case the STHO time
                // range changed.
                GridFullyDynamicControl.Helper.Rows.Cast<Row_Info>().ForEach(x => x.Bind_Time_Range());
            }

        }

        /// <summary>
        /// Holds one input's row widgets and keeps them enabled or disabled to match that input's
        /// STHO state.
        /// </summary>
        private class Row_Info : GridFullyDynamicControl.RowInfo
        {
            public Si55xxInputConfig Input;

            public TextBlock Label;

            public LockedImageSmallControl Checkbox_Lock;
            public SiCheckEdit Checkbox_STHO;
            public SecondsTextEntryControl Entry;
            public SiCheckEdit Checkbox_Available;

            public Row_Info(Si55xxInputConfig input)
            {
                Input = input;

                Label = new TextBlock();
                Label.VerticalAlignment = VerticalAlignment.Center;

                Checkbox_Lock = new LockedImageSmallControl();

                Checkbox_STHO = new SiCheckEdit();
                Checkbox_STHO.Content = Locale.STHO_NOM;
                Checkbox_STHO.Show_Unchecked_When_Disabled = true;
                Checkbox_STHO.Bind(input.STHO, "Manual");

                Entry = new SecondsTextEntryControl();
                // A NaN width lets WPF size the entry automatically, so the Stretch alignment can
                // fill the cell.
                Entry.Width = Double.NaN;
                Entry.SetMarginRight(10);
                // The min and max are set before Time is bound.
                Bind_Time_Range();
                Entry.HorizontalAlignment = HorizontalAlignment.Stretch;
                Entry.Bind(input.STHO, "Time");

                Checkbox_Available = new SiCheckEdit();
                Checkbox_Available.Content = Locale.AVAILABLE;
                Checkbox_Available.Bind(input.STHO, "Available");

                // Sets the initial label and enabled states before any change event arrives.
                Refresh();

                // Both the input and its STHO object are watched, because Refresh reads
                // Supports_STHO from the input and Enable and Auto_Set from the STHO object.
                Input.PropertyChanged += Input_PropertyChanged;
                input.STHO.PropertyChanged += Input_STHO_PropertyChanged;
            }

            public void Bind_Time_Range()
            {
                Entry.Min_Value = Input.STHO.Time_Range.Min;
                Entry.Max_Value = Input.STHO.Time_Range.Max;
            }

            /// <summary>
            /// If the input lacks STHO support, every control is disabled. Otherwise Available
            /// follows Enable, and the time entry is enabled only when Enable is on and Auto_Set is
            /// off.
            /// </summary>
            private void Refresh()
            {
                Label.Text = Input.Label(Si55xxInputConfig.LabelComponent.All, frequency_max_decimal_places: 4);

                bool has_sth = Input.Supports_STHO;

                Controls().ForEach(x => x.IsEnabled = has_sth);

                if (has_sth)
                {
                    Checkbox_Available.IsEnabled = Input.STHO.Enable;
                    Entry.IsEnabled = Input.STHO.Enable && Input.STHO.Auto_Set == false;
                }

                // Shows the lock indicator and locks the STHO checkbox according to
                // Enable_Fixed_Value, after the enabled states above.
                UIUtils.Set_Lock_Status(Input.STHO.Enable_Fixed_Value, Checkbox_Lock, Checkbox_STHO);
            }

            private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Refresh();
            }

            private void Input_STHO_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Refresh();
            }
        }
    }
}
