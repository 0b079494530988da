namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    /// <summary>
    /// The name that the export window's markup gives its register-map tab: the customer register-map
    /// export control.
    /// </summary>
    internal class ExportRegisterMapControl : DUTRegisterMapCustomerExportControl
    {
        // The export window's name for Init.
        public void Bind(Com.ValmeRix.Timing.Device.WPF.Windows.ExportWindow window, Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan design, Com.ValmeRix.Timing.Device.IO.DUTRegisterMapCustomerExportPrefs prefs)
        {
            Init(window, design, prefs);
        }
    }
}
