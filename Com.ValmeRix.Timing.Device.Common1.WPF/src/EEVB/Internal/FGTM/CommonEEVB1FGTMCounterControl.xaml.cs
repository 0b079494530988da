/*
 * Defines a WPF panel for the FGTM counter that keeps the controller shared with the other FGTM
 * panels and declares four nested combo editors, one per controller enum: edge, input reference,
 * mode and sample count. Each combo is filled at construction from every value of its enum and
 * starts on a fixed default, so no board read happens when it is created. Caption_Fixed gives some
 * values short uppercase captions and passes the rest to the base class. Bind must be called after
 * construction, because only it sets the controller field.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal.FGTM
{
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
	using Com.ValmeRix.Timing.WPF.Controls;
	using Com.ValmeRix.Timing.WPF.Misc;
	using System;
	using System.Linq;

	public partial class CommonEEVB1FGTMCounterControl : CommonEEVB1UserControl
	{
        #region Member data

        /// <summary>
        /// Null until Bind runs; the constructor leaves it unset.
        /// </summary>
        FGTMController fgtm_controller;

        #endregion Member data

        #region Initialization

        public CommonEEVB1FGTMCounterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the controller shared with the other panels; the control does not create it.
        /// </summary>
        public void Bind(ICommonEEVBAPI1 api, FGTMController fgtm_controller)
        {
            // Hands the API's board object to the base Bind, cast to IEVB; a board object not of
            // that type throws InvalidCastException here, before the controller is stored.
            this.Bind((Com.ValmeRix.Timing.Device.IO.IEVB)(api.EVB));
            this.fgtm_controller = fgtm_controller;
        }
        #endregion Initialization

        /// <summary>
        /// Each nested combo lists every value of its enum and starts on a fixed default; values
        /// without a fixed caption fall back to the base caption.
        /// </summary>
        private class ComboType: ComboEditControl<FGTMController.Edge>
        {
            public ComboType() 
            {
                // Enum.GetValues returns the values sorted by their underlying numbers, so that is
                // the order the combo lists them in.
                var choices = Enum.GetValues(typeof(FGTMController.Edge)).Cast<FGTMController.Edge>();
                // The last argument is the initial selection: Positive, regardless of how the
                // board is set.
                this.Init(choices, false, false, FGTMController.Edge.Positive);
            }

            protected override string Caption_Fixed(ComboEditCaptionMode mode, FGTMController.Edge item)
            {
                // Shortened caption for the combo width.
                if (item == FGTMController.Edge.CONSTANT_PEAK)
                {
                    return "CONST PEAK";
                }
                if (item == FGTMController.Edge.Positive)
                {
                    return "POSITIVE";
                }
                // Any value not matched above, such as an edge other than CONSTANT_PEAK or
                // Positive, gets the base class caption.
                return base.Caption_Fixed(mode, item);
            }
        }

        private class ComboInput: ComboEditControl<FGTMController.InputReference>
        {
            public ComboInput()
            {
                var choices = Enum.GetValues(typeof(FGTMController.InputReference)).Cast<FGTMController.InputReference>();
                // Starts on SINGLE_ENDED; SYSCLK and SINGLE_ENDED get fixed captions, and any
                // other reference uses the base caption.
                this.Init(choices, false, false, FGTMController.InputReference.SINGLE_ENDED);
            }

            protected override string Caption_Fixed(ComboEditCaptionMode mode, FGTMController.InputReference item)
            {
                if (item == FGTMController.InputReference.SYSCLK)
                {
                    return "SYSCLK";
                }
                if (item == FGTMController.InputReference.SINGLE_ENDED)
                {
                    return "SINGLE ENDED";
                }
                return base.Caption_Fixed(mode, item);
            }
        }

        private class ComboMode : ComboEditControl<FGTMController.Mode>
        {
            public ComboMode()
            {
                var choices = Enum.GetValues(typeof(FGTMController.Mode)).Cast<FGTMController.Mode>();
                // Starts on COUNTER, again a fixed default rather than a value read back from the
                // controller.
                this.Init(choices, false, false, FGTMController.Mode.COUNTER);
            }

            protected override string Caption_Fixed(ComboEditCaptionMode mode, FGTMController.Mode item)
            {
                if (item == FGTMController.Mode.COUNTER)
                {
                    return "COUNTER";
                }
                if (item == FGTMController.Mode.TIME_INTERVAL_ANALYZER)
                {
                    // Short caption for the time interval analyzer mode.
                    return "TIA";
                }
                return base.Caption_Fixed(mode, item);
            }
        }

        private class ComboSamples : ComboEditControl<FGTMController.NumberOfSamples>
        {
            public ComboSamples()
            {
                var choices = Enum.GetValues(typeof(FGTMController.NumberOfSamples)).Cast<FGTMController.NumberOfSamples>();
                // Eight samples is the starting choice, not a value read from the board.
                this.Init(choices, false, false, FGTMController.NumberOfSamples.Samples_8);
            }

            /// <summary>
            /// Three sample counts have fixed captions; for example Samples_32 shows as 32 SAMPLES,
            /// while any other member falls through to the base caption.
            /// </summary>
            protected override string Caption_Fixed(ComboEditCaptionMode mode, FGTMController.NumberOfSamples item)
            {
                if (item == FGTMController.NumberOfSamples.Samples_8)
                {
                    return "8 SAMPLES";
                }
                if (item == FGTMController.NumberOfSamples.Samples_32)
                {
                    return "32 SAMPLES";
                }
                if (item == FGTMController.NumberOfSamples.Samples_64)
                {
                    return "64 SAMPLES";
                }
                return base.Caption_Fixed(mode, item);
            }
        }
    }
}
