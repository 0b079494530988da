using HexFile = A.FirmwareImage;
using WriteCommand = A.RegisterScriptWrite;
using ScriptCommand = A.RegisterScriptItem;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Free.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Abstract firmware design helper that subtypes may override to customize firmware for custom designs.
    /// </summary>
    public abstract class Si538xFirmwareDesignHelper
    {
        #region Fields

        /// <summary>
        /// Gets the design in which this helper is being used.
        /// </summary>
        public readonly Si538xDesign Design;

        /// <summary>
        /// Gets the I2C address for the start of the NVM
        /// </summary>
        public readonly ushort Settings_Base_Address_I2C = 0x5300;

        private HexFile bootLoaderFWCache;
        private HexFile dsrFWCache;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="design">The design in which this helper is being used.</param>
        public Si538xFirmwareDesignHelper(Si538xDesign design)
        {
            Design = design;
            // The subscription keeps this helper alive as long as the design; it is never removed
            // here.
            design.PropertyChanged += Design_PropertyChanged;
        }

        /// <summary>
        /// Listener to clear fields on design change
        /// </summary>
        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both cached images are rebuilt after a device revision change; other property
            // changes keep them.
            if (e.PropertyName == SingleDeviceDesign.Device_Revision_Key)
            {
                // Clearing both caches together keeps the bootloader and the DSR image from the
                // same revision.
                bootLoaderFWCache = dsrFWCache = null;
            }
        }

        private HexFile FileToNWL(string fileRes)
        {
            // Each call extracts the resource to a new temporary file and loads it, so uncached
            // callers such as Firmware_Embedded pay this cost every time.
            string tmpFile = System.IO.Path.GetTempFileName();
            try
            {
                RegisterMaps.SaveResourceToFile(fileRes, tmpFile);
                return new HexFile(tmpFile);
            }
            finally
            {
                // The temporary file is deleted even when extraction or parsing throws, so the
                // loaded image must not depend on the file after construction.
                A.FileX.Delete_File(tmpFile, true);
            }
        }

        #endregion

        /// <summary>
        /// true to show the export flash contents options in UI
        /// </summary>
        public abstract bool Show_Export_Flash_Contents_Options { get; }
        /// <summary>
        /// The name of the resource file containing the bootloader.
        /// </summary>
        protected abstract String Bootloader_Resource_Filename { get; }

        /// <summary>
        /// The name of the resource file containing the Direct Serial Reset firmware.
        /// </summary>
        protected abstract String DSR_Resource_Filename { get; }

        /// <summary>
        /// True if should include config load RegisterScriptWrite commands in the Flash Config script.
        /// </summary>
        protected abstract bool Include_Config_Load_Writes_In_Flash_Config_Script { get; }

        /// <summary>
        /// Adds the configs set script to firmware
        /// </summary>
        /// <param name="fw">FW to modify</param>
        /// <param name="script">Config script.</param>
        protected abstract void Add_Config_Script_To_Flash(HexFile fw, IList<WriteCommand> script);

        /// <summary>
        /// List of settings that need to be skipped in the automated NVM Config generation
        /// </summary>
        public static Si5380Field[] Settings_To_Skip =
        {
            Si5380Field.DEVICE_PN_BASE,
            Si5380Field.DEVICE_GRADE,
            Si5380Field.DEVICE_REV,
            Si5380Field.TEMP_GRADE,
            Si5380Field.PKG_ID,
            Si5380Field.SW_SCRATCH0,
            Si5380Field.SW_SCRATCH1,
            Si5380Field.SW_SCRATCH2,
            Si5380Field.SW_SCRATCH3,
            Si5380Field.SW_SCRATCH4,
            Si5380Field.SW_SCRATCH5
        };

        /// <summary>
        /// True if the firmware for this helper should not be included in firmware export.  E.g. the Si5380 uses this
        /// to export just the NVM image (without the MCU FW).
        /// </summary>
        public virtual bool Skip_Firmware { get { return false; } }

        /// <summary>
        /// Converts the design's part to a partName_deviceGrade_partRevision string
        /// </summary>
        public string Setting_Prefix
        {
            // Prefix comes straight from the part, so it changes whenever Design.Part changes.
            get { return Design.Part.Firmware_Setting_Prefix; }
        }

        /// <summary>
        /// Gets the custom or embedded firmware image currently loaded into the design, as appropriate for the design's
        /// firmware settings.
        /// </summary>
        /// <returns>Firmware.</returns>
        public HexFile Firmware()
        {
            Si538xFirmwareMCUConfig fwConfig = Design.Config.FW;
            // Any mode other than Custom falls through to the embedded release, so a new mode
            // would load embedded firmware.
            if (fwConfig.Firmware_Select_Mode == Si538xFirmwareMCUConfig.FirmwareSelectMode.Custom)
                return new HexFile(fwConfig.Firmware_Custom);
            else
                return Firmware_Embedded(fwConfig.Firmware_Embedded_Release);
        }

        /// <summary>
        /// Gets the firmware image from the embedded release.
        /// </summary>
        /// <param name="fw_spec">Firmware specification.</param>
        /// <returns>FirmwareImage.</returns>
        public HexFile Firmware_Embedded(Si538xFirmwareSpecification fw_spec)
        {
            return FileToNWL(Firmware_Resource_Filename(fw_spec));
        }

        /// <summary>
        /// Gets bootloader firmware - i.e. the firmware's start address will be at 0x200. The bootloader is placed into
        /// flash memory on production parts, and controls the launch of the MCU when MCU_BOOT = 0.
        /// </summary>
        /// <value>The bootloader firmware image.</value>
        public HexFile Bootloader
        {
            get
            {
                // Loaded once and reused until a revision change clears it; callers share the same
                // instance.
                if (bootLoaderFWCache == null) bootLoaderFWCache = FileToNWL(Bootloader_Resource_Filename);
                return bootLoaderFWCache;
            }
        }

        /// <summary>
        /// Gets DSR firmware - i.e. the firmware's start address will be at 0x200. The DSR firmware is downloaded
        /// through the uCode API via the UART_APP interface, and executes the DSR function on every write to reg or
        /// page 0x04, addr 0x20 = 0x0E.
        /// </summary>
        /// <value>The DSR firmware image.</value>
        public HexFile DSR
        {
            get
            {
                // Same lazy caching as the bootloader, cleared by the same revision listener.
                if (dsrFWCache == null) dsrFWCache = FileToNWL(DSR_Resource_Filename);
                return dsrFWCache;
            }
        }

        /// <summary>
        /// true if Embedded having no firmware override in SCFG field FIRMWARE_OVERRIDE
        /// </summary>
        public virtual bool Embedded_Firmware_Only { get { return false; } }

        /// <summary>
        /// Write MCU Baseline settings to dut
        /// </summary>
        /// <param name="edut">Edut.</param>
        public void Write_MCU_Baseline(Si538xEasyDUT edut)
        {
            foreach (Si538xRegmapSetting setting in Design.Reg_Map.Settings)
            {
                // Only the first register of each setting decides its NVM type; settings spanning
                // registers are judged by that one.
                if (setting.Registers[0].NVM_Type != NVMType.MCU_FIRMWARE)
                    continue;
                // Read-only, self-clearing and hidden settings are left untouched; all other MCU
                // firmware settings are written as zero.
                if (setting.Is_Read_Only || setting.Is_Self_Clearing || setting.Is_Hidden)
                    continue; //these are default values,
                edut.Set(setting.Name, 0UL);
            }
        }

        /// <summary>
        /// Generates a custom firmware file according to the selected mode.
        /// </summary>
        /// <returns>The custom firmware software.</returns>
        public HexFile Gen_Custom_Firmware(FlashContents contents)
        {
            HexFile fw;
            // Without the Firmware flag the config script is added to an empty image, giving a
            // config-only flash file.
            if (contents.HasFlag(FlashContents.Program))
                fw = Firmware();
            else
                fw = new HexFile();
            if (contents.HasFlag(FlashContents.Config))
            {
                IList<WriteCommand> script = Gen_Flash_Config_Script();
                // The subtype decides where the script lands in the image; this call modifies fw
                // in place.
                Add_Config_Script_To_Flash(fw, script);
            }

            return fw;
        }

        /// <summary>
        /// Saves custom firmware to .boot record format.
        /// </summary>
        /// <param name="contents">Firmware flash image to export.</param>
        /// <param name="format">File format.</param>
        /// <param name="filename">Output file.</param>
        public void Save_Custom_Firmware_Boot_Record(FlashContents contents, HexFile.Format format, string filename)
        {
            HexFile fw = Gen_Custom_Firmware(contents);
            // The boot record is built for the processor in the design metadata.
            RegisterMaps.WriteBootRecord(Design.Meta.Firmware_Processor, fw, format, filename);
        }
        /// <summary>
        /// Saves custom firmware to stand alone hex file
        /// </summary>
        /// <param name="contents">Firmware flash image to export.</param>
        /// <param name="format">File format.</param>
        /// <param name="outfile">Output file.</param>
        public void Save_Custom_Firmware_Stand_Alone(FlashContents contents, HexFile.Format format, string outfile)
        {
            HexFile fw = Gen_Custom_Firmware(contents);
            fw.Save(format, outfile);

        }

        /// <summary>
        /// Saves the custom firmware for export to customer.
        /// </summary>
        /// <param name="contents">Firmware flash image to export.</param>
        /// <param name="type">Firmware Export Type.</param>
        /// <param name="format">File format option.</param>
        /// <param name="outfile">Path of file to export to.</param>
        public void Save_Custom_Firmware(FlashContents contents, FirmwareExportType type, HexFile.Format format, string outfile)
        {
            switch (type)
            {
                case FirmwareExportType.BootRecord:
                    {
                        Save_Custom_Firmware_Boot_Record(contents, format, outfile);
                        break;
                    }
                case FirmwareExportType.StandAloneFirmware:
                    {
                        Save_Custom_Firmware_Stand_Alone(contents, format, outfile);
                        break;
                    }
                // Any export type other than BootRecord or StandAlone throws before a file is
                // written.
                default: throw new Com.ValmeRix.Timing.Misc.FormattedException("Unknown firmware export Type {0}", type);
            }
        }

        /// <summary>
        /// Returns the internally supported firmware releases.
        /// </summary>
        /// <returns>The list supported firmware releases.</returns>
        public IEnumerable<Si538xFirmwareRelease> Supported_Embedded_Firmware_Releases()
        {
            // Filtering is deferred; the result is re-evaluated against the current device
            // revision each time it is enumerated.
            return Design.Part.Firmware_Releases.Where(Part_Firmware_CB);
        }

        /// <summary>
        /// Returns the recommended firmware for the device/design.
        /// </summary>
        /// <returns>The embedded firmware release.</returns>
        public Si538xFirmwareRelease Recommended_Embedded_Firmware_Release()
        {
            // Goes through Design.FW rather than this instance, so the design's own helper decides
            // which releases are supported.
            IEnumerable<Si538xFirmwareRelease> supported =  Design.FW.Supported_Embedded_Firmware_Releases();

            IEnumerable<Si538xFirmwareRelease> select = supported.Where(
                release => release.Type == Si538xFirmwareType.Production);
            // Falls back from Production to Development releases, then to any supported release,
            // so a device with only Development or other builds still gets a recommendation.
            if (!select.Any())
                select = supported.Where(release => release.Type == Si538xFirmwareType.Development);
            if (!select.Any())
                select = supported;
            // Highest version wins within the chosen group; returns null when no release matches
            // the device revision and processor.
            return select.OrderByDescending(release => release.Version).FirstOrDefault();
        }

        /// <summary>
        /// Gets the firmware specification for the firmware image currently loaded into the design.
        /// </summary>
        /// <returns>Firmware Specification, or null on error.</returns>
        public virtual Si538xFirmwareSpecification Firmware_Spec()
        {
            // Always reads the design's current firmware selection, custom or embedded, through
            // Design.FW.
            return new Si538xFirmwareSpecification(Design.Part.Processor, Design.FW.Firmware());
        }

        /// <summary>
        /// Gets the firmware specification of the bootloader image (Si5388DesignHelper gives its own).
        /// </summary>
        public virtual Si538xFirmwareSpecification Bootloader_Spec()
        {
            return new Si538xFirmwareSpecification(Design.Part.Processor, Bootloader);
        }

        #region private methods

        /// <summary>
        /// Gen flash config write script
        /// </summary>
        /// <returns>The flash config script.</returns>
        protected IList<WriteCommand> Gen_Flash_Config_Script()
        {
            // Compare mode against the post-configuration target; internal settings are included
            // and hide-from-customer settings are not excluded, so the flash image can carry
            // writes the customer export would omit.
            DUTRegisterExportOptions options = new DUTRegisterExportOptions
            {
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false,
                Include_Config_Load_Writes = Include_Config_Load_Writes_In_Flash_Config_Script,
                Mode = ExportRegistersModeID.Compare,
                Target = DeviceTarget.PostConfiguration,
                Include_Internal = true
            };

            DUTRegistersAndSettingsExport red = Design.Export_Registers_And_Settings(options);

            string[] names_to_skip = Settings_To_Skip.Select(field => field.ToString()).ToArray();
            // Baseline runs only after the export has been captured in red, so the script reflects
            // the user's configuration; the register writes appended below are taken after
            // Baseline.
            Design.Baseline();

            Com.ValmeRix.Timing.Misc.Log.Debug("Setting breakpoint in generated firmware config script:\n");
            List<WriteCommand> script = new List<WriteCommand>();
            foreach (ScriptCommand command in red.Register_Script)
            {
                // Only write commands are kept; any other command type in the exported script is
                // dropped from the flash config script.
                if (command.Type == ScriptCommand.ScriptCommandType.Write)
                {
                    // Drops every write whose address is shared by any setting in
                    // Settings_To_Skip, so identity fields and software scratch values are not
                    // baked into the image; other settings sharing that address are dropped with
                    // it.
                    if (Design.Reg_Map.Settings_For_Address(((WriteCommand)command).Address).Any(setting => names_to_skip.Contains(setting.Name)))
                        continue;
                    script.Add((WriteCommand)command);
                }
            }
            // These writes are appended after the filtered export, so in the final script they
            // come after the design's own writes and follow register map order.
            Si538xEasyDUT edut = new Si538xEasyDUT(this.Design);
            edut.Set_Design_Errata(this.Design);
            script.AddRange(edut.Registers(OfflineDUT.DUTRegisterOrder.Register_Map).Select(r => new WriteCommand(r.Address, r.Value)));

            return script;
        }

        private bool Part_Firmware_CB(Si538xFirmwareRelease release)
        {
            // A release qualifies only when it lists the revision used for writes and targets the
            // same processor as the design metadata; a matching revision with another processor is
            // rejected.
            if (release.Device_Revisions.Contains(Design.Device_Revision_For_Write))
                return release.Processor == Design.Meta.Firmware_Processor;
            return false;
        }
        #endregion
        /// <summary>
        /// Gets the name of the file containing embedded firmware release fw_release for this design.
        /// </summary>
        /// <returns>The firmware resource filename.</returns>
        /// <param name="fw_release">The embedded firmware release for which to look up the file name.</param>
        protected virtual String Firmware_Resource_Filename(Si538xFirmwareSpecification fw_release)
        {
            // For example, a part ID of 5380, processor ID X and filename string Y give
            // Resources\Si5380\firmware\F5380_x_Y.hex; the release string keeps its case.
            return "Resources\\Si" + Design.Part_ID.ToString() + "\\firmware\\F" + Design.Part_ID.ToString().ToLower() + "_"
                + Firmware_Processor_Filename_ID().ToLower() + "_" + fw_release.Filename_String + ".hex";
        }

        /// <summary>
        /// Gets the string to put in the middle of the firmware filename.
        /// </summary>
        /// <returns>ID string for filenames.</returns>
        protected virtual String Firmware_Processor_Filename_ID()
        {
            return Design.Meta.Firmware_Processor.ToString();
        }

        /// <summary>The firmware images' file type (as Firmware_Resource_Filename names them).</summary>
        protected const string Firmware_File_Extension = ".hex";
    }

}
