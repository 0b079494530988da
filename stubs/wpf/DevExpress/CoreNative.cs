// Stand-in for DevExpress.Xpf.Core.Native (DevExpress WPF): the members the code uses.
using System.Windows;

namespace DevExpress.Xpf.Core.Native
{
	public static class UIElementExtensions
	{
		/// <summary>Shows the element, or collapses it.</summary>
		public static void SetVisible(this UIElement element, bool visible)
		{
			element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
