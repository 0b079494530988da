/*
 * Holds a lab project as four sections (shared variables, SCPI instruments, EVBs and a script) and
 * turns it into source text. Each section is read through SLZ and stored through OLZ under a key
 * equal to its property name. GenerateCode passes the non-empty sections and then the script
 * block, in that order, to one QHK writer and returns the writer's GZ. CreateExample builds a
 * filled-in project whose script items refer by name to the variables it declares.
 */
namespace Com.ValmeRix.Timing.Lab.Project {
using A;
using Com.ValmeRix.Timing.Lab.Project.ProjectItems;
using Com.ValmeRix.Timing.Lab.Project.ScriptItems;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SwitchMatrix;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Xml.Serialization;
using BCK = Com.ValmeRix.Timing.Lab.Project.LabEVB;

[Serializable]
[VT]
public class LabProject : VersionedExportData<LabProject> {
    public static string Script_Key;
    public static string Variables_Key;
    public static string Instruments_Key;
    public static string EVBs_Key;
    public static string Current_Version_Key;
    public static string Auto_Serialize_Exported_Types_Key;

    /// <summary>
    /// A new project starts with an empty object in each of the four sections instead of none.
    /// </summary>
    public LabProject() {
        Script = new LabScript();
        Variables = new LabProjectVariables();
        EVBs = new LabProjectEVBs();
        Instruments = new LabProjectInstruments();
    }
    /// <summary>
    /// The version reported for LabProject data is the constant 1, whatever the instance holds.
    /// </summary>
    public override int Current_Version {
        get { return 1; }
    }
    public LabScript Script {
        get { return SLZ<LabScript>("Script"); }
        set { OLZ("Script", value); }
    }
    /// <summary>
    /// XmlArrayItem names each serialized entry Variable; Instruments and EVBs below do the same
    /// with Instrument and EVB.
    /// </summary>
    [XmlArrayItem(ElementName = "Variable")]
    public LabProjectVariables Variables {
        get { return SLZ<LabProjectVariables>("Variables"); }
        set { OLZ("Variables", value); }
    }
    [XmlArrayItem(ElementName = "Instrument")]
    public LabProjectInstruments Instruments {
        get { return SLZ<LabProjectInstruments>("Instruments"); }
        set { OLZ("Instruments", value); }
    }
    [XmlArrayItem(ElementName = "EVB")]
    public LabProjectEVBs EVBs {
        get { return SLZ<LabProjectEVBs>("EVBs"); }
        set { OLZ("EVBs", value); }
    }
    protected override bool Auto_Serialize_Exported_Types {
        get { return true; }
    }

    /// <summary>
    /// Returns the first EVB whose Name equals name under ordinal, case-sensitive string equality,
    /// so among duplicate names the earliest added wins. When nothing matches, including when EVBs
    /// is empty, it throws AGL carrying the name instead of returning null.
    /// </summary>
    public BCK FindEVB(string name) {
        return EVBs.FirstOrDefault(X => X.Name == name) ?? throw new AGL("Could not find EVB named {0}", name);
    }
    /// <summary>
    /// Builds the code through one QHK writer created with this project, QHK.DHK.WZ and the given
    /// name. Each non-empty section gets an IZ call with a title, BZ with the section, and then IZ
    /// with no arguments; EVBs passes two titles. An empty section makes no writer calls at all.
    /// The script block is written last with false, and the writer's GZ is returned.
    /// </summary>
    public string GenerateCode(string name) {
        var writer = new QHK(this, QHK.DHK.WZ, name);
        if (Variables.Any()) {
            writer.IZ("Shared Variables");
            writer.BZ(Variables);
            writer.IZ();
        }
        if (Instruments.Any()) {
            writer.IZ("SCPI Instruments");
            writer.BZ(Instruments);
            writer.IZ();
        }
        if (EVBs.Any()) {
            writer.IZ("EVBs");
            writer.IZ("Objects");
            writer.BZ(EVBs);
            writer.IZ();
        }

        Script.Block.WZ(writer, false);

        return writer.GZ;
    }

    /// <summary>
    /// Returns a sample project with five variables, one instrument from TMK's
    /// nidcpower.create_session, one EVB, and a script of a print call followed by a foreach loop.
    /// The loop walks the VDDs array {1.8, 2.5, 3.3}, and its conditional compares the loop
    /// variable OoO with 1.8. Its inner for loop runs i from 1 to 255 in steps of 1, writing
    /// XTAL_AMP and reading it back into foofer, declared here as a UInt64 scalar.
    /// </summary>
    public static LabProject CreateExample() {
        var project = new LabProject();
        project.Variables.Add(new LabProjectVariable { Dimension = LabProjectVariable.DimensionID.Scalar, Type = LabProjectVariable.TypeID.Int64, Name = "Foo.temperature", Value = -40 });
        project.Variables.Add(new LabProjectVariable { Dimension = LabProjectVariable.DimensionID.Scalar, Type = LabProjectVariable.TypeID.Double, Name = "Foo.testResult", Value = 0.0 });
        project.Variables.Add(new LabProjectVariable { Dimension = LabProjectVariable.DimensionID.Array, Type = LabProjectVariable.TypeID.Double, Name = "VDDs", Value = new THK(new double[] { 1.8, 2.5, 3.3 }) });
        project.Variables.Add(new LabProjectVariable { Dimension = LabProjectVariable.DimensionID.Scalar, Type = LabProjectVariable.TypeID.Boolean, Name = "pwrCycle", Value = false });
        project.Variables.Add(new LabProjectVariable { Dimension = LabProjectVariable.DimensionID.Scalar, Type = LabProjectVariable.TypeID.UInt64, Name = "foofer", Value = 0 });
        project.Instruments.Add(new LabScriptMethod(typeof(TMK), "nidcpower.create_session", true) {
            Parameters = new LabScriptMethod.MethodParameters { 
                new LabScriptMethod.MethodParameter { Name = "resource_name", Value = LabScriptValue.QKZ("_Override") },
                new LabScriptMethod.MethodParameter { Name = "reset_device", Value = LabScriptValue.QKZ(false) }
            }
        });
        project.EVBs.Add(new BCK { Family_ID = (PartFamilyID)1, Part_ID = (PartID)62 });
        project.Script.Block.Add(new LabScriptMethod(typeof(PMK), "print", false) {
            Parameters = new LabScriptMethod.MethodParameters { 
                new LabScriptMethod.MethodParameter { Name = "value", Value = LabScriptValue.QKZ("HelloWorld!") },
                new LabScriptMethod.MethodParameter { Name = "data", Value = LabScriptValue.DKZ("{ プログラム completed successfully\n}") },
                new LabScriptMethod.MethodParameter { Name = "foo", Value = LabScriptValue.QKZ(3.14159265359) },
                new LabScriptMethod.MethodParameter { Name = "bar", Value = LabScriptValue.QKZ(true) },
                new LabScriptMethod.MethodParameter { Name = "baz", Value = LabScriptValue.QKZ((PartID)21) },
            }
        });
        // At the end of each pass, pwrCycle, declared above as a Boolean false, is set to true.
        project.Script.Block.Add(new LabScriptForeachLoop {
            Variable = "OoO", Elements_Variable_Name = "VDDs", Block = new LabScriptBlock {
                new LabScriptMethod(typeof(UMK), "comment", false) { Parameters = new LabScriptMethod.MethodParameters { new LabScriptMethod.MethodParameter { Name = "text", Value = LabScriptValue.DKZ("ウェイウェイ") } } },
                new LabScriptConditional {
                    X = LabScriptValue.TKZ("OoO"), Test = LabScriptConditional.TestID.Equal, Y = LabScriptValue.QKZ(1.8), Block = new LabScriptBlock {
                        new LabScriptMethod(typeof(UMK), "comment", false) { Parameters = new LabScriptMethod.MethodParameters { new LabScriptMethod.MethodParameter { Name = "text", Value = LabScriptValue.QKZ("1.8V!") } } }
                    }
                },
                new LabScriptForLoop {
                    Variable = "i", Start = LabScriptValue.QKZ(1), End = LabScriptValue.QKZ(255), Step = LabScriptValue.QKZ(1), Block = new LabScriptBlock {
                        new LabScriptWriteDUTSetting { Eng_Name = "XTAL_AMP", EVB = "EVB", Value = new LabScriptValue { Code = "i" } },
                        new LabScriptReadDUTSetting { Eng_Name = "XTAL_AMP", EVB = "EVB", Variable = "foofer" },
                        new LabScriptMethod(typeof(UMK), "comment", false) { Parameters = new LabScriptMethod.MethodParameters { new LabScriptMethod.MethodParameter { Name = "text", Value = LabScriptValue.DKZ("foofer") } } }
                    }
                },
                new LabScriptSetVariable { Name = "pwrCycle", Value = LabScriptValue.QKZ(true) }
            }
        });
        return project;
    }
}
}
