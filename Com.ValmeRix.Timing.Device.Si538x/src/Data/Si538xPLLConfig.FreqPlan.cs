namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    // The PLL's members the frequency plan reads and calls under these names.
    public partial class Si538xPLLConfig
    {
        public bool Enabled => Is_Used;

        // PLL A takes the high-speed input divider path, PLL B the low-speed one.
        public bool Is_High_Speed_PLLA => Index == 0;
        public bool Is_Low_Speed_PLLB => Index == 1;

        // The configuration holds no PLL look-up tables, private register values or oversampling
        // ratio (chip data the code does not hold), so there is nothing to push or scale.
        public void Luts_To_Pll() { }
        public void Private_Registers_To_Pll() { }
        public void Scale_Loop_BW_For_OSR() { }
    }
}
