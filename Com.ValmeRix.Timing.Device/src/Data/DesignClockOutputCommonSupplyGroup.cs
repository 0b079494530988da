using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Data {

   /// <summary>
   /// A group of clock outputs that share a common supply.
   /// </summary>
   public class DesignClockOutputCommonSupplyGroup<TOutput>
     : IDesignClockOutputCommonSupplyGroup where TOutput : IDesignClockOutputConfig
   {
      /// <summary>
      /// The Outputs collection of IDesignClockOutputConfigs
      /// </summary>
      public readonly ReadOnlyCollection<TOutput> Outputs;

      internal DesignClockOutputCommonSupplyGroup(IEnumerable<TOutput> outputs) {
         // The list is copied, so later changes to the source sequence do not show through
         // Outputs.
         Outputs = new ReadOnlyCollection<TOutput>(outputs.ToList());
      }

      public int Supply_Index {
         // Read from the first output, so an empty group throws here; the group assumes all
         // outputs share one supply.
         get { return Outputs[0].Supply_Index; }
      }

      public int Count {
         get { return Outputs.Count; }
      }

      IEnumerable<IDesignClockOutputConfig> IDesignClockOutputCommonSupplyGroup.Outputs {
         get { return Outputs.Cast<IDesignClockOutputConfig>(); }
      }
   }
}
