using System.Resources;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Lab
{
}
