using Com.ValmeRix.Timing.Lab.Project.ScriptItems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Lab.Project.ProjectItems
{
    /// <summary>
    ///  A lab project variable
    /// </summary>
    [Serializable]
    public class LabProjectVariable : LabProjectItem
    {
        public static string Script_Token_1;
        public static string Script_Token_2;
        public static string Script_Token_3;
        public static string Script_Token_4;

        public LabProjectVariable()
        {
        }

        /// <summary>
        ///  Dimension (e.g. scalar, array, etc... )
        /// </summary>
        public DimensionID Dimension
        {
            get { return (DimensionID)GetValue(ARU.ZZ(0x118d)); }
            set { SetValue(ARU.ZZ(0x118d), value); }
        }

        /// <summary>
        ///  The data type (e.g. Double, String)
        /// </summary>
        public TypeID Type
        {
            get { return (TypeID)GetValue(ARU.ZZ(0x11a0)); }
            set { SetValue(ARU.ZZ(0x11a0), value); }
        }

        public string Name
        {
            get { return (string)GetValue(ARU.ZZ(0x1098)); }
            set { SetValue(ARU.ZZ(0x1098), value); }
        }

        /// <summary>
        ///  Variant value
        /// </summary>
        public object Value
        {
            get { return (object)GetValue(ARU.ZZ(0x10a1)); }
            set { SetValue(ARU.ZZ(0x10a1), value); }
        }

        // ...................................................................................
        #region LabProjectItem
        // .................................................................................

        /// <summary>
        ///  Writes the script method to the script file
        /// </summary>
        /// <param name="writer"> </param>
        public override void Write_Script(LabProjectScriptWriter writer)
        {
            // Scalars are written in one form, while any other dimension needs Value to be a list.
            if (Dimension == DimensionID.Scalar)
            {
                writer.WriteLine(ARU.ZZ(0x11a9), Name, Type, Value);
            }
            else
            {
                // A non-scalar variable whose value is not a list cannot be written, so it stops
                // with an error naming the value.
                if (!(Value is IList))
                    throw new LabException(ARU.ZZ(0x11cc), Value);

                List<string> items = new List<string>();
                // Every element is checked against the declared type before it is formatted, so
                // one bad element stops the whole write.
                foreach (var item in (IList)Value)
                    items.Add(Get_Format_String(item));

                writer.WriteLine(ARU.ZZ(0x11fd), new object[] { Name, Type, items.Join(ARU.ZZ(0x986)) });
            }
        }

        #endregion

        /// <summary>
        ///  Get the format string for a value
        /// </summary>
        /// <param name="item"> </param>
        /// <returns> </returns>
        string Get_Format_String(object item)
        {
            // The check is by exact boxed type; the Int64 and UInt64 cases accept both the
            // 32-bit and the 64-bit boxed forms.
            switch (Type)
            {
                case TypeID.Boolean:
                    if (!(item is bool)) throw new LabException(ARU.ZZ(0x1232), item);
                    break;
                case TypeID.Double:
                    if (!(item is double)) throw new LabException(ARU.ZZ(0x1265), item);
                    break;
                case TypeID.Int64:
                    if (!(item is long || item is int)) throw new LabException(ARU.ZZ(0x1296), item);
                    break;
                case TypeID.UInt64:
                    if (!(item is ulong || item is uint)) throw new LabException(ARU.ZZ(0x12c9), item);
                    break;
                case TypeID.String:
                    if (!(item is string)) throw new LabException(ARU.ZZ(0x1310), item);
                    break;
                default:
                    // Reached only when a TypeID value has no case here; a new enum member needs
                    // its own case.
                    throw new NotSupportedException(ARU.ZZ(0x1341));
            }
            return item.ToVarStr();
        }

        #region Enum

        /// <summary>
        ///  Dimensions of variables
        /// </summary>
        [Serializable]
        public enum DimensionID
        {
            Scalar, // Single value
            Array // List of values
        }

        /// <summary>
        ///  Types of variables
        /// </summary>
        [Serializable]
        public enum TypeID
        {
            Double,
            Int64,
            UInt64,
            String,
            Boolean
        }

        #endregion
    }


    /// <summary>
    ///  List of lab project variables 
    /// </summary>
    [Serializable]
    public class LabProjectVariables : ObservableCollection<LabProjectVariable>
    {
        /// <summary>
        /// Ordered collection of variables that notifies observers when items change.
        /// </summary>
        public LabProjectVariables()
        {
        }
    }
    /// <summary>
    ///  List of lab EVBs used in a lab project
    /// </summary>
    [Serializable]
    public class LabProjectEVBs : ObservableCollection<LabEVB>
    {
        public LabProjectEVBs()
        {
        }

    }

}
