/*
 * Declares the single device grade value the PTP module settings can name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    [Serializable]
    public enum PTPModuleDeviceGrade
    {
        A
    }
}
