/*
 * Provides a combo box that edits the mode of one output's format. Bind_Output stores the output,
 * listens weakly for its property changes and fills the list at once, and each later change to the
 * clock mode rebuilds the list through Update_Modes. When the clock mode is None, the combo is
 * unbound, emptied and disabled. Otherwise the allowed modes come from the per-part output table,
 * using the entry that matches the output's index modulo 4. Bind_Output must run before any
 * update, since Update_Modes reads the stored output.
 */
namespace A
{
    using System.Linq;
    using Com.ValmeRix.Timing.Device.Data;
    using System.Collections.Generic;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.Si533x.Misc;
    using System.ComponentModel;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;

    /// <summary>
    /// 输出格式模式
    /// </summary>
    internal class OutputModeCombo : ComboEditControl<OutputModeID>
    {
        /// <summary>
        /// 输出格式
        /// </summary>
        Si533xClockOutputConfig Output = null;

        /// <summary>
        /// The output is dereferenced at once, so it must not be null, and the list is filled right
        /// away rather than on the first change.
        /// </summary>
        public void Bind_Output(Si533xClockOutputConfig output)
        {
            /// 保存

            Output = output;


            /// 监听 时钟 变更

            Output.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);



            /// 更新

            Update_Modes();
        }
        /// <summary>
        /// 事件: 时钟 属性 变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            /// 已经 改变 的 属性

            string name = args.PropertyName;


            // Only a clock mode change rebuilds the list; other property changes leave the current
            // choices as they are.
            if (name == Com.ValmeRix.Timing.Device.Data.ClockConfig.Mode_Key)
            {
                /// 时钟 模式


                /// 更新

                Update_Modes();
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        private void Update_Modes()
        {
            // For None, the combo drops its binding and selects index 0 with no required input, so
            // an unused output does not demand a choice.
            if (Output.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.None)
            {
                /// 非输出状态


                /// 解除绑定

                Unbind();

                /// 仅能 选择 None (无效 值)

                Init(new List<OutputModeID>(),false,false);


                /// 始终 选择 None (无效 值)

                Combo_Edit.SelectedIndex = 0;

                /// 避免 强制 选择 任何 值

                Input_Needed = false;

                /// 锁定

                IsEnabled =false;
            }
            else
            {
                /// 格式


                OutputModeID[]
                    modes = Si533xGlobals.Output_Info[Output.Design.Part_ID].FirstOrDefault(Is_Current_Output).Modes;

                /// 绑定

                Bind(Output.Format, Com.ValmeRix.Timing.Device.Data.ClockOutputFormat.Mode_Key,  modes);





                /// 恢复 锁定 状态
                IsEnabled = true;
            }
        }
        protected override string Caption_For_Empty(ComboEditCaptionMode mode)
        {
            return "要 选择 当前 输出 模式";
        }
        /// <summary>
        /// The four named modes get fixed captions; any other mode falls back to the base caption.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, OutputModeID item)
        {
            if (item == OutputModeID.Diff)
            {
                return "差分 模式 ";
            }

            else if (item == OutputModeID.LVCMOS)
            {
                return "LVCMOS 模式";
            }
            else if (item == OutputModeID.CMOS)
            {
                return "CMOS 模式";
            }
            else if (item == OutputModeID.Clock_Buffer)
            {
                return "缓冲 模式";
            }
            else
            {
                return base.Caption_Fixed(mode, item);
            }
        }
        bool Is_Current_Output(Si533xGlobals.OutputInfo info)
        {
            // Table entries are matched by index modulo 4: output index 6 uses the entry with
            // Index 2, so outputs four apart share one mode list.
            return info.Index == Output.Index % 4;

        }
    }
}
