/*
 * Two interrupt-flag panels built on Si538xINTRUserControl attach their XAML sticky-flag
 * checkboxes to a design. Each Bind runs the base binding first. It then passes each checkbox with
 * one or two integer indices to the inherited Bind_LOS, Bind_OOF, Bind_LOL, Bind_HOFR and Bind_CAL
 * helpers. The Si5391 panel also pairs its CMOS LOS checkboxes with entries of the design's input
 * list. It passes an extra flag, computed from the PLL at index 3, to its index-3 bindings. Bind
 * can only be called after the constructor, because InitializeComponent creates the checkboxes it
 * uses.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace A {
#pragma warning disable CS1591
	/// <summary>
	/// Interaction logic for Si5391INTRUserControl.xaml
	/// </summary>
    [DesignTimeVisible(false)]
	internal partial class Si5391INTRUserControl : Si538xINTRUserControl {
		public Si5391INTRUserControl() {
			// Creates the named checkboxes that Bind reads, so it must run before Bind.
			this.InitializeComponent();
		}

        public override void Bind(Si538xDesign design) {
            base.Bind(design);

            //Bind the LOS Sticky Bit.
            this.Bind_LOS(this.LosOutputSticky0_Check, 0);
            this.Bind_LOS(this.LosOutputSticky1_Check, 1);
            this.Bind_LOS(this.LosOutputSticky2_Check, 2);
            // Only this last LOS binding passes the extra true argument; the other three use the
            // helper's shorter form.
            this.Bind_LOS(this.LosOutputSticky3_Check, 3, true);

            //Bind the LOS Valid Sticky Bit.
            this.Bind_LOS_CMOS(this.LosXaValidSticky0_Check, 0, design.Config.Inputs[3]);
            this.Bind_LOS_CMOS(this.LosXaValidSticky1_Check, 1, design.Config.Inputs[4]);

            //Bind the OOF Sticky Bit.
            this.Bind_OOF(this.OofXaSticky0_Check, 0);
            this.Bind_OOF(this.OofXaSticky1_Check, 1);
            this.Bind_OOF(this.OofXtalSticky_Check, 2);

            // Example: the PLL at index 3 is used and has no 1 Hz input, which gives true; if that
            // PLL is unused the result is false whatever its input.
            bool lacks1HzIn = design.Config.PLLs[3].Is_Used && !design.Config.PLLs[3].Has_1Hz_Input;

            //Bind the LOL Sticky Bit.
            this.Bind_LOL(this.LolPfdSticky0_Check, 0, 0);
            this.Bind_LOL(this.LolXaXbSticky0_Check, 1, 1);
            // The derived flag goes only to bindings whose indices are both 3: this one, the 1 Hz
            // hold flag and the 1 Hz CAL flag.
            this.Bind_LOL(this.LolPfdSticky1_Check, 3, 3, lacks1HzIn);

            //Bind the HOLD Flags:
            this.Bind_HOFR(this.HoldPfdSticky_Check, 0, 0);
            this.Bind_HOFR(this.Hold1HzSticky_Check, 3, 3, lacks1HzIn);

            //Bind the CAL Flags:
            this.Bind_CAL(this.Cal_Check, 0, 0);
            this.Bind_CAL(this.CalIpSticky_Check, 1, 1);
            this.Bind_CAL(this.Cal1Hz_Check, 3, 3, lacks1HzIn);
        }
    }


    /// <summary>
    /// Interaction logic for NEF.xaml
	/// </summary>
    [DesignTimeVisible(false)]
    internal partial class NEF : Si538xINTRUserControl {
        public NEF() {
            this.InitializeComponent();
        }


        public override void Bind(Si538xDesign design) {
            base.Bind(design);

            //Bind the LOS Sticky Bit.
            this.Bind_LOS(this.LosOutputSticky0_Check, 0);
            this.Bind_LOS(this.LosOutputSticky1_Check, 1);
            this.Bind_LOS(this.LosOutputSticky2_Check, 2);
            // Unlike the Si5391 panel, index 3 here gets no extra argument.
            this.Bind_LOS(this.LosOutputSticky3_Check, 3);
            
            //Bind the OOF Sticky Bit.
            this.Bind_OOF(this.OofOutputSticky0_Check, 0);
            this.Bind_OOF(this.OofOutputSticky1_Check, 1);
            this.Bind_OOF(this.OofOutputSticky2_Check, 2);
            this.Bind_OOF(this.OofOutputSticky3_Check, 3);

            //Bind the LOL Sticky Bit.
            this.Bind_LOL(this.LolXaXbSticky_Check, 0, 1);
            this.Bind_HOFR(this.HoldStickySticky_Check, 0, 1);
        }
    }
#pragma warning restore CS1591
}
