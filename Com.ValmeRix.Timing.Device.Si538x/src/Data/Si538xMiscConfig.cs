/*
 * Holds design settings shared by every Si538x design: user scratch text, pad power selection, SPI
 * wire mode, I2C base address and a revision workaround flag, each stored under a string key
 * through the base class's Value/Set_Value accessors. The design constructor sets a few defaults
 * and then calls Post_Construct, which binds the design and fills any unset values, partly from
 * the design baseline. Write sends the settings to a device, Import_Comms reads them back from an
 * NVM file and Check validates them.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Device configuration data that is common to all Si538x devices
    /// </summary>
    [Serializable]
    public class Si538xMiscConfig : Si538xNotifyPropertyChanged, IDesignCheck, IUserScratchBasedDesignID
    {
        public Si538xMiscConfig() : base() { }
        public Si538xMiscConfig(Si538xDesign design) : base(design)
        {
            User_Scratch_Padding = StringPadding.Null;
            Avoid_RevB_Px_Mx_Bug = true;

            // Post_Construct reads Design.Baseline, Version and Variant_ID, so the design must be
            // assigned before any of its defaults are filled.
            Post_Construct(design);
        }

        #region Persisted Properties

        ///////////////////////////////////////////////////////////////////////////////
        public static readonly string Pad_Power_IO_Key = "Pad_Power_IO";
        public string User_Scratch { get { return Value<string>(Si538xDesign.User_Scratch_Key); } set { Set_Value(Si538xDesign.User_Scratch_Key, value); } }
        public StringPadding User_Scratch_Padding { get { return Value<StringPadding>(Si538xDesign.User_Scratch_Padding_Key); } set { Set_Value(Si538xDesign.User_Scratch_Padding_Key, value); } }
        /// <summary>
        /// Fixed at 8, the same limit that Check enforces on User_Scratch.
        /// </summary>
        public int User_Scratch_Length { get { return 8; } }
        public Si538xPadPowerIO? Pad_Power_IO { get { return Value<Si538xPadPowerIO?>(Pad_Power_IO_Key); } set { Set_Value(Pad_Power_IO_Key, value); } }
        public static readonly string SPI_Mode_Key = "SPI_Mode";
        public SPIMode? SPI_Mode { get { return Value<SPIMode?>(SPI_Mode_Key); } set { Set_Value(SPI_Mode_Key, value); } }
        public static readonly string I2C_Base_Address_Key = "I2C_Base_Address";
        public byte? I2C_Base_Address { get { return Value<byte?>(I2C_Base_Address_Key); } set { Set_Value(I2C_Base_Address_Key, value); } }
        /// <summary>
        /// For a base address of 104 this gives "Uses 104-107 range (104-107)"; both halves print
        /// the same decimal numbers. The +3 is done in int? arithmetic, so it cannot wrap at 255.
        /// </summary>
        public string I2C_Address_Range_String { get { return I2C_Base_Address == null ? "" : "Uses " + I2C_Base_Address + "-" + (I2C_Base_Address + 3) + " range (" + I2C_Base_Address + "-" + (I2C_Base_Address + 3) + ")"; } }
        public static readonly string Avoid_RevB_Px_Mx_Bug_Key = "Avoid_RevB_Px_Mx_Bug";
        public bool Avoid_RevB_Px_Mx_Bug { get { return Value<bool>(Avoid_RevB_Px_Mx_Bug_Key); } set { Set_Value(Avoid_RevB_Px_Mx_Bug_Key, value); } }

        #endregion

        public void Write(Si538xEasyDUT edut)
        {
            // The scratch value is always written before any register logic, including in branches
            // that return early.
            edut.Debug("User_Scratch={0} User_Scratch_Padding={1}", User_Scratch, User_Scratch_Padding);
            edut.Set_User_Scratch(this);

            #region Device Registers

            // A firmware-based design with a non-standalone target writes 0 to I2C_DEVADDR_REG and
            // stops. A firmware-based standalone design writes nothing past the scratch value.
            if (Design.Meta.Is_Firmware_Based)
            {
                #region FW Based Config

                if (Design.Target != DeviceTarget.StandAlone)
                {
                    edut.Set(Si5380Field.I2C_DEVADDR_REG, 0);
                    return;
                }
                #endregion
            }
            else
            {
                #region ASIC Based Config

                // An ASIC standalone design forces PADPIO_PWR_SEL to 1 whatever Pad_Power_IO
                // holds, and it skips the SPI and I2C fields.
                if (Design.Target == DeviceTarget.StandAlone)
                {
                    edut.Set(Si5380Field.PADPIO_PWR_SEL, 1);
                    return;
                }

                // The enum is cast through int and byte to ulong, so only its low 8 bits reach the
                // field.
                if (Pad_Power_IO != null) edut.Set(Si5380Field.PADPIO_PWR_SEL, (ulong)(byte)(int)Pad_Power_IO.Value);
                // The field is set true only for 3-wire mode; 4-wire writes false.
                if (SPI_Mode != null) edut.Set(Si5380Field.SPI_3WIRE, SPI_Mode == SPIMode.SPI3Wire);
                // The address is written only when it is set and the design's metadata reports I2C
                // support.
                if (I2C_Base_Address != null && Design.Meta.Supports_I2C) edut.Set(Si5380Field.I2C_DEVADDR_REG, (ulong)I2C_Base_Address.Value);
                #endregion
            }

            #endregion
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();

            #region User_Scratch
            // Errors are collected in the result rather than thrown. A null scratch and an
            // over-long scratch each give one error.
            if (User_Scratch == null) result.Add_Error(PlanCalc.None, "User Scratch cannot be null.");
            else if (User_Scratch.Length > 8) result.Add_Error(PlanCalc.None, "User Scratch cannot have length greater than 8");
            #endregion
            #region Firmware Mode
            // A null address compares unequal to 0, so this fires only when the address is exactly
            // 0 and the firmware config is absent or in LowerBitsConfigurable mode.
            if (I2C_Base_Address == 0 && (Design.Config.FW == null || Design.Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.LowerBitsConfigurable))
            {
                result.Add_Error(PlanCalc.None, "Cannot set base address when using firmware 'I2C Lower Bits Configurable' mode");
            }
            #endregion

            return result;
        }

        public void Import_Comms(Si538xPTENVMFile nvm)
        {
            #region Pad Power
            var padpio_pwr_sel = nvm.Find_Setting(Si5380Field.PADPIO_PWR_SEL);
            // Import_Comms overwrites all three comms settings from the NVM file, whatever values
            // they held before.
            Pad_Power_IO = (Si538xPadPowerIO)(int)padpio_pwr_sel.Value;
            #endregion
            #region SPI Mode
            var spi_3wire = nvm.Find_Setting(Si5380Field.SPI_3WIRE);
            // A stored value of 1 means 3-wire; any other value means 4-wire.
            SPI_Mode = spi_3wire.Value == 1 ? SPIMode.SPI3Wire : SPIMode.SPI4Wire;
            #endregion
            #region I2C Address
            var i2c_devaddr = nvm.Find_Setting(Si5380Field.I2C_DEVADDR_REG);
            I2C_Base_Address = (byte)i2c_devaddr.Value;
            #endregion
        }

        /// <summary>
        /// Called after the object is created and properties are set
        /// </summary>
        internal void Post_Construct(Si538xDesign design)
        {
            Design = design;

            // Only null values are filled, so values loaded before this call are kept.
            if (User_Scratch == null) User_Scratch = "";
            if (Pad_Power_IO == null) Pad_Power_IO = Si538xPadPowerIO.VddCore;

            #region SPI_Mode
            if (SPI_Mode == null) SPI_Mode = SPIMode.SPI4Wire;
            #endregion
            #region Set Default I2C Address
            if (I2C_Base_Address == null)
            {
                var baseline = Design.Baseline();
                // The default address is looked up in the baseline settings using the field's name
                // as the key.
                I2C_Base_Address = (byte)baseline.Settings[Si5380Field.I2C_DEVADDR_REG.ToString()];
            }
            #endregion
            #region Si5381 Rev A, no AVOID_TXIF_BUG
            //Use to support legacy revison A parts which did not set this bit from the factory
            if (Design.Version < 2)
            {
                // This runs even when the flag was loaded as false, so designs below version 2
                // always end up with it set.
                Avoid_RevB_Px_Mx_Bug = true;
            }
            #endregion
            #region Si5383
            // This runs after the null default above, so Si5383 always gets V3P3, even when
            // another value was loaded.
            if (Design.Variant_ID == Misc.Si538xVariantID.Si5383) Pad_Power_IO = Si538xPadPowerIO.V3P3; //Si5383 is always 3.3V
            #endregion
        }

        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property == Avoid_RevB_Px_Mx_Bug_Key)
            {
                // Design may still be null, for example after the parameterless constructor and
                // before Post_Construct has run.
                Design?.Reset("Avoid_RevB_Px_Mx_Bug");
            }
        }
    }

}
