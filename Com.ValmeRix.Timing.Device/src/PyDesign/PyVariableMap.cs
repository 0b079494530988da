/*
 * Keeps a serializable list of variable descriptions and answers lookups by name, sorted listings
 * and a table view. Lookups scan the list in order, so with duplicate names Find returns the first
 * match, while Contains is true if any entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    [Serializable]
    public class PyVariableMap
    {
        #region Classes

        [Serializable]
        public class VariableInfo
        {
            #region Fields

            public string Name;
            public PyBank Bank;
            public PyVariableType Type;
            public PyVariableClass Class;
            public object Default_Value;
            public object[] Valid_Values;

            #endregion
        }

        #endregion


        #region Constructors

        public PyVariableMap()
        {
            Variables = new List<VariableInfo>();
        }

        public PyVariableMap(IEnumerable<VariableInfo> variables)
        {
            // The input is copied into a new list, so later changes to the source sequence do not
            // affect the map; a null sequence throws.
            Variables = variables.ToList();
        }

        #endregion


        #region Public Methods
        public bool Contains(string name)
        {
            return Variables.Any(vi => vi.Name == name);
        }

        /// <summary>
        /// Returns null when no variable has that name. The comparison is exact and case-sensitive.
        /// </summary>
        public VariableInfo Find(string variable_name)
        {
            return Variables.FirstOrDefault(vi => vi.Name == variable_name);
        }

        public IEnumerable<VariableInfo> By_Name(PyBank? bank = null)
        {
            var as_list = Variables.OrderBy(vi => vi.Name);
            // The sort comes first, and the bank filter applies only when a bank is given. Both
            // steps are deferred until the result is enumerated.
            if(bank != null)  return as_list.Where(vi => vi.Bank == bank);
            return as_list;
        }

        public A.SiTable As_Table()
        {
            var rows = new A.SiTable();
            rows.Add_Header(A.LN.ZZ(3703),A.LN.ZZ(2054),A.LN.ZZ(4242)); // header
            // Rows follow list order, not name order, with one row per variable giving its bank,
            // name and type.
            foreach (var vi in Variables)
                rows.Add_Row(vi.Bank,vi.Name,vi.Type);
            return rows;
        }
        #endregion


        #region Fields
        public readonly List<VariableInfo> Variables;

        #endregion
    }
}
