/*
 * Builds a fixed table of seven field programmer families, keyed by ID, in which each entry's ID
 * field matches its key. Three entries, Si538xStandard, Si5383Firmware and Si5388Firmware, share
 * part family Si538x_4x and differ in CLI_Arg, label and modes. Find looks entries up by ID but
 * returns null for a missing one, where the indexer would throw KeyNotFoundException.
 */
using System.Linq;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class FieldProgrammerDeviceFamilyDictionary : System.Collections.Generic.Dictionary<FieldProgrammerDeviceFamilyID, FieldProgrammerDeviceFamily>
    {
        public FieldProgrammerDeviceFamilyDictionary()
        {
            // Assigning through the indexer replaces an existing key instead of throwing, so a
            // repeated ID would keep only the last entry.
            this[FieldProgrammerDeviceFamilyID.Si538xStandard] = new FieldProgrammerDeviceFamily() { ID = FieldProgrammerDeviceFamilyID.Si538xStandard, Part_Family_ID = Misc.PartFamilyID.Si538x_4x, CLI_Arg = "Standard", Label = "Si538x", Supports_NVM_Program = true, Modes = new[] { FieldProgrammerCommMode.I2C, FieldProgrammerCommMode.SPI3Wire, FieldProgrammerCommMode.SPI4Wire } };
            this[FieldProgrammerDeviceFamilyID.Si5383Firmware] = new FieldProgrammerDeviceFamily() { ID = FieldProgrammerDeviceFamilyID.Si5383Firmware, Part_Family_ID = Misc.PartFamilyID.Si538x_4x, CLI_Arg = "Si5383Firmware", Label = "Si5383 Firmware", Supports_NVM_Program = true, Modes = new[] { FieldProgrammerCommMode.I2C } };
            this[FieldProgrammerDeviceFamilyID.Si5388Firmware] = new FieldProgrammerDeviceFamily() { ID = FieldProgrammerDeviceFamilyID.Si5388Firmware, Part_Family_ID = Misc.PartFamilyID.Si538x_4x, CLI_Arg = "Si5388Firmware", Label = "Si5388 Firmware", Supports_NVM_Program = true, Modes = new[] { FieldProgrammerCommMode.SPI4Wire } };
            this[FieldProgrammerDeviceFamilyID.Si5332] = new FieldProgrammerDeviceFamily() { ID = FieldProgrammerDeviceFamilyID.Si5332, Part_Family_ID = Misc.PartFamilyID.Si5332, CLI_Arg = "Si5332", Label = "Si5332", Supports_NVM_Program = true, Modes = new[] { FieldProgrammerCommMode.I2C } };

            // This is the only entry that overrides PAGE_Register_Address, setting it to 0xFF. All
            // the others keep the default 0x01.
            this[FieldProgrammerDeviceFamilyID.Si533x] = new FieldProgrammerDeviceFamily()
            {
                ID = FieldProgrammerDeviceFamilyID.Si533x,
                Part_Family_ID = Misc.PartFamilyID.Si533x,
                CLI_Arg = "Si533x",
                Label = "Si533x",
                Supports_NVM_Program = false,
                Modes = new[] { FieldProgrammerCommMode.I2C },
                PAGE_Register_Address = 0xFF
            };
            
            // Si533x, Si535x and Si55xx are the entries with Supports_NVM_Program false.
            this[FieldProgrammerDeviceFamilyID.Si535x] = new FieldProgrammerDeviceFamily() { ID = FieldProgrammerDeviceFamilyID.Si535x, Part_Family_ID = Misc.PartFamilyID.Si535x, CLI_Arg = "Si535x", Label = "Si535x", Supports_NVM_Program = false, Modes = new[] { FieldProgrammerCommMode.I2C } };
            this[FieldProgrammerDeviceFamilyID.Si55xx] = new FieldProgrammerDeviceFamily() { ID = FieldProgrammerDeviceFamilyID.Si55xx, Part_Family_ID = Misc.PartFamilyID.Si55xx, CLI_Arg = "Si55xx", Label = "Si55xx", Supports_NVM_Program = false, Modes = new[] { FieldProgrammerCommMode.I2C, FieldProgrammerCommMode.SPI3Wire, FieldProgrammerCommMode.SPI4Wire } };
        }

        /// <summary>
        /// Scans Values and compares each entry's ID field rather than using the key. It depends on
        /// every entry's ID matching its key, and it returns null when no entry has the ID.
        /// </summary>
        public FieldProgrammerDeviceFamily Find( FieldProgrammerDeviceFamilyID id )
        {
            return this.Values.FirstOrDefault( family => family.ID == id );
        }
    }
}
