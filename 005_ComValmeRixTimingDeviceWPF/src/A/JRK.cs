namespace A
{
    /// <summary>
    /// The input phase-noise popup's name for the phase-noise input control (IZ: Init, DZ: Deinit).
    /// </summary>
    internal class JRK : Com.ValmeRix.Timing.Device.WPF.Windows.Internal.PhaseNoiseInputControl
    {
        public void IZ(Com.ValmeRix.Timing.Device.Misc.IPhaseNoiseSimulator simulator, Com.ValmeRix.Timing.Device.Data.PhaseNoiseEstimatePrefs prefs)
        {
            Init(simulator, prefs);
        }

        public void DZ()
        {
            Deinit();
        }
    }
}
