/*
 * Builds empty copies of a DataTable's structure, copies DataView settings and forms column =
 * value text. Clone_Structure walks the source columns and, for each one, copies the properties
 * whose ColumnProperties bit is in include and absent from exclude. Quote_If_Not_Numeric supplies
 * the literal for Equals_Expression and relies on Escape_Quotes for anything it quotes.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;




namespace A {
    public class DataTableUtil {
        /// <summary>
        /// Each member is a single bit; All, 16383, is the fourteen bits 1 through 8192 combined.
        /// </summary>
        [Flags]
        public enum ColumnProperties {
            AllowDBNull = 1,
            AutoIncrementStep = 2,
            AutoIncrementSeed = 4,
            Caption = 8,
            ColumnMapping = 16,
            ColumnName = 32,
            DataType = 64,
            DefaultValue = 128,
            Expression = 256,
            MaxLength = 512,
            Namespace = 1024,
            Prefix = 2048,
            ReadOnly = 4096,
            Unique = 8192,
            All = 16383
        }

		public static DataTable Clone_Structure(DataTable source, ColumnProperties include = ColumnProperties.All, ColumnProperties exclude = 0) {
			DataTable result = new DataTable();

			foreach (DataColumn column in source.Columns) {
				DataColumn copy = result.Columns.Add();
				// The non-short-circuit & evaluates both Has_Flag calls; they have no side
				// effects, so the outcome is the same as with &&.
				if (Has_Flag(include, ColumnProperties.AllowDBNull) & !Has_Flag(exclude, ColumnProperties.AllowDBNull))
					copy.AllowDBNull = column.AllowDBNull;
				if (Has_Flag(include, ColumnProperties.AutoIncrementStep) & !Has_Flag(exclude, ColumnProperties.AutoIncrementStep))
					copy.AutoIncrementStep = column.AutoIncrementStep;
				if (Has_Flag(include, ColumnProperties.Caption) & !Has_Flag(exclude, ColumnProperties.Caption))
					copy.Caption = column.Caption;
				if (Has_Flag(include, ColumnProperties.ColumnMapping) & !Has_Flag(exclude, ColumnProperties.ColumnMapping))
					copy.ColumnMapping = column.ColumnMapping;
				if (Has_Flag(include, ColumnProperties.ColumnName) & !Has_Flag(exclude, ColumnProperties.ColumnName))
					copy.ColumnName = column.ColumnName;
				if (Has_Flag(include, ColumnProperties.DataType) & !Has_Flag(exclude, ColumnProperties.DataType))
					copy.DataType = column.DataType;
				// The AutoIncrementSeed bit governs both the seed and the AutoIncrement switch.
				// The seed is assigned first in this block, and DataType has already been copied
				// above.
				if (Has_Flag(include, ColumnProperties.AutoIncrementSeed) & !Has_Flag(exclude, ColumnProperties.AutoIncrementSeed)) {
					copy.AutoIncrementSeed = column.AutoIncrementSeed;
					copy.AutoIncrement = column.AutoIncrement;
				}
				if (Has_Flag(include, ColumnProperties.DefaultValue) & !Has_Flag(exclude, ColumnProperties.DefaultValue))
					copy.DefaultValue = column.DefaultValue;
				if (Has_Flag(include, ColumnProperties.Expression) & !Has_Flag(exclude, ColumnProperties.Expression))
					copy.Expression = column.Expression;
				if (Has_Flag(include, ColumnProperties.MaxLength) & !Has_Flag(exclude, ColumnProperties.MaxLength))
					copy.MaxLength = column.MaxLength;
				if (Has_Flag(include, ColumnProperties.Namespace) & !Has_Flag(exclude, ColumnProperties.Namespace))
					copy.Namespace = column.Namespace;
				if (Has_Flag(include, ColumnProperties.Prefix) & !Has_Flag(exclude, ColumnProperties.Prefix))
					copy.Prefix = column.Prefix;
				if (Has_Flag(include, ColumnProperties.ReadOnly) & !Has_Flag(exclude, ColumnProperties.ReadOnly))
					copy.ReadOnly = column.ReadOnly;
				if (Has_Flag(include, ColumnProperties.Unique) & !Has_Flag(exclude, ColumnProperties.Unique))
					copy.Unique = column.Unique;
			}

			return result;
		}

		// Returns a clone of the DataView input
		// Does not copy column properties, only the data and view properties
		public static DataView Clone_View(DataView source) {
			DataView result = new DataView(source.Table) {
				RowFilter = source.RowFilter,
				RowStateFilter = source.RowStateFilter,
				Sort = source.Sort,
				ApplyDefaultSort = source.ApplyDefaultSort,
			};

			return result;
		}

		/// <summary>
		/// Every single quote is doubled, so it's becomes it''s; a null value throws.
		/// </summary>
		public static string Escape_Quotes(string value) {
			return Regex.Replace(value, @"'", @"''");
		}

		// Determines if the type of input is numeric.  Returns the input string encased in quotes if it is not numeric.
		public static string Quote_If_Not_Numeric(object value) {

			// Type checks are exact, so boxed byte, sbyte, float and enum values fall through to
			// the quoted branch: 3 stays 3, while 3.0f becomes '3'.
			if (value.GetType() == typeof(Int16))
				return value.ToString();
			if (value.GetType() == typeof(Int32))
				return value.ToString();
			if (value.GetType() == typeof(Int64))
				return value.ToString();

			if (value.GetType() == typeof(UInt16))
				return value.ToString();
			if (value.GetType() == typeof(UInt32))
				return value.ToString();
			if (value.GetType() == typeof(UInt64))
				return value.ToString();

			// The invariant culture keeps a dot as the decimal separator, so 0.5 is written 0.5
			// even where the current culture uses a comma.
			if (value.GetType() == typeof(decimal))
				return ((decimal)value).ToString(CultureInfo.InvariantCulture);
			if (value.GetType() == typeof(double))
				return ((double)value).ToString(CultureInfo.InvariantCulture);

			return @"'" + Escape_Quotes(value.ToString()) + @"'";
		}

		/// <summary>
		/// Example: Equals_Expression("Code", "A'B") gives Code = 'A''B'.
		/// </summary>
		public static string Equals_Expression(string column, object value) {
			return column + @" = " + Quote_If_Not_Numeric(value);
		}

		/// <summary>
		/// Returns true only when all bits of flag are present in flags; a zero flag always gives
		/// true.
		/// </summary>
		private static bool Has_Flag(ColumnProperties flags, ColumnProperties flag) {
			return (flags & flag) == flag;
		}



	}
}
