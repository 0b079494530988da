using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    /// <summary>
    /// Design check, text report and property-grid path helpers for a PTP module configuration.
    /// </summary>
    public static class PTPModuleUtils
    {
        public enum DesignReportMode
        {
            Text
        }

        /// <summary>
        /// Checks every element under root that asks to be checked: the validation attributes of its
        /// shown properties (a missing required value only when ignore_incomplete_data_entry is false),
        /// then the errors its validator holds. Each message starts with the element's category.
        /// </summary>
        public static DesignCheckResult Check(object root, bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            PTPModuleConfig config = root as PTPModuleConfig ?? root.GetType().GetProperty("Config")?.GetValue(root) as PTPModuleConfig;
            IEnumerable<object> elements = config != null ? config.Recursive_Objects_In_Namespace(root) : new[] { root };

            foreach (IAccuTimeDesignCheck item in elements.OfType<IAccuTimeDesignCheck>().Distinct())
            {
                if (!item.Should_Check())
                    continue;

                string prefix = String.IsNullOrEmpty(item.Design_Error_Category) ? "" : item.Design_Error_Category + ": ";

                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(item))
                {
                    // Only properties with validation attributes are read (reading Is_Valid would check again).
                    if (!prop.IsBrowsable || !prop.Attributes.OfType<ValidationAttribute>().Any() || item.Prop_Disabled(prop.Name) || prop.ComponentType.GetProperty(prop.Name) == null)
                        continue;

                    object value = prop.GetValue(item);
                    string label = Label(prop);
                    foreach (ValidationAttribute attr in prop.Attributes.OfType<ValidationAttribute>())
                    {
                        if (ignore_incomplete_data_entry && attr is RequiredAttribute)
                            continue;
                        if (!attr.IsValid(value))
                            result.Add_Error(PlanCalc.Disallow, prefix + attr.FormatErrorMessage(label));
                    }
                }

                if (item.Validator != null)
                    result.Add_Errors(PlanCalc.Disallow, item.Validator.Get_All_Errors().Distinct().Select(e => prefix + e));
            }

            return result;
        }

        /// <summary>
        /// One line per shown property, "Name: value", indented by depth; an object or list of
        /// settings gives a heading line and its own properties below it. Names in exclusions are
        /// left out. With shown_only false, hidden properties are listed as well.
        /// </summary>
        public static string Design_Report(object root, IEnumerable<string> exclusions, DesignReportMode mode, int indent, bool shown_only)
        {
            var sb = new StringBuilder();
            Append_Report(sb, root, new HashSet<string>(exclusions), indent, shown_only, new HashSet<object>());
            return sb.ToString();
        }

        private static void Append_Report(StringBuilder sb, object obj, HashSet<string> exclusions, int indent, bool shown_only, HashSet<object> visited)
        {
            if (obj == null || !visited.Add(obj))
                return;

            PropertyDescriptorCollection props = shown_only ? TypeDescriptor.GetProperties(obj) : TypeDescriptor.GetProperties(obj.GetType());
            foreach (PropertyDescriptor prop in props)
            {
                if (exclusions.Contains(prop.Name) || (shown_only && !prop.IsBrowsable))
                    continue;

                object value;
                try { value = prop.GetValue(obj); }
                catch (Exception) { continue; }

                string pad = new string(' ', 4 * indent);
                if (Is_Plain(value))
                {
                    sb.AppendLine(pad + Label(prop) + ": " + Convert.ToString(value));
                }
                else
                {
                    sb.AppendLine(pad + Label(prop));
                    Append_Report(sb, value, exclusions, indent + 1, shown_only, visited);
                }
            }
        }

        private static bool Is_Plain(object value)
        {
            if (value == null || value is string)
                return true;
            if (value is ICustomTypeDescriptor || value is IEnumerable)
                return false;
            return TypeDescriptor.GetProperties(value).Count == 0 || TypeDescriptor.GetConverter(value).CanConvertFrom(typeof(string));
        }

        private static string Label(PropertyDescriptor prop)
        {
            var display = prop.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
            return display?.GetName() ?? prop.DisplayName;
        }

        /// <summary>
        /// The zero-based list index in a property-grid row path ("...Output_Pins.#Item2..." gives 2);
        /// occurrence picks which index of the path, counting from 0.
        /// </summary>
        public static int Get_Pin_Index(string row_path, int occurrence)
        {
            MatchCollection matches = Regex.Matches(row_path, @"(?:#Item|\[)(\d+)");
            if (occurrence >= matches.Count)
                throw new ArgumentException("No list index " + occurrence + " in " + row_path);
            return int.Parse(matches[occurrence].Groups[1].Value);
        }
    }
}
