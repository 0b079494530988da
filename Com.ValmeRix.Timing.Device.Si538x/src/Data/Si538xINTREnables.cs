/*
 * Holds the interrupt enable settings for a design and turns them into the interrupt mask written
 * to the device. Single flags and per-input or per-PLL collections of flags are stored through the
 * base class's GetValue/SetValue/SetCollection under the static key strings. Init fills defaults,
 * and Set_Design attaches a design and fills any defaults still missing. Write needs Design to be
 * set. It builds one Si538xEasyDUT.INTRMask, where a true bit comes from a disabled enable or from
 * an input or PLL that is not in use, and sends it with a single Set_INTR_Mask call.
 */
using System;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using System.Collections.ObjectModel;
using Com.ValmeRix.Timing.Device.Data;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{

    /// <summary>
    /// Settings for the various INTR enable bits
    /// </summary>
    [Serializable]
    public class Si538xINTREnables : Si538xNotifyPropertyChanged
    {
        /// <summary>
        /// Leaves Design and every value unset, giving XmlSerializer the parameterless constructor
        /// it needs; Set_Design must run before Write.
        /// </summary>
        public Si538xINTREnables() { }

        /// <summary>
        /// Sets every enable to its default through Init, so Write can run straight away.
        /// </summary>
        public Si538xINTREnables(Si538xDesign design)
        {
            Design = design;
            Init();
        }

        /// <summary>
        /// Holds one Boolean enable per input or PLL, in index order.
        /// </summary>
        public class EnableCollection : ObservableCollection<Boolean>
        {
            public EnableCollection() { }

            /// <summary>
            /// The loop adds count entries, all true (enabled), so a count of zero or less gives an
            /// empty collection.
            /// </summary>
            public EnableCollection(int count)
            {
                for (int i = 1; i <= count; i++) { Add(true); }
            }
        }

        public static readonly string SMBUS_TMOUT_Key = "SMBUS_TMOUT";
        public Boolean SMBUS_TMOUT { get { return GetValue<Boolean>(SMBUS_TMOUT_Key); } set { SetValue(SMBUS_TMOUT_Key, value); } }

        public static readonly string LOSVCO_Key = "LOSVCO";
        public Boolean LOSVCO { get { return GetValue<Boolean>(LOSVCO_Key); } set { Boolean changed = SetValue(LOSVCO_Key, value); } }

        public static readonly string LOLIL_Key = "LOLIL";
        public Boolean LOLIL { get { return GetValue<Boolean>(LOLIL_Key); } set { SetValue(LOLIL_Key, value); } }

        public static readonly string LOSREF_Key = "LOSREF";
        public Boolean LOSREF { get { return GetValue<Boolean>(LOSREF_Key); } set { Boolean changed = SetValue(LOSREF_Key, value); } }

        public static readonly string LOSXO_Key = "LOSXO";
        public Boolean LOSXO { get { return GetValue<Boolean>(LOSXO_Key); } set { SetValue(LOSXO_Key, value); } }

        public static readonly string SYSINCAL_Key = "SYSINCAL";
        public Boolean SYSINCAL { get { return GetValue<Boolean>(SYSINCAL_Key); } set { SetValue(SYSINCAL_Key, value); } }

        public static readonly string DEAD_RINGO_Key = "DEAD_RINGO";
        public Boolean DEAD_RINGO { get { return GetValue<Boolean>(DEAD_RINGO_Key); } set { Boolean changed = SetValue(DEAD_RINGO_Key, value); } }

        public static readonly string DEAD_VCO_Key = "DEAD_VCO";
        public Boolean DEAD_VCO { get { return GetValue<Boolean>(DEAD_VCO_Key); } set { SetValue(DEAD_VCO_Key, value); } }

        public static readonly string OOF_Key = "OOF";
        /// <summary>
        /// Each entry is serialized as an "Input" element inside the OOF array element.
        /// </summary>
        [XmlArrayItemAttribute(ElementName = "Input")]
        public EnableCollection OOF { get { return GetValue<EnableCollection>(OOF_Key); } set { Boolean changed = SetCollection(OOF_Key, value); } }

        public static readonly string LOS_Key = "LOS";
        [XmlArrayItemAttribute(ElementName = "Input")]
        public EnableCollection LOS { get { return GetValue<EnableCollection>(LOS_Key); } set { SetCollection(LOS_Key, value); } }

        public static readonly string LOS_CMOS_Key = "LOS_CMOS";
        [XmlArrayItemAttribute(ElementName = "Input")]
        public EnableCollection LOS_CMOS { get { return GetValue<EnableCollection>(LOS_CMOS_Key); } set { Boolean changed = SetCollection(LOS_CMOS_Key, value); } }

        public static readonly string HOFR_Key = "HOFR";
        /// <summary>
        /// Entries are named "PLL" because Apply_INT indexes this collection by PLL mask slot.
        /// </summary>
        [XmlArrayItemAttribute(ElementName = "PLL")]
        public EnableCollection HOFR { get { return GetValue<EnableCollection>(HOFR_Key); } set { SetCollection(HOFR_Key, value); }
        }

        public static readonly string LOL_Key = "LOL";
        [XmlArrayItemAttribute(ElementName = "PLL")]
        public EnableCollection LOL { get { return GetValue<EnableCollection>(LOL_Key); } set { SetCollection(LOL_Key, value); } }

        public static readonly string INCAL_Key = "INCAL";
        [XmlArrayItemAttribute(ElementName = "PLL")]
        public EnableCollection INCAL { get { return GetValue<EnableCollection>(INCAL_Key); } set { Boolean changed = SetCollection(INCAL_Key, value); } }

        public static readonly string LOL_INT_Key = "LOL_INT";
        [XmlArrayItemAttribute(ElementName = "PLL")]
        public EnableCollection LOL_INT { get { return GetValue<EnableCollection>(LOL_INT_Key); } set { Boolean changed = SetCollection(LOL_INT_Key, value); } }

        /// <summary>
        /// Fills defaults only for missing data. An absent or empty OOF makes Init reset every
        /// value, which also creates LOS_CMOS. A design that has OOF but no LOS_CMOS gets only two
        /// enabled LOS_CMOS entries.
        /// </summary>
        internal void Set_Design(Si538xDesign design)
        {
            Design = design;

            if ((OOF == null) || (OOF.Count == 0)) { Init(); }
            if (LOS_CMOS == null || (LOS_CMOS.Count == 0)) { LOS_CMOS = new EnableCollection(2); }
        }

        /// <summary>
        /// Writes the value of the INTR enables to the chip
        /// </summary>
        /// <param name="edut"></param>
        public void Write(Si538xEasyDUT edut)
        {
            edut.Debug(" -- writing INTR enables...");

            Si538xEasyDUT.INTRMask mask = new Si538xEasyDUT.INTRMask();

            // SYSINCAL is masked no matter what the SYSINCAL property holds.
            mask.SYSINCAL = false;

            if (Design.Meta.Supports_I2C)
            {
                // Tracking SMBUS timeout errors in firmware doesn't really work (error condition reported one time can
                // prevent error condition from being reported later when condition corrected) So we shouldn't set 
                // the corresponding INTR bit for firmware-based parts.  For hardware-based parts, let the user decide
                mask.SMBUS_TMOUT = !SMBUS_TMOUT || Design.Meta.Is_Firmware_Based;
            }

            // Any architecture not listed throws here, before anything is sent to the device.
            switch (Design.Arch_ID)
            {
                case Si538xArchID.Si5341:
                    mask.LOLIL = !LOLIL;
                    // On the Si5341, LOLIL and LOSXO follow the user's enables, but LOSREF is
                    // always unmasked.
                    mask.LOSREF = false;
                    mask.LOSXO = !LOSXO;
                    break;
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5348:
                case Si538xArchID.Si5380:
                case Si538xArchID.Si5381:
                    mask.LOSXO = false;
                    break;
                default:
                    throw new Exception("unknown base part number"); // don't localize
            }

            // Covers input indexes 0 to 3. On the Si5341 only LOS is assigned, because the OOF
            // block is skipped.
            for (Int32 index = 0; index < 4; index++)
            {
                // Input 3 of the Si5348 always has OOF masked, and its LOS follows the enable
                // alone, whether or not the input is used.
                if ((index == 3) && (Design.Arch_ID == Si538xArchID.Si5348))
                {
                    mask.OOF[index] = true;
                    mask.LOS[index] = !LOS[index];
                }
                else
                {
                    Si538xInputPortID port = (Si538xInputPortID) index;
                    bool is_input_used = Design.Meta.Is_Input_Port_Used(port, false);

                    if (Design.Arch_ID != Si538xArchID.Si5341)
                    {
                        // Only inputs 0 to 2 that exist in Config.Inputs are checked for a 1 Hz
                        // clock; index 3 never counts as 1 Hz.
                        bool is_1Hz_clock = (index < 3 && index < Design.Config.Inputs.Count) ? 
                            (Design.Config.Inputs[index].Frequency == ClockFrequency.From_Hz(1)) : false;
                        // For example, input 1 running at 1 Hz with OOF enabled still gets
                        // mask.OOF[1] = true. Because of short-circuiting, Inputs[index] is read
                        // only when all earlier terms are false.
                        mask.OOF[index] = !OOF[index] || !is_input_used || is_1Hz_clock || 
                            !(Design.Meta.Supports_OOF(index) && Design.Config.Inputs[index].OOF.Is_OOF_Enabled);
                    }
                    mask.LOS[index] = !LOS[index] || !is_input_used;
                }
            }

            if (Design.Arch_ID == Si538xArchID.Si5348)
            {
                // Die revisions 4 and later cover inputs 3 and 4 through LOS_CMOS index 0 and 1. A
                // bit stays clear only when the enable is on and that port is in CMOS mode.
                if ((int)Design.Die_Revision_For_Write >= 4)
                {
                    for (int index = 0; index <= 1; index++)
                    {
                        bool rf_port_in_cmos = (Design.Config.Inputs[3 + index].Mode == ClockConfigMode.CMOS);
                        mask.LOS_CMOS[index] = !LOS_CMOS[index] || !rf_port_in_cmos;
                    }
                }
            }

            // A single-PLL part reads PLL 0's configuration but writes mask slot 1 and reads
            // enable index 1. On multi-PLL parts, the slots of unused PLLs are not assigned here.
            if (Design.Meta.Num_PLLs_Avail == 1)
            {
                Apply_INT(mask, 0, 1);
            }
            else
            {
                foreach (Si538xPLLConfig pll in Design.Config.PLLs)
                {
                    if (pll.Is_Used)
                    {
                        Apply_INT(mask, pll.Index, pll.Index);
                    }
                }
            }

            // The mask is sent only after every field has been decided.
            edut.Set_INTR_Mask(mask);
        }

        /// <summary>
        /// Sets default values and init some of the more complicated properties
        /// </summary>
        private void Init()
        {
            // Every enable defaults to on. Each PLL and input collection gets four entries, and
            // LOS_CMOS gets two.
            SMBUS_TMOUT = true;
            LOSVCO = true;
            LOLIL = true;
            LOSREF = true;
            LOSXO = true;
            SYSINCAL = true;
            DEAD_RINGO = true;
            DEAD_VCO = true;
            OOF = new EnableCollection(4);
            LOS = new EnableCollection(4);
            HOFR = new EnableCollection(4);
            LOL = new EnableCollection(4);
            INCAL = new EnableCollection(4);
            LOL_INT = new EnableCollection(4);
            LOS_CMOS = new EnableCollection(2);
        }

        /// <summary>
        /// pll_index selects the PLL configuration, while mask_index selects both the mask bit and
        /// the enable entry that is read.
        /// </summary>
        private void Apply_INT(Si538xEasyDUT.INTRMask mask, Int32 pll_index, Int32 mask_index)
        {
            Si538xPLLConfig PLLC = Design.Config.PLLs[pll_index];
            // A PLL with a 1 Hz input or with free-run enabled counts as unused, so all four of
            // its bits are masked.
            bool is_pll_used = Design.Meta.Is_PLL_Used(pll_index) && !PLLC.Has_1Hz_Input && !PLLC.Free_Run_Enable;

            mask.LOL_INT[mask_index] = !LOL_INT[mask_index] || !is_pll_used;
            mask.HOFR[mask_index] = !HOFR[mask_index] || !is_pll_used;
            mask.LOL[mask_index] = !LOL[mask_index] || !(is_pll_used);
            mask.INCAL[mask_index] = !INCAL[mask_index] || !is_pll_used;
        }
    }
}
