/*
 * Builds indented text dumps of a WPF visual tree or logical tree for debugging. Each public call
 * replaces a static StringBuilder, then a recursive printer raises a static indent level on entry
 * and lowers it on exit, writing one line per node in depth-first order.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Useful static methods for Debugging User-Interfaces
	/// </summary>
	public static class UIDebug
	{
		static StringBuilder _Visual_Tree_SB;
		static int _Visual_SB_Indent_Level = 0;

		public static string Visual_Tree(Visual v)
		{
			// A fresh builder per call means the result holds only this tree, and the balanced
			// ++/-- in _Visual_Print leaves the indent level back at zero.
			_Visual_Tree_SB = new StringBuilder();
			_Visual_Print(v);
			return _Visual_Tree_SB.ToString();
		}

		private static void _Visual_Print(Visual v)
		{
			string fe_name = null;
			// Raised before appending, so the root is already one level in: the root gets five
			// spaces and its children ten.
			_Visual_SB_Indent_Level++;
			if (v is FrameworkElement)
			{
				fe_name = ((FrameworkElement)v).Name;
			}
			_Visual_SB_Indent_Append(v.GetType() + ((fe_name != null) ? (@" named " + fe_name) : ""));
			// Each child's whole subtree is written before the next sibling, so children appear
			// nested under their parent.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(v); ++i)
			{
				Visual child = (Visual)VisualTreeHelper.GetChild(v, i);
				_Visual_Print(child);
			}
			_Visual_SB_Indent_Level--;
		}

		static StringBuilder _Logical_SB;
		static int _Logical_SB_Indent_Level = 0;
		public static string Logical_Tree(Object obj)
		{
			_Logical_SB = new StringBuilder();
			_Logical_Print(obj);
			return _Logical_SB.ToString();
		}

		private static void _Logical_Print(Object obj)
		{
			_Logical_SB_Indent_Level++;
			if (obj is FrameworkElement)
			{
				var o = obj as FrameworkElement;
				_Logical_SB_Indent_Append(o.GetType()?.ToString() + @" named " + o.Name);

				// Logical children need not be FrameworkElements; such objects go to the else
				// branch, which prints only their type and does not recurse.
				foreach (Object c in LogicalTreeHelper.GetChildren(o))
				{
					_Logical_Print(c);
				}
			}
			else
			{
				_Logical_SB_Indent_Append(obj.GetType().ToString());
			}
			_Logical_SB_Indent_Level--;
		}

		private static void _Visual_SB_Indent_Append(string s)
		{
			for (int i = 0; i < _Visual_SB_Indent_Level; ++i)
			{
				_Visual_Tree_SB.Append(@"     ");
			}
			_Visual_Tree_SB.AppendLine(s);
		}

		private static void _Logical_SB_Indent_Append(string s)
		{
			for (int i = 0; i < _Logical_SB_Indent_Level; ++i)
			{
				_Logical_SB.Append(@"     ");
			}
			_Logical_SB.AppendLine(s);
		}
	}
}
