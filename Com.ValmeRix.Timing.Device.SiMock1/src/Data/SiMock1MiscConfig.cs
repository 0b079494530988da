/*
 * Holds the design's miscellaneous settings, chiefly the user scratch string and its padding,
 * stored through the base class's keyed Get and Set under keys shared with SingleDeviceDesign. The
 * design constructor sets space padding and binds the design through Fd_Design, which also turns a
 * null scratch into an empty string. Check reports an error when the scratch is null or longer
 * than User_Scratch_Length, and Write hands the whole object to the device writer.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Represents miscellaneous fields such as User_Scratch.
    /// </summary>
    [ Serializable]
    public class SiMock1MiscConfig : SiMock1NotifyPropertyChanged, IDesignCheck, IUserScratchBasedDesignID
    {
        public SiMock1MiscConfig() : base()
        {

        }

        public SiMock1MiscConfig(SiMock1Design design) : base(design)
        {
            this.User_Scratch_Padding = StringPadding.Space;
            this.Fd_Design(design);
        }

        public String User_Scratch
        {
            get { return Get<String>(SingleDeviceDesign.User_Scratch_Key); }
            set { Set(SingleDeviceDesign.User_Scratch_Key, value); }
        }

        public StringPadding User_Scratch_Padding
        {
            get { return Get<StringPadding>(SingleDeviceDesign.User_Scratch_Padding_Key); }
            set { Set(SingleDeviceDesign.User_Scratch_Padding_Key, value); }
        }

        public Int32 User_Scratch_Length
        {
            get
            {

                // Fixed at 8 characters. A 9-character scratch fails Check, while a scratch of 8
                // characters or fewer passes.
                return 8;
            }
        }


        public void Write(SiMock1EasyDUT edut)
        {
            edut.Write_Misc(this);
        }

        public virtual DesignCheckResult Check(Boolean ignore_incomplete_data_entry)
        {
            var rv = new DesignCheckResult();
            if (this.User_Scratch == null)
            {

                var c1 = rv.Add_Error(PlanCalc.None, "User_Scratch must be set.");
            }
            else if (this.User_Scratch.Length > User_Scratch_Length)
            {
                var c1 = rv.Add_Error(PlanCalc.None, "User_Scratch must be {0} characters (pad with integers)");
            }

            return rv;
        }

        internal void Fd_Design(SiMock1Design design)
        {
            this.Design = design;
            // Only a missing scratch is replaced, so a scratch that is already set is kept when
            // the design is bound again.
            if (this.User_Scratch == null)
            {
                this.User_Scratch = "";
            }

            
        }
    }
}
