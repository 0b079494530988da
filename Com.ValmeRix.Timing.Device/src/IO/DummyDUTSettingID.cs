namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Setting IDs of a family without a register map (DummyDUTRegisterMap): there are none.
    /// </summary>
    public enum DummyDUTSettingID
    {
        None
    }
}
