namespace A
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;

    /// <summary>
    /// 禁用 输出 状态 选择 
    /// </summary>
    internal partial class OutputDisabledStateCombo : ComboEditControl<Si533xOutputDisabledStateID>
    {
        /// <summary>
        /// 输出
        /// </summary>
        Si533xClockOutputConfig Output = null;

        /// <summary>
        /// Looks the output up by name with Find_By_Name; a missing name returns quietly and leaves
        /// the combo unbound.
        /// </summary>
        public void Bind_Output(Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign design, string clock_name)
        {
            /// 获取 输出

            Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig output = design.Config.Outputs.Find_By_Name(clock_name);

            if (output == null)
            {
                /// 失败


                /// 退出

                return;
            }



            // Every path to a bound state goes through the overload below, so the weak handler and
            // state refresh are set up once per bind.
            Bind_Output(output);
        }
        /// <summary>
        /// 绑定 输出
        /// </summary>
        /// <param name="output">输出</param>
        public void Bind_Output(Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig output)
        {
            /// 保存

            Output = output;


            /// 监听 时钟 变更

            Output.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);



            /// 更新

            Update_States();
        }
        /// <summary>
        /// 事件: 时钟 属性 变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="propertyChangedEventArgs"></param>
        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            /// 已经 改变 的 属性

            string name = propertyChangedEventArgs.PropertyName;


            // Only a change of the clock mode alters which states are offered; other property
            // changes are ignored.
            if (name == Com.ValmeRix.Timing.Device.Data.ClockConfig.Mode_Key)
            {
                /// 时钟 模式


                Update_States();
            }
        }

        /// <summary>
        /// 空时 显示 内容
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        protected override string Caption_For_Empty(ComboEditCaptionMode mode)
        {
            return "要 选择 当前 输出 模式";
        }
        /// <summary>
        /// 需要 更新 输出 模式 列表
        /// </summary>
        void Update_States()
        {
            // While the output is not driven, the list is emptied and the control locked, so no
            // disabled state can be picked or demanded from the user.
            if (Output.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.None)
            {
                /// 非输出状态


                /// 解除绑定

                Unbind();

                /// 仅能 选择 Disable (无效 值)

                Init(new List<Si533xOutputDisabledStateID>(), false, false);



                /// 始终 选择 Disable (无效 值)

                Combo_Edit.SelectedIndex = 0;

                /// 避免 强制 选择 任何 值

                Input_Needed = false;

                /// 锁定

                IsEnabled = false;
            }
            else
            {
                /// 关联 指定 输出 模式

                Bind_Format(Output.Format);

                /// 恢复 锁定 状态
                IsEnabled = true;
            }

        }

        /// <summary>
        /// 关联 指定 输出 格式: the combo edits the format's disabled state, any of the states.
        /// </summary>
        void Bind_Format(Si533xClockOutputFormat format)
        {
            Bind(format, "Disabled_State", System.Linq.Enumerable.Distinct((Si533xOutputDisabledStateID[])System.Enum.GetValues(typeof(Si533xOutputDisabledStateID))));
        }

        /// <summary>
        /// 字典: 枚举 显示 内容
        /// </summary>
        /// <param name="item">枚举</param>
        /// <returns>显示 内容</returns>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si533xOutputDisabledStateID item)
        {
            switch (item)
            {
                // Each caption names the line level held while the output is disabled; values
                // without a case fall back to the base caption.
                case Si533xOutputDisabledStateID.HiZ: return "I/O 线路 处于 高 阻抗 状态";

                case Si533xOutputDisabledStateID.StopLow: return "I/O 线路 保持 在 低电平";

                case Si533xOutputDisabledStateID.StopHigh: return "I/O 线路 保持 在 高电平";

                case Si533xOutputDisabledStateID.Both: return "I/O 线路 差分 电平 结构 的 一条 状态   \r\n为 高电平 另一条 状态 为 低电平";

                default: return base.Caption_Fixed(mode, item);
            }
        }
    }
}
