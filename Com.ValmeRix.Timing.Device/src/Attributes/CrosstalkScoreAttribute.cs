/*
 * Attaches a crosstalk score, a double kept exactly as given, to fields.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Attributes {
   [AttributeUsage(AttributeTargets.Field)]
   public class CrosstalkScoreAttribute : Attribute {
      public readonly double Score;

      public CrosstalkScoreAttribute(double score) {
         this.Score = score;
      }
   }
}
