/*
 * Drives the input clock selection panel for one PLL. Bind fills the description text, lock icons,
 * combo box, priority list and radio buttons from the PLL configuration, and the radio handlers
 * write the user's choices back. Bind must run before any handler, since the other members read
 * PLL_Config. A No_Save counter stops the write-back while Bind is setting the controls itself.
 * Mode_Update shows the automatic or manual groups, Manual_Mode_Update enables the software combo
 * box, and reordering the priority list renumbers each input's priority.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using System;
using System.Linq;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Collections.Generic;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.InputSelect
{
    /// <summary>
    /// Interaction logic for Si55xxInputClockSelectionControl.xaml
    /// </summary>
    public partial class Si55xxInputClockSelectionControl : UserControl
    {
        #region Public Methods

        public Si55xxInputClockSelectionControl()
        {
            InitializeComponent();

            Priority_Control.OrderChanged += Priority_Control_OrderChanged;
        }

        public Si55xxDesign Design
        {
            get { return PLL_Config.Design; }
        }

        public Si55xxPLLConfig PLL_Config
        {
            get { return m_PLL_Config; }
            private set { m_PLL_Config = value; }
        }
        private Si55xxPLLConfig m_PLL_Config;

        /// <summary>
        /// True when the PLL supports pin-based input selection. It picks the description bullet,
        /// which combo box gets bound, and which manual group Mode_Update shows.
        /// </summary>
        bool Show_Input_Select_Pins
        {
            get { return PLL_Config.Is_Feature_Available(Si55xxPLLFeature.PinBasedInputSelect); }
        }

        public void Bind(Si55xxPLLConfig pll)
        {
            PLL_Config = pll;

            // A null PLL disables the whole control and shows a placeholder message, and
            // PLL_Config is left null.
            if (pll == null)
            {
                Img_Mode_is_Fixed.Visibility = Visibility.Collapsed;
                this.IsEnabled = false;
                Doc_Description.Mode = DynamicFlowDocument.ContentMode.Text;
                Doc_Description.Markup = "[Invalid PLL]";
                return;
            }
            this.IsEnabled = true;

            string pll_name = PLL_Config.User_Name;

            IEnumerable<Si55xxInputConfig> in_configs = PLL_Config.Inputs.Used_Clocks();
            int num_inputs = in_configs.Count();
            string inputs_list_str = in_configs.Select(x => x.Name).To_Quoted_List();

            // The three calls pair the fixed-value query for select mode, auto revert and manual
            // mode with the lock image and the controls for that setting.
            UIUtils.Set_Lock_Status(PLL_Config.Input_Clock_Select.Select_Mode_Fixed_Value(), Img_Mode_is_Fixed, Radio_Mode_Manual, Radio_Mode_Automatic);
            UIUtils.Set_Lock_Status(PLL_Config.Input_Clock_Select.Auto_Revert_Fixed_Value(), Img_Fallback_is_Fixed, Stkp_Fallback_Radio);
            UIUtils.Set_Lock_Status(PLL_Config.Input_Clock_Select.Manual_Mode_Fixed_Value(), Img_Manual_Type_is_Fixed, Radio_Manual_Mode_Pin, Radio_Manual_Mode_Software, Cmbe_Input_Select, Cmbe_Input_Select_2);

            StrBuilder sb = new StrBuilder();
            sb.AppendLine("<Paragraph>");
            {
                sb.AppendLine("The input clock selection determines which clock input drives the PLL.");
                sb.AppendLine("It can take input from <Bold>{0}</Bold> clock input(s): {1}.", num_inputs, inputs_list_str);
            }
            // Parts with several PLLs name the PLL in the sentence, and single-PLL parts say "The
            // device" instead.
            if (PLL_Config.Design.Part.Num_PLLs > 1)
            {
                sb.AppendLine(pll_name);
            }
            else
            {
                sb.AppendLine(@"The device");
            }
            sb.AppendLine(" can accept its input from one of two sources:");
            if (Show_Input_Select_Pins)
            {
                sb.AppendLine("  • the input selection pins; or");
            }
            else
            {
                sb.AppendLine("  • manual override via device registers on the serial interface; or");
            }
            sb.AppendLine("  • automatic revert as controlled by the device's logic.");
            if (PLL_Config.Is_Feature_Available(Si55xxPLLFeature.INPUT_CLK_SEL_ORDER))
            {
                sb.AppendLine($@"In the case of automatic revert, clock loss of signal determines which input should take priority.  A clock associated with a lower priority number must be present for a clock with a higher priority number to become active.");
            }
            Doc_Description.Mode = DynamicFlowDocument.ContentMode.Text;
            Doc_Description.Markup = sb.ToString();
            Doc_Description.Margin = new Thickness(-10, 0, 0, 0);   // pull it over near the left margin

            (Show_Input_Select_Pins ? Cmbe_Input_Select : Cmbe_Input_Select_2).Bind(Design, PLL_Config.ID, PLL_Config.Input_Clock_Select, Si55xxInputClockSelect.Manual_Default_Input_Name_Key);

            // Setting IsChecked below can raise Checked handlers such as Radio_Checked. While
            // No_Save is above zero, Button_Save_Click returns at once, so half-updated controls
            // are not written back to the configuration.
            ++No_Save;

            IEnumerable<Si55xxInputClockPLLConfig> priority_configs = PLL_Config.Inputs.Used_Configs_Sorted_By_Priority();
            Priority_Control.Set(priority_configs);

            switch (PLL_Config.Input_Clock_Select.Select_Mode)
            {
                case Si55xxInputClockSelect.SelectMode.Manual:
                    Radio_Mode_Manual.IsChecked = true;
                    break;
                case Si55xxInputClockSelect.SelectMode.Automatic:
                    Radio_Mode_Automatic.IsChecked = true;
                    break;
                default:
                    // Any select mode other than Manual or Automatic throws.
                    throw new Exception($@"Unknown mode of {PLL_Config.Input_Clock_Select.Select_Mode}");
            }

            if (PLL_Config.Input_Clock_Select.Manual_Mode == Si55xxInputClockSelect.ManualMode.Pin)
                Radio_Manual_Mode_Pin.IsChecked = true;
            else
                Radio_Manual_Mode_Software.IsChecked = true;

            // The two check boxes mirror the same flag with opposite values.
            Chk_Prefer_Selected_Source.IsChecked = PLL_Config.Input_Clock_Select.Auto_Revert;
            Chk_Dont_Prefer_Selected_Source.IsChecked = !(PLL_Config.Input_Clock_Select.Auto_Revert);

            Mode_Update();
            Manual_Mode_Update();

            --No_Save;
        }

        #endregion

        #region Non-Public Properties

        /// <summary>
        /// Counter that suppresses saving; user changes are saved only while it is zero.
        /// </summary>
        int No_Save = 0;

        #endregion

        #region Event Handlers

        /// <summary>
        /// This is called when you select which mode (Manual vs Automatic), Which Pin (revert behaviour) OR
        /// which fallback behaviour (auto-revert vs stay with what we've selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            // Saving first updates the stored modes and group visibility, and then the manual-type
            // controls are refreshed.
            Button_Save_Click();
            Manual_Mode_Update();
        }

        void Priority_Control_OrderChanged(object sender, EventArgs e)
        {
            // Priorities are reassigned from 1 in the order the control now lists the inputs. For
            // a list of B, A, C, input B gets 1, A gets 2 and C gets 3.
            int priority = 1;
            foreach (Si55xxInputClockPLLConfig priority_config in Priority_Control.Get<Si55xxInputClockPLLConfig>())
                priority_config.Priority = priority++;
        }

        #endregion

        #region Non-Public Methods

        void Button_Save_Click()
        {
            if (No_Save > 0)
                return;

            // Auto revert is read from the prefer-selected-source box alone, and its opposite box
            // is not read.
            PLL_Config.Input_Clock_Select.Auto_Revert = Chk_Prefer_Selected_Source.GetChecked();

            Si55xxInputClockSelect.SelectMode mode;
            // The manual type is written only in manual mode and defaults to Register unless the
            // pin radio is checked. In automatic mode the stored manual type is left as it was.
            if (Radio_Mode_Manual.GetChecked())
            {
                mode = Si55xxInputClockSelect.SelectMode.Manual;
                Si55xxInputClockSelect.ManualMode manual_mode = Si55xxInputClockSelect.ManualMode.Register;
                if (Radio_Manual_Mode_Pin.GetChecked())
                    manual_mode = Si55xxInputClockSelect.ManualMode.Pin;
                PLL_Config.Input_Clock_Select.Manual_Mode = manual_mode;
            }
            else
            {
                mode = Si55xxInputClockSelect.SelectMode.Automatic;
            }
            PLL_Config.Input_Clock_Select.Select_Mode = mode;
            Mode_Update();
        }

        /// <summary>
        /// Set visibility for manual order and automatic order based on the operating mode
        /// </summary>
        void Mode_Update()
        {
            // In automatic mode the automatic order and fallback groups show. Otherwise one manual
            // group shows: the select-order group when pins are available, or the manual input
            // group when they are not.
            bool is_auto = PLL_Config.Input_Clock_Select.Select_Mode == Si55xxInputClockSelect.SelectMode.Automatic;
            bool show_select_pins = Show_Input_Select_Pins;

            UIUtils.Set_Visible(is_auto, Grp_Automatic_Order, Grd_Fallback);

            UIUtils.Set_Visible(!is_auto & show_select_pins, Grp_Manual_Select_Order);
            UIUtils.Set_Visible(!is_auto && !show_select_pins, Grp_Manual_Input);
        }

        void Manual_Mode_Update()
        {
            Cmbe_Input_Select.IsEnabled = Radio_Manual_Mode_Software.GetChecked();
            // The tip flag is set on both manual radios when neither is checked, which marks that
            // a manual type still has to be chosen.
            bool show_input_tip = !(Radio_Manual_Mode_Pin.GetChecked() || Radio_Manual_Mode_Software.GetChecked());
            Radio_Manual_Mode_Software.Input_Needed = Radio_Manual_Mode_Pin.Input_Needed = show_input_tip;
        }
        #endregion
    }

}
