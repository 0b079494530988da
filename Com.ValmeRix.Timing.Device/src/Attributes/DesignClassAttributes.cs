using System;

namespace Com.ValmeRix.Timing.Device {
   /// <summary>
   /// Marks a class as a serialized design part (on the clock configs).
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
   public class SDAttribute : Attribute {
   }

   /// <summary>
   /// Marks a class whose members know the design that owns them (DesignClockConfig).
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, Inherited = true)]
   public class DesignAwareAttribute : Attribute {
   }

   /// <summary>
   /// Marks a class whose stored form overrides the version-tolerant default (ProfileSettings).
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, Inherited = true)]
   public class VTOverrideAttribute : Attribute {
   }

   /// <summary>
   /// Marks a stored type that reads files of older and newer versions (IFreqPlan).
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
   public class VersionTolerantAttribute : Attribute {
   }

   /// <summary>
   /// Marks a list that is serialized as an instance of its own type (DividerList).
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, Inherited = true)]
   public class DSG_SERIALIZE_AS_INSTAttribute : Attribute {
   }

   /// <summary>
   /// Marks a class passed to and from the Python planner as data (PyCBProDictionary).
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, Inherited = true)]
   public class PyDataObjectAttribute : Attribute {
   }
}
