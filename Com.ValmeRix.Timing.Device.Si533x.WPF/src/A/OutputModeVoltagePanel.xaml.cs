namespace A
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;

    /// <summary>
    /// IO 电压 选择 
    /// </summary>
    internal partial class OutputModeVoltagePanel : UserControl
    {
        /// <summary>
        /// 输出
        /// </summary>
        Si533xClockOutputConfig
            Output = null;
        /// <summary>
        /// 构造
        /// </summary>
        public OutputModeVoltagePanel()
        {
            // Builds Mode_Combo, Buffer_Text and IO_Voltage_Combo from the XAML.
            InitializeComponent();
        }
        /// <summary>
        /// 绑定 输出
        /// </summary>
        /// <param name="output">输出</param>
        public void Bind_Output(Si533xClockOutputConfig output)
        {
            /// 保存

            this.Output = output;


            // The 8-output generator part has no selectable mode, so the mode combo is hidden and
            // the buffer text shown in the same column instead.
            if (this.Output.Design.Part_ID != PartID.Clock_Generator_8_Output)
            {
                /// 非 缓冲 模式


                Mode_Combo.Bind_Output(this.Output);
            }
            else
            {
                /// 缓冲 模式


                /// 隐藏 正常 输出 界面

                Mode_Combo.Visibility = Visibility.Collapsed;

                // Buffer_Text and Mode_Combo share column 0, so exactly one of them is visible.
                Buffer_Text.Visibility = Visibility.Visible;
            }



            /// 监听 输出 模式 变更


            this.Output.Format.Add_PropertyChanged_Weak_Handler(Format_PropertyChanged);




            /// 绑定


            Update_IO_Voltage();
        }
        /// <summary>
        /// 事件: 输出 格式 属性 变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Format_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any format property change rebinds the voltage list, including the IO_Voltage writes
            // made inside Update_IO_Voltage.
            Update_IO_Voltage();
        }

        /// <summary>       
        /// 绑定
        /// </summary>
        private void Update_IO_Voltage()
        {
            // HSTL allows only 1.5 V, so the value is forced as well as offered, overriding any
            // earlier choice.
            if (Output.Format.Mode == OutputModeID.HSTL)
            {
                /// HSTL 模式


                /// IO 电压


                IO_Voltage_Combo.Bind(Output.Format, ClockOutputFormat.IO_Voltage_Key, new List<double>() { 1.5 });


                /// IO 电压 固定 值

                Output.Format.IO_Voltage = 1.5;
            }
            else if (Output.Format.Mode == OutputModeID.HCSL || Output.Format.Mode == OutputModeID.LVPECL)
            {
                /// HCSL/LVPECL 模式


                /// IO 电压


                IO_Voltage_Combo.Bind(Output.Format, ClockOutputFormat.IO_Voltage_Key, new List<double>() { 2.5, 3.3 });




                // With no voltage chosen yet, 3.3 V is set as the default; an existing 2.5 or 3.3
                // V choice is kept.
                if (IO_Voltage_Combo.Selection.Is_None)
                {
                    /// 未 选择 任何 IO 电压


                    /// IO 电压 初始化 默认 值

                    Output.Format.IO_Voltage = 3.3;
                }
            }
            else
            {
                /// 其他 模式


                /// IO 电压


                IO_Voltage_Combo.Bind(Output.Format, ClockOutputFormat.IO_Voltage_Key, new List<double>() { 1.8, 2.5, 3.3 });



                // Other modes offer 1.8, 2.5 and 3.3 V and default to 3.3 V only when nothing is
                // chosen.
                if (IO_Voltage_Combo.Selection.Is_None)
                {
                    /// 未 选择 任何 IO 电压


                    /// IO 电压 初始化 默认 值

                    Output.Format.IO_Voltage = 3.3;
                }
            }


        }
    }
}
