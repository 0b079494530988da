/*
 * Loads an assembly stored as a manifest resource of the executing assembly and routes resource
 * lookups to it. The static constructor registers both AppDomain resolve handlers and then loads
 * an assembly named after this one with a trailing '&'. The assembly handler answers that name by
 * building the assembly from resource bytes, and the resource handler then serves requests from
 * it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

class Decrypt_ZelTech2020_Dictionary
{
    const long kNum_Bytes_To_Skip = 97;

    static readonly Assembly s_ResourceAssembly;

    static Decrypt_ZelTech2020_Dictionary()
    {
        AppDomain.CurrentDomain.ResourceResolve += CurrentDomain_ResourceResolve;
        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            var pattern = Get_Assembly_Name(thisAssembly);

            // The handlers must already be registered here, because this load relies on
            // CurrentDomain_AssemblyResolve answering the '&' name from the resource.
            s_ResourceAssembly = Assembly.Load(pattern);
        }

    }

    //Called to make the static constructor run
    internal static void Do_Nothing()
    {
    }
    
    static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        var thisAssembly = Assembly.GetExecutingAssembly();
        var pattern = Get_Assembly_Name(thisAssembly);

        // StartsWith also matches a full display name such as "Foo.Bar&, Version=..."; any other
        // name returns null and is left to other handlers.
        if (args.Name.StartsWith(pattern))
        {
            string resource_name = pattern;
            {
                var stream = thisAssembly.GetManifestResourceStream(resource_name);

                // The skip constant is passed with the stream, and the returned bytes are loaded
                // as a raw assembly image.
                var libraryBytes = DataStreamHelper.Read_Num_Bytes(kNum_Bytes_To_Skip, stream);

                var rv = System.Reflection.Assembly.Load(libraryBytes);

                return rv;
            }
        }

        return null;
    }

    static string Get_Assembly_Name(Assembly a)
    {
        var name = a.FullName;
        var x = name.IndexOf(',');
        if (x >= 0)
        {
            name = name.Substring(0, x);
        }
        var rv = name + '&';
        return rv;
    }

    /// <summary>
    /// Returns the loaded resource assembly only when it declares a resource whose name exactly
    /// equals the requested one; otherwise, or when it was never loaded, the result is null.
    /// </summary>
    static Assembly CurrentDomain_ResourceResolve(object sender, ResolveEventArgs args)
    {
        if (s_ResourceAssembly != null)
        {
            var names = s_ResourceAssembly.GetManifestResourceNames();
            foreach (var str in names)
            {
                if (str == args.Name)
                {
                    var rv = s_ResourceAssembly;
                    return rv;
                }
            }
        }
        else
        {
            return s_ResourceAssembly;
        }

        return null;
    }
}
