/*
 * Marker attribute, applicable only to assemblies, carrying no data.
 */
using System;

namespace A
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AssemblyMarkerAttribute : Attribute
    {
        public AssemblyMarkerAttribute()
        {
        }
    }
}
