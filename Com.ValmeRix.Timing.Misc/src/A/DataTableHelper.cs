/*
 * Helpers for copying DataTable and DataView settings and for writing simple comparison text.
 * CloneStructure builds an empty table whose columns copy selected properties of the source
 * columns, chosen by a pair of ColumnProperties masks. CloneView makes a second view over the same
 * table. ToSqlLiteral and SqlEquals turn a value into a literal and then into text of the form
 * column = literal.
 */
namespace A {
	using System;
	using System.Data;
	using System.Text.RegularExpressions;
	using System.Globalization;

public class DataTableHelper {

	/// <summary>
	/// Each member is one bit standing for one DataColumn property; All is 0x3FFF, the fourteen
	/// bits 0x1 through 0x2000 combined.
	/// </summary>
	[Flags]
	public enum ColumnProperties {
		AllowDBNull = 0x1,
		AutoIncrementStep = 0x2,
		AutoIncrementSeed = 0x4,
		Caption = 0x8,
		ColumnMapping = 0x10,
		ColumnName = 0x20,
		DataType = 0x40,
		DefaultValue = 0x80,
		Expression = 0x100,
		MaxLength = 0x200,
		Namespace = 0x400,
		Prefix = 0x800,
		ReadOnly = 0x1000,
		Unique = 0x2000,
		All = 0x3FFF
	}
	/// <summary>
	/// Only columns are created, never rows. A property is copied when its bit is in include and
	/// absent from exclude, so include All with exclude Expression | ReadOnly copies everything
	/// except those two; properties that are not copied keep the DataColumn defaults.
	/// </summary>
	public static DataTable CloneStructure (DataTable source, ColumnProperties include = ColumnProperties.All, ColumnProperties exclude = 0) {
		DataTable table = new DataTable ();
		foreach (DataColumn sourceColumn in source.Columns) {
			DataColumn column = table.Columns.Add ();
			if (HasFlag (include, ColumnProperties.AllowDBNull) && !HasFlag (exclude, ColumnProperties.AllowDBNull))
				column.AllowDBNull = sourceColumn.AllowDBNull;
			if (HasFlag (include, ColumnProperties.AutoIncrementStep) && !HasFlag (exclude, ColumnProperties.AutoIncrementStep))
				column.AutoIncrementStep = sourceColumn.AutoIncrementStep;
			if (HasFlag (include, ColumnProperties.AutoIncrementSeed) && !HasFlag (exclude, ColumnProperties.AutoIncrementSeed))
				column.AutoIncrementSeed = sourceColumn.AutoIncrementSeed;
			if (HasFlag (include, ColumnProperties.Caption) && !HasFlag (exclude, ColumnProperties.Caption))
				column.Caption = sourceColumn.Caption;
			if (HasFlag (include, ColumnProperties.ColumnMapping) && !HasFlag (exclude, ColumnProperties.ColumnMapping))
				column.ColumnMapping = sourceColumn.ColumnMapping;
			if (HasFlag (include, ColumnProperties.ColumnName) && !HasFlag (exclude, ColumnProperties.ColumnName))
				column.ColumnName = sourceColumn.ColumnName;
			if (HasFlag (include, ColumnProperties.DataType) && !HasFlag (exclude, ColumnProperties.DataType))
				column.DataType = sourceColumn.DataType;
			// AutoIncrement has no bit of its own and follows the AutoIncrementSeed bit.
			if (HasFlag (include, ColumnProperties.AutoIncrementSeed) && !HasFlag (exclude, ColumnProperties.AutoIncrementSeed))
				column.AutoIncrement = sourceColumn.AutoIncrement;
			if (HasFlag (include, ColumnProperties.DefaultValue) && !HasFlag (exclude, ColumnProperties.DefaultValue))
				column.DefaultValue = sourceColumn.DefaultValue;
			if (HasFlag(include, ColumnProperties.Expression) && !HasFlag(exclude, ColumnProperties.Expression))
				column.Expression = sourceColumn.Expression;
			if (HasFlag(include, ColumnProperties.MaxLength) && !HasFlag(exclude, ColumnProperties.MaxLength))
				column.MaxLength = sourceColumn.MaxLength;
			if (HasFlag(include, ColumnProperties.Namespace) && !HasFlag(exclude, ColumnProperties.Namespace))
				column.Namespace = sourceColumn.Namespace;
			if (HasFlag(include, ColumnProperties.Prefix) && !HasFlag(exclude, ColumnProperties.Prefix))
				column.Prefix = sourceColumn.Prefix;
			if (HasFlag(include, ColumnProperties.ReadOnly) && !HasFlag(exclude, ColumnProperties.ReadOnly))
				column.ReadOnly = sourceColumn.ReadOnly;
			if (HasFlag(include, ColumnProperties.Unique) && !HasFlag(exclude, ColumnProperties.Unique))
				column.Unique = sourceColumn.Unique;
		}
		return table;
	}
	public static DataView CloneView (DataView view) {
		// The new view wraps the source's table, so no rows are copied; only the filter, row state
		// and sort settings are carried over.
		return new DataView (view.Table) { RowFilter = view.RowFilter, RowStateFilter = view.RowStateFilter, Sort = view.Sort, ApplyDefaultSort = view.ApplyDefaultSort };
	}
	public static string EscapeSqlString (string text) { // single quote for SQL
		return Regex.Replace (text, "'", "''");
	}
	/// <summary>
	/// Types must match exactly. The six integer types go through ToString, and decimal and double
	/// use the invariant culture, so 2.5 stays 2.5 in every culture. Everything else, float
	/// included, becomes a quoted string, so O'Brien gives 'O''Brien'. A null value throws at
	/// GetType.
	/// </summary>
	public static string ToSqlLiteral (Object value) {
		if (value.GetType() == typeof (Int16)) {
			return value.ToString();
		} else if (value.GetType() == typeof (Int32)) {
			return value.ToString();
		} else if (value.GetType() == typeof (Int64)) {
			return value.ToString();
		} else if (value.GetType() == typeof (UInt16)) {
			return value.ToString();
		} else if (value.GetType() == typeof (UInt32)) {
			return value.ToString();
		} else if (value.GetType() == typeof (UInt64)) {
			return value.ToString();
		} else if (value.GetType() == typeof (decimal)) {
			return ((decimal) value).ToString (CultureInfo.InvariantCulture);
		} else if (value.GetType() == typeof (double)) {
			return ((double) value).ToString (CultureInfo.InvariantCulture);
		}
		return "'" + EscapeSqlString (value.ToString()) + "'";
	}
	/// <summary>
	/// Example: SqlEquals("Name", 7) gives Name = 7.
	/// </summary>
	public static string SqlEquals (string column, Object value) {
		return column + " = " + ToSqlLiteral (value);
	}
	/// <summary>
	/// True only when every bit of flag is also set in value.
	/// </summary>
	private static bool HasFlag (ColumnProperties value, ColumnProperties flag) { return (value & flag) == flag; }
}
}
