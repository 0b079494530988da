namespace Com.ValmeRix.Timing.Device.Misc {
}
