using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
	public class Si5332DUT : DUT<Si5332RegisterMap, Si5332RegmapRevision, Si5332DeviceRevision,
 Com.ValmeRix.Timing.Device.Si5332.Si5332Field, Si5332RegmapSetting, Si5332RegmapRegister>, INVMReloadDetectDUT
    {
        private Si5332DeviceRevision m_device_rev;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="evb"></param>
        public Si5332DUT(ICommonEVB1 evb) : base(PartFamilyID.Si5332, evb)
        {
            // The part ID has to be set before the revision is read, because reads go through this
            // DUT.
            base.Part_ID = evb.Part_ID_Or_Fallback;
            Refresh_Device_Revision();
        }

        /// <summary>
        /// Constructor targeting a low-level programmer, used in field-programmer
        /// </summary>
        /// <param name="programmer"></param>
        public Si5332DUT(IRegisterProgrammer programmer) : base(PartFamilyID.Si5332, programmer)
        {
            // The field-programmer path leaves the part unsupported here;
            // Create_Field_Programmer_DUT later resolves it from the chip.
            base.Part_ID = PartID.UnsupportedPart;
        }

        #region Overrides
        public override string Chip_Type { get { return ""; } }

        public override Si5332RegisterMap Reg_Map { get { return Si5332Globals.Reg_Map; } }

        public override Si5332DeviceRevision Device_Revision { get { return m_device_rev; } }

        /// <summary>
        /// How to do this on Si5332 - Issue System Command = Internal Restart
        /// </summary>
        public override void Soft_Reset()
        {
            // Writing 4 to USYS_CTRL issues the internal-restart system command.
            Write_Setting(Si5332Field.USYS_CTRL, 4);
        }


        #endregion

        public ISi5332Programmer Programmer2 => Programmer as ISi5332Programmer;

        #region Methods

        public void Refresh_Device_Revision()
        {
            if (Is_Offline)
            {
                // With no hardware attached, the revision is always reported as D.
                m_device_rev = Si5332DeviceRevision.D;
                return;
            }
           
            try
            {
                m_device_rev = XomLogic.ToEnum<Si5332DeviceRevision>((int)Read_Setting(Si5332Field.DEVICE_REV));
            }
            catch (Exception)
            {
                // A failed read or an unmapped revision value leaves the revision as Unknown
                // instead of throwing.
                m_device_rev = Si5332DeviceRevision.Unknown;
            } 
        }

        /// <summary>
        /// Read the string settings and then put into a class
        /// </summary>
        /// <returns></returns>
        public Si5332IdentifierSettings Read_ID_Settings()
        {
            return new Si5332IdentifierSettings(this);
        }

        /// <summary>
        /// Read the TOOL_NVM tool version bytes as a struct
        /// </summary>
        /// <returns></returns>
        public TimingToolVersion Read_TOOL_VERSION()
        {
           return new TimingToolVersion(Read_Setting_Bytes(Si5332Field.TOOL_NVM));
        }

        /// <summary>
        /// Reads the part number, grade and package codes.
        /// </summary>
        public override PartAndGradeInfo Read_Part_And_Grade()
        {
            ulong pn = Read_Setting(Si5332Field.DEVICE_PN_BASE);
            byte grade_code = (byte)Read_Setting(Si5332Field.DEVICE_GRADE);
            byte package_code = (byte)Read_Setting(Si5332Field.DEVICE_PACKAGE);
            return new Si5332PartAndGradeInfo(pn, grade_code, package_code);
        }

        /// <summary>
        /// For G, this returns the mark code
        /// </summary>
        /// <returns></returns>
        public string Read_DESIGN_ID()
        {
            return Read_And_Decode_String("DESIGN_ID5", 0, 5);
        }

        public string Read_OPN_ID()
        {
            string res = string.Empty;
            // The OPN is the decimal text of OPN_ID10 to OPN_ID14, joined without separators, so
            // values are not zero-padded.
            for (int i = 0; i < 5; i++)
            {
                ulong temp = Read_Setting("OPN_ID1" + i);
                res += temp.ToString();
            }
            return res;
        }

        /// <summary>
        /// Read the last profile/field programming information.  helper must be non-null
        /// </summary>
        public NVMInformation Read_NVM_Burn_Information(Si5332DUTHelper helper)
        {
            NVMInformation retval = new NVMInformation();
            try
            {
				retval.Multiprofile_Burned = (Read_Setting(Si5332Field.MULTIPROFILE_PROGRAMMED)) == 1 ? true : false;
				retval.Field_Burned = (Read_Setting(Si5332Field.FIELD_PROGRAMMED)) == 1 ? true : false;

                // The NVM is unlocked before the raw I2EAR reads; the finally block relocks the
                // part even if a read fails.
                helper.Unlock_NVM();
                byte[] NVM_MULTI_ADDR = helper.I2EAR_Read_DUT_Bytes(4071, 2);
                byte[] NVM_WRITE_ADDR = helper.I2EAR_Read_DUT_Bytes(4077, 2);
                byte[] NVM_DATA_FRAMES = helper.I2EAR_Read_DUT_Bytes(4060, 1);

                // multi_addr is taken from the multi-address bytes and nvm_addr from the
                // write-address bytes, and the available space is their difference.
                int multi_addr = XomLogic.Bytes_To_Int(NVM_MULTI_ADDR);
                int nvm_addr = XomLogic.Bytes_To_Int(NVM_WRITE_ADDR);

                retval.NVM_Data_Frame_Count = NVM_DATA_FRAMES[0];
                retval.NVM_Available_Space = multi_addr - nvm_addr; 
            }
            catch (Exception err)
            {
                // Any failure is wrapped in a new exception with the original kept as the inner
                // exception, and Lock_Part still runs afterwards.
                throw new Exception("Error while reading NVM info from DUT", err);
            }
            finally
            {
                helper.Lock_Part();
            }
            return retval;
        }

        /// <summary>
        /// Is the device NVM reloaded in OTP mode - detecting how we detect this is HARD for customers
        /// </summary>
        /// <returns></returns>
        public bool Is_NVM_Reloaded()
        {
            // This always reports no reload detected.
            return false;
        }

        /// <summary>
        /// Is it possible to detect an NVM Reload on this device? Depends upon how the chip was configured!
        /// 
        /// </summary>
        public void Setup_For_NVM_Reload_Detect()
        {
        }

        #endregion

        #region Overrides

        public override Si5332DeviceRevision Read_Device_Revision()
        {
            Refresh_Device_Revision();
            return Device_Revision;
        }
        #endregion

        #region Static Methods

        public static Si5332DUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            Si5332DUT retval = new Si5332DUT(api.Programmer);

            if (scan != ReadyForProgrammingScan.Offline)
            {
                //We try and detect the chip. Later, fields are flagged as N/A if we can't detect the part.
                //It is permissible that we can't detect the part
                try
                {
                    // Only the low byte of the part number is used for part detection.
                    byte pn = (byte)retval.Read_Setting(Si5332Field.DEVICE_PN_BASE);
                    byte package_code = (byte)retval.Read_Setting(Si5332Field.DEVICE_PACKAGE);

                    retval.Part_ID = Si5332Utils.Get_Part_ID_From_Part_Summary_Code(pn, package_code);

                    if (retval.Part_ID == PartID.UnsupportedPart)
                        throw new Exception(string.Format("Part is unsupported by this programmer {0:X2}", package_code));
                }
                catch (Exception err)
                {
                    // Detection failures are rethrown only in Scan mode; in other modes the DUT is
                    // returned and its part stays unsupported or unresolved.
                    if (scan == ReadyForProgrammingScan.Scan)
                        throw new Exception("Part type not regognized - please select based on high-level marking on the part.", err);
                }
            }

            return retval;
        }
        #endregion

        public void Change_State(Si5332DUTState state)
        {
            // The state's numeric value is written directly as the USYS_CTRL system command.
            Write_Setting(Si5332Field.USYS_CTRL, (byte)state);
        }

		#region Debug Methods
		protected override void Write_DUT_Byte(uint address, byte data)
		{
			base.Write_DUT_Byte(address, data);
		}
        #endregion

        #region Nested Classes

        /// <summary>
        /// Info about the NVM burned to the Si5332 part
        /// </summary>
        public class NVMInformation
        {
            private bool m_multiprofile_burned;
            private bool m_field_burned;
            private int m_nvm_available;
            private int m_nvm_data_frame_count;

            public NVMInformation() { }

            public bool Multiprofile_Burned { get { return m_multiprofile_burned; } set { m_multiprofile_burned = value; } }

            public bool Field_Burned { get { return m_field_burned; } set { m_field_burned = value; } }

            public int NVM_Data_Frame_Count { get { return m_nvm_data_frame_count; } set { m_nvm_data_frame_count = value; } }

            //Burned information
            public int NVM_Available_Space { get { return m_nvm_available; } set { m_nvm_available = value; } }
        }
        #endregion
    }
}
