using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using System;

namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    ///  Check for updateto the Timin Lab software.
    /// </summary>
    public class Check_For_Updates
    {
        /// <summary>
        /// One updater object per checker; the options are fixed when it is built.
        /// </summary>
        SoftwareUpdater SX;
        public Check_For_Updates()
        {
            // Set options - mandatory when doing anything
            SoftwareUpdater.Options SUO = new SoftwareUpdater.Options
            {
                Data_File_Url = ARU.ZZ(0x1652),
                Prog_Name = ARU.ZZ(0x169f),
                Prog_Version = ((LabEngine)SiApp.Engine).Version_Info,
                Delay_Before_First_Check = TimeSpan.FromSeconds(5)
            };

            SoftwareUpdaterUserPreferences SUUP = new SoftwareUpdaterUserPreferences();
            // The options must be complete before the updater is made; they are given only to the
            // constructor.
            SX = new SoftwareUpdater(SUO, SUUP);
        }

        /// <summary>
        ///  Checks for updated.
        /// </summary>
        public async void Check()
        {
            // async void: an exception here goes to the synchronization context and cannot be
            // caught by the caller.
            await SX.Check_For_Update();
        }
    }
}
