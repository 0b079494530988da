/*
 * Builds the Si512x register map from an embedded XML resource and labels it as regmap revision A
 * of family Si512xx.
 */
using AntiDebugging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
  public class Si512xRegisterMap : DUTRegisterMap <Si512xRegmapRevision, Si512xField, StandardRegmapSetting, StandardRegmapRegister>
  {
    #region " -- Instance Methods -- "

    public Si512xRegisterMap (string regmap_xml_resource_filename)
      :base (Si512xRegmapRevision.A)
    {
      // Fills Settings from the resource stream, so the loop below depends on this load running
      // first.
      Load_From_XML_Stream <StandardRegmapData> 
        (ObjectSerializer.GetResourceStream (regmap_xml_resource_filename));

      // Runs after loading, so it overwrites whatever NVM type the XML gave each register, and no
      // register of this family keeps an NVM type.
      foreach (StandardRegmapSetting setting in Settings)
        foreach (StandardRegmapRegister register in setting.Registers)
          register.NVM_Type = NVMType.None;
    }
    #endregion

    #region " -- Instance Properties -- "

    public override PartFamilyID Part_Family_ID
    {
      get
      {
        return PartFamilyID.Si512xx; 
      }
    }
    #endregion
  }
}
