/*
 * Output clock list with name and position lookups, a frequency-plan filter, crosstalk
 * minimisation with a preview mode, and reordering.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockOutputConfigList : IDesignClockConfigListBase, IEnumerable<IDesignClockOutputConfig> {
      new IDesignClockOutputConfig this[string clock_name] { get; }
      new IDesignClockOutputConfig this[int i] { get; }
      IEnumerable<IDesignClockOutputConfig> Find_Included_In_Freq_Plan();
      IEnumerable<IDesignCrosstalkativeClockOutputConfig> Minimize_Crosstalk(bool preview_only);
      bool Reorder(IEnumerable<IDesignClockOutputConfig> new_order);
   }

   public static class IDesignClockOutputConfigListExtensions {
      /// <summary>
      /// The list's outputs other than clock: those whose crosstalk follows from a change of it.
      /// </summary>
      public static IEnumerable<IDesignClockOutputConfig> As_Clock_N(this IDesignClockOutputConfigList outputs, IDesignClockOutputConfig clock) {
         // ReferenceEquals compares identity, so an equal but distinct object is still yielded,
         // and clock is skipped every time it repeats; for [A, B, C] with clock B the result is A,
         // C. The iterator runs lazily, so a null list throws only once the result is enumerated.
         foreach (IDesignClockOutputConfig output in outputs)
            if (!ReferenceEquals(output, clock)) yield return output;
      }
   }
}
