/*
 * Shows an IO pin's mode as a caption and opens Si512xIOPinEdit in a managed popup to change it.
 * Bind looks up the named pin in the design's meta data, hides the control when there is no such
 * pin, sets the caption and subscribes to the pin's property changes. Each opening first collapses
 * editor buttons that the design or pin cannot support, then rebinds the editor to the pin. Any
 * pin property change refreshes the caption and closes the popup.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Si512xPart = Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xPart;
using NotifyPropertyChanged = Com.ValmeRix.Timing.Misc.NotifyPropertyChanged;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace A
{
	internal class Si512xIOPinPopupEdit : PopupEditControlWithManager<Si512xIOPinEdit>
	{
		private Si512xDesign si512x_design;

		private Si512xIOPin io_pin;
		public Si512xIOPinPopupEdit()
        {
            base.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
        }

        public void Bind(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design, string pin_name)
        {
            // A non-Si512x design returns before any field is assigned, so the previous design and
            // pin stay in place.
            Si512xDesign new_design = design as Si512xDesign;
            if (new_design == null)
            {
                return;
            }
            si512x_design = new_design;
            io_pin = (si512x_design as Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign).Meta.IO_Pin(pin_name);
            // The control is hidden when the design has no pin of that name. The caption and
            // subscription are then skipped.
            WPFExtensionMethods.SetVisible(this, io_pin != null);
            if (io_pin == null)
            {
                return;
            }
            Update_Caption();
            ((NotifyPropertyChanged)io_pin).Add_PropertyChanged_Weak_Handler(Clock_Mode_PropertyChanged);
        }

        /// <summary>
        /// This runs for any pin property change. Hiding after the refresh means choosing a mode
        /// closes the popup.
        /// </summary>
        private void Clock_Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Caption();
            base.Manager.Hide();
        }

        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            // Visibility is settled before the editor's Bind, which then recomputes its enables,
            // so the editor is complete when shown.
            Update_Visibility();
            base.Manager.Control.Bind(io_pin, XUZ.ZZ(841));
        }

        /// <summary>
        /// Each check can only collapse a button, so a button stays visible only if no check rules
        /// it out. FSEL_Button, for example, goes when the design lacks frequency select, when the
        /// pin lacks FSEL, or when the pin is output-only.
        /// </summary>
        private void Update_Visibility()
        {
            if (!(si512x_design as Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign).Meta.Can_Perform_Freq_Select)
            {
                base.Manager.Control.FSEL_Button.Visibility = Visibility.Collapsed;
            }
            if (!(si512x_design as Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign).Meta.Can_Perform_Sread_Spectrum)
            {
                base.Manager.Control.Output_Clock_Button.Visibility = Visibility.Collapsed;
            }
            if (!io_pin.Meta.Can_Power_Down)
            {
                base.Manager.Control.Power_Down_Button.Visibility = Visibility.Collapsed;
            }
            if (!io_pin.Meta.Can_FSEL)
            {
                base.Manager.Control.FSEL_Button.Visibility = Visibility.Collapsed;
            }
            // Output-only pins keep just Input_Button and the two FDC buttons, that is Unused,
            // Out_Clk and Ref_Clk.
            if (io_pin.Meta.Only_Output)
            {
                base.Manager.Control.Output_Clock_Button.Visibility = Visibility.Collapsed;
                base.Manager.Control.FSEL_Button.Visibility = Visibility.Collapsed;
                base.Manager.Control.OE_Button.Visibility = Visibility.Collapsed;
                base.Manager.Control.Power_Down_Button.Visibility = Visibility.Collapsed;
            }
            // Pins limited to clock output also lose the Ref_Clk button, which Si512xIOPinEdit
            // disables for them as well.
            if (io_pin.Meta.Only_Clock_Output)
            {
                base.Manager.Control.FDC_Neg_Button.Visibility = Visibility.Collapsed;
            }
        }
        private void Update_Caption()
        {
            if (io_pin == null)
            {
                return;
            }
            // With no default case, a mode outside these seven leaves the previous caption
            // unchanged. The SS_On and Ref_Clk captions use text numbers that differ from the
            // editor's button labels.
            switch (io_pin.Pin_Mode)
            {
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Unused:
                    base.Caption = XUZ.ZZ(7311);
                    break;
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Freq_Select:
                    base.Caption = XUZ.ZZ(7350);
                    break;
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Out_Enable:
                    base.Caption = XUZ.ZZ(7324);
                    break;
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.SS_On:
                    base.Caption = XUZ.ZZ(8207);
                    break;
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Power_Down:
                    base.Caption = XUZ.ZZ(7329);
                    break;
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Out_Clk:
                    base.Caption = XUZ.ZZ(7404);
                    break;
                case Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Ref_Clk:
                    base.Caption = XUZ.ZZ(8218);
                    break;
            }
        }
    }
}
