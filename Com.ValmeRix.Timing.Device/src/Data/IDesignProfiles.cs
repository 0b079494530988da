/*
 * Collection of a design's profiles: lookup by index, the created, bounded and enabled subsets,
 * copying and importing of profile designs, per-function scope settings and an overwrite event.
 */
using A;
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignProfiles : MAL, ICollectionNotifier, IWeakPropertyChanged {
      event EventHandler<DesignProfileOverwrittenEventArgs> DesignProfileOverwritten;
      ISingleDeviceDesignWithPlan Design { get; }
      /// <summary>
      /// Arguments run source then destination, so swapping them copies the other way.
      /// </summary>
      void Copy_Profile_Design(int source_profile_i, int dest_profile_i);
      IDesignProfile Profile(int profile_i);
      IEnumerable<IDesignProfile> Created();
      IEnumerable<IDesignProfile> Bounded();
      IEnumerable<IDesignProfile> Enabled();
      void Import_Profile_Design(ISingleDeviceDesignWithPlan from_design, int dest_profile_i);
      void Sync_OPN_Info();

      int Num_Profiles { get; }

      void Set_Function_Scope(int function, MultiprofileFunctionScope scope);
      MultiprofileFunctionScope Get_Function_Scope(int function);
   }
}
