namespace Free.Misc
{
    /// <summary>The base library's string table (A.LN) under the name the device library gives it.</summary>
    internal class LocalizableStrings : A.LN
    {
    }
}
