/*
 * Plain data carriers for a modal design editor: the options pass the design, owner window, mode
 * and descriptive text into the editor, and the result reports back whether it was cancelled or
 * modified.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.EventLogging;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    public class CBProModalDesignEditorOptions
    {
        public CBProModalDesignEditorMode Mode = CBProModalDesignEditorMode.Standard;
        /// <summary>
        /// Defaults to false, so a caller must set it to offer cancelling.
        /// </summary>
        public bool Allow_Cancel = false;
        public string Design_Description = null;
        public string Subtitle = null;
        public string Parent_Activity = null;
        public string Parent_Container = null;
        public ISingleDeviceDesignWithPlan Design = null;
        public Window Owner = null;
    }
    public class CBProModalDesignEditorResult
    {
        public bool Cancelled = false;
        public bool Modified = false;
    }
}
