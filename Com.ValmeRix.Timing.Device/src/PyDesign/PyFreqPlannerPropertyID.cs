namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// Planner property IDs of the Python-planned families: their planner overrides are keyed by
    /// the planner's own variable names (PyVariableMap), so the typed list has none.
    /// </summary>
    public enum PyFreqPlannerPropertyID
    {
        None
    }
}
