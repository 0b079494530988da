using System;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// The planner's tables for the table editor: Table is a text table (A.SiTable) of settings or
    /// overrides; [TableEditor.Table] marks a plan whose settings the editor shows as one.
    /// </summary>
    public static class TableEditor
    {
        public class Table : A.SiTable
        {
        }

        [AttributeUsage(AttributeTargets.Class, Inherited = true)]
        public class TableAttribute : Attribute
        {
        }
    }
}
