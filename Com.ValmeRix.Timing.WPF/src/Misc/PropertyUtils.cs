using System;
using System.Linq.Expressions;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>Property names taken from the code that reads them, so that a rename keeps a binding right.</summary>
	public static class PropertyUtils
	{
		/// <summary>The name of the property the expression reads: Get(() => prefs.Contents) is "Contents".</summary>
		public static string Get<T>(Expression<Func<T>> property)
		{
			Expression body = property.Body;
			if (body is UnaryExpression unary)
				body = unary.Operand;
			return ((MemberExpression)body).Member.Name;
		}
	}
}
