/*
 * Provides a radio-button editor for the mode of one Si512x IO pin, with seven Si512xIOPinMode
 * choices each labelled with two text lines. Bind stores the pin, relabels one button for pad 9 on
 * an Si5328 design, ties the binder to the given pin property, then sets the enables. On other
 * parts pads 2 and 9 constrain each other. While pad 9 is in Out_Clk, pad 2 cannot choose Ref_Clk.
 * While pad 2 is in Ref_Clk, pad 9 cannot choose Out_Clk. The blocked button's second line then
 * refers to the other pad's pin number.
 */
using Com.ValmeRix.Timing.Misc;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace A
{
	/// <summary>
	/// Si512xIOPinEdit.xaml 的互動邏輯
	/// </summary>
	public partial class Si512xIOPinEdit : UserControl, IComponentConnector
	{
		/// <summary>
		/// Holds the pin last passed to Bind. Update_Enables reads its meta data and design, so
		/// Bind sets it first.
		/// </summary>
		public Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPin Pin;

		private Com.ValmeRix.Timing.WPF.Misc.RadioButtonWithTextWrapBinder<Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode> Binder = new Com.ValmeRix.Timing.WPF.Misc.RadioButtonWithTextWrapBinder<Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode>();
        public Si512xIOPinEdit()
        {
            // This creates the named buttons from the XAML, which the Add calls and text
            // assignments below need.
            InitializeComponent();
            Binder.Add(Input_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Unused);
            Binder.Add(OE_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Out_Enable);
            Binder.Add(Power_Down_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Power_Down);
            Binder.Add(FSEL_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Freq_Select);
            // Go by the mode, not the button name: Output_Clock_Button selects SS_On,
            // FDC_Pos_Button selects Out_Clk and FDC_Neg_Button selects Ref_Clk.
            Binder.Add(Output_Clock_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.SS_On);
            Binder.Add(FDC_Pos_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Out_Clk);
            Binder.Add(FDC_Neg_Button, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Ref_Clk);
            Input_Button.Text1 = XUZ.ZZ(7311);
            OE_Button.Text1 = XUZ.ZZ(7324);
            Power_Down_Button.Text1 = XUZ.ZZ(7329);
            FSEL_Button.Text1 = XUZ.ZZ(7350);
            Output_Clock_Button.Text1 = XUZ.ZZ(7383);
            FDC_Pos_Button.Text1 = XUZ.ZZ(7404);
            FDC_Neg_Button.Text1 = XUZ.ZZ(7429);
            Input_Button.Text2 = XUZ.ZZ(7460);
            OE_Button.Text2 = XUZ.ZZ(7662);
            Power_Down_Button.Text2 = XUZ.ZZ(7769);
            FSEL_Button.Text2 = XUZ.ZZ(7872);
            Output_Clock_Button.Text2 = XUZ.ZZ(7981);
            FDC_Pos_Button.Text2 = XUZ.ZZ(6731);
            FDC_Neg_Button.Text2 = XUZ.ZZ(6549);
        }

        public void Bind(Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPin pin, string property_name)
        {
            this.Pin = pin;
            if (this.Pin.Pad_Number == 9)
            {
                // The explicit cast throws InvalidCastException if Pin.Design is not this
                // SingleDeviceDesign type.
                if (((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xPartFamilyService, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xConfig, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xRegmapRevision, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xDeviceRevision, global::Si512xField, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>)this.Pin.Design).Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5328)
                {
                    FDC_Pos_Button.Text1 = XUZ.ZZ(6419);
                }
            }
            this.Binder.Bind(this.Pin, property_name);
            // Enables are computed after the new pin is stored and bound.
            Update_Enables();
        }

        /// <summary>
        /// Bind is the only caller here, and the popup calls Bind before each opening. The state of
        /// the partner pad is therefore read again at every opening.
        /// </summary>
        private void Update_Enables()
        {
            // As a baseline, the Ref_Clk button is off for pins whose meta data allows only clock
            // output. The pad 2 branch below can also turn it off.
            FDC_Neg_Button.IsEnabled = !Pin.Meta.Only_Clock_Output;
            // The pad 2 and pad 9 cross-check applies to every part except the Si5328.
            if (((Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xPartFamilyService, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xConfig, Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xRegmapRevision, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xDeviceRevision, global::Si512xField, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>)Pin.Design).Part_ID != Com.ValmeRix.Timing.Device.Misc.PartID.Si5328)
            {
                if (Pin.Pad_Number == 2)
                {
                    Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPin si512xIOPin = (Pin.Design as Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign).Config.IO_Pins.Find_By_Pad_Number(9);
                    // Pad 2 loses Ref_Clk while pad 9 is in Out_Clk. The second line becomes
                    // HYL.BZ's result from the Ref_Clk description and pad 9's pin number.
                    if (si512xIOPin.Pin_Mode == Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Out_Clk)
                    {
                        FDC_Neg_Button.IsEnabled = false;
                        FDC_Neg_Button.Text2 = HYL.BZ(XUZ.ZZ(6468), new object[] { XUZ.ZZ(6549), si512xIOPin.Pin_Number });
                    }
                    else
                    {
                        FDC_Pos_Button.IsEnabled = true;
                        FDC_Neg_Button.Text2 = XUZ.ZZ(6549);
                    }
                }
                else if (Pin.Pad_Number == 9)
                {
                    Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPin si512xIOPin2 = (Pin.Design as Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign).Config.IO_Pins.Find_By_Pad_Number(2);
                    // This mirrors the pad 2 case: Out_Clk is blocked while pad 2 is in Ref_Clk.
                    // Otherwise it is re-enabled with its plain description.
                    if (si512xIOPin2.Pin_Mode == Com.ValmeRix.Timing.Device.Si512x.Data.Si512xIOPinMode.Ref_Clk)
                    {
                        FDC_Pos_Button.IsEnabled = false;
                        FDC_Pos_Button.Text2 = HYL.BZ(XUZ.ZZ(6468), new object[] { XUZ.ZZ(6731), si512xIOPin2.Pin_Number });
                    }
                    else
                    {
                        FDC_Pos_Button.IsEnabled = true;
                        FDC_Pos_Button.Text2 = XUZ.ZZ(6731);
                    }
                }
            }
        }
    }
}
