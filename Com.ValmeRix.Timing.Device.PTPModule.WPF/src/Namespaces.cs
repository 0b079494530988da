// Imported by the PTP module UI's files; no file declares a type in it. Declared here so that the import resolves.
namespace Com.ValmeRix.Timing.Device.PTPModule.Device { }
