using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Misc {
}
