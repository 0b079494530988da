using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using System;
using System.Linq;
namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Adds additional fields to <see cref="DesignClockOutputConfig{D, F, P}"/> for the <see cref="SiMock1Design"/>. This class defines the
    /// output-specific settings of the device, such as the format.
    /// </summary>
    [ Serializable]
    public class SiMock1ClockOutputConfig : DesignCrosstalkativeClockOutputConfig<SiMock1Design, SiMock1ClockOutputFormat, FixedPLLID>
    {
        public SiMock1ClockOutputConfig() : this(null, 0, null) { }

        public SiMock1ClockOutputConfig(SiMock1Design design, Int32 index, String name) : base(design, index, name) { }

        /// <summary>
        /// Property bag key; renaming it changes the stored name.
        /// </summary>
        public static readonly String N_Divider_Key = "N_Divider";

        public Nullable<Int32> N_Divider
        {
            get { return Get<Nullable<Int32>>(N_Divider_Key); }
            // The result of Set is not used.
            set { Boolean bv = Set(N_Divider_Key, value); }
        }

        /// <summary>
        /// Only the output mode is written, by output index; N_Divider and the format are not sent.
        /// </summary>
        public void Write(SiMock1EasyDUT edut)
        {
            edut.Write_Simock_Clock_Mode(this.Index, this.Mode);
        }

        /// <summary>
        /// Outputs are never treated as LVCMOS in the crosstalk check.
        /// </summary>
        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            return false;
        }
    }
}
