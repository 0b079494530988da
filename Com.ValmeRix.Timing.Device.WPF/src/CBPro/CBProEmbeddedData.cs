/*
 * Bundles an enable flag, editor options, a pre-created result and a window-close prompt flag that
 * defaults to true.
 */
namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    using Com.ValmeRix.Timing.Misc;

    public class CBProEmbeddedData
    {
        public bool Enabled;
        public CBProModalDesignEditorOptions Opts;
        public CBProModalDesignEditorResult Result = new CBProModalDesignEditorResult();
        public bool Prompt_For_Window_Close = true;
    }
}
