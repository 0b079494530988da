// Namespaces that the Si538x controls import and no type of this assembly holds; declared here, as an empty
// namespace does not cross an assembly. Device.Misc.Clock is the target of an alias that nothing uses.
namespace Com.ValmeRix.Timing.Device.Service { }
namespace Com.ValmeRix.Timing.Device.Si538x.Validation { }
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Factory { }
namespace Com.ValmeRix.Timing.Device.Common { }
namespace Com.ValmeRix.Timing.Device.Misc.Clock { }
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Dialogs { }
namespace Com.ValmeRix.Timing.Device.WPF.Dialogs { }
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro { }
