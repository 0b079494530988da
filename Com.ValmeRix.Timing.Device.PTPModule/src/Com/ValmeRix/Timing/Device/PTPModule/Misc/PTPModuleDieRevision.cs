/*
 * Declares the single die revision value, A0, for the PTP module.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    [Serializable]
    public enum PTPModuleDieRevision
    {
        A0,
    }
}
