/*
 * Shows one Si5332 clock output's frequency as text. Bind by name looks the output up in the
 * design and does nothing if the name is not found. Bind by config stores the output, subscribes a
 * weak property-changed handler and fills the text at once. The handler refreshes the text only
 * when the frequency or mode changes. In Normal mode the text is a fixed label that depends on
 * profile state; otherwise it is the reference clock string for buffered outputs or the output's
 * own frequency, both in Hz with 4 as the final argument.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	internal partial class Si5332AdvancedClockPanelCommon : UserControl
	{
        /// <summary>
        /// Set only by Bind, and read by Update_Text, so Update_Text must not run before a
        /// successful Bind.
        /// </summary>
        Si5332ClockOutputConfig Clock_Config;

        public Si5332AdvancedClockPanelCommon()
		{
			this.InitializeComponent();
		}

        public void Bind(Si5332Design design,string name)
        {
            Si5332ClockOutputConfig clock=design.Config.Outputs.Find_By_Name(name);
            // An unknown name leaves the panel unbound and its text unchanged.
            if(clock==null) return;
            Bind(clock);
        }

        public void Bind(Si5332ClockOutputConfig clock)
        {
            this.Clock_Config=clock;

            this.Clock_Config.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);

            Update_Text();
        }

        void Clock_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if(propertyChangedEventArgs.PropertyName==ClockFrequency.Frequency_Key||
                propertyChangedEventArgs.PropertyName==Com.ValmeRix.Timing.Device.Data.ClockConfig.Mode_Key)
                    Update_Text();
        }

        private void Update_Text()
        {
            // Normal mode is checked first, so a buffered output in Normal mode still shows the
            // profile label rather than a frequency.
            if(Clock_Config.Mode==ClockConfigMode.Normal)
                Text_Frequency.Text=Clock_Config.Design.Meta.Is_Master_And_Outputs_In_Profile?"Set profile":"Taken";
            else
            {
                if(Clock_Config.Is_Buffered)
                    Text_Frequency.Text=Clock_Config.Design.Meta.Get_Reference_Clock_String(Clock_Config,RationalFraction.FormatMode.Delete_Trailing_Zeros_OLD,RationalFraction.HOL.Hz,4);
                else Text_Frequency.Text=Clock_Config.Frequency.ToFreqString(RationalFraction.FormatMode.Delete_Trailing_Zeros_OLD,RationalFraction.HOL.Hz,4);
            }
        }
    }
}
