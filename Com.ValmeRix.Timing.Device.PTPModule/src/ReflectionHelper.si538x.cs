using System;
using System.Collections.Generic;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// The base library's reflection helper (A.ReflectionHelper) under the names the module's
    /// settings call it: a recursive search of the objects reachable from roots (Exclude skips a
    /// property's value), and a property set to its declared default.
    /// </summary>
    internal static class ReflectionHelper
    {
        internal class RecursiveSearch
        {
            public IEnumerable<object> Roots;
            public bool Recursive;
            public Func<object, PropertyInfo, bool> Exclude;
        }

        internal static IEnumerable<object> Find_Objects(RecursiveSearch search)
        {
            return global::A.ReflectionHelper.AllObjects(new global::A.ReflectionHelper.DrillOptions { Roots = search.Roots, PropertyFilter = search.Exclude });
        }

        internal static void Set_Attribute_Default(object instance, PropertyInfo property)
        {
            global::A.ReflectionHelper.ApplyDefaultValue(instance, property);
        }
    }
}
