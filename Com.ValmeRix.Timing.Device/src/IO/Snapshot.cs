namespace Com.ValmeRix.Timing.Device.IO
{
}
