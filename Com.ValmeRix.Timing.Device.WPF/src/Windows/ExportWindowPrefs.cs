/*
 * Holds the export window's persisted options, one sub-object per export tool. Each field starts
 * with a new default instance, so no member is initially null.
 */
using System;
using Com.ValmeRix.Timing.Device.IO;
using FreeMisc.Core.Base;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
    [Serializable]
    public class ExportWindowPrefs
    {
        public ExportRegistersPrefs Registers = new ExportRegistersPrefs();
        public ExportSettingsPrefs Settings = new ExportSettingsPrefs();
        public WPF.Controls.ImportExport.MultiProjectExportPrefs Multi_Project = new WPF.Controls.ImportExport.MultiProjectExportPrefs();
        public DUTRegisterMapCustomerExportPrefs Regmap = new DUTRegisterMapCustomerExportPrefs();
        /// <summary>
        /// XML serialization writes the firmware options under the element name "Firmware2" instead
        /// of the field name.
        /// </summary>
        [XmlElement("Firmware2")]
        public ExportFirmwarePrefs Firmware = new ExportFirmwarePrefs();
        public Controls.ImportExport.ExportPythonDataPrefs Py_Bootfile= new Controls.ImportExport.ExportPythonDataPrefs();
        public Controls.ImportExport.ExportPythonDataPrefs Py_Burnfile = new Controls.ImportExport.ExportPythonDataPrefs();
    }
}
