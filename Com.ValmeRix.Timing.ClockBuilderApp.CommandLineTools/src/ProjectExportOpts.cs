/*
 * Declares the options shared by project export commands: the project file to read, the output
 * file, and a switch that drops the '#'-prefixed summary header. Attributes supply the help text
 * and placeholders and say whether each option is required.
 */
using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    [Serializable]
    public abstract class ProjectExportOpts : CommandLineProgramOptions
    {
        #region Instance Variables

        /// <summary>
        /// False keeps the header; setting it omits the header from the export.
        /// </summary>
        [ArgumentDocumentation("Normally, a summary header will be included in the export. Each line in the header will be prefixed by the # character." +
            " The header will contain some basic information about the design, tool, and a timestamp." +
            " Specify this argument to exclude the header." +
            " Not applicable in CBProProjectRegistersExport \"C\" code mode.")]
        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        public bool no_header = false;

        #endregion

        #region Constructors

        protected ProjectExportOpts()
        {
        }

        #endregion


        /// <summary>
        /// Both paths default to empty strings, which ProjectExportProgram.Execute treats as
        /// missing.
        /// </summary>
        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Required)]
        [ArgumentDocumentation("The project file to export. You must specify this.")]
        [ArgumentPlaceHolder("pathname")]
        public string project = "";
        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Required)]
        [ArgumentDocumentation("The file to save the export data to. If this file already exists, it will be overwritten. You must specify this.")]
        [ArgumentPlaceHolder("pathname")]
        public string outfile = "";
    }
}
