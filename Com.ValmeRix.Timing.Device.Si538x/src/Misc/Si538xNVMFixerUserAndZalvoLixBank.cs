using System;
using System.Linq;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;


namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Fixer whose OK settings can live in the user NVM, the ZalvoLix NVM, or both. Which banks are
    /// unlocked, burned and checked follows from this.
    /// </summary>
    public abstract class Si538xNVMFixerUserAndZalvoLixBank : Si538xNVMFixer
    {
        protected Si538xNVMFixerUserAndZalvoLixBank(Si538xDUT dut)
        : base(dut)
        {   }

        /// <summary>
        /// True if any OK setting belongs to ZalvoLix NVM. It is recomputed on every read from
        /// OK_Settings.
        /// </summary>
        public bool Patches_ZalvoLix
        {
            get
            {
                return OK_Settings().Any(setting => DUT.Reg_Map[setting.Name].NVM_Type == NVMType.ZALVOLIX);
            }
        }

        public bool Patches_User
        {
            get
            {
                return OK_Settings().Any(setting => DUT.Reg_Map[setting.Name].NVM_Type == NVMType.User);
            }
        }


        public override void Write_Volatile()
        {
            try
            {
                // Registers are unlocked only when a ZalvoLix setting is written. The finally
                // block relocks under the same condition, which relies on OK_Settings returning
                // the same set both times.
                if (Patches_ZalvoLix)
                {
                    DUT.Unlock_Registers();
                }

                OnMessage("Writing (OK) settings to the device...");

                foreach (DUTSetting setting in OK_Settings())
                {
                    DUT.Write_Setting(setting.Name, setting.Value);
                }

                OnMessage("Write done.");

                // The values are read back, so a silently ignored write is reported as a failure.
                if (!Validate_DUT_Settings_And_Log(OK_Settings()))
                {
                    throw new Exception("Failed to properly volatily write (OK) the chip. See the log for details.");
                }
            }
            finally
            {
                // Relocks even when a write or the validation throws.
                if (Patches_ZalvoLix)
                {
                    DUT.Relock_Registers();
                }
            }
        }

        public override void Burn()
        {
            try
            {
                // Polling is paused during the burn and reset. The finally block decrements, so
                // the counter stays balanced if anything throws.
                DUT.USB.Skip_Polling++;

                if (Patches_User)
                {
                    Burn_User_Bank();
                }

                if (Patches_ZalvoLix)
                {
                    Burn_Zalvolix_Bank();
                }

                // The reset makes the device reload from NVM, so the validation reads burned
                // values rather than the volatile writes.
                Hard_Reset(true);

                Do_Validate_Burn(OK_Settings());
            }
            finally
            {
                DUT.USB.Skip_Polling--;
            }
        }

        public override bool NVM_Can_Be_Burned()
        {
            bool ret = true;

            // &= runs both checks, so both bank states are logged even when the first is already
            // full.
            if (Patches_ZalvoLix)
            {
                ret &= Check_For_Zalvolix_Bank_Free();
            }

            if (Patches_User)
            {
                ret&= Check_For_User_Bank_Free();
            }

            return ret;
        }

        protected override Boolean Check_If_Update_Needed()
        {
            // Resetting first makes the registers reflect NVM contents rather than any earlier
            // volatile write.
            Hard_Reset(log: true);

            OnMessage("Checking OK Settings...");

            Boolean updated_needed = !Validate_DUT_Settings_And_Log(OK_Settings());

            OnMessage(updated_needed ? "An update is needed, the (OK) NVM appears to be wrong" : "No update needed, the (OK) NVM and OTP appear to be correct.");

            return updated_needed;
        }
    }
}
