using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// Names the Si55xx files call that no other file declares: second names of members the classes have under
    /// their own names, the labels of enum values (their DFL, IFL and YT attributes), and numbers
    /// and dates as the design report writes them.
    /// </summary>
    public static class Si55xxNames
    {
        // Enum labels: DFL is the label shown, IFL the short name, YT the mode's label.
        public static string Display(this Si55xxDCODividerID id) { return ReflectionHelper.ValueLabel1(id); }
        public static string Display(this Si55xxOutputDividerID id) { return ReflectionHelper.ValueLabel1(id); }
        public static string Display(this Si55xxPLLID id) { return ReflectionHelper.ValueLabel1(id); }
        public static string Description(this Si55xxPLLID id) { return ReflectionHelper.ValueLabel1(id); }
        public static string ToDescription(this Si55xxOutputDividerID id) { return ReflectionHelper.ValueLabel1(id); }
        public static string ToShortName(this Si55xxOutputDividerID id) { return ReflectionHelper.ValueLabel2(id); }
        public static string Py_Output_Divider_String(this Si55xxOutputDividerID id) { return ReflectionHelper.ValueLabel2(id); }
        public static string ToStringLong(this Si55xxClockSwitchMode mode) { return ReflectionHelper.LabelText<YTAttribute>(mode); }
        // The config views' names for the same labels.
        public static string ToDescription(this Si55xxHoldoverReferenceType type) { return ReflectionHelper.ValueLabel1(type); }
        public static string MappedString(this Si55xxOutputDividerID id) { return ReflectionHelper.ValueLabel1(id); }
        public static string Get_String_Magic_Version_Label(this Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxDeviceRevision revision) { return ReflectionHelper.ValueLabel1(revision); }

        /// <summary>
        /// The name the value is declared under first. ToString gives one of a value's names, found by a
        /// binary search over them, so where a view's alias stands beside a name it may give the alias.
        /// </summary>
        public static string Declared_Name(this Enum value) { return System.Linq.Enumerable.First(value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static), f => f.GetValue(null).Equals(value)).Name; }

        // Numbers, lists and dates.
        public static double ToDouble(this double? value, int decimals) { return !value.HasValue ? double.NaN : decimals < 0 ? value.Value : Math.Round(value.Value, decimals); }
        public static string JoinToString(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static string CBPJoin(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        /// <summary>The action on each item that is a T (the grid helper's rows are held as objects).</summary>
        public static void For_Each<T>(this IEnumerable<object> items, Action<T> action) { foreach (T item in System.Linq.Enumerable.OfType<T>(items)) action(item); }
        public static string list_elems(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        /// <summary>Each name in double quotes, joined by ", ".</summary>
        public static string To_Quoted_List(this IEnumerable<string> items) { return string.Join(", ", System.Linq.Enumerable.Select(items, s => "\"" + s + "\"")); }
        public static RationalFraction To_Rational(this double value) { return new RationalFraction(value); }
        public static string F(this RationalFraction value, int decimals) { return Si55xxReportFormat.FA(value, decimals); }
        public static RationalFraction CeilingResult(this RationalFraction value) { return value.Ceiling(); }
        public static RationalFraction Divide(this RationalFraction value, RationalFraction divisor) { return RationalFraction.Divide(value, divisor); }
        /// <summary>The fraction itself: a RationalFraction is always kept reduced.</summary>
        public static RationalFraction Reduce(this RationalFraction value) { return value; }
        public static string ToStringWithLabel(this Com.ValmeRix.Timing.Device.Data.ClockConfig clock, RationalFraction.FormatMode mode, int max_decimal_places) { return clock.ToStringWithLabel(mode, RationalFraction.HOL.Ellipsis, max_decimal_places); }
        /// <summary>The value scaled to a metric prefix ("1.5 k"), with min to max decimals; the caller adds the unit.</summary>
        public static string ToFormattedString(this double? value, int min_decimals, int max_decimals)
        {
            if (!value.HasValue)
                return string.Empty;
            if (double.IsNaN(value.Value) || double.IsInfinity(value.Value))
                return value.Value.ToString(CultureInfo.InvariantCulture);
            Units.DKL scaled = Units.GetPrefix(value.Value);
            string format = "0." + new string('0', min_decimals) + new string('#', Math.Max(0, max_decimals - min_decimals));
            return scaled.Value.ToString(format, CultureInfo.InvariantCulture) + " " + scaled.Prefix.Name;
        }
        public static string ToFormattedString(this double? value) { return ToFormattedString(value, 0, 6); }
        public static string ToMetric_Prefix(this double? value, int min_decimals, int max_decimals) { return ToFormattedString(value, min_decimals, max_decimals); }
        public static string To_String(this double value, int min_decimals, int max_decimals) { return ToFormattedString(value, min_decimals, max_decimals); }
        public static string RoundEng(this double value) { return ToFormattedString(value); }
        public static string ToVoltText(this double volts) { return Units.GetVolt(volts); }
        public static string ToSecondsPerSecondText(this double seconds_per_second) { return Units.GetUnitValue(seconds_per_second, Units.UnitID.SecondsPerSecond); }
        public static string ToReportDate(this DateTime date) { return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }

        // Files and resources.
        public static string CombinePath(this string path, string name) { return Path.Combine(path, name); }
        /// <summary>The resource of that name beside the type (in its assembly).</summary>
        public static Stream LoadResource(this Type type, string name) { return type.Assembly.NL(name); }
        /// <summary>Writes the text to the file; a path that starts with $ is taken under the temp folder.</summary>
        public static void Write_To_File(this string path, string text)
        {
            if (path.StartsWith("$"))
                path = Path.Combine(Path.GetTempPath(), path.Substring(1));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, text);
        }

        // Second names of members.
        public static void VY(this Si55xxPhaseDelayForDivider delay, Si55xxOutputConfig output) { delay.Attach(output); }
        /// <summary>An output is bound again to its supply group (the groups are made anew when the package changes).</summary>
        public static void _design_post_initialize(this Si55xxOutputConfig output, Si55xxDesign design) { output.Assign_Supply_Group(design); }
        public static double Default_Bandwidth(this Si55xxPLLConfig pll) { return pll.Device_Bandwidth(); }
        /// <summary>An input newly assigned to a PLL may now need its zero-delay output.</summary>
        public static void Handle_If_Required_Clock(this Si55xxInputConfig input) { input.Assign_ZDB_Output(); }
        /// <summary>Runs the change; the design has no refresh of its own to hold back.</summary>
        public static void RaiseRefreshSupressionFollowedBy(this Si55xxDesign design, Action change) { change(); }
        /// <summary>The output groups follow the package's supply groups again.</summary>
        public static void Initialize_Frequency_Plan_Max_Frequencies(this Si55xxOutputGroupDictionary groups) { groups._design_post_initialize(); }
    }

    /// <summary>What the part's helpers tell the user (warnings and notes), written to the log.</summary>
    public static class Message
    {
        public static void Add_Warning(string text) { Log.Warning("{0}", text); }
        public static void Add_Info(string text) { Log.Info("{0}", text); }
    }

    /// <summary>A text table of the design report (the base library's table A.SiTable).</summary>
    public class SimpleTable : SiTable
    {
    }
}
