namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// A family's saved UI preferences (IPartFamilyUIService.Prefs); the main preferences turn the
    /// family's "don't show again" warnings back on through it.
    /// </summary>
    public interface IPartFamilyUIPrefs
    {
        void Enable_Standard_Warnings();
    }
}
