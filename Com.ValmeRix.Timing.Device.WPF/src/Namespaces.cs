// The feature locks' readable name, which this assembly's files use with or without importing Com.ValmeRix.Timing.WPF.
global using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
global using Privilege = Com.ValmeRix.Timing.WPF.Privilege;
// The status helpers' names for the HTML text builder and the base library's HTML encoder.
global using HtmlStringBuilder = System.Text.StringBuilder;
global using HtmlText = A.HtmlText;
// The regulators panel's name for the UI's awaitable catch-and-report runner.
global using AsyncTaskUtils = Com.ValmeRix.Timing.WPF.Misc.WindowAsyncUtils;
// The crosstalk list's name for the base library's unit formatter.
global using Units = Com.ValmeRix.Timing.Misc.Units;
// The setting editors' names for the privilege check and its privileges.
global using Access = Com.ValmeRix.Timing.WPF.TimingAPI;
global using Access_Right = Com.ValmeRix.Timing.WPF.Privilege;

// Namespaces that this assembly's files import and that hold no type of this assembly, of Com.ValmeRix.Timing.WPF or of Core (an empty
// namespace of another assembly can't be imported). Declared here so that the imports resolve.
namespace Com.ValmeRix.Timing.Common { }
namespace Com.ValmeRix.Timing.Core.Chart { }
namespace Com.ValmeRix.Timing.Core.Chart.Format { }
namespace Com.ValmeRix.Timing.Core.Task { }
namespace Com.ValmeRix.Timing.Core.Unit { }
namespace Com.ValmeRix.Timing.Device.API.Control { }
namespace Com.ValmeRix.Timing.Device.API.Status { }
namespace Com.ValmeRix.Timing.Device.Common { }
namespace Com.ValmeRix.Timing.Device.Common.IO { }
namespace Com.ValmeRix.Timing.Device.Data.DUT { }
namespace Com.ValmeRix.Timing.Device.Data.Interop { }
namespace Com.ValmeRix.Timing.Device.Deployment { }
namespace Com.ValmeRix.Timing.Device.Design { }
namespace Com.ValmeRix.Timing.Device.EventLogging { }
namespace Com.ValmeRix.Timing.Device.Exceptions { }
namespace Com.ValmeRix.Timing.Device.Exceptions.EvBoard { }
namespace Com.ValmeRix.Timing.Device.Features { }
namespace Com.ValmeRix.Timing.Device.IO.SubRegisterGroup { }
namespace Com.ValmeRix.Timing.Device.IO.USB { }
namespace Com.ValmeRix.Timing.Device.Misc.SettingsIO { }
namespace Com.ValmeRix.Timing.Device.Misc.Tag { }
namespace Com.ValmeRix.Timing.Device.Security { }
namespace Com.ValmeRix.Timing.Device.Services { }
namespace Com.ValmeRix.Timing.Device.Structures { }
namespace Com.ValmeRix.Timing.Device.WPF.Badge { }
namespace Com.ValmeRix.Timing.Device.WPF.Service { }
namespace Com.ValmeRix.Timing.Device.WPF.Windows.Tools { }
namespace Com.ValmeRix.Timing.Device.WPF.Wizard { }
namespace Com.ValmeRix.Timing.Misc.Pref { }
namespace Com.ValmeRix.Timing.Misc.Task { }
namespace Com.ValmeRix.Timing.Misc.Unit { }
namespace Com.ValmeRix.Timing.Security { }
namespace Com.ValmeRix.Timing.WPF.Converters { }
namespace Com.ValmeRix.Timing.WPF.Data { }
namespace Com.ValmeRix.Timing.WPF.Messages { }
namespace Com.ValmeRix.Timing.WPF.Misc.ColorPops { }
namespace Com.ValmeRix.Timing.WPF.Misc.Licensing { }
namespace Com.ValmeRix.Timing.WPF.Misc.Tag { }
namespace Com.ValmeRix.Timing.WPF.Themes { }
namespace FreeMisc.Core.Base { }
namespace FreeMisc.MicroJson { }
