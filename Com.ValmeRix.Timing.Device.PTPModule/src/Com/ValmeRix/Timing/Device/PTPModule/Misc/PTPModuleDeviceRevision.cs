/*
 * Declares the single device revision value the PTP module settings can name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    [Serializable]
    public enum PTPModuleDeviceRevision
    {
        A
    }
}
