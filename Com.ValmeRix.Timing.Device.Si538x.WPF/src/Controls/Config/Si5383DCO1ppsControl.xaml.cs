/*
 * A WPF control that shows and edits the DCO step settings for divider 3 of a Si538x design. Bind
 * stores the design and divider, subscribes to their change events, binds two editors and runs
 * Refresh. Later plan changes, or changes to two specific divider properties, queue Refresh onto
 * the UI thread. Refresh decides whether editing is allowed, then clears and rebuilds a details
 * grid: first rows that apply to the whole plan, then a block for each output with its base
 * frequency, one-word step size and min/max range. The fields stay null until Bind, so Bind must
 * run before any handler or Refresh.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    public partial class Si5383DCO1ppsControl : ISi538xBindDesign, IBindable<Si538xDesign>
    {
        private Si538xDesign _design;
        private Si538xDCOLinks _links;
        private Si538xDCOForDivider _divider;

        public Si5383DCO1ppsControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            _design = design;
            _links = new Si538xDCOLinks(this, design);
            Si538xDCOConfig dco = design.Config.DCO;
            // Divider index 3 is the one this control edits; Refresh matches it by reading plan
            // N[3] and DCO_Scale_N3.
            _divider = dco.Dividers[3];
            _design.PropertyChanged += Design_PropertyChanged;
            _divider.PropertyChanged += Divider_PropertyChanged;
            C1_Edit.Bind((object)_divider, ResourceStrings.Get(46316));
            C3_Edit.Bind((object)_divider, Si538xDCOForDivider.Step_Pct_Goal_Key);
            C3_Range.Text = _divider.Range_Pct_Formatted;
            // When a Si5388 config is present, the info icon and mini-report group are shown, and
            // Refresh also disables all editing.
            bool isSi5388 = design.Config.Si5388 != null;
            C1_Info.SetVisible(isSi5388);
            C1_Info.ToolTip = ResourceStrings.Get(97350);
            Mini_Report_Group.SetVisible(isSi5388);
            _links.Init_Do_Not_Modify_Note(SiDoNotModifyFreqTxtBlk, SiDoNotModifyFreqSpan);
            Refresh();
        }

        private void Link_App_Note_Click(object sender, RoutedEventArgs e)
        {
            _links.Open_App_Note();
        }

        private void Link_FRM_Click(object sender, RoutedEventArgs e)
        {
            _links.Open_FRM();
        }

        private void Link_Video_Click(object sender, RoutedEventArgs e)
        {
            _links.Open_Video();
        }

        private void Link_Mini_Report_Click(object sender, RoutedEventArgs e)
        {
            _links.Open_Mini_Report();
        }

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only plan changes trigger a refresh; the design's other property changes are
            // ignored.
            if (e.PropertyName == Si538xDesign.Plan_Key)
            {
                Logger.Debug(ResourceStrings.Get(97656), new object[0]);
                Refresh_Async();
            }
        }

        private void Divider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Logger.Debug(ResourceStrings.Get(97685), new object[] { _divider.Index, e.PropertyName });
            if (e.PropertyName == ResourceStrings.Get(97742) || e.PropertyName == ResourceStrings.Get(97761))
            {
                Refresh_Async();
            }
        }

        private void Refresh_Async()
        {
            // Refresh writes to WPF controls, so it is queued on the UI thread instead of running
            // inside the event handler.
            UIUtils.Run_On_UI_Thread_Async(new Action(Refresh_On_UI_Thread));
        }

        private void Refresh()
        {
            bool canEdit;
            // Editing needs at least one output on the divider, a plan, and no plan error; even
            // then it is blocked when the design has a Si5388.
            if (_divider.Outputs.Count() > 0 && _design.Plan != null && !_design.Plan.Has_Error)
            {
                canEdit = _design.Si5388 == null;
            }
            else
            {
                canEdit = false;
            }
            C1_Edit.IsEnabled = canEdit;
            // The step editor and actual-step text also need the divider enabled; otherwise the
            // text falls back to a fixed resource string.
            bool enabled = canEdit && _divider.Enable;
            C3_Edit.IsEnabled = enabled;
            C3_Actual.Text = enabled ? Si538xDCOConfig.Format_Pct(_divider.Step_Pct_Actual) : ResourceStrings.Get(12038);
            // The grid is cleared before the early return below, so rows from an earlier refresh
            // never linger.
            C3_Defails_Grid.RowDefinitions.Clear();
            UIUtils.Clear_Children(C3_Defails_Grid);
            // With no usable step (disabled, a zero word, or an exact step that is null or zero),
            // the grid stays empty.
            if (!enabled || _divider.Step_Word == 0ul || _divider.Step_Exact == null || _divider.Step_Exact == (RationalFraction)0)
            {
                return;
            }

            Add_Row(ResourceStrings.Get(97792), _design.Plan.Fvco.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.Notation.Decimal, 16));
            Add_Row(ResourceStrings.Get(97801), _design.Plan.N[3].Value.ToDividerString(RationalFraction.Notation.Decimal, 16));
            Add_Row(ResourceStrings.Get(97806), _design.FW1pps.DCO_Scale_N3.ToString());
            Add_Row(ResourceStrings.Get(97825), _divider.Step_Word.ToString());
            foreach (Si538xClockOutputConfig output in _divider.Outputs)
            {
                // The base frequency is the output after stepping by zero words. The step size is
                // the one-word result minus that base, e.g. 10.000001 MHz minus 10 MHz gives 1 Hz
                // per word.
                RationalFraction baseFrequency = _divider.Calc_To_Step(output, BigInteger.Zero, Si538xDCOStepMode.ByWord).New_Frequency;
                RationalFraction stepSize = _divider.Calc_To_Step(output, BigInteger.One, Si538xDCOStepMode.ByWord).New_Frequency - baseFrequency;
                Si538xDCOSteppedRange range = _divider.Calc_Range(output, Si538xDCOStepMode.ByWord);
                // Each output block starts with a blank spacer row and ends with a 3-point row for
                // a small gap.
                Add_Row();
                Add_Cell(0, "");
                Add_Row();
                Add_Cell(0, output.Name).FontWeight = FontWeights.SemiBold;
                Add_Cell(1, ResourceStrings.Get(97848), output.Index);
                Add_Cell(2, _design.Plan.R[output.Index].N.ToString());
                Add_Row();
                Add_Cell(1, ResourceStrings.Get(97855));
                Add_Cell(2, Si538xDCOConfig.Format_Freq(baseFrequency, false));
                Add_Row();
                Add_Cell(1, ResourceStrings.Get(97882));
                Add_Cell(2, Si538xDCOConfig.Format_Freq(stepSize, false));
                Add_Row();
                Add_Cell(1, ResourceStrings.Get(97901));
                Add_Cell(2, Si538xDCOConfig.Format_Freq(range.Min.New_Frequency, false));
                Add_Row();
                Add_Cell(1, ResourceStrings.Get(97920));
                Add_Cell(2, Si538xDCOConfig.Format_Freq(range.Max.New_Frequency, false));
                Add_Row();
                Add_Cell(0, "").FontSize = 3d;
            }
        }

        private void Add_Row()
        {
            C3_Defails_Grid.RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// Cells go in the last row, so Add_Row must come first. Columns 0 and 1 get a 5-unit right
        /// margin to separate them from the next column.
        /// </summary>
        private TextBlock Add_Cell(int column, string text, params object[] args)
        {
            TextBlock cell = new TextBlock { Text = StringUtils.Format(text, args) };
            cell.Set_Grid_Position(column, C3_Defails_Grid.RowDefinitions.Count - 1);
            C3_Defails_Grid.Children.Add(cell);
            if (column < 2)
            {
                cell.SetMarginRight(5d);
            }
            return cell;
        }

        /// <summary>
        /// The label goes in column 0 and the value spans columns 1 and 2, so plan-wide rows line
        /// up with the three-column output blocks.
        /// </summary>
        private void Add_Row(string label, string value)
        {
            Add_Row();
            Add_Cell(0, label);
            Add_Cell(1, value).Set_Grid_Colspan(2);
        }

        private void Refresh_On_UI_Thread()
        {
            Refresh();
        }
    }
}
