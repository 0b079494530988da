namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    /// <summary>
    /// The name that the export window's markup gives its register-map tab: the customer register-map
    /// export control.
    /// </summary>
    internal class ExportRegisterMapControl : DUTRegisterMapCustomerExportControl
    {
    }
}
