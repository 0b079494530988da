/*
 * Defines the Si52200 register map types for XML serialization. The register type adds an integer
 * address, and the setting type maps its NVM type to a label. The root type, whose XML element is
 * RegmapData in an empty namespace, ties settings and registers together.
 */
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{

   public class Si52200RegmapRegister : RegmapRegister
   {
      private long addr_int;

      public Si52200RegmapRegister()
      {
      }

      /// <summary>
      /// Written as an attribute of the register element, not as a child element.
      /// </summary>
      [XmlAttribute]
      public long Addr_Int
      {
         get { return addr_int; }
         set { addr_int = value; }
      }
   }

   public class Si52200RegmapSetting : RegmapSetting<Si52200RegmapRegister>
   {
      public Si52200RegmapSetting()
      {
      }

      public override string NVM_Type_Label(PartID part_id)
      {
         // Each of the three known NVM types maps to its own label. Any other value throws rather
         // than returning an empty label.
         switch (NVM_Type)
         {
            case NVMType.Permanent: return A.DXZ.ZZ(38983);
            case NVMType.Temporary: return A.DXZ.ZZ(38994);
            case NVMType.None: return A.DXZ.ZZ(39003);
            default: throw new System.Exception(A.DXZ.ZZ(39012));
         }
      }
   }

   [System.Xml.Serialization.XmlRoot(Namespace = "", ElementName = "RegmapData")]
   public class Si52200RegmapData : RegmapData<Si52200RegmapSetting, Si52200RegmapRegister>
   {
      public Si52200RegmapData()
      {
      }
   }
}
