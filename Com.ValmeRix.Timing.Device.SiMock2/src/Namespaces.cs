// The namespaces below are imported by the SiMock2 part's files; no file declares a type in them.
// Declared here so that the imports (and the unused aliases The and The_Attr) resolve.
namespace Com.ValmeRix.Timing.ApiDef { }
namespace Com.ValmeRix.Timing.ApiDef.ConstructionHelpers { }
namespace Com.ValmeRix.Timing.ApiDef.ConstructionHelpers_Attribution { }
namespace Com.ValmeRix.Timing.Api { }
namespace Com.ValmeRix.Timing.Api.Data { }
namespace Com.ValmeRix.Timing.Controls.IO { }
namespace Com.ValmeRix.Timing.USBXp.IO { }
namespace Com.ValmeRix.Timing.USBXp.HW { }
namespace Com.ValmeRix.Timing.Device.Project { }
namespace Com.ValmeRix.Timing.Device.Project.Data { }
