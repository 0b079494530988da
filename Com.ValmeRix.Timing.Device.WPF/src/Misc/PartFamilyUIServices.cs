/*
 * Keeps a registry of part-family UI services and finds the right service from a part ID, a family
 * ID or a device API. Register builds one instance of a service type and files it under the family
 * ID that the instance itself reports. The lookups throw when no entry exists, so a family must be
 * registered before anything asks for it. Create_Wizard chains the part-ID lookup with that
 * service's own wizard factory. The registry is one static dictionary shared by all callers, with
 * no locking.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Misc {
  using Com.ValmeRix.Timing.Device.API;
  using Com.ValmeRix.Timing.Device.Data;
  using Com.ValmeRix.Timing.Device.Misc;
  using Com.ValmeRix.Timing.Misc;
  using Com.ValmeRix.Timing.Device.WPF.CBPro;
  using Com.ValmeRix.Timing.WPF.Wizard;
  using Latino;
  using System;
  using System.Collections.Generic;

  public static class PartFamilyUIServices {
    /// <summary>
    /// Public and mutable, so entries added directly here skip the duplicate checks in Register.
    /// </summary>
    public static readonly Dictionary<PartFamilyID, IPartFamilyUIService> Services;

    static PartFamilyUIServices() {
      Services = new Dictionary<PartFamilyID, IPartFamilyUIService>();
    }

    /// <summary>
    /// Works in two steps: first the part's family from TimingDeviceGlobals.Parts, then the family
    /// overload. Either step throws Latino.Exception if its key is missing.
    /// </summary>
    public static IPartFamilyUIService Service(PartID part_id) {
      if (!TimingDeviceGlobals.Parts.ContainsKey(part_id))
        throw new Latino.Exception("There is no part with ID {0}", part_id);
      return Service(TimingDeviceGlobals.Parts[part_id].Family_ID);
    }

    public static IPartFamilyUIService Service(PartFamilyID family_id) {
      if (!Services.ContainsKey(family_id))
        throw new Latino.Exception("There is no part family with ID {0}", family_id);
      return Services[family_id];
    }

    public static IPartFamilyUIService Service(IDUTEVBDeviceAPI api) {
      return Service(api.Part_Family_ID);
    }

    /// <summary>
    /// Passing reveal as false returns the engine unrevealed, leaving the call to Reveal to the
    /// caller.
    /// </summary>
    public static IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts, bool reveal) {
      IPartWizardEngine eng = Service(design.Part_ID).Create_Wizard(host, design, bridge, opts);
      if (reveal)
        eng.Reveal();
      return eng;
    }

    /// <summary>
    /// Repeating a registration is harmless: registering the same type again returns the instance
    /// already stored. A different type that reports the same family ID throws. The new instance is
    /// always constructed before the check, so its constructor runs even when the instance is then
    /// discarded.
    /// </summary>
    public static IPartFamilyUIService Register<TPartFamilyUIService>() where TPartFamilyUIService : IPartFamilyUIService, new() {
      IPartFamilyUIService res = null;
      TPartFamilyUIService tmp = new TPartFamilyUIService();
      if (Services.TryGetValue(tmp.Part_Family_ID, out res)) {
        if (res.GetType() == typeof(TPartFamilyUIService))
          Log.Debug("Parts family UI service '{0}' is already registered; it will not be registered again", typeof(TPartFamilyUIService));
        else
          throw new Latino.Exception("A different instance of a part family UI service with ID {0} already exists: {1}", tmp.Part_Family_ID, res.GetType());
      } else {
        Services[tmp.Part_Family_ID] = tmp;
        res = tmp;
      }
      return res;
    }
  } // PartFamilyUIServices class
} // Com.ValmeRix.Timing.Device.WPF.Misc
