/*
 * Abstract, serializable option type for full exports that adds nothing to ProjectExportOpts.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Data.Export;
using Com.ValmeRix.Timing.Device.Data.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    [Serializable]
    public abstract class ProjectFullExportOpts : ProjectExportOpts
    {
        #region Constructors

        protected ProjectFullExportOpts()
        {
        }
        #endregion
    }
}
