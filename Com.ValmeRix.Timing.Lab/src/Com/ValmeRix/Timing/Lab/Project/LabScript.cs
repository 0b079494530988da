/*
 * A script is a block item with nothing beyond what LabScriptBlockItem gives it.
 */
namespace Com.ValmeRix.Timing.Lab.Project {
using Com.ValmeRix.Timing.Lab.Project.ScriptItems;
using System;

[Serializable]
public class LabScript : LabScriptBlockItem {
    public LabScript() : base() {
    }
}
}
