// Namespaces that the program's files import and no type holds; declared so that the imports resolve.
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
namespace Com.ValmeRix.Timing.Device.Misc.IrigSettings { }
namespace Com.ValmeRix.Timing.Device.WPF.Windows.Plot { }
namespace Com.ValmeRix.Timing.Device.WPF.NVMBurner { }
namespace Com.ValmeRix.Timing.Device.WPF.NVMBurner.Misc { }
namespace Com.ValmeRix.Timing.ApplicationSettings { }
namespace Com.ValmeRix.Timing.Device.WPF.MiscControl { }
namespace ValmeRixCommon1.WPF.Misc { }
