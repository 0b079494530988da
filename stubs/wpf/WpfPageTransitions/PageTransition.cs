// Stand-in for the WpfPageTransitions library (PageTransition control): only what the code calls.
// Shows one page at a time; the animation kinds are accepted and the page is shown at once.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfPageTransitions
{
	public enum PageTransitionType
	{
		None,
		Fade,
		FadeIn,
		Slide,
		SlideAndFade,
		Grow,
		GrowAndFade,
		Flip,
		FlipAndFade,
		Spin,
		SpinAndFade,
		ScaleAndFade
	}

	public class PageTransition : ContentControl
	{
		public PageTransitionType TransitionType { get; set; }

		public UIElement CurrentPage => Content as UIElement;

		public void ShowPage(UIElement newPage)
		{
			ShowPage(newPage, false, TransitionType);
		}

		public void ShowPage(UIElement newPage, bool reverse, PageTransitionType type, Brush background = null)
		{
			TransitionType = type;
			if (newPage is FrameworkElement fe && fe.Parent is Panel p)
				p.Children.Remove(newPage);
			if (background != null)
				Background = background;
			Content = newPage;
		}

		/// <summary>Takes the shown page away at once.</summary>
		public void RemovePageNotAnimated()
		{
			Content = null;
		}
	}
}
