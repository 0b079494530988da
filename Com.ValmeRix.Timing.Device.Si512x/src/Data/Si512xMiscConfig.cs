/*
 * Holds design-wide Si512x settings: the spread-spectrum type and enable flag, and the VDD and
 * VDDO supply voltages, stored by key through SLZ and TLZ. Building it with a design fills any
 * zero supply voltage with the last voltage listed for the design's part. Check reports an error
 * when VDDO is above VDD.
 */
using System;
using System.Linq;
using AntiDebugging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;



namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [global::System.Serializable]
    [Design]
    public class Si512xMiscConfig : Si512xNotifyPropertyChanged, IDesignCheck
    {
        public Si512xMiscConfig()
        {
        }

        public Si512xMiscConfig( Si512xDesign design )
            : base(design)
        {
            Init_XTAL_Freq(design);
        }

        public static readonly string Spread_Spectrum_Modulation_Key = "Spread_Spectrum_Modulation_Type";
        public static readonly string SSC_Enabled_Key = "DSA";

        public Si512xSpreadSpectrumModulationType Spread_Spectrum_Modulation_Type
        {
            get { return SLZ<Si512xSpreadSpectrumModulationType>(Spread_Spectrum_Modulation_Key); }
            set { TLZ(Spread_Spectrum_Modulation_Key, value); }
        }
        
        public bool SSC_Enabled
        {
            get { return SLZ<bool>(SSC_Enabled_Key); }
            set { TLZ(SSC_Enabled_Key, value); }
        }

        static public string VDD_Key = "VDD";

        public double VDD
        {
            get { return SLZ<double>(VDD_Key); }
            set { TLZ(VDD_Key, value); }
        }

        static public string VDDO_Key = "VDDO";

        public double VDDO
        {
            get { return SLZ<double>(VDDO_Key); }
            set { TLZ(VDDO_Key, value); }
        }

        public void Write( Si512xEasyDUT edut )
        {
        }

        /// <summary>
        /// The same test runs whether or not incomplete entry is ignored. Equal voltages pass,
        /// while VDD 1.8 with VDDO 3.3, for example, adds the error.
        /// </summary>
        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();

            if (this.VDDO > this.VDD)
            {
                result.Add_Error(PlanCalc.Blank, Si512xMissingContent.VDDO_is_Greater_Than_VDD);
            }

            return result;
        }

        /// <summary>
        /// Also sets Design, which must be non-null because its Part_ID is read. A zero voltage
        /// counts as unset, and only unset values are filled, so entered voltages are kept.
        /// LastOrDefault gives 0 when the part's list is empty, leaving the value unset.
        /// </summary>
        internal void Init_XTAL_Freq(Si512xDesign design)
        {
            this.Design = design;

            if (this.VDD == 0)
            {
                this.VDD = Si512xGlobals.VDD_Supply_Voltages[this.Design.Part_ID].LastOrDefault();
            }

            if (this.VDDO == 0)
            {
                this.VDDO = Si512xGlobals.VDDO_Supply_Voltages[this.Design.Part_ID].LastOrDefault();
            }
        }
    }
}
