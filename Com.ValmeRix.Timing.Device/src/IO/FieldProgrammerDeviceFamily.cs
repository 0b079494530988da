/*
 * Describes one device family that a field programmer can talk to: its part family, display label,
 * command-line argument, allowed comms modes, NVM support and page register address. Per-family
 * behaviour comes from switches on ID, which decide which interface properties to show for a given
 * use and target, and which comms mode and IO voltage to force into interface prefs. Part_Family
 * and Sample_Part read TimingDeviceGlobals each time they are accessed, so nothing is cached. An
 * ID with no case in Show_Interface_Property makes it throw NotSupportedException, and
 * Show_Interface_Properties inherits that.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using EnumHelper = Com.ValmeRix.Timing.Misc.EnumHelper;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class FieldProgrammerDeviceFamily
    {
        public FieldProgrammerDeviceFamilyID ID;

        public PartFamilyID Part_Family_ID;
        /// <summary>
        /// Looked up in the global family table on every read, using Part_Family_ID as the key.
        /// </summary>
        public PartFamily Part_Family { get { return TimingDeviceGlobals.Families[ Part_Family_ID ]; } }

        public string Label;

        public FieldProgrammerCommMode[] Modes;

        public bool Supports_NVM_Program;

        public string CLI_Arg;

        /// <summary>
        /// First part whose FP_Family_ID equals this ID, in the enumeration order of Parts.Values,
        /// or null when no part matches.
        /// </summary>
        public Part Sample_Part { get { return TimingDeviceGlobals.Parts.Values.FirstOrDefault( part => part.FP_Family_ID == ID ); } }

        /// <summary>
        /// Defaults to 0x01; the family dictionary overrides it only for Si533x.
        /// </summary>
        public byte PAGE_Register_Address = 0x01;

        /// <summary>
        /// Returns true on the first property that Show_Interface_Property shows and stops there.
        /// It returns false only after every property value has been checked and none is shown.
        /// </summary>
        public bool Show_Interface_Properties( FieldProgrammerUse use, FieldProgrammerTarget target )
        {
            foreach ( var ip in EnumHelper.Get_Values<FieldProgrammerInterfacePropertyID>() )
                if ( this.Show_Interface_Property( use, target, ip ) )
                    return true;

            return false;
        }

        /// <summary>
        /// Only the fields named for a family are overwritten, and everything else in prefs is left
        /// as it was. Si538xStandard has no case, so its prefs pass through unchanged.
        /// </summary>
        public void Fix_Prefs( FieldProgrammerUse use, FieldProgrammerInterfacePrefs prefs )
        {
            switch ( this.ID )
            {
                case FieldProgrammerDeviceFamilyID.Si5383Firmware:
                    prefs.Comms_Mode = FieldProgrammerCommMode.I2C;
                    prefs.IO_Voltage = FieldProgrammerRegulatorVoltageID.V3P30;
                    break;

                case FieldProgrammerDeviceFamilyID.Si5388Firmware:
                    prefs.Comms_Mode = FieldProgrammerCommMode.SPI4Wire;
                    prefs.IO_Voltage = FieldProgrammerRegulatorVoltageID.V3P30;
                    break;

                // These three families only have their comms mode forced to I2C, and their IO
                // voltage is left alone.
                case FieldProgrammerDeviceFamilyID.Si5332:
                case FieldProgrammerDeviceFamilyID.Si533x:
                case FieldProgrammerDeviceFamilyID.Si535x:
                    prefs.Comms_Mode = FieldProgrammerCommMode.I2C;
                    break;

                // Only the voltage is forced, so the comms mode stays as set, which can be any of
                // the three modes Si55xx lists.
                case FieldProgrammerDeviceFamilyID.Si55xx:
                    prefs.IO_Voltage = FieldProgrammerRegulatorVoltageID.V3P30;
                    break;
            }
        }

        /// <summary>
        /// First applies the fixed family values for the CBPro_Dashboard use, then lets the
        /// design's service adjust the prefs. Where both set the same field, the service's value
        /// wins.
        /// </summary>
        public virtual void Fix_Prefs( ISingleDeviceDesign design, FieldProgrammerInterfacePrefs prefs )
        {
            this.Fix_Prefs( FieldProgrammerUse.CBPro_Dashboard, prefs );

            design.Service.Adjust_Field_Programmer_Prefs_For_CBPro_Dashboard( design, prefs );
        }

        /// <summary>
        /// For example, Si5332 with I2C_Address returns true, and Si5332 with SPI_Bus_Speed returns
        /// false.
        /// </summary>
        public bool Show_Interface_Property( FieldProgrammerUse use, FieldProgrammerTarget target, FieldProgrammerInterfacePropertyID prop )
        {
            switch ( this.ID )
            {
                // Si538xStandard ignores prop, so it either shows every property or hides them
                // all.
                case FieldProgrammerDeviceFamilyID.Si538xStandard:
                    if ( use == FieldProgrammerUse.NVM_Burn_Tool && target == FieldProgrammerTarget.NVM )
                    {
                        /// Si538x+NVM doesn't show comms mode/slave addr because they are determined by the board
                        /// and/or the value of the PN0 and PN1 pins (in the case of SPI)
                        return false;
                    }

                    return true;

                case FieldProgrammerDeviceFamilyID.Si5383Firmware:
                    switch ( prop )
                    {
                        case FieldProgrammerInterfacePropertyID.I2C_Bus_Speed:
                        case FieldProgrammerInterfacePropertyID.I2C_Stretch_Time:
                            return true;

                        default:
                            return false;
                    }

                case FieldProgrammerDeviceFamilyID.Si5388Firmware:

                    if ( prop == FieldProgrammerInterfacePropertyID.SPI_Bus_Speed )
                        return true;

                    return false;

                case FieldProgrammerDeviceFamilyID.Si5332:
                    switch ( prop )
                    {
                        case FieldProgrammerInterfacePropertyID.I2C_Address:
                        case FieldProgrammerInterfacePropertyID.I2C_Bus_Speed:
                        case FieldProgrammerInterfacePropertyID.I2C_Stretch_Time:
                            return true;

                        default:
                            return false;
                    }

                case FieldProgrammerDeviceFamilyID.Si533x:
                    switch ( prop )
                    {
                        case FieldProgrammerInterfacePropertyID.I2C_Address:
                        case FieldProgrammerInterfacePropertyID.I2C_Bus_Speed:
                            return true;

                        default:
                            return false;
                    }

                case FieldProgrammerDeviceFamilyID.Si535x:
                    switch ( prop )
                    {
                        case FieldProgrammerInterfacePropertyID.I2C_Address:
                        case FieldProgrammerInterfacePropertyID.I2C_Bus_Speed:
                            return true;

                        default:
                            return false;
                    }

                // In the NVM burn tool with the NVM target, every property is hidden. Any other
                // use or target falls through to the property list below.
                case FieldProgrammerDeviceFamilyID.Si55xx:
                    if ( use == FieldProgrammerUse.NVM_Burn_Tool && target == FieldProgrammerTarget.NVM )
                    {
                        /// Si5508+NVM doesn't show comms mode/slave addr because they are determined by the board
                        /// and/or the value of the PN0 and PN1 pins (in the case of SPI)
                        return false;
                    }

                    switch ( prop )
                    {
                        case FieldProgrammerInterfacePropertyID.Comms_Mode:
                        case FieldProgrammerInterfacePropertyID.I2C_Bus_Speed:
                        case FieldProgrammerInterfacePropertyID.I2C_Stretch_Time:
                        case FieldProgrammerInterfacePropertyID.SPI_Bus_Speed:
                            return true;

                        default:
                            return false;
                    }
            }

            // Reached only for an ID that has no case above.
            throw new NotSupportedException( );
        }

        /// <summary>
        /// Linear search of Modes, which must be non-null because LINQ Contains throws on a null
        /// source.
        /// </summary>
        public bool Supports_Mode( FieldProgrammerCommMode mode )
        {
            return Modes.Contains( mode );
        }
    }
}
