/*
 * Holds one user override for a Python-planned design: either a Python variable with a typed value
 * or a register (DUT setting) with an unsigned value, as chosen by Category. Every property is
 * read and written through the base class under a string key. The untyped Value property routes to
 * the one typed field that matches Category and Py_Type. The string constructor resolves a name
 * against the register map first and the variable map second, parses the text into that field and
 * checks its range or allowed values. Write pushes the value into a PyCBProDictionary, and
 * equality and hashing both rest on the ToString text.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// Design and Value are marked XmlIgnore, so an override read back from XML has no design until
    /// something with internal access assigns one; DUT_Setting and Type_Label need it.
    /// </summary>
    [Serializable]
    public class PyOverride : NotifyPropertyChanged, ICloneable
    {
        #region Serialized

        /// <summary>
        /// Name is stored under this key, and its getter and setter both pass it, so the two always
        /// address the same entry.
        /// </summary>
        public static readonly String Name_Key = A.LN.ZZ(2054);
        public static String Category_Key;
        public static String Bank_Key;
        public static String Py_Type_Key;
        public static String DUT_Setting_Bank_Key;
        public static String DUT_Setting_Value_Key;

        public static String Py_Value_Fraction_Key;
        public static String Py_Value_Float_Key;
        public static String Py_Value_String_Key;
        public static String Py_Value_Int_Key;
        public static String Py_Value_Boolean_Key;

        [XmlIgnore]
        public IPySingleDeviceDesignWithPlan Design { get; internal set; }

        /// <summary>
        /// Name of the variable when Category=PyVariable,
        ///     or engineering name of register when category=DUTSetting
        /// </summary>
        public String Name
        {
            get => base.SLZ<string>(Name_Key);
            set => base.TLZ(Name_Key, value);
        }

        /// <summary>
        /// Category decides which fields matter: DUTSetting uses DUT_Setting_Bank and
        /// DUT_Setting_Value, while PyVariable uses Py_Bank, Py_Type and the Py_Value_* field for
        /// that type.
        /// </summary>
        public PyOverrideCategory Category
        {
            get => base.SLZ<PyOverrideCategory>(A.LN.ZZ(2202));
            set => base.TLZ(A.LN.ZZ(2202), value);
        }

        /// <summary>
        /// Abbreviated label for 'Category' that maps to CBPro template keys
        /// </summary>
        public String Category_Label
        {
            get
            {
                // An override with no name yet shows a blank label instead of a category.
                if (!String.IsNullOrEmpty(Name))
                    return PyDesignUtils.Short_Label(Category);
                else
                    return "";
            }
        }

        /// <summary>
        /// Bank of PyOverrideCategory.PyVariable variables.
        /// </summary>
        public PyBank Py_Bank
        {
            get => base.SLZ<PyBank>(A.LN.ZZ(2219));
            set => base.TLZ(A.LN.ZZ(2219), value);
        }

        /// <summary>
        /// Type of PyOverrideCategory.PyVariable variables.
        /// </summary>
        public PyVariableType Py_Type
        {
            get => base.SLZ<PyVariableType>(A.LN.ZZ(2234));
            set => base.TLZ(A.LN.ZZ(2234), value);
        }

        /// <summary>
        /// Derived from the typed fields and not serialized itself; XML keeps only the Py_Value_*
        /// fields and DUT_Setting_Value.
        /// </summary>
        [XmlIgnore]
        public object Value
        {
            get
            {
                // A DUTSetting returns the unsigned register value whatever Py_Type holds.
                if (Category == PyOverrideCategory.DUTSetting)
                    return DUT_Setting_Value;
                // For variables only the field matching Py_Type is returned, and the other
                // Py_Value_* fields are ignored.
                switch (Py_Type)
                {
                    case PyVariableType.Int:
                        return Py_Value_Int;
                    case PyVariableType.Bool:
                        return Py_Value_Boolean;
                    case PyVariableType.String:
                        return Py_Value_String;
                    case PyVariableType.Fraction:
                        return Py_Value_Fraction;
                    case PyVariableType.Float:
                        return Py_Value_Float;
                    default:
                        // A Py_Type with no backing field throws here.
                        throw new NotSupportedException();
                }
            }
            set
            {
                if (Category == PyOverrideCategory.DUTSetting)
                {
                    // This unboxing cast sits outside the try, so the value must be a boxed
                    // UInt64; a boxed int, for example, throws InvalidCastException without being
                    // wrapped.
                    DUT_Setting_Value = (UInt64)value;
                    return;
                }
                try
                {
                    // Int and Float convert through a helper, Bool and String are plain casts that
                    // need exactly that runtime type, and Fraction builds a new RationalFraction
                    // from the value.
                    switch (Py_Type)
                    {
                        case PyVariableType.Int:
                            Py_Value_Int = A.PZL.FZ<Int64>(value);
                            break;
                        case PyVariableType.Bool:
                            Py_Value_Boolean = (Boolean)value;
                            break;
                        case PyVariableType.String:
                            Py_Value_String = (String)value;
                            break;
                        case PyVariableType.Fraction:
                            Py_Value_Fraction = new RationalFraction(value);
                            break;
                        case PyVariableType.Float:
                            Py_Value_Float = A.PZL.FZ<Double>(value);
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
                catch (Exception e)
                {
                    // Every failure inside the try, including the NotSupportedException for an
                    // unknown type, is rethrown as a plain Exception whose message names the
                    // value, the type and the original message.
                    throw new Exception(String.Format(A.LN.ZZ(2249), value, Py_Type, e.Message));
                }
            }
        }

        public NVMType DUT_Setting_Bank
        {
            get => base.SLZ<NVMType>(A.LN.ZZ(2350));
            set => base.TLZ(A.LN.ZZ(2350), value);
        }

        public UInt64 DUT_Setting_Value
        {
            get => base.SLZ<UInt64>(A.LN.ZZ(2383));
            set => base.TLZ(A.LN.ZZ(2383), value);
        }


        public RationalFraction Py_Value_Fraction
        {
            get => base.SLZ<RationalFraction>(A.LN.ZZ(2418));
            set => base.TLZ(A.LN.ZZ(2418), value);
        }

        public Double Py_Value_Float
        {
            get => base.SLZ<Double>(A.LN.ZZ(2453));
            set => base.TLZ(A.LN.ZZ(2453), value);
        }

        public String Py_Value_String
        {
            get => base.SLZ<String>(A.LN.ZZ(2482));
            set => base.TLZ(A.LN.ZZ(2482), value);
        }
        public Int64 Py_Value_Int
        {
            get => base.SLZ<Int64>(A.LN.ZZ(2513));
            set => base.TLZ(A.LN.ZZ(2513), value);
        }

        public Boolean Py_Value_Boolean
        {
            get => base.SLZ<Boolean>(A.LN.ZZ(2538));
            set => base.TLZ(A.LN.ZZ(2538), value);
        }
        #endregion

        #region Non-serialized
        /// <summary>
        /// Looks the register up by Name on every read, so Design must be set first.
        /// </summary>
        public IRegmapSetting DUT_Setting => Design.Reg_Map.Find_By_Engineering_Name(Name);

        public PyOverride()
        {
        }

        /// <summary>
        /// Starts the fraction at 0/1, the integer at 0, the string empty and the flag false before
        /// any caller assigns a real value.
        /// </summary>
        public PyOverride(IPySingleDeviceDesignWithPlan design)
        {
            Design = design;
            Py_Value_Fraction = new RationalFraction(0, 1);
            Py_Value_Int = 0;
            Py_Value_String = "";
            Py_Value_Boolean = false;
        }

        /// <summary>
        /// Parses a user-typed value for name. Register names are checked first, so a name found in
        /// both maps becomes a DUTSetting override.
        /// </summary>
        public PyOverride(IPySingleDeviceDesignWithPlan design, String name, String svalue) : this(design)
        {
            if (design.Reg_Map.Find_By_Engineering_Name(name) != null)
            {
                // Name, Category and bank are filled from the register before the value is parsed.
                Set_Defaults(design.Reg_Map[name]);
                try
                {
                    DUT_Setting_Value = A.VXK.ZF(svalue);
                    // The parsed value may not exceed the register's Max_Value. A failed parse and
                    // an out-of-range value both surface as one exception: a common prefix plus
                    // the inner message.
                    if (DUT_Setting_Value > design.Reg_Map[name].Max_Value)
                        throw new Exception(String.Format(A.LN.ZZ(2632), DUT_Setting_Value, design.Reg_Map[name].Max_Value));
                }
                catch (Exception e)
                {
                    throw new Exception(A.LN.ZZ(2687) + e.Message);
                }
            }
            else if (design.Py_Var_Map.Contains(name))
            {
                PyVariableMap.VariableInfo v = design.Py_Var_Map.Find(name);
                Set_Defaults(v);
                switch (v.Type)
                {
                    case PyVariableType.Bool:
                        try
                        {
                            // Any exception from parsing or from reading .Value becomes a fixed
                            // message, and the parser's own detail is not kept.
                            Py_Value_Boolean = A.IBL.CA(svalue).Value;
                        }
                        catch
                        {
                            throw new Exception(A.LN.ZZ(2710));
                        }
                        break;
                    case PyVariableType.Float:
                        try
                        {
                            Py_Value_Float = A.IBL.PA(svalue).Value;
                        }
                        catch
                        {
                            throw new Exception(A.LN.ZZ(2743));
                        }
                        break;
                    case PyVariableType.Fraction:
                        try
                        {
                            // For fractions the constructor's message is appended, unlike in the
                            // Bool and Float cases.
                            Py_Value_Fraction = new RationalFraction(svalue);
                        }
                        catch (Exception e)
                        {
                            throw new Exception(A.LN.ZZ(2772) + e.Message);
                        }
                        break;
                    case PyVariableType.Int:
                        // Integers are parsed as a general number first, so text such as 1e9 is
                        // accepted. The cast to Int64 then drops any fractional part toward zero;
                        // for example, 2.7 becomes 2.
                        var d = A.IBL.PA(svalue);
                        // A null parse result is reported here, before the cast is tried.
                        if (d == null)
                            throw new Exception(A.LN.ZZ(2829));
                        try
                        {
                            Py_Value_Int = (Int64)d.Value;
                        } // Will handle values like 1e9 (double scientific notation)
                        catch
                        {
                            throw new Exception(String.Format(A.LN.ZZ(2862), d));
                        }
                        break;
                    case PyVariableType.String:
                        Py_Value_String = svalue;
                        break;
                    default:
                        throw new Exception(String.Format(A.LN.ZZ(2931), v.Type)); 
                }
                // The check runs after parsing, so a type error is reported first. When a list of
                // valid values exists, the typed Value must be found by the list's Contains, and
                // the error shows the value alongside the joined list.
                if (v.Valid_Values != null)
                {
                    if (!v.Valid_Values.Contains(Value))
                        throw new Exception(String.Format(A.LN.ZZ(2992), Value, A.QGL.LZ(v.Valid_Values, A.LN.ZZ(3083))));
                }
            }
            else
            {
                // A name found in neither map is rejected outright.
                throw new Exception(A.LN.ZZ(3086) + name + A.LN.ZZ(3177));
            }
        }

        public String Type_Label
        {
            get
            {
                if (String.IsNullOrEmpty(Name))
                    return "";
                // A register shows its location label, or a fixed fallback text when the lookup
                // returns null; a variable shows its Py_Type name.
                if (Category == PyOverrideCategory.DUTSetting)
                    return (DUT_Setting?.Location_Label() ?? A.LN.ZZ(2571));
                else
                    return Py_Type.ToString();
            }
        }

        /// <summary>
        /// Only the identity fields are set here; the Py_Value_* fields keep their current
        /// contents.
        /// </summary>
        public void Set_Defaults(PyVariableMap.VariableInfo v)
        {
            Name = v.Name;
            Category = PyOverrideCategory.PyVariable;
            Py_Bank = v.Bank;
            Py_Type = v.Type;
        }

        /// <summary>
        /// Switches the override to a register. The Py_* fields stay as they were, and Value
        /// ignores them while Category is DUTSetting.
        /// </summary>
        public void Set_Defaults(IRegmapSetting setting)
        {
            Name = setting.Name;
            Category = PyOverrideCategory.DUTSetting;
            DUT_Setting_Bank = setting.NVM_Type;
        }

        public override string ToString()
        {
            // Any category other than PyVariable takes the register format, which receives
            // DUT_Setting_Value twice.
            if (Category == PyOverrideCategory.PyVariable)
                return A.HYL.GZ(A.LN.ZZ(2578), new object[] { Name, Py_Bank, Value });
            else
                return A.HYL.GZ(A.LN.ZZ(2597), new object[] { Name, DUT_Setting_Bank, DUT_Setting_Value, DUT_Setting_Value });
        }

        /// <summary>
        /// Hash and equality both come from ToString, so they stay consistent with each other.
        /// Changing any property shown in that text changes the hash, so don't mutate an override
        /// while it is a key in a hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // Null is never equal. Otherwise the argument is taken as a PyOverride, and two
            // overrides are equal when their formatted text matches.
            if (obj == null)
                return false;
            return ((PyOverride)obj).ToString() == ToString();
        }
        #endregion
        #region ICloneable
        Object ICloneable.Clone()
        {
            return Clone();
        }


        public PyOverride Clone()
        {
            // Built with the parameterless constructor, so none of the design constructor's
            // starting values apply; each stored property is then assigned, and the copy shares
            // the same Design reference.
            return new PyOverride
            {
                Design = Design,
                Name = Name,
                Category = Category,
                DUT_Setting_Value = DUT_Setting_Value,
                Py_Bank = Py_Bank,
                Py_Type = Py_Type,
                Py_Value_Boolean = Py_Value_Boolean,
                Py_Value_Fraction = Py_Value_Fraction,
                Py_Value_Int = Py_Value_Int,
                Py_Value_String = Py_Value_String,
                Py_Value_Float = Py_Value_Float,
                DUT_Setting_Bank = DUT_Setting_Bank
            };
        }
        #endregion
        /// <summary>
        /// Writes the defines and these are to be used by c:PyPlanSettingsCalculator*.
        /// </summary>
        public void Write(PyCBProDictionary vars)
        {
            // Stores the boxed Value under Name: the unsigned register value for a DUTSetting,
            // otherwise the typed variable value.
            vars.Set(Name, this.Value);
        }

        /// <summary>
        /// Returns true if the value equals other_value
        /// </summary>
        public Boolean Value_Equals(dynamic other_value)
        {
            // other_value is dynamic, so each cast follows its runtime type; for example, an int 5
            // checked against a stored 5UL converts and compares equal.
            if (Category == PyOverrideCategory.DUTSetting)
            {
                return DUT_Setting_Value == (UInt64)other_value;
            }
            switch (Py_Type)
            {
                case PyVariableType.Int:
                    return Py_Value_Int == (Int64)other_value;
                case PyVariableType.Bool:
                    return Py_Value_Boolean == (Boolean)other_value;
                case PyVariableType.String:
                    return Py_Value_String == (String)other_value;
                case PyVariableType.Fraction:
                    // The other value is wrapped in a new RationalFraction and compared through
                    // the RationalFraction helper, not with ==.
                    return RationalFraction.KA(Py_Value_Fraction, new RationalFraction(other_value));
                case PyVariableType.Float:
                    // Floats compare exactly, so 0.1 + 0.2 checked against a stored 0.3 gives
                    // false.
                    return Py_Value_Float == (Double)other_value;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
