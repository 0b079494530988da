// The namespaces below are imported by the Si512x part's files; no file declares a type in them.
// Declared here so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.Xml { }
namespace Com.ValmeRix.Timing.Device.Helper { }
namespace Com.ValmeRix.Timing.Device.IO.Frequency { }
namespace Com.Valmerix.Utility { }
namespace Com.ValmeRix.Timing.Device.Si514 { }
