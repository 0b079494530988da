/*
 * Declares an empty marker attribute that can only target assemblies.
 */
using System;

namespace A
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AssemblyMarkerAttribute: Attribute
    {
    }
}
