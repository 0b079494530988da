using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public enum Si55xxRegisterLockLevel
    {
        /// <summary>
        /// Order runs from least to most restricted.
        /// </summary>
        User,       // registers that a user can modify.  Shown in Clock Builder Pro. VIRTUAL REGISTERS IN THIS CATEGORY WILL BE IGNORED WHEN SAVED TO A DESIGN FILE, BECAUSE THE EXPECTATION IS THAT THEIR VALUES WILL BE COMPUTED BASED ON THE PHYSICAL USER* REGISTERS.
        ZalvoLix,      // registers that are walled off from users.  Maintains most SOC settings.
        SOC,        // registers that are walled off from users AND the vendor.  Maintains output driver settings.
        /// <summary>
        /// Nothing at this level is saved with a design.
        /// </summary>
        Memory      // Virtual "registers" that map onto the NVM memory locations.  These "registers" are not persisted.
    }
}
