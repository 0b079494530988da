/*
 * Buffer-mode popup editor for one clock input that also follows the design's ZDB config. Bind
 * stores the input and runs the base binding. If the design has a ZDB config, it also subscribes a
 * weak handler, so every ZDB property change calls Update. The overrides tighten the base rules:
 * an input assigned to ZDB is never reported as needing input and is never enabled, and enabling
 * also requires the input's buffer mode to be editable.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si538xClockInputBufferModePopupEdit : Si538xInputBufferModePopupEdit, ISi538xBindClock, IBindClock<Si538xDesign>
    {
        #region Data Members
        private Si538xClockInputConfig _input;
        #endregion

        #region Methods
        public Si538xClockInputBufferModePopupEdit()
        {
            // Empty Constructor
        }
        public override void Bind(Si538xClockInputConfig input)
        {
            // The overrides below dereference _input, so none of them may run before Bind.
            _input = input;

            base.Bind(input);

            if (input.Design.Config.ZDB != null)
            {
                input.Design.Config.ZDB.Add_PropertyChanged_Weak_Handler(ZDB_PropertyChanged);
            }
        }
        public void Bind(Si538xDesign design, string clock_name)
        {
            Bind(design.Config.Inputs[clock_name]);
        }
        private void ZDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        protected override string Get_Caption()
        {
            return base.Get_Caption();
        }
        protected override bool Get_Input_Needed()
        {
            return base.Get_Input_Needed() && !_input.Is_Assigned_To_ZDB;
        }
        protected override bool Get_Is_Enabled()
        {
            return base.Get_Is_Enabled()
                && !_input.Is_Assigned_To_ZDB
                && _input.Is_Buffer_Mode_Editable;
        }
        #endregion
    }
}
