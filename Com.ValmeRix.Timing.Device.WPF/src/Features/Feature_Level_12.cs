namespace Com.ValmeRix.Timing.Device.Features
{
    /// <summary>
    /// The export controls' check of the user's import capability for the pre-production flavors.
    /// It is a feature check whose grant the code does not hold: it refuses, so the flavor options stay
    /// hidden and off.
    /// </summary>
    public static class Feature_Level_12
    {
        public enum Import_Level
        {
            Level_2
        }

        public static bool If_User_CLI_Import_Capable(Import_Level level, Dependent_Import_Feature_Level_12 feature)
        {
            return false;
        }
    }

    /// <summary>The imports whose capability Feature_Level_12 checks.</summary>
    public enum Dependent_Import_Feature_Level_12
    {
        SkyeUI_User_Register_Import
    }
}
