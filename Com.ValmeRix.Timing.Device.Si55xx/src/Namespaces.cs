// Namespaces of this part that its files import and no file holds; declared so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.Si55xx.Solver { }
namespace Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Algorithms.LegacyDCO.FLExports { }
namespace Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Algorithms.LegacyDCO.PLLExports { }
namespace Com.ValmeRix.Timing.Translator { }
