/*
 * Panel that shows one input profile of an Si5332 or Si5338 design. Bind picks the input whose
 * Index equals Profile, hands it to the child pages, and listens for its input type changing so
 * the info page can be refreshed. The output resync and two-input pages are bound only while
 * First_Bind is true, after which the flag is cleared, so set it before the first Bind call. For
 * the Si5338 the clock-source parts are collapsed and their grid tracks sized to content.
 */
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.WPF.Info;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc.Info;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.Si533x
{
    /// <summary>
    /// Interaction logic for _533x_Si5332_Si5338_Inputs_Control_Panel.xaml
    /// </summary>
    internal partial class _533x_Si5332_Si5338_Inputs_Control_Panel : UserControl, IBind_Si533x_Design
    {
        public _533x_Si5332_Si5338_Inputs_Control_Panel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Profile: 0 for p0, 1 for p0/1
        /// </summary>
        public int Profile { get; set; } = 0;
        public bool First_Bind { get; set; }

        /// <summary>
        /// Input matched by the last Bind call; Input_PropertyChanged reads it, and the handler is
        /// attached only to this clock.
        /// </summary>
        private Si533xClockInputConfig input_clock;

        public void Bind(Si533xDesign des)
        {
            Si533xClockInputConfig clock;

            clock = des.Config.Inputs.Items
                .FirstOrDefault(x => x.Index == this.Profile);

            // Runs before the null check, so a part other than Si5338 or Si5332 throws even when
            // no input matches the profile.
            this.Bind_Pin_Frequency_533x_Si5332_Si5338(des.Part_ID);

            if (clock != null)
            {
                this.input_clock = clock;
                this.Single_Clock_Input_Page.Bind(clock);
                this.Input_Mode_Combo_Edit.Bind(clock);
                this._533x_Si5332_Si5338_3_4_Inputs_Page.Bind(des, clock.Name);
                this.Input_Info_Page.Bind(des, clock);
                this.Input_Profile_Page.Bind(des, clock.Name, this.Profile);
                this.input_clock.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
            }

            if (First_Bind == true)
            {
                // Each profile owns four outputs: Profile 0 selects indices 0 through 3, and
                // Profile 1 selects indices 4 through 7.
                var outs = des.Config.Outputs.Items.Where(x => x.Index >= this.Profile * 4 && x.Index < this.Profile * 4 + 4);
                this.resyncSource_533x_Si5332_Si5338_Inputs_Page.Bind(outs.ToArray());
                this._533x_Si5332_Si5338_Two_Inputs_Clock_Page.Bind(des, this.Profile);

                // Cleared so later Bind calls skip the output pages.
                First_Bind = false;
            }

            if(des.Part_ID == PartID.Si5338)
            {
                // Auto sizes these tracks to their content, so the children collapsed below take
                // no space.
                this._1_2_Inputs_Spot_Column_Definition.Width = GridLength.Auto;
                this._3_4_Inputs_Spot_Column_Definition.Width = GridLength.Auto;
                this._1_2_3_4_Inputs_Clock_Source_Row_Definition.Height = GridLength.Auto;

                this._1_ClockInputSrc.Visibility = Visibility.Collapsed;
                this.Clock_Source_Selection_Text_Block.Visibility = Visibility.Collapsed;
                this._533x_Si5332_Si5338_3_4_Inputs_Page.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows the pin frequency ranges of the part
        /// </summary>
        /// <param name="Si533X"></param>
        private void Bind_Pin_Frequency_533x_Si5332_Si5338(PartID Si533X)
        {
            if (Si533X == PartID.Si5338)
            {
                pin3_Frequency_Text_Block.Text = "5338: 10 MHz";
                pin6_Frequency_Text_Block.Text = "5338: 10 MHz";
            }
            else if (Si533X == PartID.Si5332)
            {
                pin3_Frequency_Text_Block.Text = "5332: 10 – 710 MHz";
                pin6_Frequency_Text_Block.Text = "5332: 10 – 350 MHz";
            }
            else throw new InvalidOperationException("unknown part");
        }

        /// <summary>
        /// Only an input type change refreshes the info page; other property changes on the clock
        /// are ignored.
        /// </summary>
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == Si533xClockInputConfig.Input_Type_Key)
            {
                this.Input_Info_Page.Bind(this.input_clock.Design, this.input_clock);
            }
        }
    }
}
