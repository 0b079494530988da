/*
 * Drives a field programmer to scan an attached Si538x DUT and burn the loaded design into its
 * user NVM banks. Do_Scan resets every status label, checks the socket, powers up, reads the
 * identifier settings and the count of used banks, and powers down in its finally block. Do_Burn
 * reruns that scan and checks readiness and that the design's part ID matches the DUT. It then
 * writes all registers, burns a bank and checks that the used-bank count rose by one. Both methods
 * raise the API's Skip_Polling counter and lower it in finally, so the nested call from Do_Burn
 * into Do_Scan stays balanced.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public class Si538xFieldProgrammerNVMBurner : FieldProgrammerNVMBurner<Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign, Si538xAPIWrapper, Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xAPI, Si538xDUT>
    {
        /// <summary>
        /// Consulted by Do_Burn: Skip_Burn stops before the burn, and Validate can override the
        /// read-back result.
        /// </summary>
        public Si538xFieldProgrammerDebugOptions Debug = new Si538xFieldProgrammerDebugOptions();

        /// <summary>
        /// The socket state starts empty and is replaced by each scan.
        /// </summary>
        public Si538xFieldProgrammerNVMBurner(FieldProgrammerDeviceAPI api) : base()
        {
            APIW = new Si538xAPIWrapper(api);
            Socket_State = new FieldProgrammer.SocketAndDUTState();
        }

        /// <summary>
        /// When true and the target is the socket, Is_SPI reports SPI whatever the preference says;
        /// the same flag is also passed to Set_Comms_And_Power_Up.
        /// </summary>
        public bool Force_SPI_If_Socketed = true;

        /// <summary>
        /// Means only that the last scan read identifier settings. A DUT whose part ID reads
        /// Unknown still counts as present, but its bank count stays null, so it is never ready for
        /// a burn.
        /// </summary>
        public bool DUT_Present
        {
            get
            {
                return (DUT_ID != null);
            }
        }

        private string p_DUT_Label;
        public string DUT_Label
        {
            get
            {
                return p_DUT_Label;
            }
            private set
            {
                p_DUT_Label = value;
            }
        }

        private Si538xIdentifierSettings p_DUT_ID;
        public Si538xIdentifierSettings DUT_ID
        {
            get
            {
                return p_DUT_ID;
            }
            private set
            {
                p_DUT_ID = value;
            }
        }

        /// <summary>
        /// Null until a scan reads the NVM header; each scan clears it first.
        /// </summary>
        private int? p_Num_User_NVM_Banks_Used;
        public int? Num_User_NVM_Banks_Used
        {
            get
            {
                return p_Num_User_NVM_Banks_Used;
            }
            private set
            {
                p_Num_User_NVM_Banks_Used = value;
            }
        }

        /// <summary>
        /// Assumes three user banks in all: for example, 1 used gives 2 available, and an unknown
        /// used count gives null.
        /// </summary>
        public int? Num_User_NVM_Banks_Avail
        {
            get
            {
                if (!Num_User_NVM_Banks_Used.HasValue)
                {
                    return null;
                }

                return 3 - Num_User_NVM_Banks_Used;
            }
        }

        private bool Is_SPI
        {
            get
            {
                if (Target == FieldProgrammerTarget.Socket && Force_SPI_If_Socketed)
                {
                    return true;
                }

                return FP_Prefs.Is_SPI;
            }
        }

        /// <summary>
        /// The family ID is set before FP_Prefs is handed to Set_Comms_And_Power_Up, so comms are
        /// configured for Si538x.
        /// </summary>
        public override void Power_Up_And_Configure()
        {
            FP_Prefs.Family_ID = FieldProgrammerDeviceFamilyID.Si538xStandard;
            APIW.FP.Set_Comms_And_Power_Up(FP_Prefs, Force_SPI_If_Socketed);
            APIW.Ready_For_Programming(ReadyForProgrammingScan.None);
        }

        /// <summary>
        /// Ready once a scan has found the DUT with a user NVM bank left, and a design to burn
        /// unless the data source is left out of the question.
        /// </summary>
        public override bool Is_Ready_For_Burn(bool ignore_data_source_state = false)
        {
            // A null available count makes the lifted comparison "> 0" false, so an unread bank
            // count means not ready. With 3 used, 0 available also means not ready.
            if (!DUT_Present || !(Num_User_NVM_Banks_Avail > 0))
                return false;
            return ignore_data_source_state || Design != null;
        }

        /// <summary>A failure of the scan or burn: written to the log as an error and shown as a message.</summary>
        protected void Error(string format, params object[] args)
        {
            Com.ValmeRix.Timing.Misc.Log.Error(format, args);
            OnMessage(format, args);
        }

        /// <summary>
        /// Rescans, writes the design to the DUT and burns it into the next user NVM bank; the
        /// debug options may skip the burn or force the validation's result.
        /// </summary>
        protected override void Do_Burn()
        {
            OnMessage("Attempting to burn.");
            // A fresh scan makes DUT_ID and the bank count reflect the DUT attached now. The scan
            // powers down at its end, which is why power is brought up again below.
            Do_Scan();
            if (!Is_Ready_For_Burn())
                throw new Exception("Unable to burn. Please rescan the DUT.");
            if (Design.Part_ID != DUT_ID.Part_ID)
                throw new Exception("The current DUT and part ID do not match");

            // This is the count from before the burn; a good burn from 1 used must read back 2.
            int banks_used = Num_User_NVM_Banks_Used.Value;
            try
            {
                APIW.API.Skip_Polling++;
                Power_Up_And_Configure();

                var hook = new BeforeBurnEventArgs();
                OnBeforeBurn(hook);
                // A cancel returns early, but the finally block still powers down and lowers
                // Skip_Polling.
                if (hook.Cancel)
                    return;

                OnMessage("Writing design to DUT.");
                Design.Write(APIW.DUT, DesignWriteMode.AllRegisters);
                if (Debug.Skip_Burn)
                {
                    OnMessage("NVM burn skipped.");
                    // Returns with the design written to the registers but not burned, and with no
                    // validation.
                    return;
                }

                OnMessage("Burning NVM.");
                APIW.DUT.Burn_User_NVM_Bank();

                // A good burn takes one more user bank.
                bool valid = APIW.DUT.Read_Num_NVM_User_Banks_Used() == banks_used + 1;
                if (Debug.Validate == Si538xFieldProgrammerDebugOptions.NVMValidateMode.ForceValid)
                    valid = true;
                else if (Debug.Validate == Si538xFieldProgrammerDebugOptions.NVMValidateMode.ForceInvalid)
                    valid = false;
                if (!valid)
                    throw new Exception("NVM burn validation failed.");
            }
            finally
            {
                // Runs on every exit, including cancels, skips and thrown validation failures.
                Power_Down();
                APIW.API.Skip_Polling--;
            }
        }

        protected override void Do_Scan()
        {
            try
            {
                APIW.API.Skip_Polling++;
                // Raised only for the duration of the scan and lowered in finally.
                APIW.API_FP.Auto_Try_Alternate_SPI_Mode++;

                Socket_State = new FieldProgrammer.SocketAndDUTState();

                // Every identity and label value is cleared first, so any early return leaves
                // "--Unknown--" labels and a burner that is not ready.
                DUT_ID = null;
                Mode_Label = APIW.FP.Target_Label;
                DUT_Label = "--Unknown--";
                Num_User_NVM_Banks_Used = null;
                NVM_Label = "--Unknown--";
                Design_ID_Label = "--Unknown--";

                try
                {
                    Socket_State = APIW.FP.Check_Socket_And_DUT_State();
                }
                catch (Exception exc)
                {
                    // The return still passes through finally, which calls Power_Down and raises
                    // OnScanCompleted even though power was never brought up.
                    Error("Problem scanning comm port for field programmer: {0}", exc.XUZ_Summarize());
                    return;
                }

                // Without a socket the scan goes straight on; with one, the socket must report
                // ready.
                if(Socket_State.Has_Socket)
                {
                    //if we have a socket we need to check the programming enable/ready state before continuing, otherwise return
                    if (!Socket_State.Is_Ready)
                    {
                        Mode_Label += " (DUT not present or programming not enabled)";
                        return;
                    }
                }

                Power_Up_And_Configure();

                // Part_Number is appended to this prefix below with no separator.
                DUT_Label = (Target == FieldProgrammerTarget.Socket) ? "Si538x" : "Si5338"; //somewhat arbitrary as Si538x doesnt support multiple packages

                try //attempt to read the ident setting from the DUT; may return unknown if firmware doesn't match or in bootloader
                {
                    // Only DUTCommunicationException is turned into a label; any other exception
                    // propagates after finally runs.
                    DUT_ID = APIW.DUT.Read_ID_Settings();
                }
                catch (DUTCommunicationException)
                {
                    DUT_Label = "Firmware not detected: try power cycle";
                    return;
                }

                // DUT_ID stays set here, so DUT_Present is true, but the bank count stays null and
                // keeps the burner not ready.
                if (DUT_ID.Part_ID == PartID.Unknown)
                {
                    DUT_Label = "Firmware not loaded  or in bootloader";
                    return;
                }

                DUT_Label += DUT_ID.Part_Number;

                Design_ID_Label = DUT_ID.DESIGN_ID;
                if (string.IsNullOrEmpty(Design_ID_Label))
                {
                    Design_ID_Label = "--None--";
                }

                try
                {
                    Num_User_NVM_Banks_Used = APIW.DUT.Read_Num_NVM_User_Banks_Used();
                    // The total is used plus available, which is always 3, giving for example "1
                    // of 3 used".
                    NVM_Label = $"{Num_User_NVM_Banks_Used.Value.XUZ_ToStringAuto()} of {(Num_User_NVM_Banks_Used.Value + Num_User_NVM_Banks_Avail.Value).XUZ_ToStringAuto()} used";
                }
                catch (Exception exc)
                {
                    // The assignment sets NVM_Label and supplies it as the message, with the read
                    // failure kept as the inner exception.
                    throw new Exception(NVM_Label = "Error reading NVM header", exc);
                }
            }
            finally
            {
                Power_Down();
                // Fires on every exit path, including early returns and exceptions.
                OnScanCompleted();

                APIW.API.Skip_Polling--;
                APIW.API_FP.Auto_Try_Alternate_SPI_Mode--;
            }
        }
    }
}
