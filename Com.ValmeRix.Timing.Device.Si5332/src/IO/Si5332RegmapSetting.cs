/*
 * Describes one Si5332 register map setting. It records a register type and builds its location
 * label from a page, an address and then a bit or bit range.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332RegmapSetting : RegmapSetting<Si5332RegmapRegister>
    {
        #region ---- Fields ----

        private RegisterType mRegisterType;

        #endregion

        public Si5332RegmapSetting()
        {
        }

        #region ==== Properties (public) ====

        public RegisterType Register_Type
        {
            get
            {
                return this.mRegisterType;
            }
            set
            {
                this.mRegisterType = value;
            }
        }

        public bool Is_Customer_Accessible
        {
            // Only X_Reg settings count as customer accessible; every other type does not.
            get { return this.Register_Type == RegisterType.X_Reg; }
        }

        #endregion

        #region ==== Functions (public) ====

        public override string Location_Label()
        {
            int page;

            var address = this.Start_Addr;

            // X_Reg is labelled page 1, with the address lowered by 16384, so a start address of
            // 16400 shows as 16. Every other type is page 2, with the address unchanged.
            if (this.Register_Type == RegisterType.X_Reg)
            {
                page = 1;
                address -= 16384;
            }
            else
            {
                page = 2;
            }

            var str = TimingUtils.Format_Address(page, address);

            // Uses the first register's start bit, so the setting needs at least one register.
            var startBit = this.Registers[0].Start_Bit;

            if (this.Num_Bits == 1)
            {
                str += ".{0}".Frmt(startBit);
            }
            else
            {
                // For example, start bit 2 with 4 bits gives ".5:2", high bit first; a single bit
                // at 2 gives ".2".
                str += ".{0}:{1}".Frmt(startBit + this.Num_Bits - 1, startBit);
            }

            return str;
        }

        [Serializable]
        public enum RegisterType
        {
            X_Reg,
            SF_Reg,
            C2,
            // Members that callers name, with values of their own.
            Standard,
        }

        #endregion
    }
}
