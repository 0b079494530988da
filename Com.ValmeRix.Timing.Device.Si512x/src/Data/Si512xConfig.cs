/*
 * Stores a Si512x design's configuration (inputs, outputs, IO pins, misc settings and jitter
 * choices) as keyed values read and written through SLZ, OLZ and TLZ, and checks and writes it as
 * one unit. The design-bound constructor first attaches itself to the design, then fills in
 * defaults for every part. Check gathers the child lists' results, then adds pin rules: spread
 * spectrum needs an output clock pin, Freq_Select and SS_On cannot both be used, and a
 * reference-clock divider on pad 2 must be valid. Write sends inputs, outputs and misc settings in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using AntiDebugging;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
	[Serializable]
	[Design]
	public class Si512xConfig: DesignConfig<Si512xDesign, Si512xClockInputConfigList, Si512xClockOutputConfigList>
	{
        public static readonly string Misc_Key = StringDecoder.GetString(16540);

		public static string IO_Pins_Key;
		public static string Use_Recommended_Jitter_Key;
		public static string Jitter_Mode_Key;

		public Si512xConfig()
		{
		}

	    public Si512xConfig(Si512xDesign design) :
			base(design)
		{
            // This must come first because the next line stores IO_Pins through Design.Config, so
            // without it the pin list would not land on this object.
            Design.Config = this;
            Design.Config.IO_Pins = new Si512xIOPinList(design);
            // Both lines end in High mode, since setting Use_Recommended_Jitter also resets
            // Jitter_Mode.
            Jitter_Mode = Si512xJitterMode.High;
            Use_Recommended_Jitter = true;

            Inputs = new Si512xClockInputConfigList(design);
            Outputs = new Si512xClockOutputConfigList(design);

            Misc = new Si512xMiscConfig(design);
        }

        public Si512xIOPinList IO_Pins
        {
            get { return SLZ<Si512xIOPinList>(StringDecoder.GetString(15668)); }
            set { OLZ(StringDecoder.GetString(15668), value); }
        }

        
        public Si512xMiscConfig Misc
        {
            get { return SLZ<Si512xMiscConfig>(Misc_Key); }
            set { OLZ(Misc_Key, value); }
        }

        public bool Use_Recommended_Jitter
        {
            get { return SLZ<bool>(StringDecoder.GetString(15683)); }
            // Any assignment, true or false, puts Jitter_Mode back to High and overrides a mode
            // chosen earlier.
            set
            {
                TLZ(StringDecoder.GetString(15683), value);
                Jitter_Mode = Si512xJitterMode.High;
            }
        }

        public Si512xJitterMode Jitter_Mode
        {
            get { return SLZ<Si512xJitterMode>(StringDecoder.GetString(15728)); }
            // The change is raised for Pll_Jitter_Mode so anything bound to that alias stays in
            // step, because the alias has no store of its own.
            set { TLZ(StringDecoder.GetString(15728), value); OnPropertyChanged(nameof(Pll_Jitter_Mode)); }
        }

        public void Write(Si512xEasyDUT edut)
        {
            Inputs.Write(edut);
            Outputs.Write(edut);
            Misc.Write(edut);
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult cr = new DesignCheckResult();
            // Child results come first, then the three pin-rule checks add to the same result.
            cr.Add(ignore_incomplete_data_entry, Inputs, Outputs, Misc);
            Check_Freq_Select_SSOn(ignore_incomplete_data_entry, cr);
            Check_IOPins_Pin_Modes(ignore_incomplete_data_entry, cr);
            Check_SSC_Out_Clock(ignore_incomplete_data_entry, cr);

            return cr;
        }

		public void Post_Deserialize(Si512xDesign design)
		{
        }

        void Check_SSC_Out_Clock(bool ignore_incomplete_data_entry, DesignCheckResult cr)
		{
            // Spread spectrum counts as on through either the misc setting or the design meta. If
            // no pin is in Out_Clk mode, for example when all pins are Unused or Ref_Clk, a
            // warning is added, whether or not incomplete entry is ignored.
            if (Misc.SSC_Enabled || Design.Meta.Is_SSON_Enabled())
			{
                if (IO_Pins.All(pin => pin.Pin_Mode != Si512xIOPinMode.Out_Clk))
					cr.Add_Warning(PlanCalc.PlanningError, StringDecoder.GetString(15751));
			}
		}

		void Check_Freq_Select_SSOn(bool ignore_incomplete_data_entry, DesignCheckResult cr)
		{
            if (Misc.SSC_Enabled)
			{
                if (IO_Pins.Any(IO_Pin => IO_Pin.Pin_Mode == Si512xIOPinMode.SS_On))
                    cr.Add_Warning(PlanCalc.NotCalculated, StringDecoder.GetString(15874));
			}

            // Each pin mode other than Unused, Out_Clk and Ref_Clk may appear only once; a repeat
            // raises an error and the pin is not counted again.
            var pin_modes = new Dictionary<Si512xIOPinMode, bool>();
            foreach (Si512xIOPin pin in IO_Pins)
            {
                if (pin.Pin_Mode == Si512xIOPinMode.Unused)
                    continue;

                if (pin.Pin_Mode == Si512xIOPinMode.Out_Clk ||
                    pin.Pin_Mode == Si512xIOPinMode.Ref_Clk)
                    continue;

                if (pin_modes.ContainsKey(pin.Pin_Mode))
                {
                    cr.Add_Error(PlanCalc.PlanningError, StringDecoder.GetString(15983));
                    continue;
                }

                bool is_frequency_select_on = pin.Pin_Mode == Si512xIOPinMode.Freq_Select ||
                                              pin.Pin_Mode == Si512xIOPinMode.SS_On;
                pin_modes.Add(pin.Pin_Mode, is_frequency_select_on);
                // Only Freq_Select and SS_On are stored as true, and each mode enters once, so the
                // count passes 1 only when both are present. For example, pins Freq_Select then
                // SS_On give a count of 2 and an error, and every later newly stored mode adds the
                // error again.
                if (pin_modes.Count(pair => pair.Value) > 1)
                    cr.Add_Error(PlanCalc.PlanningError, StringDecoder.GetString(16072));
            }
        }

        void Check_IOPins_Pin_Modes(bool ignore_incomplete_data_entry, DesignCheckResult cr)
        {
            bool is_frequency_select_enabled = Design.Meta.Is_Freq_Select_Enabled;
            foreach (Si512xIOPin each_pin in IO_Pins.Where(pin => pin.Pin_Mode == Si512xIOPinMode.Out_Clk))
            {
                // Output_Clock2 is checked only when the design meta enables frequency select.
                cr.Add(each_pin.Output_Clock1.Check(ignore_incomplete_data_entry));
                if (is_frequency_select_enabled)
                    cr.Add(each_pin.Output_Clock2.Check(ignore_incomplete_data_entry));
            }

            // When incomplete entry is ignored, only the per-clock checks above run, and the
            // missing clock pin and pad 2 divider errors are skipped.
            if (ignore_incomplete_data_entry)
                return;

            if (IO_Pins.All(pin => pin.Pin_Mode != Si512xIOPinMode.Out_Clk && pin.Pin_Mode != Si512xIOPinMode.Ref_Clk))
                cr.Add_Error(PlanCalc.PlanningError, StringDecoder.GetString(16210));

            Si512xIOPin pad2_pin = IO_Pins.Find_By_Pad_Number(2);

            // Only pad 2 in Ref_Clk mode is checked; a missing pad 2 or any other mode adds
            // nothing.
            if (pad2_pin != null && pad2_pin.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                if (!pad2_pin.Reference_Divider.YZ())
                    cr.Add_Error(PlanCalc.PlanningError, StringDecoder.GetString(16289), pad2_pin.Pin_Number);
                else if (Design.Part_ID == PartID.Si5178_B)
                {
                    // For Si5178_B the divider must already equal the total of the closest ideal
                    // divider found for it; any other value adds an error with the pin number.
                    if (Si512xUtils.Get_Closest_Ideal_Divider((int)pad2_pin.Reference_Divider.RF()).Total_Divider != (int)pad2_pin.Reference_Divider.RF())
                        cr.Add_Error(PlanCalc.PlanningError, StringDecoder.GetString(16378), pad2_pin.Pin_Number);
                }
            }
        }

        /// <summary>
        /// The Si512x jitter editor's name for Jitter_Mode; not stored apart.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Si512xJitterMode Pll_Jitter_Mode
        {
            get { return Jitter_Mode; }
            set { Jitter_Mode = value; }
        }
	}
}
