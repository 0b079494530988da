/*
 * Holds the Si5332 family's UI preferences for XML serialization: the NVM burn tool prefs and the
 * NVM export window prefs. Each is kept in a public field that the serializer writes under its
 * XmlElement name. Code reads each through a property that creates a default object when the field
 * is null. A document missing either element therefore still yields usable prefs.
 */
using System;
using System.Xml.Serialization;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si5332.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Windows.ImportExport;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Misc
{
    [Serializable]
    [VT]
    public class Si5332UIPrefs : IPartFamilyUIPrefs, PNK
    {
        /// <summary>
        /// This XML name lacks the leading underscore that the export field below keeps, and
        /// renaming either element changes the saved format.
        /// </summary>
        [XmlElement("Standard_NVM_Burn_Tool")]
        public Si5332FieldProgrammerNVMBurnPrefs _Standard_NVM_Burn_Tool;

        [XmlElement("_NVM_Export_Window")]
        public Si5332NVMBurnExportPrefs _NVM_Export_Window;

        public Si5332UIPrefs()
        {
        }

        /// <summary>
        /// Left empty, so this family turns on no warnings.
        /// </summary>
        public void Enable_Standard_Warnings()
        {
        }

        //fields and Property names cannot set to same name!!!
        public Si5332FieldProgrammerNVMBurnPrefs Standard_NVM_Burn_Tool
        {
            get
            {
                // Covers both a new object and XML that lacked the element; the created default is
                // stored, so later reads return the same instance.
                if(_Standard_NVM_Burn_Tool == null)
                    _Standard_NVM_Burn_Tool = new Si5332FieldProgrammerNVMBurnPrefs();

                return _Standard_NVM_Burn_Tool;
            }
        }

        public Si5332NVMBurnExportPrefs NVM_Export_Window
        {
            get
            {
                // Same lazy pattern as above, so callers never receive null.
                if(_NVM_Export_Window == null)
                    _NVM_Export_Window = new Si5332NVMBurnExportPrefs();

                return _NVM_Export_Window;
            }
        }
    }
}
