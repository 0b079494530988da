// Namespaces that the Si5332 UI files import and no type holds; declared in this assembly only, so that the
// imports resolve (an empty namespace does not cross an assembly).
namespace Com.ValmeRix.Timing.Device.Wizard.Page { }
namespace Com.ValmeRix.Timing.WPF.DepProp.Element { }
namespace Com.ValmeRix.Timing.Misc.Validation { }
