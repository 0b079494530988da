/*
 * Combo box for choosing the mode of one clock input on an Si5332 or Si5338. Bind stores the input
 * and design profile 0, subscribes to both, and builds the list. The list is rebuilt whenever the
 * input's mode or input type changes, or when profile 0's ZDM flag changes. Each rebuild unbinds,
 * offers the input's allowed types (without NA when ZDM is on), and binds the selection to the
 * input's Input_Type. It then corrects that value when it is not selectable, and disables the
 * combo when only one item remains or the input is in bypass.
 */
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using ClockInputConfig = Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockInputConfig;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.Si533x.Control_Panel
{
    public class ComboTwoInputModesEdit533x5332_5338 : ComboEditControl<Si533xClockInputModeID>, IBindClock<Si533xDesign>
    {
        public ComboTwoInputModesEdit533x5332_5338()
        {
            this.Auto_Set_Input_Needed = false;
        }

        /// <summary>
        /// Defaults to false; the change callback goes to the instance method below, which does
        /// nothing, because Caption_Fixed reads the current value whenever it builds a caption.
        /// </summary>
        public static DependencyProperty Include_Single_Ended_Type_Property = DependencyProperty.Register("Include_Single_Ended_Type", typeof(bool), typeof(ComboTwoInputModesEdit533x5332_5338), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (depObj, e)=>((ComboTwoInputModesEdit533x5332_5338)depObj).Include_Single_Ended_Type_Property_Changed(e)));
        /// <summary>
        /// This is displayed in VS.NET property editor
        /// </summary>
        [Description("This is displayed in VS.NET property editor")]
        [Category("ValmeRix")]
        public bool Include_Single_Ended_Type
        {
            get { return (bool)GetValue(Include_Single_Ended_Type_Property); }
            set { SetValue(Include_Single_Ended_Type_Property, value); }
        }

        /// <summary>
        /// Is executed when Include_Single_Ended_Type is changed.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected void Include_Single_Ended_Type_Property_Changed(DependencyPropertyChangedEventArgs args)
        {
        }

        Si533xClockInputConfig clock;
        Si533xProfile profile;

        public void Bind(Si533xClockInputConfig clock)
        {
            this.clock = clock;
            // Only profile 0 is watched, whatever input is bound; mod_init_input_select_ddl_items
            // reads the same profile when filtering.
            this.profile = clock.Design.Config.Misc.Profiles[0];
            this.clock.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
            this.profile.Add_PropertyChanged_Weak_Handler(Profile_PropertyChanged);

            mod_init_input_select_ddl_items();
        }

        public void Bind(Si533xDesign design, string clock_name)
        {
            var clock = design.Config.Inputs[clock_name];
            // An unknown name returns early and leaves the combo bound to whatever it had before.
            if (clock == null) return;

            this.Bind(clock);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si533xClockInputModeID item)
        {
            switch(item)
            {
                case Si533xClockInputModeID.NA: return "N/A";
                case Si533xClockInputModeID.na: return "n/a";
                case Si533xClockInputModeID.DifferentialClock:
                    // With the flag set, the caption names the differential type explicitly.
                    if (this.Include_Single_Ended_Type == false)
                    {
                        return "Differential";
                    }
                    else return "Differential (DIFF)";
                case Si533xClockInputModeID.Xtal: return "Xtal";
                default: return base.Caption_Fixed(mode, item);
            }
        }

        /// <summary>
        /// None and empty selections share the same caption.
        /// </summary>
        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return "None";
        }

        protected override string Caption_For_Empty(ComboEditCaptionMode mode)
        {
            return "None";
        }

        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Si533xProfile.Enable_ZDM_Key)
            {
                mod_init_input_select_ddl_items();
            }
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == ClockConfig.Mode_Key || args.PropertyName == ClockInputConfig.Input_Type_Key)
            {
                mod_init_input_select_ddl_items();
            }
        }

        private void mod_init_input_select_ddl_items()
        {
            this.Unbind();

            if (this.clock.Mode == ClockConfigMode.Bypass)
            {
                // Bypass offers no modes at all and locks the combo; Input_Type is left unchanged.
                this.Init(new Si533xClockInputModeID[0], false, false, null);
                this.IsEnabled = false;
                return;
            }


            var all_input_modes = this.clock.Input_Types;

            if(this.clock.Design.Config.Misc.Profiles[0].Enable_ZDM == true)
            {
                all_input_modes
                    = all_input_modes
                        .Where(x => x != Si533xClockInputModeID.NA)
                        .ToArray();
            }

            bool is_all_input_contain_current_input
                = all_input_modes.Contains(this.clock.Input_Type);

            this.Bind(this.clock, ClockInputConfig.Input_Type_Key, all_input_modes, false, false);

            // Worked case: types {NA, Xtal} with ZDM on become {Xtal}, so the single item is
            // forced as Input_Type and the combo is disabled. With an empty list nothing is
            // assigned, so the empty array is never indexed.
            if ((all_input_modes.Length == 1) || ((is_all_input_contain_current_input == false) && all_input_modes.Any()))
            {
                this.clock.Input_Type = all_input_modes[0];
            }

            this.IsEnabled = true;
            // Enabled is set true first so the case with two or more choices ends enabled; a
            // single choice ends disabled because it cannot be changed.
            if (all_input_modes.Length == 1)
            {
                this.IsEnabled = false;
                return;
            }
            else
            {
                this.IsEnabled = true;
            }
        }
    }
}
