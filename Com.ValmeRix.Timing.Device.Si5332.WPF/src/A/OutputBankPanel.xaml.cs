/*
 * Shows one bank of up to three clock outputs from an Si5332 design. CA binds the named outputs to
 * the controls of each row and derives Number_Of_Outputs from the package type and Output_Index. A
 * change to that property runs UpdateLayoutForOutputs, which picks the rows and the bracket
 * variant to show. After binding, a handler on the Misc config recomputes the count when one
 * specific property changes. Output_Index must be set before CA, because CA reads it.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace A
{
    internal partial class OutputBankPanel : UserControl
    {
        /// <summary>
        /// Set by CA before the Misc handler is subscribed, so Misc_Config_PropertyChanged can
        /// dereference it without a null check.
        /// </summary>
        private Si5332Design design;

        public OutputBankPanel()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The change callback routes to the instance. With the default of 0 no layout branch
        /// matches, so row visibility stays as the XAML declares until the value becomes 1, 2 or 3.
        /// </summary>
        public static DependencyProperty Number_Of_Outputs_Property = DependencyProperty.Register(
                name: SIA.ZZ(13242),
                propertyType: typeof(int),
                ownerType: typeof(OutputBankPanel),
                typeMetadata:  // property metadata
                    new FrameworkPropertyMetadata(
                        0,  // defaultValue
                        FrameworkPropertyMetadataOptions.None,
                        (o, e) => ((OutputBankPanel)o).OnNumberOfOutputsChanged(e)  // propertyChangedCallback
                    )
                );

        [Category("ValmeRix")]
        [Description("Number of outputs to display")]
        public int Number_Of_Outputs
        {
            get { return (int)GetValue(Number_Of_Outputs_Property); }
            set { SetValue(Number_Of_Outputs_Property, value); }
        }
        /// <summary>
        /// WPF invokes this only when the stored value actually changes, so assigning the same
        /// count again does not rerun the layout.
        /// </summary>
        protected void OnNumberOfOutputsChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateLayoutForOutputs();
        }

        /// <summary>
        /// The change callback is empty, so changing the index after CA does not recompute
        /// Number_Of_Outputs. Only CA and the Misc handler do that.
        /// </summary>
        public static DependencyProperty Output_Index_Property = DependencyProperty.Register(
                name: SIA.ZZ(13277),
                propertyType: typeof(int),
                ownerType: typeof(OutputBankPanel),
                typeMetadata:  // property metadata
                    new FrameworkPropertyMetadata(
                        0,  // defaultValue
                        FrameworkPropertyMetadataOptions.None,
                        (o, e) => ((OutputBankPanel)o).OnOutputIndexChanged(e)  // propertyChangedCallback
                    )
                );

        [Description("Output index, if index is '1' the labels will read OUT1A, OUT1B, ...")]
        [Category("ValmeRix")]
        public int Output_Index
        {
            get { return (int)GetValue(Output_Index_Property); }
            set { SetValue(Output_Index_Property, value); }
        }
        protected void OnOutputIndexChanged(DependencyPropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// An empty name list returns before anything is touched, leaving bankControl hidden or
        /// shown as it was.
        /// </summary>
        public void CA(Si5332Design design, int index, params string[] outputNames)
        {
            if (outputNames.Length == 0)
                return;
            bankControl.Visibility = Visibility.Visible;

            // For the Si5335 part the bracket panel is removed and its column is narrowed to 6
            // units.
            if (design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5335)
            {
                bankBracketPanel.Visibility = Visibility.Collapsed;
                bankBracketColumn.Width = new GridLength(6);
            }
            this.design = design;
            // The count, and with it the row layout, is set before the outputs are looked up. If
            // none are found, the whole panel is then collapsed anyway.
            Number_Of_Outputs = Si5332Utils.Get_Num_Outputs_For_Bank(
                    this.design.Config.Misc.Package_Type,
                    Output_Index
                );

            var outputs = design.Config.Outputs.Find_By_Names(outputNames);
            if (!outputs.Any())
            {
                Visibility = Visibility.Collapsed;
                return;
            }
            // Subscribed only after at least one output was found, so a collapsed panel never
            // reacts to Misc changes.
            design.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_Config_PropertyChanged);

            firstOutputModeControl.Bind(outputs[0]);
            firstOutputClockControl.Bind(design, outputs[0]);
            firstOutputOptionsControl.Bind(outputs[0]);
            SetupCrosstalkIndicator(firstOutputCrosstalkIndicator, outputs[0]);
            firstOutputLabel.Content = outputs[0].User_Name;


            // Rows are bound from outputs.Length, but their visibility comes from
            // Number_Of_Outputs. For example, a count of 3 with two matching names shows a third
            // row whose controls are never bound.
            if (outputs.Length > 1)
            {
                secondOutputModeControl.Bind(outputs[1]);
                secondOutputClockControl.Bind(design, outputs[1]);
                secondOutputOptionsControl.Bind(outputs[1]);
                SetupCrosstalkIndicator(secondOutputCrosstalkIndicator, outputs[1]);
                secondOutputLabel.Content = outputs[1].User_Name;
            }

            if (outputs.Length > 2)
            {
                thirdOutputModeControl.Bind(outputs[2]);
                thirdOutputClockControl.Bind(design, outputs[2]);
                thirdOutputOptionsControl.Bind(outputs[2]);
                SetupCrosstalkIndicator(thirdOutputCrosstalkIndicator, outputs[2]);
                thirdOutputLabel.Content = outputs[2].User_Name;
            }

            // Receives the whole outputs array, including any entries beyond the three rows bound
            // above.
            bankControl.Initialize(design, index, outputs);
        }


        /// <summary>
        /// The output argument is not read. The indicator is collapsed here after the layout step
        /// in CA, so it stays hidden until a later count change makes UpdateLayoutForOutputs set it
        /// visible again.
        /// </summary>
        private void SetupCrosstalkIndicator(ClockOutputCrosstalkIndicatorControl indicator, Si5332ClockOutputConfig output)
        {
            Si5332Utils.Enable_Not_Released_Feature();

            indicator.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Reacts to one property name only and repeats the count formula from CA using the stored
        /// design. Any other property change is ignored.
        /// </summary>
        private void Misc_Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == SIA.ZZ(10449))
            {
                Number_Of_Outputs = Si5332Utils.Get_Num_Outputs_For_Bank(
                        design.Config.Misc.Package_Type,
                        Output_Index
                    );
            }
        }

        /// <summary>
        /// Worked case: a count of 2 shows the two-output brackets and rows one and two, and
        /// collapses row three. A count outside 1 to 3 changes nothing.
        /// </summary>
        private void UpdateLayoutForOutputs()
        {
            if (Number_Of_Outputs == 3)
            {
                SetBracketVisibility(Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible);
                SetFirstOutputVisibility(Visibility.Visible);
                SetSecondOutputVisibility(Visibility.Visible);
                SetThirdOutputVisibility(Visibility.Visible);
                SetFirstOutputVisibility(Visibility.Visible);
                SetSecondOutputVisibility(Visibility.Visible);
                SetThirdOutputVisibility(Visibility.Visible);
            }
            else if (Number_Of_Outputs == 2)
            {
                SetBracketVisibility(Visibility.Collapsed, Visibility.Visible, Visibility.Collapsed);
                SetFirstOutputVisibility(Visibility.Visible);
                SetSecondOutputVisibility(Visibility.Visible);
                SetThirdOutputVisibility(Visibility.Collapsed);
            }
            else if (Number_Of_Outputs == 1)
            {
                SetBracketVisibility(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed);
                SetFirstOutputVisibility(Visibility.Visible);
                SetSecondOutputVisibility(Visibility.Collapsed);
                SetThirdOutputVisibility(Visibility.Collapsed);
            }
        }
        /// <summary>
        /// Each bracket variant has a left and a right part, set together. For every count this
        /// class handles, exactly one pair ends up visible.
        /// </summary>
        private void SetBracketVisibility(Visibility oneOutput, Visibility twoOutputs, Visibility threeOutputs)
        {
            threeOutputBracket.Visibility = threeOutputs;
            twoOutputBracket.Visibility = twoOutputs;
            oneOutputBracket.Visibility = oneOutput;
            threeOutputRightBracket.Visibility = threeOutputs;
            twoOutputRightBracket.Visibility = twoOutputs;
            oneOutputRightBracket.Visibility = oneOutput;
        }
        private void SetFirstOutputVisibility(Visibility visibility)
        {
            firstOutputLabel.Visibility = visibility;
            firstOutputModeControl.Visibility = visibility;
            firstOutputClockControl.Visibility = visibility;
            firstOutputCrosstalkIndicator.Visibility = visibility;
            firstOutputOptionsControl.Visibility = visibility;
            // A visible row sizes to its content. A hidden row is fixed at 31 units high rather
            // than shrinking to zero.
            firstOutputRow.Height = visibility == Visibility.Visible ? new GridLength(1, GridUnitType.Auto) : new GridLength(31);
        }
        private void SetSecondOutputVisibility(Visibility visibility)
        {
            secondOutputLabel.Visibility = visibility;
            secondOutputModeControl.Visibility = visibility;
            secondOutputClockControl.Visibility = visibility;
            secondOutputCrosstalkIndicator.Visibility = visibility;
            secondOutputOptionsControl.Visibility = visibility;
            secondOutputRow.Height = visibility == Visibility.Visible ? new GridLength(1, GridUnitType.Auto) : new GridLength(31);
        }
        private void SetThirdOutputVisibility(Visibility visibility)
        {
            thirdOutputLabel.Visibility = visibility;
            thirdOutputModeControl.Visibility = visibility;
            thirdOutputClockControl.Visibility = visibility;
            thirdOutputCrosstalkIndicator.Visibility = visibility;
            thirdOutputOptionsControl.Visibility = visibility;
            thirdOutputRow.Height = visibility == Visibility.Visible ? new GridLength(1, GridUnitType.Auto) : new GridLength(31);
        }
    }
}
