/*
 * Declares the Si52200 N divider as an output divider tied to the Si52200 design and clock-output
 * configuration types, and a list type that holds these dividers. The divider's XML type is placed
 * in a device-specific namespace.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si52200.Data;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan
{

   [System.Serializable]
   [A.VT]
   [System.Xml.Serialization.XmlType(Namespace = "http://www.valmerix.com/timing/Si52200")]
   public class NDivider : OutputDivider<Si52200Design, Si52200ClockOutputConfig>
   {
      /// <summary>
      /// XmlSerializer needs this public parameterless constructor to create instances while
      /// reading XML.
      /// </summary>
      public NDivider()
      {
      }

      /// <summary>
      /// Passes the owning design and index i unchanged to the base divider.
      /// </summary>
      public NDivider(Si52200Design design, int i)
         : base(design, i)
      {
      }


      public override string Base_Name
      {
         get { return A.DXZ.ZZ(39049); }
      }
   }

   [System.Serializable] [A.VT]
   public class NDividerList : OutputDividerList<Si52200Design, Si52200ClockOutputConfig, NDivider>
   {
      public NDividerList()
         : base()
      { }

      public NDividerList(Si52200Design design, int count)
         : base(design, count)
      {
      }
   }
}
