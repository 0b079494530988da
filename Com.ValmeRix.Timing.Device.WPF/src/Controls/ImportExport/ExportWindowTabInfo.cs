/*
 * Describes one tab of the export window: its caption, the control it shows and an integer order
 * value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    public class ExportWindowTabInfo
    {
        #region Public Fields

        public string Caption;
        public Control Control;
        public int Order;

        #endregion

    }
}
