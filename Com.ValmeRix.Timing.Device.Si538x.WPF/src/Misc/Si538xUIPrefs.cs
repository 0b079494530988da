/*
 * Holds the Si538x UI preferences that are saved and loaded through XML serialization. These are a
 * warning-suppression flag, two keyed warning-suppression tables and one settings object for each
 * tool window. Each tool's settings live in a public field with an XmlElement name. A matching
 * get-only property creates the object on first access when the field is null, so callers never
 * get null and a tool that was never opened is not written. Enable_Standard_Warnings turns the
 * stored suppressions back off.
 */
using A;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    [Serializable, VT]
    public class Si538xUIPrefs : Device.WPF.Misc.IPartFamilyUIPrefs, PNK
    {
        #region Serialized Members

            /// <summary>
            /// A public field so the serializer stores it; Enable_Standard_Warnings sets it back to
            /// false.
            /// </summary>
            public bool Dont_Warn_About_HCSL;

            /// <summary>
            /// The XmlElement names drop the leading underscore, so the saved elements carry the
            /// property names. The serializer reads and writes these fields, and it skips the
            /// get-only properties below.
            /// </summary>
            [XmlElement("Create_DUT_Dump")] public Windows.Si538xCreateDUTDumpPrefs _Create_DUT_Dump;
            [XmlElement("Firmware_Download")] public Windows.Si538xFirmwareDownloadPrefs _Firmware_Download;
            [XmlElement("Design_To_DUT_Mashup")] public Windows.Si538xDesignToDUTMashupPrefs _Design_To_DUT_Mashup;
            [XmlElement("Standard_NVM_Burn_Tool")] public FieldProgrammer.Si538xFieldProgrammerNVMBurnPrefs _Standard_NVM_Burn_Tool;
            [XmlElement("Firmware_NVM_Burn_Tool")] public FieldProgrammer.Si538xFieldProgrammerFirmwareDownloadPrefs _Firmware_NVM_Burn_Tool;
            [XmlElement("DUT_Dump_Report")] public Windows.Si538xCreateDUTDumpReportPrefs _DUT_Dump_Report;
            [XmlElement("DUT_Tester")] public Windows.Si538xDUTTesterPrefs _DUT_Tester;
            [XmlElement("Si5363_Prototype_Creator")] public Windows.Si5363PrototypeCreatorWindow.Si5363PrototypeCreatorPrefs _Si5363_Prototype_Creator;
            [XmlElement("Si538x_I2C_Address_Burn_Tool")] public Windows.Si538xBurnI2CAddressWindow.Si538xBurnI2CAddressWindowPrefs _Si538x_I2C_Address_Burn_Tool;
            [XmlElement("Stuck_Divider_NVM_Fix_Tool")] public Windows.Si538xNVMFixWindow.Si538xNVMFixWindowPrefs _Stuck_Divider_NVM_Fix_Tool;
            /// <summary>
            /// Created here rather than on demand, which lets Enable_Standard_Warnings clear both
            /// tables without creating them first.
            /// </summary>
            public ZGL<string, bool> Dont_Warn_About_Pre_Production_Silicon1 = new ZGL<string, bool>();
            public ZGL<string, bool> Dont_Warn_About_Project_Lower_Rev_Than_EVB = new ZGL<string, bool>();

        #endregion

            /// <summary>
            /// The I2C address burn tool's requirements note that ends its buttons' tooltips: not stated in
            /// the code, so blank.
            /// </summary>
            public string I2C_Addressing_Burn_Tool_Requirements_Help_Blurb { get { return ""; } }

            #region Create DUT Dump

                /// <summary>
                /// Returns the stored prefs and creates a new instance only when none was loaded or
                /// made yet. Later calls and later saves use that same instance, so changes made
                /// through the returned object are kept.
                /// </summary>
                public Windows.Si538xCreateDUTDumpPrefs Create_DUT_Dump
                {
                    get
                    {
                        if (_Create_DUT_Dump == null) _Create_DUT_Dump = new Windows.Si538xCreateDUTDumpPrefs();
                        return _Create_DUT_Dump;
                    }
                }

            #endregion

                            #region Create Firmware Download

                                /// <summary>
                                /// Same create-on-first-use pattern; Enable_Standard_Warnings reads
                                /// the field directly instead of this property.
                                /// </summary>
                                public Windows.Si538xFirmwareDownloadPrefs Firmware_Download
                                {
                                    get
                                    {
                                        if (_Firmware_Download == null) _Firmware_Download = new Windows.Si538xFirmwareDownloadPrefs();
                                        return _Firmware_Download;
                                    }
                                }

                            #endregion

                                /// <summary>
                                /// Turns off every warning suppression this class stores: the
                                /// firmware mismatch flag, both keyed tables and the HCSL flag. The
                                /// firmware flag is reset only when its prefs object already
                                /// exists, so the reset never creates one through the property just
                                /// to clear a flag.
                                /// </summary>
                                public void Enable_Standard_Warnings()
                                {
                                    // uncheck all the Dont_Warn prefs
                                    if (_Firmware_Download != null)
                                    {
                                        _Firmware_Download.Dont_Warn_About_Firmware_Mismatch = false;
                                    }
                                    Dont_Warn_About_Project_Lower_Rev_Than_EVB.Clear();
                                    Dont_Warn_About_Pre_Production_Silicon1.Clear();
                                    Dont_Warn_About_HCSL = false;
                                }

            #region Design To DUT Mashup

                /// <summary>
                /// Lazily created like the others; a null field after loading just means no
                /// settings were saved for this tool.
                /// </summary>
                public Windows.Si538xDesignToDUTMashupPrefs Design_To_DUT_Mashup
                {
                    get
                    {
                        if (_Design_To_DUT_Mashup == null) _Design_To_DUT_Mashup = new Windows.Si538xDesignToDUTMashupPrefs();
                        return _Design_To_DUT_Mashup;
                    }
                }

            #endregion
            #region Burn NVM Tool

                /// <summary>
                /// Both field-programmer prefs objects follow the same create-on-first-access
                /// pattern as the window prefs.
                /// </summary>
                public FieldProgrammer.Si538xFieldProgrammerNVMBurnPrefs Standard_NVM_Burn_Tool
                {
                    get
                    {
                        if (_Standard_NVM_Burn_Tool == null) _Standard_NVM_Burn_Tool = new FieldProgrammer.Si538xFieldProgrammerNVMBurnPrefs();
                        return _Standard_NVM_Burn_Tool;
                    }
                }

                public FieldProgrammer.Si538xFieldProgrammerFirmwareDownloadPrefs Firmware_NVM_Burn_Tool
                {
                    get
                    {
                        if (_Firmware_NVM_Burn_Tool == null) _Firmware_NVM_Burn_Tool = new FieldProgrammer.Si538xFieldProgrammerFirmwareDownloadPrefs();
                        return _Firmware_NVM_Burn_Tool;
                    }
                }

            #endregion
            #region DUT Dump Report

                /// <summary>
                /// Created on first read if the loaded settings had no DUT_Dump_Report element.
                /// </summary>
                public Windows.Si538xCreateDUTDumpReportPrefs DUT_Dump_Report
                {
                    get
                    {
                        if (_DUT_Dump_Report == null) _DUT_Dump_Report = new Windows.Si538xCreateDUTDumpReportPrefs();
                        return _DUT_Dump_Report;
                    }
                }

            #endregion

            #region DUT Tester

                /// <summary>
                /// Same pattern; the first access after a load with no DUT_Tester element makes a
                /// fresh instance.
                /// </summary>
                public Windows.Si538xDUTTesterPrefs DUT_Tester
                {
                    get
                    {
                        if (_DUT_Tester == null) _DUT_Tester = new Windows.Si538xDUTTesterPrefs();
                        return _DUT_Tester;
                    }
                }

            #endregion
            
            #region Si5363 Prototype Generator

                /// <summary>
                /// Builds the nested prefs type of the prototype creator window when none was
                /// loaded.
                /// </summary>
                public Windows.Si5363PrototypeCreatorWindow.Si5363PrototypeCreatorPrefs Si5363_Prototype_Creator
                {
                    get
                    {
                        if (_Si5363_Prototype_Creator == null) _Si5363_Prototype_Creator = new Windows.Si5363PrototypeCreatorWindow.Si5363PrototypeCreatorPrefs();
                        return _Si5363_Prototype_Creator;
                    }
                }

            #endregion

            #region Burn I2C Address

                /// <summary>
                /// Returns the I2C address burn tool's saved prefs, or a new instance when none was
                /// stored.
                /// </summary>
                public Windows.Si538xBurnI2CAddressWindow.Si538xBurnI2CAddressWindowPrefs Si538x_I2C_Address_Burn_Tool
                {
                    get
                    {
                        if (_Si538x_I2C_Address_Burn_Tool == null) _Si538x_I2C_Address_Burn_Tool = new Windows.Si538xBurnI2CAddressWindow.Si538xBurnI2CAddressWindowPrefs();
                        return _Si538x_I2C_Address_Burn_Tool;
                    }
                }

            #endregion

            #region Fix Stuck Divider Issue

                /// <summary>
                /// Last of the lazy getters; as with the rest, the created instance stays in the
                /// field and is written on the next save.
                /// </summary>
                public Windows.Si538xNVMFixWindow.Si538xNVMFixWindowPrefs Stuck_Divider_NVM_Fix_Tool
                {
                    get
                    {
                        if (_Stuck_Divider_NVM_Fix_Tool == null) _Stuck_Divider_NVM_Fix_Tool = new Windows.Si538xNVMFixWindow.Si538xNVMFixWindowPrefs();
                        return _Stuck_Divider_NVM_Fix_Tool;
                    }
                }

            #endregion
    }
}
