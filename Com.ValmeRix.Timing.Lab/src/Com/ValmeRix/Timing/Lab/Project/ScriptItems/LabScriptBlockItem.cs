/*
 * Gives script items a nested LabScriptBlock, kept under the key "Block". The constructor sets it
 * to an empty block, so every derived item starts with one.
 */
namespace Com.ValmeRix.Timing.Lab.Project.ScriptItems {
using A;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;

[Serializable]
[VT]
public abstract class LabScriptBlockItem : LabScriptItem {
    public static string Block_Key;

    public LabScriptBlockItem() : base() {
        Block = new LabScriptBlock();
    }

    public LabScriptBlock Block {
        get { return SLZ<LabScriptBlock>("Block"); }
        set { OLZ("Block", value); }
    }
}
}
