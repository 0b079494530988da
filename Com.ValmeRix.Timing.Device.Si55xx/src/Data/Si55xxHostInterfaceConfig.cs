/*
 * Holds the host interface settings of an Si55xx design (I/O voltage, bus mode, I2C address pins
 * and secondary SPI) in its base class's property store, keyed by strings. Three members read this
 * state. Check validates it, Write turns it into a voltage code and flag entries of a
 * PyCBProDictionary, and Add_To_Report prints it. None of the three modifies any setting, so they
 * can run in any order once the properties are set. The outputs specific to I2C appear only when
 * Mode is I2C.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
   public class Si55xxHostInterfaceConfig : Si55xxNotifyPropertyChanged, IDesignCheck, PyCBProEngine.IDefineConfig
   {
      /// <summary>
      /// These keys name each setting in the property store. The properties below pass the same
      /// text as literals, so renaming a key means changing both places. I2C_Base_Address is the
      /// exception, since it reads its key field.
      /// </summary>
      public static string VDDIO_Voltage_Key = "VDDIO_Voltage";
      public static string Mode_Key = "Mode";
      public static readonly string I2C_Base_Address_Key = "I2C_Base_Address";
      public static string Enable_A0_Key = "Enable_A0";
      public static string Enable_A1_Key = "Enable_A1";
      public static string Enable_Secondary_SPI_Key = "Enable_Secondary_SPI";

      #region - Construct -

      /// <summary>
      /// This constructor takes no design; Attach can supply one later.
      /// </summary>
      public Si55xxHostInterfaceConfig() { }
      public Si55xxHostInterfaceConfig(Si55xxDesign design) : base(design)
      {
         // Only the constructor that takes a design seeds the base address, here 0x58.
         I2C_Base_Address = 0x58;
      }

      #endregion

      #region Properties (Public)

      public Si55xxVDDIOVoltageID? VDDIO_Voltage
      {
         get { return GetValue<Si55xxVDDIOVoltageID?>("VDDIO_Voltage"); }
         set { SetValue("VDDIO_Voltage", value); }
      }
      public Si55xxHostInterfaceModeID? Mode
      {
         get { return GetValue<Si55xxHostInterfaceModeID?>("Mode"); }
         set { SetValue("Mode", value); }
      }

      public bool Enable_A0
      {
         get { return GetValue<bool>("Enable_A0"); }
         set { bool temp = SetValue("Enable_A0", value); }
      }
      public bool Enable_A1
      {
         get { return GetValue<bool>("Enable_A1"); }
         set { SetValue("Enable_A1", value); }
      }

      public Byte I2C_Base_Address
      {
         get { return GetValue<Byte>(I2C_Base_Address_Key); }
         set { SetValue(I2C_Base_Address_Key, value); }
      }
      /// <summary>
      /// In I2C mode, lists the base address, plus 1 when A0 is on, plus 2 when A1 is on, and plus
      /// 3 when both are on. For example, base 0x58 with both pins on gives 0x58, 0x59, 0x5A, 0x5B.
      /// It yields nothing in other modes or when Mode is null.
      /// </summary>
      public IEnumerable<Byte> Valid_I2C_Addresses { get { if (this.Mode == Si55xxHostInterfaceModeID.I2C) { yield return I2C_Base_Address; if (Enable_A0) yield return (Byte)(I2C_Base_Address + 1); if (Enable_A1) yield return (Byte)(I2C_Base_Address + 2); if (Enable_A1 && Enable_A0) yield return (Byte)(I2C_Base_Address + 3); } } }
      /// <summary>
      /// Formats each address as 0x followed by two uppercase hex digits, such as "0x58". Outside
      /// I2C mode it returns the single placeholder "--" rather than an empty list.
      /// </summary>
      public IEnumerable<string> Valid_I2C_Addresses_Strings { get { if (this.Mode == Si55xxHostInterfaceModeID.I2C) return Valid_I2C_Addresses.Select(i => string.Format("0x{0:X2}", i)); return new String[] { "--" }; } }

      public bool Enable_Secondary_SPI
      {
         get { return GetValue<bool>("Enable_Secondary_SPI"); }
         set { SetValue("Enable_Secondary_SPI", value); }
      }

      #endregion // Properties (Public)

      #region Methods (Public)

      public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
      {
         DesignCheckResult status = new DesignCheckResult();

         // A missing Mode or voltage is an error only when incomplete entry is not being ignored.
         if (!ignore_incomplete_data_entry && Mode == null) status.Add_Error(PlanCalc.Undefined, "A value for Host Interface Mode is required.");
         if (!ignore_incomplete_data_entry && VDDIO_Voltage == null) status.Add_Error(PlanCalc.Undefined, "A value for VDDIO Voltage is required.");

         // A null Mode compares unequal to I2C, so the address test runs only when I2C mode has
         // been chosen.
         if (Mode == Si55xxHostInterfaceModeID.I2C && I2C_Base_Address == 0)
         {
            DesignCheckIssue di = status.Add_Error(PlanCalc.Undefined, "Invalid I2C Base Address, valid range is [0x08 .. 0x77].");
         }

         return status;
      }

      public void Write(PyCBProDictionary vars)
      {
         // Code 0 means the voltage is unset. Get_VDDIO_Voltage_Code throws for a voltage it does
         // not map, and Write then throws too.
         vars.Set("Host_Intf_Tmp", this.Get_VDDIO_Voltage_Code());
         // At most one of the three mode bits is set, and none when Mode is null. The address pin
         // bits are forced off outside I2C mode.
         vars.Set_Bit("Host_Intf_Bit_I2C", this.Mode == Si55xxHostInterfaceModeID.I2C);
         vars.Set_Bit("Host_Intf_Bit_SPI3", this.Mode == Si55xxHostInterfaceModeID.SPI3Wire);
         vars.Set_Bit("Host_Intf_Bit_SPI4", this.Mode == Si55xxHostInterfaceModeID.SPI4Wire);
         vars.Set_Bit("Host_Intf_Bit_A0", this.Enable_A0 == true && this.Mode == Si55xxHostInterfaceModeID.I2C);
         vars.Set_Bit("Host_Intf_Bit_A1", this.Enable_A1 == true && this.Mode == Si55xxHostInterfaceModeID.I2C);
         vars.Set_Bit("Secondary_SPI_Bit", this.Enable_Secondary_SPI);
      }

      public void Add_To_Report(MGL sb)
      {
         // A nullable setting prints as "--" when unset.
         sb.GZ("[{0}]", new Object[] { this.VDDIO_Voltage != null ? this.VDDIO_Voltage.Value.String() : "--" });

         sb.GZ("    Mode={0}", new Object[] { this.Mode != null ? this.Mode.Value.String() : "--" });

         if (this.Mode == Si55xxHostInterfaceModeID.I2C)
         {
            sb.GZ("    Enable_A0={0}{1}", new Object[] { Enable_A0.YesOrNo(), (Enable_A0 ? ", 0x49" : "") });
            sb.GZ("    Enable_A1={0}{1}", new Object[] { Enable_A1.YesOrNo(), (Enable_A1 ? ", 0x4A" : "") });

            // If either address pin is enabled, the full address list is printed; otherwise only
            // the base address is printed, as two hex digits.
            if (Enable_A0 || Enable_A1)
               sb.GZ("       Valid I2C addresses = {0}", new Object[] { Valid_I2C_Addresses_Strings.JoinString(", ") });
            else
               sb.GZ("       I2C base address = 0x{0:X2}", new Object[] { this.I2C_Base_Address });
         }

         sb.GZ("    Enable_Secondary_SPI = {0}", new Object[] { Enable_Secondary_SPI.YesOrNo() });
         if (Enable_Secondary_SPI)
         {
            sb.GZ("    Secondary SPI configured to use pins DISC and FDEC");
         }
      }

      internal void Attach(Si55xxDesign design) => Design = design;
      #endregion // Methods (Public)
      #region Methods (Private)

      private Byte Get_VDDIO_Voltage_Code()
      {
         // Null maps to 0, which is distinct from the codes 1 to 3 used for the three supported
         // voltages.
         if (this.VDDIO_Voltage == null) return 0;
         switch (this.VDDIO_Voltage)
         {
            case Si55xxVDDIOVoltageID.V1P80: return 1;
            case Si55xxVDDIOVoltageID.V2P50: return 2;
            case Si55xxVDDIOVoltageID.V3P30: return 3;
            default: throw new NotSupportedException();
         }

      }

      #endregion // Methods (Private)

   }
}
