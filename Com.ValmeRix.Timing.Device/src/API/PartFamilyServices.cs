/*
 * Keeps a process-wide registry of part family services keyed by family ID, together with one
 * combined list of the projects those services bundle. Register builds a service instance,
 * registers its device API factory, adds its bundled projects and stores it under its ID. The
 * Service overloads then find a service by part ID (going through TimingDeviceGlobals.Parts to the
 * family ID), by family ID, or by design type, and throw FormattedException when nothing matches.
 * A family's Register call therefore has to happen before any lookup or Create_New_Design for its
 * parts.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.API {
   public static class PartFamilyServices {

      public readonly static BundledProjectList Bundled_Projects = new BundledProjectList();

      public readonly static Dictionary<PartFamilyID, PartFamilyService> Services = new Dictionary<PartFamilyID, PartFamilyService>();

      public static PartFamilyService Service(PartID part_id) {
         // Two separate failures are possible: an unknown part ID throws here, while a known part
         // whose family was never registered throws in the family ID overload.
         if (!TimingDeviceGlobals.Parts.ContainsKey(part_id))
            throw new FormattedException("Part ID {0} is not supported by any part family service", part_id);
         return Service(TimingDeviceGlobals.Parts[part_id].Family_ID);
      }

      public static PartFamilyService Service(PartFamilyID family_id) {
         if(!Services.ContainsKey(family_id))
            throw new FormattedException("Part family service {0} is unregistered. You likely forgot to add its implementation assembly to the executable work.", family_id);
         return Services[family_id];
      }

      /// <summary>
      /// Finds the part family service whose design type is <typeparamref name="TDesign"/>.
      /// </summary>
      public static PartFamilyService Service<TDesign>() where TDesign : ISingleDeviceDesign {
         // Matching uses exact type equality, so a service whose Design_Type is a base or derived
         // type of TDesign is not found.
         var families = Services.Values.FirstOrDefault(o => o.Design_Type == typeof(TDesign));
         if (families == null) {
            throw new FormattedException("No part family service was found for the new design type: {0}", typeof(TDesign));
         }
         return families;
      }

      public static ISingleDeviceDesign Create_New_Design(PartID part_id) {
         return Service(part_id).Create_New_Design(part_id);
      }

      /// <summary>
      /// Repeat registration of the same type returns the instance already stored and drops the new
      /// one, without registering its factory or bundled projects again. Registering a different
      /// type under an existing ID throws. A new instance is still constructed on every call.
      /// </summary>
      public static PartFamilyService Register<TPartFamilyService>()
         where TPartFamilyService : PartFamilyService, new() {
         PartFamilyService existingService = null;
         var partFamilyService = new TPartFamilyService();

         // Check if a service with the same ID is already registered.
         if (Services.TryGetValue(partFamilyService.Part_Family_ID, out existingService)) {
            if (existingService.GetType() != typeof(TPartFamilyService))
               throw new FormattedException("The ID of a Part Family Service you are attempting to register, {0}, already exists as a service, but as an object of a different type, {1}.", partFamilyService.Part_Family_ID, existingService.GetType());
         } else {
            // A null factory is skipped, but the service's bundled projects are still added.
            if (partFamilyService.Device_API_Factory != null)
               MasterDeviceAPIFactory.Register_Factory(partFamilyService.Device_API_Factory);
            Bundled_Projects.AddRange(partFamilyService.Bundled_Projects);
            Services[partFamilyService.Part_Family_ID] = partFamilyService;
            existingService = partFamilyService;
         }
         return existingService;
      }

   }
}
