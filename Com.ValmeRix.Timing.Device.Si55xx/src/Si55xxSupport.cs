using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>GetValues under the name the Si55xx wizard uses.</summary>
        public static IEnumerable<T> Values<T>() where T : struct
        {
            return GetValues<T>();
        }
    }

    /// <summary>Parsing of the wizard pages' tags.</summary>
    public static class M
    {
        /// <summary>
        /// The enum member the tag holds or names; null when it is neither a member nor the name of one (or is
        /// null).
        /// </summary>
        public static T? Parse<T>(object tag) where T : struct
        {
            if (tag is T member)
                return member;
            T value;
            if (tag is string name && Enum.TryParse(name, out value) && Enum.IsDefined(typeof(T), value))
                return value;
            return null;
        }
    }

    /// <summary>
    /// Features held back for internal use. Each is enabled only while the factory features are unlocked
    /// (FeatureLocker); the check stays in force.
    /// </summary>
    public enum FeatureSwitch
    {
        Internal
    }

    public static class FeatureSwitches
    {
        public static bool Is_Enabled(FeatureSwitch feature)
        {
            return A.ZRL.CZ(A.WXK.Unlocked);
        }
    }

    public static class Tools
    {
        /// <summary>
        /// The enum member of that name; throws when there is none.
        /// </summary>
        public static T EnumParse<T>(string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name);
        }
    }

    public static class FileOperations
    {
        /// <summary>
        /// Deletes the file when it exists, trying again a few times while another process still
        /// holds it; when ignore_failure is false the last failure is thrown.
        /// </summary>
        public static void DeleteWithRobustProtocolIfPathExists(string path, bool ignore_failure)
        {
            const int attempts = 5;
            for (int i = 1; ; i++)
            {
                try
                {
                    if (File.Exists(path))
                        File.Delete(path);
                    return;
                }
                catch (IOException) when (i < attempts) { Thread.Sleep(100); }
                catch (UnauthorizedAccessException) when (i < attempts) { Thread.Sleep(100); }
                catch (Exception) when (ignore_failure) { return; }
            }
        }
    }

    /// <summary>
    /// Features still under development. None is released, so none is enabled.
    /// </summary>
    public enum FeatureFlag
    {
        SRL_LVCMOS,
        // The Python data export's option to include the factory-only files (FeatureFlagID there).
        Factory_Records
    }

    public static class FeatureFlags
    {
        public static bool Is_Enabled(FeatureFlag flag)
        {
            return false;
        }
    }

    /// <summary>
    /// Who may see a feature. The internal (engineering) features stay closed.
    /// </summary>
    public enum FeatureLevel
    {
        Internal
    }

    public static class FeatureAccess
    {
        public static bool Is_Enabled(FeatureLevel level)
        {
            return false;
        }
    }

    /// <summary>
    /// The dictionary the part's keyed design collections (PLLs, output groups) derive from; it
    /// saves with the design as XML (A.SerializableDictionary).
    /// </summary>
    [Serializable]
    public class SubclassDictionary<TKey, TValue> : A.SerializableDictionary<TKey, TValue>
    {
        public SubclassDictionary() { }
    }
}

// Namespaces that the Si55xx files import and no other file declares.
namespace CoreSupport { }
namespace CoreSupport.Data { }
namespace DeviceSupportCommon.Data { }

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// A dictionary that saves as XML (A.SerializableDictionary) and reads a missing key as the
    /// value type's default (null for the plan's fractions).
    /// </summary>
    [System.Serializable]
    public class DictionaryWithDefaultValue<TKey, TValue> : A.SerializableDictionary<TKey, TValue>
    {
        public DictionaryWithDefaultValue() { }

        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
            set { base[key] = value; }
        }
    }

    /// <summary>
    /// The list the DCO settings keep their dividers in.
    /// </summary>
    [System.Serializable]
    public class ObservableCollectionEx<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
    }

    /// <summary>
    /// A forced value with no reason given; a setting with no forced value has none (null).
    /// </summary>
    public class GenericNullable<T> : A.INK
    {
        public GenericNullable(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        /// <summary>No reason is given for the forced value.</summary>
        public string Reason { get { return null; } }
    }

    /// <summary>
    /// Marks design components that are copied whole when the design is cloned.
    /// </summary>
    public interface ICloneable_T
    {
    }

    /// <summary>
    /// Marks a PLL's settings.
    /// </summary>
    public interface IPLLConfig
    {
    }

    /// <summary>
    /// Marks settings that are read back from the device.
    /// </summary>
    public interface IRead
    {
    }

    /// <summary>
    /// Marks a class whose subclasses are saved with their type name, so they load as themselves.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public class JsonDerivedClassAttribute : System.Attribute
    {
    }
}

// Namespace that the Si55xx files import and no other file declares.
namespace SiUtility { }

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    using System.Collections.Generic;
    using System.Globalization;
    using Com.ValmeRix.Timing.Misc;

    /// <summary>
    /// The design report's short names for its values: a flag as Yes or No, a number with the
    /// given decimals (all of them when none are given), a frequency with its unit, a list joined.
    /// </summary>
    public static class Si55xxReportFormat
    {
        public static string YesOrNo(this bool value) { return value ? "Yes" : "No"; }
        public static string OA(this double value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static string OA(this double value, int decimals) { return Units.BZ(value, decimals); }
        public static string OA(this System.Enum value) { return value == null ? string.Empty : value.ToString(); }
        public static string CZ(this double value) { return Units.CZ(value); }
        public static string CZ(this double value, int decimals) { return Units.CZ(value, decimals); }
        public static string FA(this RationalFraction value, int decimals) { return decimals < 0 ? value.ToString() : Units.BZ(value.GetDouble(), decimals); }
        public static string LZ(this IEnumerable<string> items) { return string.Join(", ", items); }
        public static string LZ(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static string JoinString(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static string String(this System.Enum value) { return value.ToString(); }
        public static double Round_To_Sig_Digit(this double value, int digits) { return value.KeepRounded(digits); }
        public static string Format(this double value) { return value.ToString("G6", CultureInfo.InvariantCulture); }
        public static string Format(this double? value) { return value.HasValue ? Format(value.Value) : string.Empty; }
        public static double ToDouble(this RationalFraction value, int decimals) { return decimals < 0 ? value.GetDouble() : System.Math.Round(value.GetDouble(), decimals); }
    }

    /// <summary>A dictionary entry taken apart into key and value (foreach (var (k, v) in dict)).</summary>
    public static class KeyValuePairDeconstruct
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value) { key = pair.Key; value = pair.Value; }
    }

    /// <summary>Numbers as the input clock configs write and round them.</summary>
    public static class Doubles
    {
        public static string To_String(double value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static double Round(double value) { return System.Math.Round(value); }
    }

    /// <summary>A number written with the given significant digits (the PLL checks' messages).</summary>
    public static class Sig_Digits
    {
        public static string Format(double value, int digits) { return value.KeepRounded(digits).ToString(CultureInfo.InvariantCulture); }
        public static string Format(double value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static string Format_Without_Braces(double value) { return Format(value); }

        /// <summary>The units a range is written in (the base library's A.OJ.AJ, Seconds as it registers them).</summary>
        public static class UnitID
        {
            public const A.OJ.AJ Seconds = A.OJ.AJ.MX;
        }
    }

    /// <summary>The DUT's helpers: the messages of an exception and its inner ones.</summary>
    public static class Helper
    {
        /// <summary>True when the code runs under a test runner (the PLL view then lets cascaded dividers be set).</summary>
        public static bool Is_Testing() { return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name.StartsWith("xunit", StringComparison.OrdinalIgnoreCase)); }
        public static string Dig_Inner_Exception_Message(Exception e) { return Com.ValmeRix.Timing.Core.Misc.Utils.Get_Inner_Exceptions_Messages(e); }
        /// <summary>The resource of that name in this library (the register maps).</summary>
        public static System.IO.Stream Get_Resource_Stream(string name) { return A.IBL.NL(typeof(Helper).Assembly, name); }
    }

    public static class ByteBits
    {
        /// <summary>Bits high down to low of the byte, shifted down to bit 0.</summary>
        public static byte Extract_Bits(this byte value, int high, int low) { return A.BasicTypeEx.ExtractBits(value, high, low); }
    }
}
