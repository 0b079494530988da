namespace A
{
    /// <summary>
    /// A family's saved UI preferences whose "don't show again" warnings the main preferences turn
    /// back on (Enable_Standard_Warnings).
    /// </summary>
    public interface PNK : IWarningSettings
    {
    }
}
