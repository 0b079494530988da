using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Data;
using Com.ValmeRix.Timing.Device.Si52200.IO;

namespace Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan
{
   /// <summary>
   /// An Si52200 plan: its N dividers, each shared by the outputs assigned to it.
   /// </summary>
   [Serializable]
   public class Si52200FreqPlan : FreqPlan<Si52200Design, EstimatedPowerSet, Si52200EasyDUT>
   {
      public Si52200FreqPlan() { }

      public Si52200FreqPlan(Si52200Design design)
      {
         Design = design;
         N = new NDividerList(design, 0);
         Meta = new Si52200FreqPlanMeta(this);
      }

      [XmlArrayItem(ElementName = "Div", IsNullable = true)]
      public NDividerList N { get; set; }

      [XmlIgnore]
      public Si52200FreqPlanMeta Meta { get; private set; }

      public override int Planner_Version
      {
         get { return 1; }
      }

      public override string ToString(ProtectedContent include_protected)
      {
         var sb = new System.Text.StringBuilder();
         foreach (NDivider n in N)
            sb.AppendLine(n.ToString());
         return sb.ToString();
      }

      public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
      {
         return new DesignCheckResult();
      }

      /// <summary>
      /// The register fields of the N dividers are not named in this source, so a plan is not
      /// written to a register image.
      /// </summary>
      public override void Write(Si52200EasyDUT edut)
      {
         throw new NotSupportedException("The Si52200 register map names no N divider fields.");
      }

      public override void Post_Deserialize(Si52200Design design)
      {
         Design = design;
         Meta = new Si52200FreqPlanMeta(this);
         N.Post_Deserialize(design);
      }

      protected override Si52200EasyDUT Create_Offline_DUT()
      {
         return new Si52200EasyDUT(Design.Part_ID);
      }
   }

   public partial class Si52200FreqPlanMeta
   {
      /// <summary>
      /// The part has the one device grade (Si52200DeviceGrade.A).
      /// </summary>
      public IEnumerable<PlanGrade> Supported_Grades()
      {
         return new[] { PlanGrade.A };
      }
   }
}
