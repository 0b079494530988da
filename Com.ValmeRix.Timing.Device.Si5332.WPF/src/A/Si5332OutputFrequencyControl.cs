/*
 * A frequency control for an Si5332 output that accepts input only when the output is fed from the
 * PLL. Bind runs the base bind, subscribes weak handlers to the design's misc config and top-level
 * config, then sets the initial state. Those handlers and the clock-property override call
 * Initialize_State only for selected property names. Initialize_State_Sync either enables the
 * control and shows a frequency editor that is created on first use, or disables it with a caption
 * explaining why and hides the editor.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;

namespace A
{
	public class Si5332OutputFrequencyControl : ClockFrequencyControl
	{
        /// <summary>
        /// Stays null until the first PLL-sourced state reaches Adjust_Controls; the
        /// null-conditional in Initialize_State_Sync depends on that.
        /// </summary>
        protected FrequencyTextEntryAndDisplayPopupEdit Frequency_Edit;

		public Si5332OutputFrequencyControl()
		{
		}

        /// <summary>
        /// A hard cast, so a base clock of another type throws InvalidCastException wherever this
        /// is read.
        /// </summary>
        private Si5332ClockOutputConfig Output_Clock{get{return(Si5332ClockOutputConfig)Clock;}}

		public override void Bind(ISingleDeviceDesign design,IClock clock)
		{
			base.Bind(design,clock);

            // Also a hard cast: a design that is not an Si5332Design throws here, after the base
            // bind has already run.
            Si5332Design design1=(Si5332Design)design;

            design1.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_Config_PropertyChanged);
            design1.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            Initialize_State();
		}
        
        void Config_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            // Only the inputs property triggers recomputation; other config changes are ignored.
            if(e.PropertyName==Si5332Config.Inputs_Key)
                Initialize_State();
        }

        void Misc_Config_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            if(e.PropertyName==SIA.ZZ(13504)) Initialize_State();
        }

        protected override void Clock_Property_Changed(string property_name)
        {
            base.Clock_Property_Changed(property_name);

            // The base handling runs first, then mode and two further clock properties rerun the
            // state logic.
            if(property_name==SIA.ZZ(13525)||
               property_name==ClockConfig.Mode_Key||
               property_name==SIA.ZZ(13550)) Initialize_State();
        }

        void Initialize_State()
        {
            // Waits until the UI thread has applied the state, so callers see the control updated
            // when this returns.
            UIUtils.Run_On_UI_Thread_Sync(Initialize_State_Sync);
        }

        /// <summary>
        /// The first call creates the editor with a bandwidth caption, adds it to Children and
        /// binds it. Later calls only rebind, show it and hide the disabled combo if that exists.
        /// </summary>
        protected override void Adjust_Controls()
        {
            if(Frequency_Edit==null)
            {
                Frequency_Edit=new FrequencyTextEntryAndDisplayPopupEdit{Caption_Mode=FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.Bandwidth};
                int index=Children.Add(Frequency_Edit);
                Frequency_Edit.Bind(Output_Clock);
            }
            // The as-cast yields null for a clock of another type instead of throwing.
            Frequency_Edit.Bind(Clock as Si5332ClockOutputConfig);
            Frequency_Edit.SetVisible(true);
            Combo_Special_Disabled?.SetVisible(false);
        }
        
		void Initialize_State_Sync()
		{
            if(Output_Clock.Input_Source==Si5332InputSource.PLL)
            {
			    IsEnabled=true;
                Adjust_Controls();
            }
            else
            {
                IsEnabled=false;
                // Checked in order: Normal mode first, then a clock buffer with input select 0
                // enabled, and otherwise the plain reference clock string.
                if(Output_Clock.Mode==ClockConfigMode.Normal)
                    Caption_Disabled="Set profile";
                else
                {
                    if(Output_Clock.Design.Meta.Is_Clock_Buffer&&Output_Clock.Design.Meta.Is_Input_Sel_0_Enabled)
                    {
                        if(Output_Clock.Input_Source==Si5332InputSource.Input_Sel_0)
                        {
                            // Element 0 follows "Disabled by" and element 1 follows "(input", so
                            // the returned array must have at least two entries.
                            string[] disabled=Output_Clock.Design.Meta.Get_Reference_Clock_String_With_INSEL(Output_Clock);
                            Caption_Disabled="Disabled by "+disabled[0]+" (input "+disabled[1];
                        }
                        else Caption_Disabled=Output_Clock.Design.Meta.Get_Reference_Clock_String(Output_Clock,RationalFraction.FormatMode.OmitTrailing,RationalFraction.HOL.Hz,16);
                    }
                    else Caption_Disabled=Output_Clock.Design.Meta.Get_Reference_Clock_String(Output_Clock,RationalFraction.FormatMode.OmitTrailing,RationalFraction.HOL.Hz,16);
                }
                // The disabled case uses the base layout rather than this class's override, and
                // hides the editor only if it was created earlier.
                base.Adjust_Controls();
                Frequency_Edit?.SetVisible(false);
            }
		}
	}
}
