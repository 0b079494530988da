/*
 * Serializable UI preferences for the PTP module family. The class holds no settings, and
 * Enable_Standard_Warnings does nothing.
 */
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System;
using System.ComponentModel.DataAnnotations;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Core.Controls;
using Com.ValmeRix.Timing.Core.Controls.Help;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc
{
    [System.Serializable]
    public class PTPModuleUIPrefs : IPartFamilyUIPrefs    {

        public PTPModuleUIPrefs()
        {
        }

        public void Enable_Standard_Warnings()
        {

        }


    }
}
