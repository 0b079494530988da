/*
 * Displays and edits the DCO stepping settings for the first divider of a design's DCO
 * configuration, and shows a table of step and range details for each output. Bind must be called
 * before anything else: it stores the design and the divider, wires the enable and percentage
 * inputs to divider properties, subscribes to property changes and then draws once. A change to
 * the design's plan, or to either of two divider properties, queues a redraw on the UI thread
 * through Refresh_Display and On_Refresh. Update_Display rebuilds the grdSteps grid from empty
 * each time, with Add_Row and Add_Cell.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using static Com.ValmeRix.Timing.WPF.Misc.UIUtils;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    public partial class Si538xDCOViaXAXBControl : UserControl, ISi538xBindDesign
    {
        /// <summary>
        /// Set by Bind and null until then, so the handlers and Update_Display rely on Bind having
        /// run.
        /// </summary>
        Si538xDesign _design;
        /// <summary>
        /// Owns the link handling and the app note link display, and the click handlers below
        /// forward to it.
        /// </summary>
        Si538xDCOControlHelper _links;
        /// <summary>
        /// Only the first entry of DCO.Dividers is used by this control.
        /// </summary>
        Si538xDCOForDivider _divider;

        public Si538xDCOViaXAXBControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            _design = design;

            // Determine dividers to work with.
            _links = new Si538xDCOControlHelper(this, design);
            var DCO = design.Config.DCO;
            _divider = DCO.Dividers[0];
            helpRange.ToolTip = Si538xUIUtils.DCO_Range_Tooltip(design);

            _design.PropertyChanged += Design_PropertyChanged;
            _divider.PropertyChanged += Divider_PropertyChanged;

            chkEnable.Bind(_divider, A.YUF.ZZ(46316));
            pctStepGoal.Bind(_divider, Si538xDCOForDivider.Step_Pct_Goal_Key);
            // The upper limit of this input is derived from the divider's Max_Range_Pct_Error and
            // is set before the input is bound.
            pctMaxRangeError.Max_Value = RationalFraction.OA(_divider.Max_Range_Pct_Error);
            pctMaxRangeError.Bind(_divider, A.YUF.ZZ(98117));
            _links.Update_App_Note_Link(tblLinkInfo, spnAppNote);
            // Draws the first state, and later redraws come from the property-changed handlers.
            Update_Display();
        }

        private void Link_App_Note_Click(object sender, RoutedEventArgs e)
        {
            _links.DCO_App_Note_Name_Hyperlink_Request_Navigate();
        }

        private void Link_FRM_Click(object sender, RoutedEventArgs e)
        {
            _links.DCO_KF_URL_MouseDown();
        }

        private void Link_Video_Click(object sender, RoutedEventArgs e)
        {
            _links.Additional_Info_Link_MouseLeftButtonDown();
        }

        private void Link_Mini_Report_Click(object sender, RoutedEventArgs e)
        {
            _links.Button_Plan_Info_Click();
        }

        /// <summary>
        /// Handles and passes through global design property changed events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only plan changes cause a redraw here, because the table reads Fpfdi, Pxo,
            // Effective_R and Find from the plan, and a plan error disables the inputs.
            if (e.PropertyName == Si538xDesign.Plan_Key)
            {
                A.EPK.BZ("Redrawing DCO step information.", new object[0]);
                Refresh_Display();
            }
        }

        /// <summary>
        /// Handles and passes through selected divider property changed events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Divider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            A.EPK.BZ("NP VCO Divider {0} Property Changed: {1}", new object[] { _divider.Index, e.PropertyName });

            // Only these two divider property names cause a redraw, and other divider changes are
            // just logged above.
            if (e.PropertyName == A.YUF.ZZ(97742) || e.PropertyName == A.YUF.ZZ(97761))
            {
                Refresh_Display();
            }
        }

        /// <summary>
        /// Refresh the display on the UI thread.
        /// </summary>
        private void Refresh_Display()
        {
            // Update_Display changes WPF controls, which has to happen on the UI thread, so the
            // redraw is queued and the handler returns without waiting for it.
            Run_On_UI_Thread_Async(On_Refresh);
        }

        /// <summary>
        /// Refreshes the divider information display.
        /// </summary>
        private void Update_Display()
        {
            // Reads as (outputs exist && plan exists) ? !Has_Error : false. With a plan but zero
            // outputs, plan_ok is false and the enable checkbox is greyed out.
            var plan_ok = _divider.Outputs.Count() > 0 && _design.Plan != null ? !_design.Plan.Has_Error : false;
            chkEnable.IsEnabled = plan_ok;

            // The percentage inputs need both a usable plan and an enabled divider, and otherwise
            // the actual step reads NA.
            var enable = plan_ok && _divider.Enable;
            pctMaxRangeError.IsEnabled = pctStepGoal.IsEnabled = enable;
            tblStepActual.Text = enable ? Si538xDCOConfig.Format_Pct(_divider.Step_Pct_Actual) : "NA";

            // Reset the divider list.
            grdSteps.RowDefinitions.Clear();
            // Both the row definitions and the children are removed, so each call rebuilds the
            // table from nothing.
            Clear_Children(grdSteps);

            // See if we are tracking.
            if (enable)
            {
                // See if we have anything to do.
                if (_divider.Step_Word != 0 && RationalFraction.LA(_divider.Step_Exact, null))
                {
                    // See if the step is worth describing.
                    if (RationalFraction.LA(_divider.Step_Exact, RationalFraction.OA(0)))
                    {
                        // Get the input clock.
                        var c_fpfdi = _design.Plan.Fpfdi;
                        // These label/value rows describe values shared by all outputs: the PFD
                        // input frequency, the NP divider numerator and denominator, and Pxo.
                        Add_Row(A.YUF.ZZ(98136), c_fpfdi.ToFreqString(numFmt: RationalFraction.FormatMode.NumeratorOnly));

                        // Get NP divider.
                        Add_Row(A.YUF.ZZ(98147), _divider.Divider.N.ToString());
                        Add_Row(A.YUF.ZZ(98168), _divider.Divider.D.ToString());

                        Add_Row(A.YUF.ZZ(98189), _design.Plan.Pxo.ToString());

                        // Get the step and range for each used clock.
                        foreach (var oc in _divider.Outputs)
                        {
                            // nf is the output frequency at a step count of zero, and the
                            // single-step size is derived from the frequency at a step count of 1
                            // together with nf.
                            var nf = _divider.Calc_To_Step(oc, BigInteger.Zero).New_Frequency;
                            var step = RationalFraction.PZ(_divider.Calc_To_Step(oc, 1).New_Frequency, nf);
                            var range = _divider.Calc_Range(oc);

                            // Vertical space.
                            Add_Row();
                            // A spacer row with a font size of 3 separates the block of each
                            // output.
                            Add_Cell(0, "").FontSize = 3;

                            // Describe the output.
                            Add_Row();
                            Add_Cell(0, oc.Name).FontWeight = FontWeights.SemiBold;
                            // Add_Cell formats its text with the args, so the output index is put
                            // into this label.
                            Add_Cell(1, A.YUF.ZZ(97848), oc.Index);

                            // Get the R divider.
                            var rd = _design.Plan.Effective_R(oc.Index);
                            Add_Cell(2, rd.N.ToString());

                            // Get other divider.
                            var de = _design.Plan.Find(oc);
                            // The divider that the plan holds for this output is left-shifted
                            // against the XO divider limits, and its numerator and denominator are
                            // shown next.
                            var dd = TimingUtils.Left_Shift_Divider(de.Value, Si538xGlobals.Divider_Limits[Si538xDividerCategory.XO]);
                            Add_Row();
                            Add_Cell(1, A.YUF.ZZ(98202), de.Index);
                            Add_Cell(2, dd.N.ToString());

                            Add_Row();
                            Add_Cell(1, A.YUF.ZZ(98219), de.Index);
                            Add_Cell(2, dd.D.ToString());

                            // Add the nominal frequency.
                            Add_Row();
                            Add_Cell(1, A.YUF.ZZ(97855));
                            Add_Cell(2, Si538xDCOConfig.Format_Freq(nf, false));

                            // Add the step frequency.
                            Add_Row();
                            Add_Cell(1, A.YUF.ZZ(97882));
                            Add_Cell(2, Si538xDCOConfig.Format_Freq(step, false));

                            // Add the min/max frequencies.
                            Add_Row();
                            Add_Cell(1, A.YUF.ZZ(97901));
                            Add_Cell(2, Si538xDCOConfig.Format_Freq(range.Min.New_Frequency, false));

                            Add_Row();
                            Add_Cell(1, A.YUF.ZZ(97920));
                            Add_Cell(2, Si538xDCOConfig.Format_Freq(range.Max.New_Frequency, false));
                        }
                    }
                }
            }
        }

        private void Add_Row()
        {
            grdSteps.RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// Puts a TextBlock in column col of the last row added, using the row count minus one, so
        /// Add_Row must be called first. Columns 0 and 1 get a right margin of 5 so they keep apart
        /// from the next column.
        /// </summary>
        private TextBlock Add_Cell(int col, string format, params object[] args)
        {
            var tb = new TextBlock { Text = A.HYL.GZ(format, args) };
            tb.Set_Grid_Position(col, grdSteps.RowDefinitions.Count - 1);
            grdSteps.Children.Add(tb);

            if (col < 2)
                tb.SetMarginRight(5);

            return tb;
        }

        /// <summary>
        /// Adds a new row with the label in column 0 and the value spanning columns 1 and 2.
        /// </summary>
        private void Add_Row(string label, string value)
        {
            Add_Row();
            Add_Cell(0, label);
            Add_Cell(1, value).Set_Grid_Colspan(2);
        }

        /// <summary>
        /// Callback queued by Refresh_Display, and it redraws through Update_Display.
        /// </summary>
        private void On_Refresh()
        {
            Update_Display();
        }
    }
}
