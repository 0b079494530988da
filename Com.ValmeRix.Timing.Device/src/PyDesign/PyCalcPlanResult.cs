using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// Result of PyPlanSettingsCalculator.EV(review:PyCalcPlanResult)
    /// glossary:CalcPlanInputs
    /// glossary:CalcPlanVars
    /// glossary:CalcPlanOverrides
    /// </summary>
    public class PyCalcPlanResult
    {
        /// <summary>
        /// The dictionary of inputs the Python cbpro That was used to perform the calculations
        /// -Includes those items c:PyOverrideCategory.Input from c:PyOverride
        /// -Dictionary values will have the types converted to c:PyVariableType
        /// item:CalcPlanInputs
        /// </summary>
        public PyCBProDictionary Inputs;

        /// <summary>
        /// The settings dictionary the Python cbpro created for the next stage of calculations
        /// item:CalcPlanVars
        /// </summary>
        public PyCBProDictionary Settings;
        
        /// <summary>
        /// The dictionary of variables from the Python cbpro results
        /// -Includes variables from c:PyEmulateWriteDesign.em:Settings_Extended_Variables which is used when initializing the dictionary
        /// -Includes those items c:PyOverrideCategory.Variable from c:PyOverride
        /// -Dictionary values will have the types converted to c:PyVariableType
        /// item:CalcPlanOverrides
        /// </summary>
        public PyCBProDictionary Vars;

        /// <summary>
        /// Holds each c:PyVariableType.Bool,c:PyVariableType.Float,c:PyVariableType.Fraction,c:PyVariableType.Int,or c:PyVariableType.String from c:PyOverrideCategory.PyVariable
        /// item:CalcPlanOverrides
        /// </summary>
        public PyCBProDictionary Overrides;

        /// <summary>
        /// Set by the constructors or by Post_Deserialize. Any instance made with the parameterless
        /// constructor has null maps until Post_Deserialize runs.
        /// </summary>
        private PyVariableMap var_map;

        private IDUTRegisterMap reg_map;


        /// <summary>
        /// Parameterless constructor for deserialization. The dictionaries and maps stay null until
        /// they are filled and Post_Deserialize is called.
        /// </summary>
        public PyCalcPlanResult()
        {
        }

        public PyCalcPlanResult(PyVariableMap varmap, IDUTRegisterMap regmap)
        {
            var_map = varmap;
            reg_map = regmap;
                          
            // All four dictionaries start empty, so lookups through Contains work before any
            // result is loaded.
            Settings = new PyCBProDictionary();
            Vars = new PyCBProDictionary();
            Inputs = new PyCBProDictionary();
            Overrides = new PyCBProDictionary();
        }

        public PyCalcPlanResult(PyVariableMap varmap, IDUTRegisterMap regmap, string result_json):this(varmap,regmap)
        {
            // The result JSON holds four nested hashes, and each one replaces the empty dictionary
            // made by the chained constructor.
            var vars = new PyCBProDictionary(result_json);
            Settings = vars.Get_Hash(A.LN.ZZ(2136));
            Vars = vars.Get_Hash(A.LN.ZZ(2161));
            Inputs = vars.Get_Hash(A.LN.ZZ(2170));
            Overrides = vars.Get_Hash(A.LN.ZZ(2183));
        }

        public IEnumerable<string> Variable_Names()
        {
            // Passing null to By_Name is taken here to return every variable in the map.
            return var_map.By_Name(null).Select((v) => v.Name);
        }

        public IEnumerable<string> Setting_Names()
        {
            return reg_map.Engineering_Names_By_Name();
        }

        /// <summary>
        /// Throws ArgumentException if the variable name was not found
        /// </summary>
        public bool Get_Var_Bool(string variable_name)
        {
            // This is a direct unboxing cast, so a stored value of any type other than bool throws
            // InvalidCastException rather than converting.
            return (bool)Get_Variable(variable_name);
        }

        /// <summary>
        /// Throws ArgumentException if the variable name was not found
        /// </summary>
        public byte Get_Var_Byte(string variable_name)
        {
            return A.PZL.FZ<byte>(Get_Variable(variable_name));
        }

        /// <summary>
        /// Throws ArgumentException if the variable name was not found
        /// </summary>
        public double Get_Var_Double(string variable_name)
        {
            var value = Get_Variable(variable_name);
            // Fractions are converted through RationalFraction. Every other type goes through the
            // generic numeric conversion.
            if (value is RationalFraction)
                return (double)RationalFraction.GA((RationalFraction)value);
            else
                return A.PZL.FZ<double>(value);
        }

        /// <summary>
        /// Returns the value as a double, but returns the default value if the variable was not found, or if the value is not numeric
        /// The default value as return value.
        /// </summary>
        public double Get_Var_Double_Or_Default(string variable_name, double default_value = Double.NaN)
        {
            // The bare catch also swallows cast and conversion failures, not only the
            // ArgumentException for an unknown name. That is how a non-numeric value also yields
            // the default.
            try
            {
                return Get_Var_Double(variable_name);
            }
            catch
            {
                return default_value;
            }
        }

        /// <summary>
        /// Throws ArgumentException if the variable name was not found
        /// </summary>
        public RationalFraction Get_Var_Frac(string variable_name)
        {
            // The stored value must already be a RationalFraction. An int or a double stored here
            // throws InvalidCastException.
            return (RationalFraction)Get_Variable(variable_name);
        }

        /// <summary>
        /// Throws ArgumentException if the variable name was not found
        /// </summary>
        public int Get_Var_Int(string variable_name)
        {
            return A.PZL.FZ<int>(Get_Variable(variable_name));
        }

        /// <summary>
        /// Throws ArgumentException if the variable name was not found
        /// </summary>
        public string Get_Var_String(string variable_name)
        {
            return (string)Get_Variable(variable_name);
        }

        /// <summary>
        /// Throws ArgumentException if the setting name was not found or if it is a variable.  (Use Get_Var_* for variables.)
        /// If the setting is not found in the Settings dictionary, it looks for it in the registers.
        /// If it is found in the registers only, it returns zero.  For example, if 1 output is disabled, the 
        /// output enable setting will be removed from the hashtable of settings to write.
        /// </summary>
        public ulong Get_Setting(string dut_setting_name)
        {
            // This check runs first, so a name that exists in both the variable map and the
            // register map is always rejected here as a variable.
            if (var_map.Contains(dut_setting_name))  // Use to check if they have the variable or dut setting name correct.
                throw new ArgumentException(dut_setting_name+A.LN.ZZ(1785));

            if (!Settings.Contains(dut_setting_name))
            {
                // Register names are matched upper-cased, but the Settings dictionary is looked up
                // with the name as given.
                if (reg_map.Find_By_Engineering_Name(dut_setting_name.ToUpper()) != null)
                    return 0; // Not found in settings hashtable, but in register map.
                throw new ArgumentException(dut_setting_name + A.LN.ZZ(1921));
            }

            return Settings.Get_UInt(dut_setting_name);
        }

        /// <summary>
        /// Case Insensitive.  Throws ArgumentException if variable name not found.
        /// item:CalcPlanVars
        /// </summary>
        public object Get_Variable(string variable_name)
        {
            // A name that is not found throws before any dictionary is consulted.
            var vi = var_map.Find(variable_name);
            if(vi == null)
                throw new ArgumentException(A.LN.ZZ(1986) + variable_name + A.LN.ZZ(2021));
            return Get_Variable(vi);
        }

        /// <summary>
        /// item:CalcPlanVars
        /// item:CalcPlanInputs
        /// item:CalcPlanOverrides
        /// </summary>
        public object Get_Variable(PyVariableMap.VariableInfo variable)
        {
            // Lookup order is Overrides, then Inputs, then Vars, then the map's default, then the
            // default for the type. A key that is present with a null value falls through to the
            // next source.
            if (Overrides.Contains(variable.Name) && Overrides[variable.Name] != null)
                return Overrides[variable.Name];
            if (Inputs.Contains(variable.Name) && Inputs[variable.Name] != null)
                return Inputs[variable.Name];
            if (Vars.Contains(variable.Name) && Vars[variable.Name] != null)
                return Vars[variable.Name];            
            if (variable.Default_Value != null)
                return variable.Default_Value;
            // If the key isn't there or it is there but set to null.            
            return PyDesignUtils.Default_For_Type(variable.Type);
        }

        /// <summary>
        /// item:CalcPlanInputs
        /// item:CalcPlanSettings
        /// item:CalcPlanVars
        /// item:CalcPlanOverrides
        /// </summary>
        public void Post_Deserialize(IPySingleDeviceDesignWithPlan design)
        {
            // The maps are not serialized, so this must run after deserialization before any Get_
            // or name-listing call is made.
            var_map = design.Py_Var_Map;
            reg_map = design.Reg_Map;
        }

        /// <summary>
        /// item:CalcPlanInputs
        /// item:CalcPlanVars
        /// item:CalcPlanOverrides
        /// </summary>
        public A.SiTable Create_Hash_Debug_Table()
        {
            // The header row has six columns: the name, the diff flag, and the four dictionary
            // values.
            var wl = new A.SiTable();
            wl.Add_Header(new object[] { A.LN.ZZ(2054), A.LN.ZZ(2063), A.LN.ZZ(2078), A.LN.ZZ(2091), A.LN.ZZ(2108), A.LN.ZZ(2117) });

            // Variables are listed first, then register settings. A name present in both lists
            // gets two rows.
            foreach (var n in Variable_Names().Concat(Setting_Names()))
            {
                string local_v;
                var cas = new List<string>();

                // ReSharper disable AccessToModifiedClosure
                string Get_Val(PyCBProDictionary hash)
                {
                    // This local function reads local_v rather than a parameter. local_v is
                    // assigned before the first call, and cas collects every value read for the
                    // current row.
                    var obj = hash.Get(local_v, null);
                    string s = "";
                    if (obj != null)
                        s = obj.ToString();
                    cas.Add(s);
                    return s;
                }

// ReSharper restore AccessToModifiedClosure

                local_v = n;

                // These will invoke the above local method for each parameter
                string cvi = Get_Val(Inputs);
                string cvs = Get_Val(Settings);
                string cvv = Get_Val(Vars);
                string cvo = Get_Val(Overrides);

                // Empty strings are ignored, so a name missing from some dictionaries is not
                // flagged. For example, Inputs "5", Vars "5" and Overrides "6" gives two distinct
                // values and sets diff_found to true.
                bool diff_found = cas.Where(s => !String.IsNullOrEmpty(s)).Distinct().Count() > 1;
                wl.Add_Row(new object[] { local_v, A.IBL.VK(diff_found), cvi, cvs, cvv, cvo });
            }

            return wl;
        }
    }
}
