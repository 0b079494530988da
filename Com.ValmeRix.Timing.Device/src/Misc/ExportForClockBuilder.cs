using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Misc {
}
