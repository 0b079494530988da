/*
 * Shows Xo, IN0 and IN1 radio buttons that choose the input source for one or more clock outputs
 * sharing a single selector. Update_Design stores the outputs, hides IN0 and IN1 for one part ID,
 * and checks the button matching the first output's source. It also subscribes weakly to the first
 * output and to the design's config and misc settings. Checking a button writes the chosen source
 * to every stored output, and a change to the first output's Input_Source re-syncs the buttons,
 * with a counter blocking the write-back while that sync runs. Input or package type changes
 * recompute which buttons are enabled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using DevExpress.Xpf.Core;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.TableForms
{
    /// <summary>
    /// Interaction logic for OutputClockInputSelection.xaml
    /// </summary>
    internal partial class OutputClockInputSelection : UserControl
    {
        public OutputClockInputSelection()
        {
            InitializeComponent();

            Xo.Checked += Radio_Button_OnChecked;
            IN0.Checked += Radio_Button_OnChecked;
            IN1.Checked += Radio_Button_OnChecked;

        }


        /// <summary>
        /// Nonzero while Set_Selected_Input sets IsChecked from the model, so the Checked events it
        /// raises return without writing the source back to the outputs.
        /// </summary>
        private int _Guard;
        /// <summary>
        /// The outputs driven together; the first one supplies the design and the source shown.
        /// Null until Update_Design runs, and the members that read it assume it has been set.
        /// </summary>
        private Si5332ClockOutputConfig[] _Outputs;

        private Si5332Design Design
        {
            get
            {
                return _Outputs[0].Design;
            }
        }

        public void Update_Design(params Si5332ClockOutputConfig[] outputs)
        {
            _Outputs = outputs;

            Set_Visibility();

            Set_Selected_Input(this,new EventArgs());

            // Only the first output is watched, so a source change made elsewhere on any other
            // output does not update the buttons.
            _Outputs[0].Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
            Design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
            Design.Config.Misc.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            Set_Enable_Status();
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == Si5332Config.Inputs_Key ||
                args.PropertyName == "Package_Type")
            {
                Set_Enable_Status();
            }
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Input_Source")
            {
                Set_Selected_Input(this, new EventArgs());
            }
        }



        private void Radio_Button_OnChecked(object sender, RoutedEventArgs args)
        {
            if (_Guard > 0)
                return;

            RadioButtonWithTextWrap radioButtonWithTextWrap = (RadioButtonWithTextWrap)sender;
            // A sender that matches none of the three buttons keeps this default of In.
            Si5332InputSource InputSource = Si5332InputSource.In;

            if (radioButtonWithTextWrap == IN1)
                InputSource = Si5332InputSource.IN1;
            else if (radioButtonWithTextWrap == Xo)
                InputSource = Si5332InputSource.Xo;
            else if (radioButtonWithTextWrap == IN0)
                InputSource = Si5332InputSource.In0;

            Set_Channel_Input(InputSource);
        }

        /// <summary>
        /// Hide the IN0 and IN1 selections for Si5332_G_Updated parts
        /// </summary>
        private void Set_Visibility()
        {
            // Only this part ID hides them; other parts keep the visibility set in XAML, and
            // nothing here makes the buttons visible again.
            if (Design.Part_ID == PartID.Si5332_G_Updated)
            {
                IN1.Visibility = Visibility.Collapsed;
                IN0.Visibility = Visibility.Collapsed;
            }
        }

        private void Set_Enable_Status()
        {
            Si5332ClockInputConfig config = Design.Config.Inputs[0];
            Si5332ClockInputConfig config1 = Design.Config.Inputs[1];

            // Xo follows input 0's mode and IN0 follows input 1's, with a missing input 1 leaving
            // IN0 enabled; IN1 is enabled only when some input pin selects BAW as its control
            // function.
            Xo.IsEnabled = config.Mode != Si5332ClockInputMode.Disabled;
            IN0.IsEnabled = config1 == null ? true : config1.Mode != Si5332ClockInputMode.Disabled;
            IN1.IsEnabled = Design.Config.Misc.Input_Pins.Any(p => p.Control_Function_Selection == Si5332PinControlledSelection.BAW);

        }

        private void Set_Selected_Input(object sender, EventArgs args)
        {
            _Guard++;

            // Example: a source of Xo checks Xo, whose Checked event reaches the handler while
            // _Guard is 1, so nothing is written back; None unchecks all three buttons; any other
            // value leaves the buttons unchanged.
            if (_Outputs[0].Input_Source == Si5332InputSource.IN1)
                IN1.IsChecked = true;
            else if (_Outputs[0].Input_Source == Si5332InputSource.Xo)
                Xo.IsChecked = true;
            else if (_Outputs[0].Input_Source == Si5332InputSource.In0)
            {
                IN0.IsChecked = true;
            }
            else if (_Outputs[0].Input_Source == Si5332InputSource.None)
                Clear_Channel_Input();

            _Guard--;
        }

        private void Set_Channel_Input(Si5332InputSource input)
        {
            // Clearing only touches the buttons; the loop below still writes the source, None
            // included, to every output.
            if (input == Si5332InputSource.None)
                Clear_Channel_Input();

            foreach (var output in _Outputs)
            {
                output.Input_Source = input;
            }
        }

        private void Clear_Channel_Input()
        {
            IN1.IsChecked = false;
            Xo.IsChecked = false;
            IN0.IsChecked = false;
        }
    }
}
