// Namespaces of this part that its files import and no file holds; declared so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.Si535x.Design { }
