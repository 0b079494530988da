// Namespaces that the family UIs' files import and no part holds; declared in this assembly only, so that
// the imports resolve (an empty namespace does not cross an assembly).
namespace Com.ValmeRix.Timing.Device.WPF.Calibration { }
namespace Com.ValmeRix.Timing.WPF.Devices { }
namespace Com.ValmeRix.Timing.USB.Core { }
namespace Com.ValmeRix.Timing.Device.IO.MCU.CygnalDLL { }
namespace Com.ValmeRix.Timing.Device.Common1.EEVB.Commands { }
