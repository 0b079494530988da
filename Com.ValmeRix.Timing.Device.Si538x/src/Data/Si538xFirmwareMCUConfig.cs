/*
 * Abstract serializable settings for a device's firmware and I2C address, with every value read
 * and written by string key through GetVal and SetVal. The firmware properties track a select
 * mode, an embedded release, a custom release and the custom image's blocks, and Firmware_Release
 * returns the release that matches the mode. Construction runs Set_Defaults and then, when a
 * design is given, Hook_Init, which attaches the design's change event and normalizes stored
 * values. Check turns the current values into design errors, while Clear_Custom_Firmware and
 * Set_Custom_Firmware replace the custom release and its blocks together.
 */
using HexFile = A.FirmwareImage;
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public abstract class Si538xFirmwareMCUConfig : Si538xNotifyPropertyChanged, IDesignCheck
    {
        /// <summary>
        /// Each property passes the same literal string that its key field holds, so renaming one
        /// without the other splits a single setting into two stored values.
        /// </summary>
        public static string Firmware_Select_Mode_Key = "Firmware_Select_Mode";
        [Serializable]
        public enum FirmwareSelectMode { Embedded, Custom }
        public FirmwareSelectMode Firmware_Select_Mode
        {
            get => GetVal<FirmwareSelectMode>("Firmware_Select_Mode");
            set => SetVal<FirmwareSelectMode>("Firmware_Select_Mode", value);
        }

        public static string Firmware_Embedded_Release_Key = "Firmware_Embedded_Release";
        public static string Firmware_Custom_Release_Key = "Firmware_Custom_Release";
        /// <summary>The design detail view's name for the embedded release's key.</summary>
        public static string Firmware_Embedded_Key => Firmware_Embedded_Release_Key;
        public Si538xFirmwareSpecification Firmware_Release
        {
            // Returns null when the release for the selected mode has not been set, and Check
            // reports that case as an error.
            get => Firmware_Select_Mode == FirmwareSelectMode.Embedded ? Firmware_Embedded_Release : Firmware_Custom_Release;
        }
        public Si538xFirmwareSpecification Firmware_Embedded_Release
        {
            get => GetVal<Si538xFirmwareSpecification>("Firmware_Embedded_Release");
            set => SetVal<Si538xFirmwareSpecification>("Firmware_Embedded_Release", value);
        }
        public Si538xFirmwareSpecification Firmware_Custom_Release
        {
            get => GetVal<Si538xFirmwareSpecification>("Firmware_Custom_Release");
            set => SetVal<Si538xFirmwareSpecification>("Firmware_Custom_Release", value);
        }


        public static string Firmware_Custom_Key = "Firmware_Custom";
        /// <summary>
        /// Hook_Init turns an empty list into null, so null is the single way to say that no custom
        /// image is loaded.
        /// </summary>
        public List<HexFile.Block> Firmware_Custom
        {
            get => GetVal<List<HexFile.Block>>("Firmware_Custom");
            set => SetVal<List<HexFile.Block>>("Firmware_Custom", value);
        }


        public static string I2C_Address_Key = "I2C_Address";
        public byte I2C_Address
        {
            get => GetVal<byte>("I2C_Address");
            set => SetVal<byte>("I2C_Address", value);
        }


        public static string I2C_Address_Mode_Key = "I2C_Address_Mode";
        [Serializable]
        public enum I2CAddressMode { Fixed, LowerBitsConfigurable }
        public I2CAddressMode I2C_Address_Mode
        {
            get => GetVal<I2CAddressMode>("I2C_Address_Mode");
            set => SetVal<I2CAddressMode>("I2C_Address_Mode", value);
        }


        /// <summary>
        /// Binary 0b01101100, which is 0x6C; Hook_Init uses it only when the stored address is
        /// zero.
        /// </summary>
        protected virtual byte Default_I2C_Address => 0b01101100;



        internal Si538xFirmwareMCUConfig()
        {
            Set_Defaults();
        }

        /// <summary>
        /// Set_Defaults runs before Hook_Init, but base(design) has already assigned Design, so the
        /// embedded-release default applies on this path.
        /// </summary>
        internal Si538xFirmwareMCUConfig(Si538xDesign design): base(design)
        {
            Set_Defaults();
            Hook_Init(design);
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult Result = new DesignCheckResult();

            // I2C Address can be zero if not used
            if (I2C_Address == 0&&I2C_Address_Mode == I2CAddressMode.Fixed)
                Result.Add_Error(PlanCalc.None, $"I2C address is fixed but is set to zero.");


            // Firmware
            if (Firmware_Release == null)
            {
                // The error text names the mode whose release is missing, because Firmware_Release
                // reads only that mode's property.
                if (Firmware_Select_Mode == FirmwareSelectMode.Custom)
                    Result.Add_Error(PlanCalc.None, $"Custom firmware release is not defined.");
                else
                    Result.Add_Error(PlanCalc.None, $"Embedded firmware release is not defined.");
            }
            else
            {
                // Only the embedded release is checked against the design's part and revision, and
                // a non-null custom release adds no error.
                if (Firmware_Select_Mode == FirmwareSelectMode.Embedded)
                {
                    if (!Firmware_Release.Is_Supported_Embedded_Release(Design))
                        Result.Add_Error(PlanCalc.None, "The firmware release {0} cannot be programmed to the device ({1} rev {2}).", Firmware_Release, Design.Part_Name, Design.Device_Revision_For_Write);
                }
            }



            return Result;
        }

        /// <summary>
        /// Clears both values together; if the mode is still Custom, Check then reports the custom
        /// release as not defined.
        /// </summary>
        public void Clear_Custom_Firmware()
        {
            Firmware_Custom = null;
            Firmware_Custom_Release = null;
        }

        /// <summary>
        /// Needs Design to be set, since the specification is built from Design.Part.Processor.
        /// Firmware_Select_Mode is left unchanged.
        /// </summary>
        public void Set_Custom_Firmware(string standalone_hexfile)
        {
            var hexFile = new HexFile(standalone_hexfile);
            Firmware_Custom_Release = new Si538xFirmwareSpecification(
                Design.Part.Processor,
                hexFile);

            // The blocks come from the same parsed hex file as the release set above, so the two
            // stay matched.
            Firmware_Custom = hexFile.Blocks;
        }


        internal virtual void Hook_Init(Si538xDesign design)
        {
            Design = design;
            // Subscribing here sends the design's property changes to Design_PropertyChanged,
            // which subclasses can override.
            Design.PropertyChanged += Design_PropertyChanged;

            if (Firmware_Custom != null && Firmware_Custom.Count == 0) Firmware_Custom = null;

            // A value set to zero later is not replaced again, so Check can still see zero.
            if (I2C_Address == 0) I2C_Address = Default_I2C_Address;

        }

        protected virtual void Set_Defaults()
        {
            I2C_Address_Mode = I2CAddressMode.LowerBitsConfigurable;
            Firmware_Select_Mode = FirmwareSelectMode.Embedded;
            // When Design is null, Firmware_Embedded_Release is left unset here.
            if (Design != null)
                Firmware_Embedded_Release = new Si538xFirmwareSpecification(Design.FW.Recommended_Embedded_Firmware_Release());
        }

        /// <summary>
        /// Empty by default; it runs for every property change on the design after Hook_Init.
        /// </summary>
        protected virtual void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
