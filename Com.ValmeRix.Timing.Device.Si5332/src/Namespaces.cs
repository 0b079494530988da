// Namespaces of this part that its files import and no file holds; declared so that the imports resolve.
namespace Com.ValmeRix.Timing.Device.Si5332.Sanity { }
namespace Com.ValmeRix.Timing.Device.Si5332.Data.FrequencyPlanCalcData { }
namespace Com.ValmeRix.Timing.Device.Si5332.Data.Export.CBP { }
