/*
 * Lays out up to three clock outputs of a design as rows, each with a label and three editors, and
 * defines combo editors for slew rate, driver strength and termination type. Bind looks up the
 * named outputs and binds each row that has an output. Setting Number_Of_Outputs in Bind triggers
 * the row layout, and Output_Index drives the default labels. The slew rate and driver strength
 * editors subscribe to property changes and rebuild their choices when the relevant mode changes,
 * so the allowed values follow the current mode.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace A
{
    /// <summary>
    /// Interaction logic for OutputGroupControl.xaml
    /// </summary>
    internal partial class OutputGroupControl : UserControl
    {
        #region Safety copies of fields

        private Si5332Design design;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Changing this value reruns the row layout. WPF calls the callback only when the new
        /// value differs from the old one, so setting the same count again does nothing.
        /// </summary>
        public static DependencyProperty Number_Of_Outputs_Property = DependencyProperty
            .Register(SIA.ZZ(13242), typeof(int), typeof(OutputGroupControl),
                new FrameworkPropertyMetadata(default(int), FrameworkPropertyMetadataOptions.None,
                    (d, e) => ((OutputGroupControl) d).Number_Of_Outputs_Changed(e)));

        [Category("ValmeRix")]
        [Description("This is displayed in VS.NET property editor")]
        public int Number_Of_Outputs
        {
            get { return (int) GetValue(Number_Of_Outputs_Property); }
            set { SetValue(Number_Of_Outputs_Property, value); }
        }

        protected void Number_Of_Outputs_Changed(DependencyPropertyChangedEventArgs args)
        {
            Update_ControsTo_Output_List();
        }

        public static DependencyProperty Output_Index_Property = DependencyProperty
            .Register(SIA.ZZ(13277), typeof(int), typeof(OutputGroupControl),
                new FrameworkPropertyMetadata(default(int), FrameworkPropertyMetadataOptions.None,
                    (d, e) => ((OutputGroupControl) d).Output_Index_Changed(e)));

        [Description("Output index, if index is '1' the labels will read OUT1A, OUT1B, ...")]
        [Category("ValmeRix")]
        public int Output_Index
        {
            get { return (int) GetValue(Output_Index_Property); }
            set { SetValue(Output_Index_Property, value); }
        }

        protected void Output_Index_Changed(DependencyPropertyChangedEventArgs args)
        {
            UpdateLabels();
        }

        #endregion

        public OutputGroupControl()
        {
            InitializeComponent();

            // The default is 0, so this assignment raises Output_Index_Changed and fills all three
            // labels before any output is bound. Bind later replaces the labels of the rows it
            // binds with user names.
            Output_Index = -1;
        }

        public void Bind(Si5332Design design, params string[] output_names)
        {
            this.design = design;

            var outputs = design.Config.Outputs.Find_By_Names(output_names);
            // For example, names that match two outputs change the count from 0 to 2. Through
            // Update_ControsTo_Output_List, this shows row 2 and hides row 3 before the rows are
            // bound below.
            Number_Of_Outputs = outputs.Length;
            // When no outputs match, the whole group is collapsed and no editor is bound.
            if(Number_Of_Outputs == 0)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            // Row 1 is always bound once any output is found. In each row, the first two editors
            // get the output and the third gets its format.
            label1.Content = outputs[0].User_Name;
            Output1_Edit_A.Bind(outputs[0]);
            Output1_Edit_B.Bind_Output(outputs[0]);
            Output1_Edit_C.Bind_Format(outputs[0].Format);
            if(outputs.Length > 1)
            {
                LabelOut2.Content = outputs[1].User_Name;
                Output2_Edit_A.Bind(outputs[1]);
                Output2_Edit_B.Bind_Output(outputs[1]);
                Output2_Edit_C.Bind_Format(outputs[1].Format);
            }
            if(outputs.Length > 2)
            {
                LabelOut3.Content = outputs[2].User_Name;
                Output3_Edit_A.Bind(outputs[2]);
                Output3_Edit_B.Bind_Output(outputs[2]);
                Output3_Edit_C.Bind_Format(outputs[2].Format);
            }

        }

        /// <summary>
        /// Rows are handled from the bottom up: row 3 needs at least 3 outputs and row 2 at least
        /// 2. A hidden row's height drops to Auto so it takes no space, while a shown row gets a
        /// fixed height of 31.
        /// </summary>
        private void Update_ControsTo_Output_List()
        {
            if(Number_Of_Outputs < 3)
            {
                row_3.Height = new GridLength(1.0, GridUnitType.Auto);
                Set_Visibility(Visibility.Collapsed, LabelOut3, Output3_Edit_A, Output3_Edit_B, Output3_Edit_C);
            }
            else
            {
                row_3.Height = new GridLength(31.0);
                Set_Visibility(Visibility.Visible, LabelOut3, Output3_Edit_A, Output3_Edit_B, Output3_Edit_C);
            }

            if(Number_Of_Outputs < 2)
            {
                row_2.Height = new GridLength(1.0, GridUnitType.Auto);
                Set_Visibility(Visibility.Collapsed, LabelOut2, Output2_Edit_A, Output2_Edit_B, Output2_Edit_C);
            }
            else
            {
                row_2.Height = new GridLength(31.0);
                Set_Visibility(Visibility.Visible, LabelOut2, Output2_Edit_A, Output2_Edit_B, Output2_Edit_C);
            }
        }

        /// <summary>
        /// All three rows use one format string with Output_Index and a per-row suffix. Row 1 gets
        /// a suffix only when there is more than one output. Number_Of_Outputs is read at the
        /// moment Output_Index changes, so at construction it is still 0 and row 1 gets the empty
        /// suffix.
        /// </summary>
        private void UpdateLabels()
        {
            label1.Content = string.Format(SIA.ZZ(15790), Output_Index, Number_Of_Outputs > 1 ? SIA.ZZ(5214) : string.Empty);
            LabelOut2.Content = string.Format(SIA.ZZ(15790), Output_Index, SIA.ZZ(5211));
            LabelOut3.Content = string.Format(SIA.ZZ(15790), Output_Index, SIA.ZZ(15805));
        }

        private void Set_Visibility(Visibility visibility, params UIElement[] elements)
        {
            foreach(var UIElem in elements)
                UIElem.Visibility = visibility;
        }
    }

    internal partial class SlewRateComboEdit : ComboEditControl<Si5332ClockOutputFormatSlewRate>
    {
        #region Safety copies of fields

        Si5332ClockOutputConfig clock;

        #endregion
        
        public SlewRateComboEdit()
        {
            
        }

        /// <summary>
        /// Returns without binding when no output has this name. Otherwise it stores the output,
        /// subscribes to its property changes and sets the initial state.
        /// </summary>
        public void Bind_Output(Si5332Design design, string output_name)
        {
            var clock = design.Config.Outputs.Find_By_Name(output_name);

            if(clock == null)
                return;

            this.clock = clock;
            this.clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);

            Update_State();
        }

        /// <summary>
        /// Only a change to the clock's mode matters here; other property changes are ignored.
        /// </summary>
        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if(propertyChangedEventArgs.PropertyName == ClockConfig.Mode_Key)
                Update_State();
        }

        protected override string Caption_For_Empty(ComboEditCaptionMode mode)
        {
            return SIA.ZZ(10501);
        }

        /// <summary>
        /// This relies on clock being set, so it is reached only after a successful Bind_Output. An
        /// unused output gets an empty, disabled list that needs no input. Any other mode passes
        /// the format to XR and re-enables the control.
        /// </summary>
        private void Update_State()
        {
            if(clock.Mode == ClockConfigMode.Unused)
            {
                Unbind();
                Init(new Si5332ClockOutputFormatSlewRate[0], false);
                Combo_Edit.SelectedIndex = 0;
                Input_Needed = false;
                IsEnabled = false;
            }
            else
            {
                XR(clock.Format);
                IsEnabled = true;
            }
        }
    }

    internal class DriverStrengthComboEdit : ComboEditControl<Si5332OutputFormatStrength>
    {
        Si5332ClockOutputConfig clock;

        public DriverStrengthComboEdit()
        {
        }

        /// <summary>
        /// This editor subscribes to the output's format rather than to the output itself, because
        /// the allowed strengths are chosen from the format's mode.
        /// </summary>
        public void Bind_Output(Si5332ClockOutputConfig clock)
        {
            this.clock = clock;
            this.clock.Format.Add_PropertyChanged_Weak_Handler(Format_PropertyChanged);

            Update_Items();
        }

        /// <summary>
        /// Only a change to the format mode can alter the allowed strengths.
        /// </summary>
        private void Format_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch(args.PropertyName)
            {
                case ClockOutputFormat.Mode_Key:
                    Update_Items();
                    break;
            }
        }

        private void Update_Items()
        {
            // Every case replaces this array. LVDS gives one element holding the enum's default
            // value, CML gives Normal and High, and every other mode gives only Low.
            var items = new Si5332OutputFormatStrength[0];
            switch(clock.Format.Mode)
            {
                case OutputModeID.LVDS:
                    items = new Si5332OutputFormatStrength[1];
                    break;
                case OutputModeID.CML:
                    items = new[] {Si5332OutputFormatStrength.Normal, Si5332OutputFormatStrength.High};
                    break;
                default:
                    items = new[] {Si5332OutputFormatStrength.Low};
                    break;
            }

            // The control is enabled only when there is a real choice, which among these cases
            // means CML.
            IsEnabled = items.Length >= 2;
            // An out-of-range strength is reset to the first allowed one before binding. For
            // example, switching from CML with High selected to a mode other than LVDS sets Low.
            if(!items.Contains(clock.Format.Driver_Strength))
                clock.Format.Driver_Strength = items[0];

            Bind(clock.Format, SIA.ZZ(18248), items);
        }

        /// <summary>
        /// Captions are given for the three named strengths; any other value falls back to the base
        /// caption.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332OutputFormatStrength item)
        {
            switch(item)
            {
                case Si5332OutputFormatStrength.High:
                    return SIA.ZZ(18279);
                case Si5332OutputFormatStrength.Low:
                    return SIA.ZZ(18288);
                case Si5332OutputFormatStrength.Normal:
                    return SIA.ZZ(18313);
            }

            return base.Caption_Fixed(mode, item);
        }
    }

    public class TerminationTypeComboEdit : ComboEditControl<Si5332ClockTerminationType>
    {
        public TerminationTypeComboEdit()
        {
        }

        /// <summary>
        /// Every format gets the same two choices and no change handler is added, so this list does
        /// not depend on the output mode.
        /// </summary>
        public void Bind_Format(Si5332ClockOutputFormat format)
        {
            Bind(format, SIA.ZZ(17970), new []{ Si5332ClockTerminationType.SelfBiased, Si5332ClockTerminationType.VDD_Bias });
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332ClockTerminationType item)
        {
            switch(item)
            {
                case Si5332ClockTerminationType.SelfBiased: return SIA.ZZ(18330);
                case Si5332ClockTerminationType.VDD_Bias: return SIA.ZZ(18347);
            }

            return base.Caption_Fixed(mode, item);
        }

    }
}
