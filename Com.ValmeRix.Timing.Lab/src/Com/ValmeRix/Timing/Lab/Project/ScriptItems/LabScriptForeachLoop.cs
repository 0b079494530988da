/*
 * A script loop that walks a named array variable and writes itself as a foreach statement around
 * its nested block.
 */
namespace Com.ValmeRix.Timing.Lab.Project.ScriptItems {
using A;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;

[Serializable]
[VT]
public class LabScriptForeachLoop : LabScriptVariableLoop {
    public static string Elements_Variable_Name_Key;

    public LabScriptForeachLoop() : base() {
    }

    public string Elements_Variable_Name {
        get { return SLZ<string>("Elements_Variable_Name"); }
        set { OLZ("Elements_Variable_Name", value); }
    }
    /// <summary>
    /// With Variable OoO and Elements_Variable_Name VDDs, IZ gets foreach(OoO in VDDs); the block
    /// follows with true, then "}" closes it.
    /// </summary>
    public override void AI(QHK WZ) {
        WZ.IZ("foreach({0} in {1})", Variable, Elements_Variable_Name);
        Block.WZ(WZ, true);
        WZ.IZ("}");
    }
}
}
