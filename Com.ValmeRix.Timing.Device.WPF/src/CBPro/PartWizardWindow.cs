/*
 * Declares the wizard window's single hook, the outcome a family helper reports from a custom
 * design write, and the contract for a control that binds to a design to show estimated power
 * settings.
 */
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Task;
using Com.ValmeRix.Timing.Core.Unit;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Data.Interop;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.Services;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

using DevExpress.Xpf.Charts;

using Free.Misc;

using Ookii.Dialogs.Wpf;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.WPF.Services;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
  public interface IPartWizardWindow
  {
    void Set_Override_Status();
  }
  
  /// <summary>
  /// Returned by IPartFamilyWizardHelper.Custom_Design_Write, whose base implementation in
  /// PartFamilyWizardHelper returns NotHandled.
  /// </summary>
  public enum PartWizardCustomDesignWriteResult
  {
    NotHandled,
    Success, // successfully wrote custom design, so skip regular writing step
    Failure // either a failure, or the user cancelled
  }
}

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
  public interface IEstimatedPowerSettingsControl
  {
    void Bind(ISingleDeviceDesignWithPlan design);
    void Close_Popups();
  }
}
