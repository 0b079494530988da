// Namespaces that the family UIs' files import and no part holds; declared in this assembly only, so that
// the imports resolve (an empty namespace does not cross an assembly).
namespace Com.ValmeRix.Timing.Device.WPF.Calibration { }
namespace Com.ValmeRix.Timing.WPF.Devices { }
namespace Com.ValmeRix.Timing.USB.Core { }
namespace Com.ValmeRix.Timing.Device.IO.MCU.CygnalDLL { }
namespace Com.ValmeRix.Timing.Device.Common1.EEVB.Commands { }
namespace Com.ValmeRix.Timing.WPF.Common { }
namespace Com.ValmeRix.Timing.Device.WPF.Data { }
namespace Com.ValmeRix.Timing.WPF.Info { }
namespace Com.ValmeRix.Timing.Misc.Info { }
namespace Com.ValmeRix.Timing.Misc.Logging { }
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Extensions { }
namespace Com.ValmeRix.Timing.WPF.Common.CustomControl.Clock { }
namespace Com.ValmeRix.Timing.WPF.Attach.VT { }
namespace Com.ValmeRix.Timing.WPF.AttFramework { }
namespace Com.ValmeRix.Timing.WPF.Misc.MessageBoxFW { }
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal { }
namespace Com.ValmeRix.Timing.Device.WPF.Dialog { }
namespace Com.ValmeRix.Timing.WPF.Control { }
namespace Com.ValmeRix.Timing.Device.Si538x.Interface { }
namespace Com.ValmeRix.Timing.Device.Si538x.Si538xLink { }
namespace Com.ValmeRix.Timing.Device.FrequencyPlan.External { }
namespace Com.ValmeRix.Timing.WPF.Converter { }
