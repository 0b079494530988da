/*
 * Maps column names to value cells for a layout. A subclass returns its cells from
 * Describe_Layout, which runs on the first indexer lookup, and the result is kept in a dictionary
 * keyed by column name. Each Cell returns its resolver's result only when it was built ready;
 * otherwise Value is null. The static helpers format nullable values and gated objects, and list a
 * type's public instance fields and properties sorted by name.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Windows;

namespace Com.ValmeRix.Timing.WPF.Inline
{
	public abstract class LayoutProvider
	{
		
		public interface ISimpleValueProvider
		{
			object Value { get; }
		}
		
		protected class Cell : ISimpleValueProvider
		{
			
			public readonly string Column_Name;
			
			internal readonly DataTemplate Data_Template;
			
			private readonly bool Is_Ready;
			
			private readonly Func<object> Resolver;
			
			/// <summary>
			/// Readiness comes from whether gating_object is non-null, so a cell gated on a missing
			/// object reads as null.
			/// </summary>
			public Cell(object gating_object, string column_name, DataTemplate template, Func<object> resolver) : this(gating_object != null, column_name, template, resolver) { }
			
			public Cell(bool ready_state, string column_name, DataTemplate template, Func<object> resolver)
			{
				Is_Ready = ready_state;
				Column_Name = column_name;
				Data_Template = template;
				Resolver = resolver;
			}
			
			public object Value
			{
				get
				{
					object result = null;
					// A cell that is not ready and a cell with no resolver both give null.
					if (Is_Ready)
						if (Resolver != null)
							result = Resolver();
					return result;
				}
			}
			
			public static LayoutProvider.Cell Create_From_Static(string column_name, DataTemplate template, object static_reference)
			{
				// The lambda captures static_reference, so every read returns that same object.
				return new LayoutProvider.Cell(true, column_name, template, () => static_reference);
			}
		}
		
		protected abstract List<Cell> Describe_Layout();
		
		private readonly Lazy<Dictionary<string, Cell>> Column_Cache;
		
		internal LayoutProvider()
		{
			// Describe_Layout runs once, on first lookup rather than in this constructor, and
			// later changes to the layout are not picked up.
			Column_Cache = new Lazy<Dictionary<string, Cell>>(Regenerate_Column_Cache);
		}

		public ISimpleValueProvider this[string key]
		{
			get
			{
				Cell temp = null;
				// An unknown key yields null instead of throwing; a null key throws from
				// Dictionary.TryGetValue.
				var result = Column_Cache.Value.TryGetValue(key, out temp);
				return temp;
			}
		}
		
		#region Column Cache
		
		private Dictionary<string, Cell> Regenerate_Column_Cache()
		{
			var z = new Dictionary<string, Cell>();
			var layout = Describe_Layout();
			// A null layout leaves the cache empty, so every lookup returns null.
			if (layout != null)
				foreach (var item in layout)
					z[item.Column_Name] = item;
			return z;
		}
		
		#endregion
		
		protected static string Format_Nullable<ValueType>(ValueType? nullable, string fallback_text) where ValueType : struct
		{
			string temp_result = fallback_text;
			if (nullable.HasValue)
				temp_result = nullable.Value.ToString();
			return temp_result;
		}
		
		/// <summary>
		/// Returns fallback unless gate is true and obj is non-null; for example, (true, 5, "-")
		/// gives "5" and (false, 5, "-") gives "-".
		/// </summary>
		protected string Coalesce(bool gate, object obj, string fallback)
		{
			string temp_result = fallback;
			if (gate)
				if (obj != null)
					temp_result = obj.ToString();
			return temp_result;
		}
		
		protected static List<MemberInfo> Get_Public_Members<T>()
		{
			var temp = new List<MemberInfo>();
			temp.AddRange(typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance));
			temp.AddRange(typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance));
			// The ordinal case-insensitive sort interleaves fields and properties, so a field
			// named "alpha" comes before a property named "Beta".
			temp.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));
			return temp;
		}
	}
}
