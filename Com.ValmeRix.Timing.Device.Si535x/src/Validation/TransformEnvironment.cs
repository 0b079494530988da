using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si535x.Validation {
   /// <summary>
   /// Variables a transform puts into its mapped values: each %NAME% is replaced by the variable of
   /// that name set here, else by the process environment variable; unknown names stay as they are.
   /// </summary>
   public class TransformEnvironment {
      private readonly Dictionary<string, string> Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

      public string this[string name] {
         get { return Variables.TryGetValue(name, out string value) ? value : null; }
         set { Variables[name] = value; }
      }

      /// <summary>The value with its %NAME% variables replaced.</summary>
      internal string Expand(string value) {
         if (string.IsNullOrEmpty(value)) {
            return value;
         }
         return Regex.Replace(value, "%([^%]+)%", m => {
            string name = m.Groups[1].Value;
            string found = this[name] ?? System.Environment.GetEnvironmentVariable(name);
            return found ?? m.Value;
         });
      }
   }

   /// <summary>The value mappings of a transform rule; a key without a mapping gives null.</summary>
   internal class ReplacementMap {
      private readonly Dictionary<string, string> Mappings;

      internal ReplacementMap(Dictionary<string, string> mappings) {
         Mappings = mappings ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      }

      internal string this[string key] {
         get { return (key != null && Mappings.TryGetValue(key, out string value)) ? value : null; }
      }
   }
}
