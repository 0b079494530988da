/*
 * Declares the single Mxx device revision value.
 */
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public enum MxxDeviceRevision
    {
        A
    }
}
