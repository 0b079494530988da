/*
 * Supplies one row of a WPF list view of clock outputs and shows this output's crosstalk against
 * the other rows. A static constructor loads the shared gripper and crosstalk-indicator templates
 * once. Describe_Layout then builds the row's cells, most of them as lambdas that read the output
 * config when the cell is evaluated. The indicator's image and opacity both come from
 * Get_Crosstalk_Rollup. That method gathers the Data of every CrosstalkOutputListViewItem in the
 * same list view and caches the result by item count. The name cell takes its text from the design
 * output at this row's own index in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using Com.ValmeRix.Timing.WPF.Inline;
using Com.ValmeRix.Timing.Device.Data;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;

namespace A {
    internal class CrosstalkOutputListViewItem : PelsaRelViewItem<IDesignCrosstalkativeClockOutputConfig> {
        #region fields
        private readonly System.Windows.Controls.ListView List_View;
        private readonly ISingleDeviceDesignWithPlan Single_Device_Design;
        private readonly bool Show_Gripper;
        /// <summary>
        /// Item count at the last crosstalk computation. It starts at 0, so the first read against
        /// a non-empty list view forces a computation.
        /// </summary>
        private int Number_Of_Items_In_List_View;
        /// <summary>
        /// Cached result of Compute_Crosstalk, returned unchanged until the item count differs from
        /// Number_Of_Items_In_List_View.
        /// </summary>
        private CrosstalkRollup Crosstalk_Rollup;

        private static readonly DataTemplate gripper_template;
        private static readonly DataTemplate crosstalk_indicator_template;
        #endregion fields

        #region constructors
        public CrosstalkOutputListViewItem(System.Windows.Controls.ListView list_view, ISingleDeviceDesignWithPlan single_device_design, IDesignCrosstalkativeClockOutputConfig config, bool show_gripper) : base(config) {
            this.List_View = list_view;
            this.Single_Device_Design = single_device_design;
            this.Show_Gripper = show_gripper;

            this.Number_Of_Items_In_List_View = 0;
            // Seeds a rollup with state None and score 0. Until a computation runs, including when
            // the list view holds no items, the indicator shows the no-crosstalk image.
            this.Crosstalk_Rollup = new CrosstalkRollup(this.Data, CrosstalkState.None, 0);
        }
        /// <summary>
        /// Runs once before first use of the type, so every row shares the same two template
        /// instances and their resource entries. If a key is missing or not a DataTemplate, the
        /// 'as' cast yields null, the next assignment throws, and type initialization fails.
        /// </summary>
        static CrosstalkOutputListViewItem() {
            ResourceDictionary dictionary = new ResourceDictionary() { Source = new Uri(JEK.BHJ("MOKN", "IMFN", "KCIN", "SDPB", new byte[] { 224, 22, 64, 3, 63, 13, 7, 23, 26, 26, 65, 25, 12, 20, 63, 10, 186, 45, 182, 1, 182, 17, 184, 14, 172, 17, 184, 5, 170, 14, 160, 17 }), UriKind.RelativeOrAbsolute) };

            gripper_template = dictionary[JEK.BHJ("LCHM", "JHKM", "JOON", "MOLD", new byte[] { 214, 1, 56, 19 })] as DataTemplate;
            gripper_template.Resources[JEK.ZZ(45650)] = MT.WZ(JEK.ZZ(45699));

            crosstalk_indicator_template = dictionary[JEK.BHJ("HEAB", "JHKM", "CINA", "OJFE", new byte[] { 174, 25, 209, 3, 219, 11, 201, 12, 204, 13 })] as DataTemplate;
            crosstalk_indicator_template.Resources[JEK.ZZ(45755)] = MT.WZ(JEK.ZZ(45796));
            crosstalk_indicator_template.Resources[JEK.ZZ(45861)] = MT.WZ(JEK.ZZ(45904));
        }
        #endregion constructors

        #region properties
        public string Crosstalk_Indicator_Image_Source {
            get {
                // Default image, kept when the rollup is null or its state is None.
                string retval = JEK.BHJ("EBPG", "DHCK", "DAIE", "BIAM", new byte[] { 11, 13, 4, 10, 9, 26, 4, 20, 1, 11, 8, 9, 6, 8, 0, 11, 73 });
                CrosstalkRollup rollup = this.Get_Crosstalk_Rollup();

                if(rollup != null && rollup.Crosstalk_State != CrosstalkState.None) {
                    retval = JEK.BHJ("GDGC", "FFEK", "FCLL", "FIND", new byte[] { 11, 17, 14, 13, 9, 31, 14, 24, 11, 15, 8, 13, 6, 11, 0, 14, 168 });
                }

                return retval;
            }
        }
        public double Crosstalk_Indicator_Image_Opacity {
            get {
                // Opacity stays 1 when Data is null, and for any enabled output whose rollup has
                // fundamental crosstalk or has no harmonic crosstalk.
                double retval = 1;

                if(this.Data != null) {
                    if(this.Data.Mode == ClockConfigMode.Output_Disabled) {
                        // A disabled output hides the indicator completely, whatever its
                        // crosstalk.
                        retval = 0;
                    } else {
                        CrosstalkRollup rollup = this.Get_Crosstalk_Rollup();
                        if(!rollup.Has_Fundamental_Crosstalk() && rollup.Has_Harmonic_Crosstalk()) {
                            // Only harmonic-only crosstalk is scaled by score. For example, a
                            // Total_Score of 906.24 gives 0.5 before the bounding call with 0.3
                            // and 0.6.
                            retval = rollup.Total_Score / 1812.48;
                            retval = KOL.OZ<double>(0.3, retval, 0.6);
                        }
                    }
                }

                return retval;
            }
        }
        public Visibility Gripper_Visibility {
            get {
                if(this.Show_Gripper) {
                    return Visibility.Visible;
                }
                // Hidden rather than Collapsed, so in WPF the element still takes its layout
                // space.
                return Visibility.Hidden;
            }
        }
        #endregion properties

        #region methods
        protected override List<LayoutProvider.Cell> Describe_Layout() {
            // Computed once, when the layout is described. The lambdas below capture this value
            // and do not re-read Mode each time they are evaluated.
            bool is_output_enabled = (this.Data != null) && (this.Data.Mode != ClockConfigMode.Output_Disabled);

            List<LayoutProvider.Cell> retval = new List<LayoutProvider.Cell>();
            // The gripper cell is added only for items built with show_gripper set, so such rows
            // have one more leading cell.
            if(this.Gripper_Visibility == Visibility.Visible) {
                retval.Add(LayoutProvider.Cell.Create_From_Static(string.Empty, gripper_template, null));
            }

            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("KAKD", "HHEM", "KAHC", "IHGb", new byte[] { 227, 34, 56, 15, 70, 11, 206, 14, 14, 9, 16, 22 }), null, this.Get_Name));
            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("PON", "AMIC", "OGEG", "KDLP", new byte[] { 216, 22, 44, 6, 79, 1, 212, 2, 53, 9 }), null, () => this.Coalesce(is_output_enabled, this.Get_Freq_Str(this.Data.Frequency))));
            // The Format null test guards the dereference of Mode_String_Short inside the same
            // lambda.
            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("HPOI", "DMEF", "ENHG", "HLDL", new byte[] { 213, 26, 56, 27, 78, 5, 209, 18, 17, 14 }), null, () => this.Coalesce(this.Data.Format != null, this.Data.Format != null ? this.Data.Format.Mode_String_Short : null)));
            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("FLHE", "HFCC", "PEMB", "BGFE", new byte[] { 210, 29, 65, 12 }), null, () => this.Data.Name));
            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("LDEO", "GCKC", "FFCA", "JAO", new byte[] { 200 }), null, () => this.Data.Mode));
            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("IBPG", "GEAJ", "PBOF", "AEJI", new byte[] { 207, 25, 42, 21, 17, 4, 215, 14, 47, 2, 10, 12 }), null, () => this.Coalesce(is_output_enabled, this.Get_Integration_Bandwidth())));
            // The indicator cell's value is the rollup itself, so the indicator template binds to
            // the shared cached result.
            retval.Add(new LayoutProvider.Cell(this.Data, JEK.BHJ("AFBL", "BJE@", "PE_C", "KDIJ", new byte[] { 60, 8, 9, 26, 26 }), crosstalk_indicator_template, this.Get_Crosstalk_Rollup));

            return retval;
        }

        /// <summary> Returns string corresponding to Rational Fraction value,
        /// and using the units of frequency.
        /// </summary>
        /// <param name="frequency"> Frequency value. </param>
        private string Get_Freq_Str(Com.ValmeRix.Timing.Misc.RationalFraction frequency) {
            // Stays null when the RationalFraction.LA test fails, and callers then pass null on to
            // Coalesce.
            string retval = null;
            if(Com.ValmeRix.Timing.Misc.RationalFraction.LA(frequency, (Com.ValmeRix.Timing.Misc.RationalFraction)null)) {
                retval = frequency.KF(0, Units.UnitID.Hertz, Com.ValmeRix.Timing.Misc.RationalFraction.JOL.Normal, Com.ValmeRix.Timing.Misc.RationalFraction.HOL.NoSpace, 4, "");
            }

            return retval;
        }

        private string Get_Integration_Bandwidth() {
            string retval = null;
            if(this.Data != null) {
                string jitter_performance_mode_str = null;
                if(this.Data.Integration_Bandwidth_Mode == IntegrationBandwidthMode.Ultra_Low_band) {
                    jitter_performance_mode_str = JEK.BHJ("IHEJ", "BKFH", "KOGD", "BDPP", new byte[] { 24, 21, 58, 1, 65, 10, 40, 10, 59, 0, 77, 19 });
                }
                // Has a leading space. string.Format writes a null argument as empty, so without
                // Ultra_Low_band the result is just " " plus the frequency text, or a single space
                // when that text is null.
                retval = string.Format(" {0}{1}", this.Get_Freq_Str(this.Data.Integration_Bandwidth), jitter_performance_mode_str);
            }

            return retval;
        }

        private string Coalesce(bool isPlanIndexNameExists, string planIndexNameStr) {
            // Forwards to the three-argument Coalesce, adding a fixed third string.
            return this.Coalesce(isPlanIndexNameExists, planIndexNameStr, JEK.BHJ("LHLL", "GIFO", "GFHK", "Hfcf", new byte[] { 47 }));
        }

        private string Coalesce_Plan_Name(bool isPlanNameExists, string planNameStr) {
            // Passes null as the second argument and the plan name as the third.
            return this.Coalesce(isPlanNameExists, (string)null, planNameStr);
        }

        private CrosstalkRollup Get_Crosstalk_Rollup() {
            if(this.Data != null && this.List_View != null) {
                // Calculate Crosstalk State
                var ctv_clk_designs = from item in this.List_View.Items.OfType<CrosstalkOutputListViewItem>() select item.Data;

                IDesignCrosstalkativeClockOutputConfig[] ctv_clk_designs_array = ctv_clk_designs.ToArray();
                // The count is the only cache key. Edits that leave the number of rows unchanged
                // reuse the earlier rollup.
                int eval_key = ctv_clk_designs_array.Length;
                if(this.Number_Of_Items_In_List_View != eval_key) {
                    // Every row's Data, this row's included, goes to Compute_Crosstalk, so each
                    // item computes its own rollup over the whole list.
                    this.Crosstalk_Rollup = this.Data.Compute_Crosstalk(ctv_clk_designs_array, null);
                    this.Number_Of_Items_In_List_View = eval_key;
                }
            }

            return this.Crosstalk_Rollup;
        }
        private string Get_Name() {
            string retval = null;
            if(this.Data != null && this.List_View != null) {
                retval = this.Data.Name;
                // The row's position in List_View selects the design output with the same index.
                // The list order must therefore match Config.Outputs.
                int index = this.List_View.Items.IndexOf(this);
                if(index != -1) {
                    // ElementAtOrDefault returns null when the index is past the end of Outputs,
                    // and Data.Name is then kept.
                    IDesignClockOutputConfig adcoc = this.Single_Device_Design.Config.Outputs.ElementAtOrDefault(index);
                    if(adcoc != null) {
                        retval = adcoc.Name;
                    }
                }
            }
            return retval;
        }

        #endregion methods
    }
}
