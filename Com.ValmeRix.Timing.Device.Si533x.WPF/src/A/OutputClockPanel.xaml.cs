namespace A
{
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;

    /// <summary>
    /// 输出 时钟 配置 界面
    /// </summary>
    internal partial class OutputClockPanel : UserControl, IOutputClockEditor, IBindClock<Si533xDesign>
    {
        /// <summary>
        /// 输出 配置
        /// </summary>
        Si533xClockOutputConfig
            Output;
        /// <summary>
        /// 构造
        /// </summary>
        public OutputClockPanel()
        {
            // Builds the drive, format, mode and disabled-state controls declared in the XAML
            // grid, so Bind must not run before this.
            InitializeComponent();
        }
        /// <summary>
        /// 绑定 此 界面 到 指定 设计
        /// </summary>
        /// <param name="design">指定 设计</param>
        /// <param name="clock_name">时钟 名称</param>
        public void Bind
            (
            Si533xDesign design,
            string clock_name
            )
        {
            /// 找到 时钟

            Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig output = design.Config.Outputs[clock_name];

            // An unknown clock name leaves the panel unbound and every child control empty, rather
            // than throwing.
            if (output == null)
            {
                /// 未 找到


                /// 退出

                return;
            }



            // All four child controls are bound to the same output object, so edits made in one
            // panel are seen by the others.
            Bind_Output(output);
        }

        /// <summary>
        /// 绑定 输出 界面
        /// </summary>
        /// <param name="output">输出</param>
        public void Bind_Output(Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig output)
        {
            /// 保存

            Output = output;




            /// 驱动

            Drive_Combo.Bind(Output);

            /// 格式


            Format_Panel.Bind_Output(output, false);


            /// 模式        
            Mode_Panel.Bind_Output(output);


            /// 禁用 输出状态


            Disabled_State_Combo.Bind_Output(output);
        }
    }
}
