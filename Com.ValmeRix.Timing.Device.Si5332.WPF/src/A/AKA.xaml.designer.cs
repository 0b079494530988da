namespace A
{
    /// <summary>
    /// AKA
    /// </summary>
    internal partial class AKA {
    }
}
