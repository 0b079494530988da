using Com.ValmeRix.Timing.Device.Si55xx.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    /// <summary>
    /// The output grid's format cell: the format popup (Si55xxOutputFormatEditControlWithManager) shown for
    /// one output's format.
    /// </summary>
    class FrmtEdit : Si55xxOutputFormatEditControlWithManager
    {
        public void Show(Si55xxOutputFormat format)
        {
            Bind(format);
        }
    }
}
