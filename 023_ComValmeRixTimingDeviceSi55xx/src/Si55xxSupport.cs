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
        SRL_LVCMOS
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
    /// The dictionary the part's keyed design collections (PLLs, output groups) derive from.
    /// </summary>
    [Serializable]
    public class SubclassDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SubclassDictionary() { }

        protected SubclassDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}

// Namespaces that 023's files import and no part holds.
namespace CoreSupport { }
namespace CoreSupport.Data { }
namespace DeviceSupportCommon.Data { }
