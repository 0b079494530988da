// Namespaces that the parts' files import and no part holds; declared so that the imports resolve.
// (Com.ValmeRix.Timing.Common is left undeclared: a namespace of that name would hide the Common
// classes that files under Com.ValmeRix.Timing use by their simple name.)
namespace Com.ValmeRix.Timing.DiffPlex { }
namespace Com.ValmeRix.Timing.Localization { }
namespace Com.ValmeRix.Timing.ComponentModel { }
namespace Com.ValmeRix.ExtensionMethods { }
namespace Com.ValmeRix.Timing.Device.Si533x.Publication { }
namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Windows { }
namespace Com.ValmeRix.Timing.Device.WPF.MVC { }
namespace Com.ValmeRix.Timing.Misc.UnitConversion { }
namespace Com.ValmeRix.Timing.Device.Common1.EEVB.MCUCmds.Msgs { }
namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Plotting { }
namespace Com.ValmeRix.Timing.WPF.Validation { }
