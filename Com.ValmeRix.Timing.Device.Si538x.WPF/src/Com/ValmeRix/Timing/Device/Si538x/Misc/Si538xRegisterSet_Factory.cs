namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
}
