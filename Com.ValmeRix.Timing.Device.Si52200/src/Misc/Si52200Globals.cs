using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.IO;

namespace Com.ValmeRix.Timing.Device.Si52200.Misc
{
   public class Si52200Part : Part
   {
      public Si52200Part()
      {
         this.Family_ID = PartFamilyID.Si52200;
      }
   }

   /// <summary>
   /// The Si52200 part. Its clock pins are data the code does not state, so its input and output
   /// lists are empty until it is supplied.
   /// </summary>
   public class Si52200PartDictionary : PartDictionary<Si52200Part>
   {
      internal Si52200PartDictionary()
      {
         Add(PartID.Si52200, new Si52200Part()
         {
            ID = PartID.Si52200,
            Name = "Si52200",
            Inputs = new ClockInputList(new string[0]),
            Outputs = new ClockOutputList(new object[0]),
         });
      }
   }

   public static class Si52200Globals
   {
      public static readonly Si52200PartDictionary Parts = new Si52200PartDictionary();

      private static Si52200RegisterMap reg_map;

      public static Si52200RegisterMap Reg_Map
      {
         get { return reg_map ?? (reg_map = new Si52200RegisterMap()); }
      }

      public static readonly BundledProjectList Bundled_Projects = new BundledProjectList();
   }
}
