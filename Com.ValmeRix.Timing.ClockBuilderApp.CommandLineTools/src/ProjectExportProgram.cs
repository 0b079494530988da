/*
 * Base for export commands whose Execute only checks that --project and --outfile were given,
 * throwing Die_Exception for the first one missing.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Data.Export;
using Com.ValmeRix.Timing.Device.Data.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    public abstract class ProjectExportProgram<TOpt> : CBProConsoleProgram<TOpt>
        where TOpt : ProjectExportOpts, new()
    {
        #region Instance Methods

        /// <summary>
        /// Null and empty are both treated as missing; --project is checked first, so if neither is
        /// given only the --project message appears.
        /// </summary>
        public override void Execute()
        {
            if (String.IsNullOrEmpty(this.Options.project))
                throw new Die_Exception("You must specify a --project.");
            if (String.IsNullOrEmpty(this.Options.outfile))
                throw new Die_Exception("You must specify an --outfile");
        }

        #endregion

        #region Constructors

        protected ProjectExportProgram()
        {
        }
        #endregion
    }
}
