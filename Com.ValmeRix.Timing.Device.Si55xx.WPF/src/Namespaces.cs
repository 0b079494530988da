// Namespaces that the Si55xx UI files import and no built type holds here; declared so that the imports resolve.
// (Com.ValmeRix.TimingAPI is left undeclared: a namespace of that name would hide the TimingAPI class.)
namespace Com.ValmeRix.Timing.Device.Data.Misc { }
namespace Com.ValmeRix.Timing.Device.DeviceExportLanguage { }
namespace Com.ValmeRix.Timing.Device.JESD204 { }
namespace Com.ValmeRix.Timing.Device.Si55xx.Calculators { }
namespace Com.ValmeRix.Timing.Device.Si55xx.Config { }
namespace Com.ValmeRix.Timing.Device.Si55xx.Resources { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Intro { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Misc { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Data { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Controls { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Controls.FieldProgrammer { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.EEVB.Internal { }
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Properties { }
namespace Com.ValmeRix.Timing.Device.WPF.Controls.Config.IO { }
namespace Com.ValmeRix.Timing.Device.WPF.Controls.DeviceIDs { }
namespace Com.ValmeRix.Timing.Device.WPF.Controls.Freq_Plan { }
namespace Com.ValmeRix.Timing.Device.WPF.Controls.PlotsPro { }
namespace Com.ValmeRix.Timing.Device.WPF.ViewModels { }
namespace Com.ValmeRix.Timing.SiUtilities.Loaders { }
namespace Com.ValmeRix.Timing.WPF.Components { }
namespace Com.ValmeRix.Timing.WPF.Configurol { }
namespace Com.ValmeRix.Timing.WPF.Forms { }
namespace Com.ValmeRix.Timing.WPF.Markup { }
namespace Com.ValmeRix.Timing.WPF.Style { }
