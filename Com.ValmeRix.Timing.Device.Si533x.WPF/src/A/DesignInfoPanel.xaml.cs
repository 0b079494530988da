namespace A
{
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Si533x.Data;

    /// <summary>
    /// 设计 信息 界面
    /// </summary>
    internal partial class DesignInfoPanel : UserControl
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DesignInfoPanel()
        {
            // Creates Root_Grid, which Show_Design passes on.
            InitializeComponent();
        }
        /// <summary>
        /// 显示 指定 设计
        /// </summary>
        /// <param name="design">指定 设计</param>
        public void Show_Design(Si533xDesign design)
        {
            // Root_Grid is handed over whole, with both the info and note groups inside it.
            Com.ValmeRix.Timing.Device.WPF.Misc.TimingUIUtils.Bind_Clock_Controls(design, Root_Grid);
        }
    }
}
