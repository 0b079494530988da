/*
 * Builds one C# source file from two templates. For each EVB info it adds a using line for its API
 * class's namespace and a filled-in per-family class. It then puts both collected blocks into the
 * outer template and writes the result to a path under the repository's top folder.
 */
using Com.ValmeRix.Timing.Device.API;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    ///  Generates the EVB API source file from the known part families.
    /// </summary>
    public static class LabAPIGenerator
    {
        public static void Generate()
        {
            // Services are initialized before EVB_Infos is enumerated below.
            LabAPIServices.Initialize();
            string path = LabPaths.Repo_Top_Dir + ARU.ZZ(0x1481);
            StringBuilder usings = new StringBuilder();
            StringBuilder classes = new StringBuilder();
            foreach (PartFamilyService service in LabAPIGlobals.EVB_Infos.Select((info) => info.API_Class))
            {
                usings.AppendLine(ARU.ZZ(0x1505) + service.Device_API_Class_Type.Namespace + ARU.ZZ(0x1512));
                // Three placeholders are replaced, in order, with the EVB name, the device API
                // class name and the label.
                string text = LabAPITemplates.EVB_Family_API_Template.Replace(ARU.ZZ(0x1515), service.Lab_API_EVB_Name).Replace(ARU.ZZ(0x152e), service.Device_API_Class_Type.Name).Replace(ARU.ZZ(0x1553), service.Label);
                classes.AppendLine(text);
                classes.AppendLine();
            }
            string source = LabAPITemplates.EVB_API_Template.Replace(ARU.ZZ(0xac0), usings.ToString()).Replace(ARU.ZZ(0x1), classes.ToString());
            // WriteAllText replaces any existing file at the path.
            File.WriteAllText(path, source);
        }
    }
}
