/*
 * Hosts the design page for the Si533x parts and the pin-function editors it uses.
 * Si533xDesignControl creates the part-specific design control on the first Bind, adds it to its
 * panel and passes every Bind on to it. Si533xPinControl adds one grid row per configured pin, and
 * each row binds its own pin. Si533xPinFunctionEditControl rebuilds its choices and enabled state
 * whenever its pin's Control_Function changes. Pin_Function_Info turns a set of controlled
 * functions into newline-separated description text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    internal partial class Si533xDesignControl : UserControl, ISi533xDesignControl
    {
        private Si533xDesign _design;
        /// <summary>
        /// Stays null until the first successful Bind, and it being non-null stops later Binds from
        /// creating the control or editing the notes again.
        /// </summary>
        private ISi533xDesignControl _design_control;
        public Si533xDesignControl()
        {
            InitializeComponent();
        }

        public void Bind(Si533xDesign design)
        {
            _design = design;
            if (_design_control == null)
            {
                // For an unsupported part this throws before anything is assigned or added, so the
                // field stays null and the next Bind tries again.
                Create_And_Add_Design_Control();
                Remove_VDDOD();
            }
            _design_control.Bind(design);
        }

        private void Create_And_Add_Design_Control()
        {
            if (_design.Part_ID == PartID.si5332)
                _design_control = new Si5332DesignControl();
            else if (_design.Part_ID == PartID.si5330)
                _design_control = new Si5330DesignControl();
            else
                throw new InvalidOperationException("Unsupported device");
            DesignControlPanel.Children.Add((UserControl) _design_control);
        }

        private void Remove_VDDOD()
        {
            // Only si5330 changes the notes: the VDDOD note item is removed and the first two
            // notes are rewritten for its fixed-output case.
            if (_design.Part_ID == PartID.si5330)
            {
                var result = NotesList.ListItems.Remove(VDDOD_note_item);
                Note1_Run.Text = " all output clocks have a fixed 25 MHz LVPECL format.";
                Note2_Run.Text = " the SEL0, SEL1, and SEL2 pins must be configured with internal pull downs to ground.";
            }
        }
    }

    /// <summary>
    /// Holds a fixed set of pin-controlled functions and builds their combined description text on
    /// demand.
    /// </summary>
    internal class Pin_Function_Info
    {
        public Pin_Function_Info(params Si533xPinControlledFunction[] functions)
        {
            Functions = functions;
        }

        public Si533xPinControlledFunction[] Functions { get; private set; }

        public string Info
        {
            get { return Get_Info(); }
        }

        /// <summary>
        /// Rebuilt on every read of Info, with one line per function in array order. For example,
        /// OOF then LOS gives the out-of-range line, a newline and the loss-of-signal line, and an
        /// empty set gives an empty string.
        /// </summary>
        private string Get_Info()
        {
            var list = new List<string>();
            foreach (var function in Functions)
                list.Add(Info_Stub(function));
            return string.Join(Environment.NewLine, list);
        }

        private string Info_Stub(Si533xPinControlledFunction function)
        {
            switch (function)
            {
                case Si533xPinControlledFunction.Alarm_Status:
                    return "Holds the status until one of the COR or OOF bits are 0.";
                case Si533xPinControlledFunction.OOF:
                    return "Indicates if the XA/XB Period is out of range.";
                case Si533xPinControlledFunction.COR:
                    return "Indicates if a change has been observed on the CKIN input clock.";
                case Si533xPinControlledFunction.Status_Real_Time:
                    return "Real time representation of the ANY badge or alarm status as well as other status bits that are not badged or alarmed.";
                case Si533xPinControlledFunction.Host_Status_Real_Time:
                    return "Real time representation of the Host status as read in the Live Status Registers. This does not include status which is not host AVAIL.";
                case Si533xPinControlledFunction.Summary_COR_Badge:
                    return "A selection of the COR channels that are badged.";
                case Si533xPinControlledFunction.Summary_OOF_Alarm:
                    return "A selection of the OOF channels that are alarmed.";
                case Si533xPinControlledFunction.Summary_LOS_Badge:
                    return "A selection of the LOS pins that are badged.";
                case Si533xPinControlledFunction.Summary_LOS_Alarm:
                    return "A selection of the LOS pins that are alarmed.";
                case Si533xPinControlledFunction.LOS:
                    return "Indicates a loss of signal on the input clock.";
                // Functions without a description fall back to the enum member's name.
                default:
                    return function.ToString();
            }
        }
    }

    internal partial class Si533xPinControl : UserControl
    {
        public Si533xPinControl()
        {
            InitializeComponent();
        }

        public void Bind(Si533xDesign design)
        {
            // Dispatcher processing is suspended until the using block ends, so the grid is filled
            // as one batch.
            using (Dispatcher.DisableProcessing())
            {
                // Pins start at grid row 1, and this loop never touches row 0. Each pin appends a
                // 36-high row and a control spanning two columns to whatever the grid already
                // holds.
                var row = 1;
                foreach (var pin in design.Config.Misc.Pins)
                {
                    RootGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(36)});
                    var pin_control = new Si533xPinControlControl();
                    Grid.SetRow(pin_control, row++);
                    Grid.SetColumnSpan(pin_control, 2);
                    RootGrid.Children.Add(pin_control);
                    pin_control.HorizontalAlignment = HorizontalAlignment.Left;
                    pin_control.Bind(pin);
                }
            }
        }
    }

    public class Si533xPinFunctionEditControl : ComboEditControl<Si533xPinControlledFunction>
    {
        private Si533xPinConfig _pin;

        public Si533xPinFunctionEditControl()
        {
            Auto_Set_Input_Needed = false;
        }

        public void Bind(Si533xPinConfig pin)
        {
            _pin = pin;
            _pin.Add_PropertyChanged_Weak_Handler(Pin_PropertyChanged);
            Rebind();
        }

        private void Pin_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only a change of Control_Function triggers a rebuild, which keeps the one-item list
            // of a locked pin equal to its current function.
            if (args.PropertyName == "Control_Function")
                Rebind();
        }

        private void Rebind()
        {
            var available_functions = _pin.Available_Functions;
            var design = _pin.Design;
            // For Si5334 and Si5342, package index 12 (with 2 or 3 profiles) and index 19 (with 3
            // profiles only) are locked: the list shrinks to the current function and the combo is
            // disabled. For example, with 2 profiles index 19 stays enabled with all available
            // functions. Other parts leave IsEnabled unchanged.
            if (design.Part_ID == PartID.Si5334 || design.Part_ID == PartID.Si5342)
            {
                if (design.Config.Misc.Number_Of_Profiles == 3)
                {
                    if (_pin.Package_Index == 12 || _pin.Package_Index == 19)
                    {
                        available_functions = new[] {_pin.Control_Function};
                        IsEnabled = false;
                    }
                    else IsEnabled = true;
                }
                else if (design.Config.Misc.Number_Of_Profiles == 2)
                {
                    if (_pin.Package_Index == 12)
                    {
                        available_functions = new[] {_pin.Control_Function};
                        IsEnabled = false;
                    }
                    else IsEnabled = true;
                }
                else IsEnabled = true;
            }

            Bind(_pin, "Control_Function", available_functions, false, false);
        }

        /// <summary>
        /// Uses the UI_Name from Si533xGlobals.Control_Function_Info when the function has an
        /// entry, and otherwise the base class caption.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si533xPinControlledFunction item)
        {
            Si533xGlobals.ControlFunctionInfo info;
            if (Si533xGlobals.Control_Function_Info.TryGetValue(item, out info))
                return info.UI_Name;
            return base.Caption_Fixed(mode, item);
        }
    }
}
