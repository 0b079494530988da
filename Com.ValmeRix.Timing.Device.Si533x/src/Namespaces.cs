// Namespaces that this part's files import and no part of Core holds; declared so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.Common { }
