/*
 * Declares the UI service used by the wizard-side tools, which gives access to preferences, a
 * modal design editor and the export window. It also declares the preference groups that service
 * returns: fixed sections for the field programmer, miscellaneous, embedded project review,
 * service and fraction calculator settings, plus a lookup for each part family.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.Windows;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
  public interface ICBProUIUtilEngine
  {
    ICBProPrefs Prefs { get; }
    CBProModalDesignEditorResult Show_Modal_Design_Editor(CBProModalDesignEditorOptions opts);
    void Show_Export_Window(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan design);
  }

  public interface ICBProPrefs
  {
    FieldProgrammerInterfacePrefs FP { get; }
    CBProMiscPrefs Misc { get; }
    EmbeddedProjectReviewWindow.ToolPrefs Embedded_Project_Review { get; }
    ServicePrefs Service { get; }
    RationalFractionExpressionCalculatorPrefs Frac_Calc { get; }
    IPartFamilyUIPrefs Family(PartFamilyID family_id);

    bool Enable_Other_Polling { get; set; } 
    
    void Enable_Standard_Warnings();
  }
}
