namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public partial class Si55xxDesign
    {
        /// <summary>
        /// The reference input's name, the hidden name the reference clock is made with.
        /// </summary>
        public static string Ref_Input_Name { get { return A.FNF.ZZ(7377); } }
    }
}
