/*
 * Holds an Si55xx design's miscellaneous settings: an 8-character user scratch string with its
 * padding, the loss-of-frequency (OOF) reference input chosen by name, and two switches. The OOF
 * reference is looked up by name in Design.Meta each time it is read. Check validates these
 * settings and Write emits the chosen reference into a PyCBProDictionary. Set_Parent binds the
 * design and must run before Design-dependent members are used.
 */
using System.Linq;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;

using string_T = System.String;
using size_t = System.Int32;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
[System.Serializable]
public class Si55xxMiscConfig : Si55xxNotifyPropertyChanged , IDesignCheck, IUserScratchBasedDesignID, PyCBProEngine.IDefineConfig
{
    public static string_T OOF_Reference_Name_Key = "OOF Reference Name";
    public static string_T Allow_Any_OOF_Reference_Key = "Allow Any OOF Reference";

    public Si55xxMiscConfig() { }

    /// <summary>
    /// Defaults the OOF reference to the design's reference input and sets padding to Null before
    /// binding. Set_Parent then turns a null scratch value into an empty string.
    /// </summary>
    public Si55xxMiscConfig(Si55xxDesign design) : base(design)
    {
        OOF_Reference_Name = Si55xxDesign.Ref_Input_Name;
        User_Scratch_Padding = StringPadding.Null;

        Set_Parent(design);
    }

    public string_T User_Scratch
    {
        get { return Get<string_T>(SingleDeviceDesign.User_Scratch_Key); }
       set { Set(SingleDeviceDesign.User_Scratch_Key, value); }
    }

    public StringPadding User_Scratch_Padding
    {
        get { return Get<StringPadding>(SingleDeviceDesign.User_Scratch_Padding_Key); }
       set { Set(SingleDeviceDesign.User_Scratch_Padding_Key, value); }
    }

    /// <summary>
    /// Fixed limit enforced by Check: a 9-character value such as "ABCDEFGHI" is reported as too
    /// long.
    /// </summary>
    public size_t User_Scratch_Length { get { return 8; } }

    public string_T OOF_Reference_Name
    {
        get { return Get<string_T>(OOF_Reference_Name_Key); }
       set { Set(OOF_Reference_Name_Key, value); }
    }

    public string_T OOF_Reference_Label { get { return Design.Config.Reference.Input_Pin_Label; } }

    public Si55xxInputConfig OOF_Reference
    {
        // Returns the first input or reference whose Name equals OOF_Reference_Name, or null if
        // none matches. Check and Write treat null as "not chosen".
        get { return Design.Meta.Inputs_And_Ref().FirstOrDefault(icfg => (icfg.Name == OOF_Reference_Name)); }
    }

    /// <summary>The OOF view's name for OOF_Reference_Name.</summary>
    [XmlIgnore]
    public string OOF_Monitoring_Reference_Input { get { return OOF_Reference_Name; } set { OOF_Reference_Name = value; } }

    /// <summary>The OOF view's global monitoring switch (a plain setting: nothing in the plan reads it).</summary>
    public bool OOF_Monitoring_Enable
    {
        get { return Get<bool>("OOF_Monitoring_Enable"); }
       set { Set("OOF_Monitoring_Enable", value); }
    }

    public bool Allow_Any_OOF_Reference
    {
        get { return Get<bool>(Allow_Any_OOF_Reference_Key); }
       set { Set(Allow_Any_OOF_Reference_Key, value); }
    }

    /// <summary>
    /// Every error is tagged FrequencyPlanCalc. A null scratch value and an over-long one are
    /// reported separately, and only the first of the two can apply.
    /// </summary>
    public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
    {
        DesignCheckResult result = new DesignCheckResult();

        if (User_Scratch == null)
        {
            result.Add_Error(PlanCalc.FrequencyPlanCalc, "User scratch value not yet defined");
        }
        else if (User_Scratch.Length > User_Scratch_Length)
        {
            result.Add_Error(PlanCalc.FrequencyPlanCalc, $"User scratch value length cannot exceed {User_Scratch_Length} characters");
        }

        // A missing reference is an error only when incomplete entries are not being ignored and
        // at least one input is in use. A design with zero inputs used passes.
        if ((OOF_Reference == null) && (!ignore_incomplete_data_entry))
        {
            if (Design.Meta.Num_Inputs_Used > 0)
            {
                var issue = result.Add_Error(PlanCalc.FrequencyPlanCalc, "OOF reference has not yet been specified");
            }
        }

        // A reference that resolves but is not in the device's supported OOF references is
        // reported by name.
        if ((OOF_Reference != null) && (!ignore_incomplete_data_entry))
        {
            if (!Design.Meta.Supported_OOF_References().Contains(OOF_Reference))
            {
                var issue = result.Add_Error(PlanCalc.FrequencyPlanCalc, "Misc field selection OOF Reference of {0} is not supported by this device", OOF_Reference.Name);
            }
        }

        return result;
    }

    public void Write(PyCBProDictionary vars)
    {
        if (OOF_Reference != null)
        {
            // Writes "REF" for the reference input and the channel number as text for any other
            // input. When no reference resolves, nothing is written.
            vars.Set("oof_reference_name", OOF_Reference.Is_REF ? "REF" : OOF_Reference.Channel.ToString());
        }
    }

    /// <summary>
    /// Replacing a null scratch value with "" means Check reports no "not yet defined" error after
    /// binding. The parameterless constructor does not do this.
    /// </summary>
    internal void Set_Parent(Si55xxDesign value) { Design = value; if (User_Scratch == null) User_Scratch = ""; }

}

}
