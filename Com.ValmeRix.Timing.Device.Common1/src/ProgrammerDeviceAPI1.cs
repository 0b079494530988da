/*
 * Drives a field programmer board over USBXpress. On construction it builds the board's MCU and
 * EVB objects and reads the motherboard serial as the unique ID. Configure_FP_From_Prefs checks
 * the detected socket against the preferred family, records the part family and powers up
 * communications. Ready_For_Programming runs that configuration, then asks the family service for
 * the DUT, and can retry once with the SPI mode swapped. A singleton factory recognises these
 * boards and registers with the master factory.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.USBXp;
using AnnotatedException = Com.ValmeRix.Timing.Misc.AnnotatedException;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public class FieldProgrammerDeviceAPI :
        CommonDeviceAPI1<FieldProgrammerMCU, FieldProgrammerEVB, IDUT, IDUTRegisterMap>,
        IFieldProgrammerDeviceAPI, IDUTEVBDeviceAPI
    {
        #region Construction
        public FieldProgrammerDeviceAPI()
        {
            Construct(false, FieldProgrammerUtils.Is_FP_Board);
            // Runs after the base Construct call, as it reads Is_Offline and uses USB.
            Construct_FP();
        }

        public FieldProgrammerDeviceAPI(USBXpressDevice usb)
        {
            Construct(usb);
            Construct_FP();
        }
        #endregion

        #region Factory
        /// <summary>
        /// One shared factory instance backs APIs, Discover and Undiscover.
        /// </summary>
        public static FieldProgrammerDeviceAPIFactory Factory { get { return FieldProgrammerDeviceAPIFactory.Value; } }

        public static IList<FieldProgrammerDeviceAPI> APIs { get { return Factory.APIs ; } }
        #endregion

        #region Discovery
        public static int Discover() { return Factory.Discover(); }

        public static void Undiscover() { Factory.Undiscover(); }
        #endregion

        #region FP
        public FieldProgrammerInterfacePrefs FP_Prefs { get; set; }

        public void Configure_FP_From_Prefs()
        {
            // FP_Prefs must be assigned before configuring or programming.
            if (FP_Prefs == null) { throw new Exception("FP_Prefs are not set"); }

            // Get hardware Socket info
            var si = FP.Detect_Socket();
            // With Auto, the family comes from the socket board, which must be present and carry a
            // real family. With an explicit family, a present socket must match it, but a missing
            // socket is accepted.
            if (FP_Prefs.Family_ID == FieldProgrammerDeviceFamilyID.Auto) // From hardware socket
            {
                if (si != null)
                {
                    if (si.Family_ID == FieldProgrammerDeviceFamilyID.Auto) { throw new Exception("Hardware socket does not have a valid Family ID"); }

                    // Writes the detected family back into the preferences, so later calls,
                    // including retries, take the explicit-family branch.
                    FP_Prefs.Family_ID = si.Family_ID;
                }
                else // No socket board detected
                {
                    throw new Exception("Programmer socket board not detected");
                }
            }
            else // General family (Si5348, Si5358, Si5368, etc)
            {
                if ((si != null) && (si.Family_ID != FP_Prefs.Family_ID))
                {
                    throw new AnnotatedException("Pref socket Family ID ({0}) does not match detected socket board {1}'s Family ID ({2})", FP_Prefs.Family_ID, si.Label, si.Family_ID); ;
                }
            }

            // Part_Family_ID returns this field, which stays at its default until a configuration
            // gets this far.
            _Part_Family_ID = FP_Prefs.Family.Part_Family_ID;

            EVB.Set_Comms_And_Power_Up(FP_Prefs, false);
        }

        private PartFamilyID _Part_Family_ID;
        #endregion

        #region Interface Implementation
        IEVB IDUTEVBDeviceAPI.EVB { get { return Board; } }

        public FieldProgrammerEVB FP { get { return EVB; } }

        IRegisterProgrammer IFieldProgrammerDeviceAPI.Programmer { get { return EVB; } }

        public override string Family_Label { get { return "FP"; } }

        public override PartFamilyID Part_Family_ID { get { return _Part_Family_ID; } }

        public override string Board_Label_Short { get { return "FP"; } }

        public override string Board_Label_Long { get { return Board_Label_Short; } }

        public override bool Supports_Write_CLI { get { return true; } }

        public override bool Supports_Read_CLI { get { return true; } }

        /// <summary>Without a scan (None, the default behaviour), as the Si538x I2C address burn window calls it.</summary>
        public void Ready_For_Programming() { Ready_For_Programming(ReadyForProgrammingScan.None); }

        /// <summary>
        /// Retrying needs Auto_Try_Alternate_SPI_Mode above zero, SPI preferences and a scan other
        /// than None. On failure the SPI mode is swapped and one more attempt runs, and a failure
        /// there propagates. A Post scan also retries after success when no DUT was created or the
        /// part is Si5345A or Si5345B.
        /// </summary>
        public override void Ready_For_Programming(ReadyForProgrammingScan scan)
        {
            // Handle SPI mode issue
            var retry = (Auto_Try_Alternate_SPI_Mode > 0) && FP_Prefs.Is_SPI && (scan != ReadyForProgrammingScan.None);
            try
            {        
                Ready_For_Programming_Once(scan);
                if ((scan == ReadyForProgrammingScan.Post) && retry)
                {
                    if (DUT == null || DUT.Part_ID == PartID.Si5345A || DUT.Part_ID == PartID.Si5345B)
                    {
                        try_alternate_spi_mode(scan);
                    }
                }
            }
            catch
            {
                if (retry)
                {
                    try_alternate_spi_mode(scan);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only compared with zero, so any positive value enables a single alternate attempt.
        /// </summary>
        public int Auto_Try_Alternate_SPI_Mode { get; set; }

        private void Ready_For_Programming_Once(ReadyForProgrammingScan scan)
        {
            Configure_FP_From_Prefs();

            // Get DUT
            DUT = Com.ValmeRix.Timing.Device.API.PartFamilyServices.Service(Part_Family_ID).Create_Field_Programmer_DUT(this, scan);
        }
        #endregion

        #region Implementation
        private void Construct_FP()
        {
            // This class needs real hardware; it has no offline form.
            if (Is_Offline)
            {
                throw new NotSupportedException();
            }

            MCU = new FieldProgrammerMCU(USB);
            EVB = new FieldProgrammerEVB(this);
            // The motherboard serial number becomes this API's unique ID.
            _Unique_ID = MCU.Read_Motherboard_Serial_Number();
            Board_Type = BoardTypeID.Programming;
        }

        private void try_alternate_spi_mode(ReadyForProgrammingScan scan)
        {   
            // The swap is made on the shared preferences, so the alternate SPI mode stays in
            // effect for later calls.
            FP_Prefs.Swap_SPI_Mode();
            Ready_For_Programming_Once(scan);
        }
        #endregion
    }

    public class FieldProgrammerDeviceAPIFactory : CommonDeviceAPIFactory1<FieldProgrammerDeviceAPI>
    {
        /// <summary>
        /// A private constructor leaves Value as the only instance.
        /// </summary>
        private FieldProgrammerDeviceAPIFactory() { }

        internal static readonly FieldProgrammerDeviceAPIFactory Value = new FieldProgrammerDeviceAPIFactory();

        public override PartFamilyID Family_ID { get { return PartFamilyID.FP; } }

        protected override FieldProgrammerDeviceAPI Create(USBXpressDevice usb) { return new FieldProgrammerDeviceAPI(usb); }

        public override bool Supported(USBXpressDevice usb)
        {
            // A USB device counts as supported only when it is identified as a field programmer
            // board.
            return FieldProgrammerUtils.Is_FP_Board(usb);
        }

        /// <summary>
        /// The master factory only knows about field programmers after this has been called.
        /// </summary>
        public static void Register() { MasterDeviceAPIFactory.Register_Factory(Value); }
    }
}
