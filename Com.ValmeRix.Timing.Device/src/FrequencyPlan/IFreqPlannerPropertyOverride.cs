using Com.ValmeRix.Timing.Misc;
using System.ComponentModel;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using System.Linq.Expressions;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   // There should be a separate config for each ID, so we can hold settings for all of them
   public interface IFreqPlannerPropertyOverride : INotifyPropertyChanged {

      // The unique id associated with this config
      string ID { get; set; }
      /// <summary>
      /// Ordering key for listing overrides, separate from ID itself.
      /// </summary>
      int ID_Sort_Order { get; }

      // The actual fractional property value ...
      object Value { get; set; }
      /// <summary>
      /// Value rendered as display text.
      /// </summary>
      string Value_String { get; }

      // The factory default
      object Default { get; }

      // Indicates if the override is enabled
      bool Enabled { get; set; }

       /// <summary>
       /// Part_IDs lists the parts this override concerns, and Is_Used checks a single part.
       /// </summary>
       string Description { get; }

       PartID[] Part_IDs { get; }

      // The data type
      FreqPlannerPropertyDataType Data_Type { get; }

      // Is the property used by the current plan
      bool Is_Used( PartID part_id );
   }

   /// <summary>
   /// Bridges Value and its XML text. Parse_Xml_Value reverses the keyword conversion applied when
   /// the value was written.
   /// </summary>
   public interface IFreqPlannerPropertyOverrideSerializationHelper {
      object Value { get; set; } // For deserialization, used for Converting fields to/from property conventions

      // Parses the keywords which were converted from values by Planner_Config_Override_XML_Keyword_From_Value
      object Parse_Xml_Value(string value);

      string Value_In_Xml { get; set; }
   }
}
