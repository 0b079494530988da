/*
 * Removes registered remoting types by reaching, through reflection, into non-public runtime
 * state. GetRemoteAppEntryTypes resolves and caches the needed Type, FieldInfo and MethodInfo
 * handles from names held in StringTable. Each Unregister method calls it first, then reads a
 * Hashtable out of the cached static field's value and removes one key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using A;

namespace Free {
    [Serializable]
    public static class RemotingConfigurationHelper {
        private static BindingFlags bindings =
          BindingFlags.NonPublic | BindingFlags.Instance |
          BindingFlags.Public;
        /// <summary>
        /// These handles are cached on the first successful lookup and kept for the life of the
        /// process.
        /// </summary>
        private static Type systemRuntimeRemotingRemotingServices;
        private static FieldInfo systemRuntimeRemotingRemotingServices_remoteAppEntry;
        private static Type systemRuntimeRemotingRemotingConfigHandler;
        private static MethodInfo systemRuntimeRemotingRemotingConfigHandler_GetRemoteAppEntry;

        public static void UnregisterWellKnownType(Type type, string uri) {
            // This call runs outside the try, so a failed lookup reaches the caller as
            // ApplicationException, while any failure inside the try is swallowed.
            GetRemoteAppEntryTypes();
            try {
                object inst = systemRuntimeRemotingRemotingServices_remoteAppEntry.GetValue(null);
                object o = inst;
                {
                    inst = inst.GetType().GetField(StringTable.Get(2517), bindings).GetValue(inst);
                    System.Collections.Hashtable wkApps = (System.Collections.Hashtable)inst;
                    // Removal happens under a lock on the entry object, and the key removed is the
                    // URI in lower case.
                    lock (o) {
                        object s = systemRuntimeRemotingRemotingConfigHandler_GetRemoteAppEntry.Invoke(null, new object[] { uri });
                        wkApps.Remove(uri.ToLower());
                    }
                }
            }
            catch {
            }
        }

        public static void UnregisterActivatedType(Mode mode, Type type) {
            GetRemoteAppEntryTypes();
            try {
                object inst = systemRuntimeRemotingRemotingServices_remoteAppEntry.GetValue(null);
                // ClientActivated selects one table field name, and ServerActivated selects the
                // other.
                string name = mode == Mode.ClientActivated ? StringTable.Get(2558) : StringTable.Get(2589);
                inst = inst.GetType().GetField(name, bindings).GetValue(inst);
                System.Collections.Hashtable caApps = (System.Collections.Hashtable)inst;
                // The key combines the type's full name and its assembly's simple name. Without an
                // exact match, the key with a lowercased assembly name is removed instead, and
                // Hashtable.Remove ignores absent keys.
                string key = string.Format(StringTable.Get(2626), type.FullName, type.Assembly.GetName().Name);
                if (caApps.ContainsKey(key))
                    caApps.Remove(key);
                else {
                    key = string.Format(StringTable.Get(2626), type.FullName, type.Assembly.GetName().Name.ToLower());
                    caApps.Remove(key);
                }
            }
            catch {
            }
        }

        static private void GetRemoteAppEntryTypes() {
            // Each handle is looked up only while it is null; a failed lookup throws before the
            // handles after it are resolved.
            if (systemRuntimeRemotingRemotingServices == null) {
                systemRuntimeRemotingRemotingServices = Type.GetType(StringTable.Get(2643));
                if (systemRuntimeRemotingRemotingServices == null)
                    throw new ApplicationException(StringTable.Get(2754));
            }
            if (systemRuntimeRemotingRemotingServices_remoteAppEntry == null) {
                systemRuntimeRemotingRemotingServices_remoteAppEntry =
                    systemRuntimeRemotingRemotingServices.GetField(StringTable.Get(2914), BindingFlags.NonPublic |
                    BindingFlags.Static | BindingFlags.Public);
                if (systemRuntimeRemotingRemotingServices_remoteAppEntry == null)
                    throw new ApplicationException(StringTable.Get(2923));
            }
            if (systemRuntimeRemotingRemotingConfigHandler == null) {
                systemRuntimeRemotingRemotingConfigHandler =
                    Type.GetType(StringTable.Get(3046));
                if (systemRuntimeRemotingRemotingConfigHandler == null)
                    throw new ApplicationException(StringTable.Get(3143));
            }
            if (systemRuntimeRemotingRemotingConfigHandler_GetRemoteAppEntry == null) {
                Type[] types = new Type[] { typeof(string) };
                systemRuntimeRemotingRemotingConfigHandler_GetRemoteAppEntry =
                  systemRuntimeRemotingRemotingConfigHandler.GetMethod(StringTable.Get(3289), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, types, null);
                if (systemRuntimeRemotingRemotingConfigHandler_GetRemoteAppEntry == null)
                    throw new ApplicationException(StringTable.Get(2923));
            }
        }

        [Serializable]
        public enum Mode {
            ServerActivated,
            ClientActivated
        }
    }
}
