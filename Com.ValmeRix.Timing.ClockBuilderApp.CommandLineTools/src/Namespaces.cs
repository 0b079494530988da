// Namespaces the tools' files import that no part holds; declared so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.ValmeRixUSB { }
namespace Com.ValmeRix.Timing.Device.Data.Misc { }
namespace Com.ValmeRix.Timing.Device.Data.Export { }
