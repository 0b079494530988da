// The namespaces below are imported by the SiMock1 part's files; no file declares a type in them.
// Declared here so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.Exceptions { }
namespace Com.ValmeRix.Timing.Device.Fields { }
namespace Com.ValmeRix.Timing.Device.Common1.IO.I2C { }
