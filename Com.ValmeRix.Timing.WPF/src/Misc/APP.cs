namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The tool windows' name for the running application's name (its engine's product name).
    /// </summary>
    public static class APP
    {
        public static string APPLICATION_NAME => SiApp.Engine.Product_Name;
    }
}
