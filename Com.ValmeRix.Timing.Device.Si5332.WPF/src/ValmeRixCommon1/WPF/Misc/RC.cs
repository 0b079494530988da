namespace ValmeRixCommon1.WPF.Misc
{
    /// <summary>
    /// The texts the views show by their own wording: I gives the text as written (no other
    /// language is held).
    /// </summary>
    public static class RC
    {
        public static string I(string text)
        {
            return text;
        }
    }
}
