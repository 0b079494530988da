/*
 * Builds the input-selection panel for a Si533x design. InputControl binds a check box to profile
 * 0 and passes the design, with a decoded input name, to InputPinCombo. InputPinControl looks up
 * that input and watches the design's Misc settings. When the watched property changes, it
 * rebuilds its items. It offers CKIN2 and CKIN1 while profile 0 has Enable_ZDM set, and otherwise
 * shows an empty, disabled list.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Win32;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// Combo box over Si533xClockInputPin values. Bind must run before Update_Items or
    /// Design_PropertyChanged, since both read clock_design.
    /// </summary>
    internal class InputPinControl : ComboEditControl<Si533xClockInputPin>, IBindClock<Si533xDesign>
    {
        public InputPinControl()
        {
        }

        /// <summary>
        /// Binds to the input straight away without checking the ZDM flag, so Bind follows this
        /// with Update_Items to apply the flag.
        /// </summary>
        public void Bind_Input(Si533xClockInputConfig input)
        {
            input_config = input;

            Bind_Pins();
        }

        public void Bind(Si533xDesign design, string clock_name)
        {
            var input = design.Config.Inputs[clock_name];

            // With an unknown input name nothing is stored or subscribed, so later Misc changes
            // never reach this control.
            if (input == null)
            {
                return;
            }

            clock_design = design;

            // Subscribed before the first Update_Items so that later changes to the Misc settings
            // rebuild the list.
            clock_design.Config.Misc.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);

            Bind_Input(input);

            Update_Items();
        }

        private void Bind_Pins()
        {
            // Only these two pins are offered, CKIN2 first. SDI and XA_XB have captions but are
            // never in this list.
            Si533xClockInputPin[] enabled = new Si533xClockInputPin[] { Si533xClockInputPin.CKIN2, Si533xClockInputPin.CKIN1 };

            // The combo's value is a property of input_config, named by a runtime-decoded string.
            Bind(input_config, EncodedStrings.Decode("cxMcX9MpKeRmPGCdY6n9RQ=="), enabled, false, false);
        }

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == EncodedStrings.Decode("ehDhRLMiPngbUHhTof1QkPCc9n9T3xD2ewZx3ZSN9SM="))
            {
                Update_Items();
            }
        }

        private void Update_Items()
        {
            // Each rebuild starts from no binding, whichever branch ran last.
            Unbind();

            // Only profile 0 decides which pins are offered.
            if (clock_design.Config.Misc.Profiles[0].Enable_ZDM)
            {
                Bind_Pins();

                IsEnabled = true;
            }
            else
            {
                Unbind();

                // An empty item list with a null selection, and the control is disabled, so no pin
                // can be chosen while ZDM is off.
                Init(new Si533xClockInputPin[] {}, false, false, null);

                IsEnabled = false;
            }

        }

        /// <summary>
        /// The none state and the empty state show the same decoded caption.
        /// </summary>
        protected override String Caption_For_None(ComboEditCaptionMode mode) { return EncodedStrings.Decode("UD8UoiBWMVu3/okLnAz0Rg=="); }
        protected override String Caption_For_Empty(ComboEditCaptionMode mode) { return EncodedStrings.Decode("UD8UoiBWMVu3/okLnAz0Rg=="); }

        /// <summary>
        /// Maps each of the four known pins to its own decoded caption. Any other value falls back
        /// to the base class caption.
        /// </summary>
        protected override String Caption_Fixed(ComboEditCaptionMode mode, Si533xClockInputPin item)
        {
            if(item == Si533xClockInputPin.SDI)
            {
                return EncodedStrings.Decode("qXsdDoBWgtowdf8hSiZafQ==");
            }
            else if(item == Si533xClockInputPin.XA_XB)
            {
                return EncodedStrings.Decode("s/SHl6kD2jMI4oHMq/dIyg==");
            }
            else if(item == Si533xClockInputPin.CKIN1)
            {
                return EncodedStrings.Decode("p+xPOq5WN1hD7MSHR9sYYw==");
            }
            else if(item == Si533xClockInputPin.CKIN2)
            {
                return EncodedStrings.Decode("v1JS/R8dhSp8IDtR6mZn3A==");
            }

            return base.Caption_Fixed(mode, item);
        }

        Si533xClockInputConfig input_config;

        Si533xDesign clock_design;

        /// <summary>
        /// Explicit interface member that forwards to the control's own Tag.
        /// </summary>
        object IBindClock<Si533xDesign>.Tag { get { return Tag; } set { Tag = value; } }
    }

    /// <summary>
    /// Interaction logic for InputControl.xaml
    /// </summary>
    internal partial class InputControl : UserControl
    {
        public InputControl()
        {
            InitializeComponent();
        }

        public void Bind_Design(Si533xDesign design)
        {
            this.design = design;

            // The check box edits a property of profile 0, named by a decoded string.
            EnableZdmCheck.Bind(design.Config.Misc.Profiles[0], EncodedStrings.Decode("dp7rLymoDJQNk/xNM7KjoQ=="));

            // Passes the whole design, and the combo resolves the named input itself.
            InputPinCombo.Bind(design, EncodedStrings.Decode("FEP357+fpboBbXTdXNfLDA=="));
        }

        Si533xDesign design;
    }
}
