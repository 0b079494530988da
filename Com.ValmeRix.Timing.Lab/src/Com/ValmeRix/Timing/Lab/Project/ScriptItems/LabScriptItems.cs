namespace Com.ValmeRix.Timing.Lab.Project.ScriptItems {
using A;
using Com.ValmeRix.Timing.Lab.Scripting;
using System;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// A step of a lab script. Write_Script hands the writer to AI, which a step overrides to write its
/// lines.
/// </summary>
[Serializable]
public abstract class LabScriptItem : LabProjectItem {
    public override void Write_Script(LabProjectScriptWriter writer) {
        AI((QHK)writer);
    }

    public virtual void AI(QHK WZ) {
    }
}

/// <summary>
/// The steps of one block, in order.
/// </summary>
[Serializable]
public class LabScriptBlock : ObservableCollection<LabScriptItem> {
    /// <summary>
    /// With braces, the opening brace is written and the steps are indented one level; the caller
    /// writes the closing brace.
    /// </summary>
    public void WZ(QHK writer, bool braces) {
        if (braces) {
            writer.IZ("{");
            writer.Indent++;
        }
        foreach (LabScriptItem item in this)
            item.Write_Script(writer);
        if (braces)
            writer.Indent--;
    }
}

/// <summary>
/// A value in the script, held as its script text: a literal, an interpolated text or a variable.
/// </summary>
[Serializable]
public class LabScriptValue {
    public string Code;

    public string Get_Script_Text() {
        return Code;
    }

    /// <summary>A literal of the value.</summary>
    public static LabScriptValue QKZ(object value) {
        return new LabScriptValue { Code = ScriptEngine.ToLiteral(value) };
    }

    /// <summary>A text whose {expressions} are filled in when the script runs.</summary>
    public static LabScriptValue DKZ(string text) {
        return new LabScriptValue { Code = "$" + ScriptEngine.Quote(text) };
    }

    /// <summary>The value of a script variable.</summary>
    public static LabScriptValue TKZ(string variable) {
        return new LabScriptValue { Code = variable };
    }
}

/// <summary>
/// A call of a script method of a type, with its named arguments. With Assigns set the call's
/// result is kept in a variable named after the method.
/// </summary>
[Serializable]
[VT]
public class LabScriptMethod : LabScriptItem {
    [Serializable]
    public class MethodParameter {
        public string Name;
        public LabScriptValue Value;
    }

    [Serializable]
    public class MethodParameters : Collection<MethodParameter> {
    }

    public LabScriptMethod() {
        Parameters = new MethodParameters();
    }

    public LabScriptMethod(Type type, string name, bool assigns) : this() {
        Type_Name = type.Name;
        Method_Name = name;
        Assigns = assigns;
    }

    public string Type_Name {
        get { return SLZ<string>("Type_Name"); }
        set { TLZ("Type_Name", value); }
    }

    public string Method_Name {
        get { return SLZ<string>("Method_Name"); }
        set { TLZ("Method_Name", value); }
    }

    public bool Assigns {
        get { return SLZ<bool>("Assigns"); }
        set { TLZ("Assigns", value); }
    }

    public MethodParameters Parameters {
        get { return SLZ<MethodParameters>("Parameters"); }
        set { OLZ("Parameters", value); }
    }

    public override void AI(QHK WZ) {
        string call = string.Format("{0}.{1}({2})", Type_Name, Method_Name, string.Join(", ", Parameters.Select(p => p.Name + ":=" + p.Value.Get_Script_Text())));
        if (Assigns)
            WZ.IZ("{0} = {1}", Method_Name.Split('.').Last(), call);
        else
            WZ.IZ(call);
    }
}

/// <summary>
/// A loop whose variable takes each value in turn.
/// </summary>
[Serializable]
public abstract class LabScriptVariableLoop : LabScriptBlockItem {
    public string Variable {
        get { return SLZ<string>("Variable"); }
        set { TLZ("Variable", value); }
    }
}

[Serializable]
[VT]
public class LabScriptForLoop : LabScriptVariableLoop {
    public LabScriptValue Start {
        get { return SLZ<LabScriptValue>("Start"); }
        set { OLZ("Start", value); }
    }

    public LabScriptValue End {
        get { return SLZ<LabScriptValue>("End"); }
        set { OLZ("End", value); }
    }

    public LabScriptValue Step {
        get { return SLZ<LabScriptValue>("Step"); }
        set { OLZ("Step", value); }
    }

    public override void AI(QHK WZ) {
        WZ.IZ("for({0} = {1}; {0} <= {2}; {0} += {3})", Variable, Start.Get_Script_Text(), End.Get_Script_Text(), Step.Get_Script_Text());
        Block.WZ(WZ, true);
        WZ.IZ("}");
    }
}

/// <summary>
/// Runs its block when X compares to Y as Test says.
/// </summary>
[Serializable]
[VT]
public class LabScriptConditional : LabScriptBlockItem {
    public enum TestID { Equal, NotEqual, Less, LessOrEqual, Greater, GreaterOrEqual }

    static readonly string[] Operators = { "==", "!=", "<", "<=", ">", ">=" };

    public LabScriptValue X {
        get { return SLZ<LabScriptValue>("X"); }
        set { OLZ("X", value); }
    }

    public TestID Test {
        get { return SLZ<TestID>("Test"); }
        set { TLZ("Test", value); }
    }

    public LabScriptValue Y {
        get { return SLZ<LabScriptValue>("Y"); }
        set { OLZ("Y", value); }
    }

    public override void AI(QHK WZ) {
        WZ.IZ("if({0} {1} {2})", X.Get_Script_Text(), Operators[(int)Test], Y.Get_Script_Text());
        Block.WZ(WZ, true);
        WZ.IZ("}");
    }
}

/// <summary>
/// Reads a DUT setting of a board into a project variable.
/// </summary>
[Serializable]
[VT]
public class LabScriptReadDUTSetting : LabScriptDUTSettingItem {
    public string Variable {
        get { return SLZ<string>("Variable"); }
        set { TLZ("Variable", value); }
    }

    public override void AI(QHK WZ) {
        WZ.IZ("{0} = {1}.Read_Setting({2})", Variable, EVB, GetSettingName(WZ));
    }
}

/// <summary>
/// Gives a project variable a new value.
/// </summary>
[Serializable]
[VT]
public class LabScriptSetVariable : LabScriptItem {
    public string Name {
        get { return SLZ<string>("Name"); }
        set { TLZ("Name", value); }
    }

    public LabScriptValue Value {
        get { return SLZ<LabScriptValue>("Value"); }
        set { OLZ("Value", value); }
    }

    public override void AI(QHK WZ) {
        WZ.IZ("{0} = {1}", Name, Value.Get_Script_Text());
    }
}
}
