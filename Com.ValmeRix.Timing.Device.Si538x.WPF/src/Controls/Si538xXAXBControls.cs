namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    // The crystal-input panels under the names Si538xXAXBAnyControl gives them by part.

    /// <summary>The first-generation parts' panel (Si5348, Si5340): the Si5348 crystal pins' view.</summary>
    public class Si538x_XAXB_V1_Control : Si5348XAXBControl
    {
    }

    /// <summary>The second-generation variant A panel: the crystal or reference clock view.</summary>
    public class Si538x_XAXB_Control : Si538xXAXBControl
    {
    }

    /// <summary>The M3 parts' panel: the crystal or reference clock view.</summary>
    public class Si538x_XAXB_M3_Control : Si538xXAXBControl
    {
    }

    /// <summary>The panel of the parts mixing PICAL and GAINCAL: the crystal or reference clock view.</summary>
    public class Si538x_XAXB_MixedGainCal_Control : Si538xXAXBControl
    {
    }

    /// <summary>The panel of the parts with an embedded crystal: XA/XB with its external reference choice.</summary>
    public class Si538x_XAXB_EmbeddedXAXB_Control : Internal.Si538xXAXBOnlyControl
    {
    }
}
