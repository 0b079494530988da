using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// The Si55xx parts that the family's code names: the DUT's fallback part, the sample design's
    /// and the simulated board's parts, and the part whose inputs the status snapshot reads. All use
    /// the Si5500 register map of the first generation.
    /// </summary>
    public class Si55xxPartDictionary : PartDictionary<Si55xxPart>
    {
        internal Si55xxPartDictionary()
        {
            Add(PartID.Si550, "Si550");
            Add(PartID.Si5508_GM, "Si5508");
            Add(PartID.Si5509_C_GM, "Si5509");
            Add(PartID.Si5515, "Si5515");
            Add(PartID.Si5519, "Si5519");
        }

        private void Add(PartID id, string name)
        {
            this[id] = new Si55xxPart()
            {
                ID = id,
                Name = name,
                Regmap = Si55xxRegmapVariant.Si5500,
                Gen_ID = Si55xxGenerationID.First,
                Firmware_Releases = new Si55xxFirmwareRelease[0],
                Supported_By_Wizard = true,
                Show_In_Wizard = true,
            };
        }
    }
}
