// Namespaces that the Si512x wizard's files import and no part holds; declared in this assembly only
// (Com.ValmeRix.Timing.Misc.IO in Core would hide the IO class that Core's Misc files use).
namespace Com.ValmeRix.Timing.Misc.Data { }
namespace Com.ValmeRix.Timing.Misc.IO { }
namespace Com.ValmeRix.Timing.Device.Controls { }
namespace Com.ValmeRix.Timing.Device.Si51x { }
