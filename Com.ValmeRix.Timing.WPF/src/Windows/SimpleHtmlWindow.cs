/*
 * Shows HTML in a WPF WebBrowser, loaded either from a string (Html, From_Buffer) or from a URL
 * (Html_URL, From_URL, Open_URL). Web_Browser_Navigating keeps navigation inside the window only
 * for two URI prefixes, for the one navigation after Open_URL, and for the address matching
 * Html_URL. Any other navigation is cancelled and handed to UIUtils.Launch_URL. After the first
 * completed load the window scrolls once to Anchor_To_Scroll_To if it is set. Save and copy work
 * on the Html string, and copy falls back to browser commands when no string is held.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Navigation;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF.Misc;
using A;
using mshtml;

namespace Com.ValmeRix.Timing.WPF.Windows
{
	/// <summary>
	/// Interactive web browser window
	/// </summary>
	public partial class SimpleHtmlWindow : Window
	{
		public string   Default_Filename;
		public string   Anchor_To_Scroll_To;
		private string  _html;
		/// <summary>
		/// Set by Open_URL and cleared by the next Navigating event, letting exactly that one
		/// navigation skip the Html_URL comparison.
		/// </summary>
		private bool    _ignore_next_navigation;
		private bool    _done_with_anchor_scroll;
		private string  _html_url;
		public bool     Anchor_Scroll_Align_Top_Top = true;

		public SimpleHtmlWindow()
		{
			InitializeComponent();
			Icon = SiApp.Engine.Icon;
			Web_Browser.Navigating += Web_Browser_Navigating;
			Web_Browser.LoadCompleted += Web_Browser_LoadCompleted;
		}
		public string Html
		{
			get => _html;
            set
			{
				_html = value;
				// Html_URL is left unchanged, so links clicked inside this content are compared
				// against it in Web_Browser_Navigating and, if they differ after normalizing, are
				// opened externally.
				Web_Browser.NavigateToString(value);
            }
        }
		public string Html_URL
		{
			get => _html_url;
			set
			{
				_html_url = value;
				Web_Browser.Navigate(value);
			}
		}
		public bool Show_Save_Button
		{
			get => Button_Save.GetVisible();
			set => Button_Save.SetVisible(value);
		}
		public bool Show_Copy_To_Clipboard_Button
		{
			get => Button_Copy_To_Clipboard.GetVisible();
			set => Button_Copy_To_Clipboard.SetVisible(value);
		}
		public static SimpleHtmlWindow From_Buffer(string html)
		{
			return new SimpleHtmlWindow
			{
				Html = html
			};
		}
		public static SimpleHtmlWindow From_Buffer(string title, string html, string default_filename = "")
		{
			SimpleHtmlWindow w = From_Buffer(html);
			w.Title = title;
			w.Default_Filename = default_filename;
			return w;
		}
		public static SimpleHtmlWindow From_URL(string url)
		{
			return new SimpleHtmlWindow
			{
				Html_URL = url
			};
		}
		public static SimpleHtmlWindow From_URL(string title, string url, string default_filename = "")
		{
			SimpleHtmlWindow w = From_URL(url);
			w.Title = title;
			w.Default_Filename = default_filename;
			return w;
		}
		public void Open_URL(string url)
		{
			_ignore_next_navigation = true;
			// Emptying _html makes the copy button use the browser document, while Html_URL keeps
			// its old value for later link comparisons.
			_html = string.Empty;
			Web_Browser.Navigate(url);
		}
		private void Web_Browser_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			if (e.Uri == null) return;
			string uri = e.Uri.AbsoluteUri;
			if (uri.StartsWith(HJL.ZZ(3783)) || uri.StartsWith(HJL.ZZ(3806)))
			{
				return;
			}
			if (_ignore_next_navigation)
			{
				_ignore_next_navigation = false;
				return;
			}
			// Example: with Html_URL null (string content), the right side normalizes to an empty
			// string, so any link not let through above is cancelled and launched externally.
			if (Normalize_URL(e.Uri.ToString()) != Normalize_URL(Html_URL))
			{
			e.Cancel = true;
			UIUtils.Launch_URL(uri, HJL.ZZ(3809));
			}
		}
		private string Normalize_URL(string url)
		{
			// A null URL becomes empty, matches of the pattern are removed, and the rest is
			// lower-cased, so the comparison ignores case.
			return Regex.Replace(url ?? string.Empty, HJL.ZZ(3820), string.Empty).ToLower();
		}
		private void Web_Browser_LoadCompleted(object sender, NavigationEventArgs e)
		{
			if (!_done_with_anchor_scroll && !string.IsNullOrEmpty(Anchor_To_Scroll_To))
			{
				// The flag is set before scrolling, so the anchor scroll happens at most once per
				// window, even across later navigations.
				_done_with_anchor_scroll = true;
				Scroll_To_Anchor();
			}
		}
		private void Button_Save_Click(object sender, RoutedEventArgs e)
		{
			string default_filename = !string.IsNullOrEmpty(Default_Filename) ? Default_Filename : Title;
			UIUtils.Save_HTML_Via_Dialog(Html, default_filename);
		}
		private void Button_Copy_To_Clipboard_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(Html))
			{
				if (Web_Browser.Document != null)
				{
					try
					{
						((dynamic)Web_Browser.Document).execCommand(HJL.ZZ(3870), true, null);
						((dynamic)Web_Browser.Document).execCommand(HJL.ZZ(3889), false, null);
						((dynamic)Web_Browser.Document).execCommand(HJL.ZZ(3898), true, null);
					}
					catch (Exception ex)
					{
                        EPK.DZ(ex, HJL.ZZ(3915));
                    }
				}
			}
			else
			{
				UIUtils.Copy_HTML_To_Clipboard(Html);
			}
		}
		private void Button_Close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		private void Scroll_To_Anchor()
		{
			// Takes the first element of the given tag whose attribute equals Anchor_To_Scroll_To
			// by exact, case-sensitive match; passing true to scrollIntoView aligns it with the
			// top of the view.
			foreach (IHTMLElement element in (Web_Browser.Document as HTMLDocument).getElementsByTagName(HJL.ZZ(3996)))
			{
				if (string.Equals(element.getAttribute(HJL.ZZ(3999), 0) as string, Anchor_To_Scroll_To))
				{
					element.scrollIntoView(true);
					break;
				}
			}
		}
    }
}
