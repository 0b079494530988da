using Com.ValmeRix.Timing.Device.EC;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Options for Export Registers Dialog (register map csv + csv does not have These)
    /// </summary>
    [Serializable]
    public class ExportRegistersOptions : ExportHexOptions, IDUTRegistersAndSettingsExportOptions
    {

        /// <summary>
        /// Address_Format is set before Set_Default_Values, so any default that helper applies
        /// takes precedence.
        /// </summary>
        public ExportRegistersOptions()
        {
            Address_Format = AddressFormat.NONE;
            this.Set_Default_Values();
        }

        /// <summary>
        /// the device's target console mode
        /// </summary>
        public static readonly string Target_Key = "Target";
        /// <summary>
        /// Backed by the keyed store, unlike the plain auto-properties, so this value goes through
        /// GetT/SetT.
        /// </summary>
        public DeviceTarget Target
        {
            get { return GetT<DeviceTarget>(Target_Key); }
            set { SetT(Target_Key, value); }
        }


        /// <summary>
        /// what mode to save Registers mode as
        /// </summary>
        public static readonly string Mode_Key = "Mode";
        public ExportRegistersModeID Mode
        {
            get { return GetT<ExportRegistersModeID>(Mode_Key); }
            // The result of SetT is discarded.
            set { var saved = SetT(Mode_Key, value); }
        }

        /// <summary>
        /// whether to save registers that are for EC because of hazardous setting
        /// </summary>
        public bool Include_Internal { get; set; }

        /// <summary>
        /// force include internal baseline patch writes
        /// </summary>
        public bool Always_Include_Internal_Baseline_Patch_Writes { get; set; }

        public bool Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer { get; set; }

        /// <summary>
        /// what order to put the settings: file order or regmap order
        /// </summary>
        public DUTSettingOrder Settings_Order { get; set; }

        /// <summary>
        /// whether to save writes that happen during a config load
        /// </summary>
        public static readonly string Include_Config_Load_Writes_Key = "Include_Config_Load_Writes_Key";
        /// <summary>
        /// The key string holds a "_Key" suffix, unlike the other keys; changing it would lose
        /// values already saved under it.
        /// </summary>
        public bool Include_Config_Load_Writes
        {
            get { return GetT<bool>(Include_Config_Load_Writes_Key); }
            set { var saved = SetT(Include_Config_Load_Writes_Key, value); }
        }

        /// <summary>
        /// whether to include setting writes, even those that write to internal registers, if the register is included in the export
        /// </summary>
        public bool Always_Include_Setting_If_Register_In_Export { get; set; }

        /// <summary>
        /// The frequency plan update mode to use
        /// </summary>
        public FrequencyPlanUpdateMode Freq_Plan_Update_Mode { get; set; }

        /// <summary>
        /// Left out of XML serialization, so a deserialized options object is always offline until
        /// DUT is set.
        /// </summary>
        [XmlIgnore]
        public IDUT DUT { get; set; }

        public bool For_Design_Report { get; set; }

        /// <summary>
        /// Online and offline depend only on whether DUT is set, not on any USB state.
        /// </summary>
        public bool Is_Offline { get { return DUT == null; } }
        public bool Is_Online { get { return DUT != null; } }

        public AddressFormat Address_Format { get; set; }

        /// <summary>
        /// Every option back to its type's default: offline (no DUT), no optional writes included.
        /// </summary>
        public void Set_Default_Values()
        {
            Target = default(DeviceTarget);
            Mode = default(ExportRegistersModeID);
            Include_Internal = false;
            Always_Include_Internal_Baseline_Patch_Writes = false;
            Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false;
            Settings_Order = default(DUTSettingOrder);
            Include_Config_Load_Writes = false;
            Always_Include_Setting_If_Register_In_Export = false;
            Freq_Plan_Update_Mode = default(FrequencyPlanUpdateMode);
            DUT = null;
            For_Design_Report = false;
        }
    } // ExportRegistersOptions
}
