/*
 * Shows a pin's frequency as a combo whose choices come from the PTP module configuration. Bind
 * stores the config, the pin index and the pin type, and subscribes to the config's
 * PropertyChanged. On each change, Config_PropertyChanged picks the input or output pin, rebinds
 * the combo to that pin's Frequency property with the list from Get_Frequencies, and enables the
 * control only when the pin is enabled. Nothing is bound until the config raises its first change
 * after Bind. A ClockType other than Input or Output throws NotSupportedException.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Controls
{
    public class PTPModuleFrequencyStringComboEdit : ComboEditControl<string>
    {

        // External Controllers
        private PTPModuleConfig _config;
        private int _pin_index;
        private ClockType _type;




        public PTPModuleFrequencyStringComboEdit()
        {

            // Lets the editor reject typed values that are not among the items supplied by
            // Get_Frequencies.
            this.Combo_Edit.AllowRejectUnknownValues = true;
        }



        /// <summary>
        /// Optional bind function to allow for restricted Frequency strings.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="pin_index"></param>
        /// <param name="pin_type"></param>
        public void Bind(PTPModuleConfig config, int pin_index, ClockType pin_type)
        {
            _config = config;
            _pin_index = pin_index;
            _type = pin_type;
            // The combo stays unbound until this event fires, so after Bind the list appears only
            // once the config reports a property change.
            _config.PropertyChanged += Config_PropertyChanged;
        }

        
        /// <summary>
        /// The property name in e is ignored, so any change to the config rebuilds the item list
        /// and the enabled state.
        /// </summary>
        private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {            
            switch (_type)
            {
                // Input
                case ClockType.Input:
                    {
                        // _pin_index is used as a zero-based position in Input_Pins here.
                        MxxInputConfig input_pin = _config.Input_Pins[_pin_index];

                        this.Bind(input_pin, "Frequency", Get_Frequencies(), false,false);
                        this.IsEnabled = input_pin.Enabled;
                    }
                    break;
                // Output
                case ClockType.Output:
                    {
                        MxxOutputConfig output_pin = _config.Outputs_Config.Output_Pins[_pin_index];

                            this.Bind(output_pin, "Frequency", Get_Frequencies(), false, false);                        

                        // Re-evaluated on every config change, so turning a pin on or off in the
                        // config enables or disables this editor.
                        this.IsEnabled = output_pin.Enabled;                        
                    }
                    break;

                default:
                    Show_Unsupported_Error();
                    break;
            }


        }

       

        private IEnumerable<string> Get_Frequencies()
        {
            switch (_type)
            {
                case ClockType.Input:
                    // Input frequencies take a one-based pin number, so _pin_index 0 is passed as
                    // 1.
                    return _config.Frequencies_Input(_pin_index + 1);
                   
                case ClockType.Output:
                    MxxOutputConfig output_pin = _config.Outputs_Config.Output_Pins[_pin_index];
                    // Output choices depend on the PLL the output pin currently uses, not on the
                    // pin index.
                    return _config.Frequencies_Output(output_pin.PLL);
                    
            }

            // Show_Unsupported_Error always throws, so the null return below is never reached.
            Show_Unsupported_Error();
            return null;
        }

        private void Show_Unsupported_Error()
        {

            throw new NotSupportedException("Unhandled ComboEdit element in " + typeof(PTPModuleFrequencyStringComboEdit).Name);
            
        }


    }
}
