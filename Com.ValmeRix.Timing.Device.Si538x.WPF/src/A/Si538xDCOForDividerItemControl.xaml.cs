/*
 * A WPF user control that shows and edits one Si538x DCO divider. It binds an enable check box and
 * two percent entries to the divider, then lists the divider's outputs with their frequencies and
 * stepped frequencies. Set_Divider must run before anything else, because Design reads through the
 * Divider field. Plan changes on the design, and some property changes on the divider, queue
 * Update_UI on the UI thread. Update_UI decides which inputs are editable and rebuilds the output
 * columns.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;

namespace A {
    internal partial class Si538xDCOForDividerItemControl : UserControl {

        /// <summary>
        /// Null until Set_Divider runs, so Design and both event handlers depend on that call.
        /// </summary>
        private Si538xDCOForDivider Divider;

        public Si538xDCOForDividerItemControl() {
            InitializeComponent();
        }



        private Si538xDesign Design {
            get {
                return Divider.Design;
            }
        }

        /// <summary>
        /// Design reads this.Divider, so the old design's handler is removed before the field is
        /// reassigned. This keeps a reused control from reacting to stale objects or subscribing
        /// twice.
        /// </summary>
        public void Set_Divider(Si538xDCOForDivider Divider, bool Show_Separator) {

            if (this.Divider != null) {
                Design.PropertyChanged -= Design_PropertyChanged;
                this.Divider.PropertyChanged -= Divider_PropertyChanged;
            }

            this.Divider = Divider;

            Design.PropertyChanged += Design_PropertyChanged;
            this.Divider.PropertyChanged += Divider_PropertyChanged;

            Separator_Line.SetVisible(Show_Separator);
            // With a single PLL the label falls back to the index, for example index 0 gives
            // "Frequency 0".
            PLL_Name_Text.Text = Design.Meta.Num_PLLs_Avail > 1 ?
            Design.Meta.PLL_Name(Divider.Index) :
            "Frequency " + Divider.Index;

            Enable_Check.Bind(Divider, YUF.ZZ(46316));


            // The box is disabled only for divider index 1 on a part where
            // Supports_DSPLLB_DCO_Only_With_Password is set, and only while the divider is
            // enabled.
            Enable_Check.IsEnabled = Divider.Index != 1 || !Design.Meta.Supports_DSPLLB_DCO_Only_With_Password || !Divider.Enable;

            Step_Pct_Goal_Entry.Bind(Divider, Si538xDCOForDivider.Step_Pct_Goal_Key);

            Range_Pct_Entry.Max_Value = RationalFraction.OA(Divider.Max_Range_Pct_Error);
            Range_Pct_Entry.Bind(Divider, YUF.ZZ(98117));

            // On a single-PLL part with an error-free plan, the DCO is switched off when the N
            // divider for this index was not manually assigned.
            if (Design.Plan != null) {
                if (!Design.Plan.Has_Error) {
                    if (Design.Meta.Num_PLLs_Avail == 1) {
                        if (!Design.Plan.N[this.Divider.Index].Is_Manually_Assigned) {
                            this.Divider.Enable = false;
                        }
                    }
                }
            }

            Update_UI();
        }


        /// <summary>
        /// Only plan changes trigger a refresh; other design properties are ignored.
        /// </summary>
        private void Design_PropertyChanged(Object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == Si538xDesign.Plan_Key) {
                EPK.BZ(YUF.ZZ(97656));
                Render_UI_Element();
            }
        }

        private void Divider_PropertyChanged(Object sender, PropertyChangedEventArgs e) {

            EPK.BZ(YUF.ZZ(97685), Divider.Index, e.PropertyName);

            if (e.PropertyName == YUF.ZZ(97742) ||
                e.PropertyName == YUF.ZZ(97761)) {
                Render_UI_Element();
            }
        }

        private void Render_UI_Element() {
            // Update_UI touches WPF controls, so it is queued asynchronously. The handler returns
            // before the controls are refreshed.
            UIUtils.Run_On_UI_Thread_Async(() => Update_UI());
        }

        private void Update_UI() {

            Boolean Has_Valid_Plan = Design.Plan != null && !Design.Plan.Has_Error;
            // A multi-PLL part always counts as assigned; a single-PLL part needs an error-free
            // plan.
            Boolean Assigned_Fine = Design.Meta.Num_PLLs_Avail > 1 || Has_Valid_Plan;

            Boolean Mmcm_On = (Design.Config.ZDB?.Enable ?? false) && Divider.Index == 0;
            Boolean Uses_Sysclock_Or_SHO1pps =
                (Design.Config.Si5388?.PTP_One_PPS?.PLL_Index == Divider.Index) ||
                (Design.Config.Si5388?.PTP_Sysclock?.PLL_Index == Divider.Index);
            Boolean DCO_MB_Mode = Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled;

            Boolean Has_Out = Assigned_Fine && Divider.Outputs.Count() > 0;

            // Reading Design.Plan.N here is guarded. Has_Out with a single PLL implies
            // Assigned_Fine, which implies Has_Valid_Plan, so Plan is not null.
            Boolean Block_Manual_Entry =
                (
                    Has_Out &&
                    Design.Meta.Num_PLLs_Avail == 1 &&
                    !Design.Plan.N[Divider.Index].Is_Manually_Assigned
                ) ||
                Uses_Sysclock_Or_SHO1pps ||
                Mmcm_On ||
                DCO_MB_Mode;

            // DCO_MB_Mode both blocks manual entry and enables the entries. In that mode the
            // warning shows while both percent entries stay editable.
            Boolean Enable_Manual_PPM_Entry =
                (
                    Has_Out &&
                    Divider.Enable &&
                    !Block_Manual_Entry
                )
                ||
                DCO_MB_Mode;

            // Without outputs the box stays enabled only while the divider is enabled, so it can
            // be switched off but not on.
            Enable_Check.IsEnabled = Has_Out ? !Block_Manual_Entry : Divider.Enable;
            Range_Pct_Entry.IsEnabled = Step_Pct_Goal_Entry.IsEnabled = Enable_Manual_PPM_Entry;
            Warning_Image.SetVisible(Block_Manual_Entry);

            // Tooltip priority is MB mode, then ZDB, then sysclock or 1PPS use, then a
            // two-paragraph default for the single-PLL case.
            Warning_Image.ToolTip = DCO_MB_Mode ? YUF.ZZ(117143) :
                Mmcm_On ? YUF.ZZ(116931) :
                Uses_Sysclock_Or_SHO1pps ? YUF.ZZ(116801) :
                YUF.ZZ(116087) + Environment.NewLine + Environment.NewLine +
                YUF.ZZ(116539);

            if (Has_Out) {

                Step_Pct_Actual_Text.Text = Has_Valid_Plan ? Divider.Step_Pct_Actual.ToPctString(default, default, 3) : YUF.ZZ(12038);

                MultiLineText Output_Names = new MultiLineText();
                MultiLineText Output_Frequencies = new MultiLineText();
                MultiLineText Stepped_Frequencies = new MultiLineText();
                foreach (Si538xClockOutputConfig Si_Out in Divider.Outputs) {
                    Output_Names.Add(Si_Out.Name);
                    Output_Frequencies.Add(Format_Frequency(Si_Out.Frequency));
                    // Each output adds exactly one stepped entry, real or placeholder, so the
                    // three columns stay row-aligned.
                    Boolean Use_Placeholder = true;
                    if (Divider.Enable && Has_Valid_Plan) {
                        //calculates actual
                        try {
                            // Computes the frequency after one step using the default step mode.
                            Si538xDCOSteppedValue Step_Counts = Divider.Calc_To_Step(Si_Out, 1, default(Si538xDCOStepMode));
                            Stepped_Frequencies.Add(Format_Frequency(Step_Counts.Step_Frequency));
                            Use_Placeholder = false;
                        } catch (Exception ex) {
                            EPK.DZ(ex, YUF.ZZ(117293), Si_Out.Name);
                        }
                    }
                    if (Use_Placeholder)
                        Stepped_Frequencies.Add(YUF.ZZ(12038));
                }
                Output_Names_Text.Text = QGL.LZ(Output_Names, YUF.ZZ(117370));
                Output_Frequencies_Text.Text = QGL.LZ(Output_Frequencies, YUF.ZZ(117370));
                Stepped_Frequencies_Text.Text = QGL.LZ(Stepped_Frequencies, YUF.ZZ(117370));
            }
            else {
                // Without outputs every column is cleared, and only the frequency column shows a
                // message.
                Output_Names_Text.Text = Stepped_Frequencies_Text.Text = Info_Text.Text = Step_Pct_Actual_Text.Text = "";
                Output_Frequencies_Text.Text = YUF.ZZ(117373);
            }
        }

        private String Format_Frequency(RationalFraction Value) {
            // Used for both listed and stepped frequencies, so the two columns share one format.
            return Value.ToFreqString(default, default(RationalFraction.HOL), 4);
        }
    }
}
