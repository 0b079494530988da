using System;
using A;

namespace Com.ValmeRix.Timing.Lab.Project.ScriptItems
{
    /// <summary>
    ///  Script method that writes a DUT setting
    /// </summary>
    [Serializable, VT]
    public class LabScriptWriteDUTSetting : LabScriptDUTSettingItem
    {
        /// <summary>
        ///  This is the name of the method that will be entered in the script.
        /// </summary>
        static public string Method_Name;

        /// <summary>
        /// A new step starts with an empty value object, so Write_Script can call
        /// Value.Get_Script_Text without checking for null.
        /// </summary>
        public LabScriptWriteDUTSetting()
        {
            Value = new LabScriptValue();
        }

        public LabScriptValue Value
        {
            // Value is kept in the base class property store under a key, not in a field, so it
            // goes through GetValue and SetValue like other script items.
            get { return (LabScriptValue)GetValue(ARU.ZZ(0x10cd)); }
            set { SetValue(ARU.ZZ(0x10cd), value); }
        }

        // ..................................................................................
        #region LabProjectElement
        // .....................................................................

        /// <summary>
        ///  Writes the script method to the script file
        /// </summary>
        /// <param name="writer"> </param>
        public override void Write_Script(LabProjectScriptWriter writer)
        {
            // The line holds the board, the variable name resolved through the writer, and the
            // value's script text, in that order.
            writer.WriteLine(ARU.ZZ(0x10bb), EVB, Get_Variable_Name(writer), Value.Get_Script_Text());
        }

        #endregion
    }
}
