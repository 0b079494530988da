using Com.ValmeRix.Timing.Lab.Project.ScriptItems;
using System;
using System.Collections.ObjectModel;

namespace Com.ValmeRix.Timing.Lab.Project.ProjectItems
{
    /// <summary>
    /// Instruments used in a lab project.
    /// </summary>
    [Serializable]
    public class LabProjectInstruments : ObservableCollection<LabScriptMethod>
    {
        /// <summary>
        /// Holds script methods, so the collection notifies observers of each add and remove.
        /// </summary>
        public LabProjectInstruments()
        {
        
        }
    }
}
