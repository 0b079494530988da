/*
 * A ResourceDictionary that does not load its own Source. Instead it merges in a dictionary cached
 * per URI in a process-wide static table, so repeated declarations of the same source share one
 * loaded instance.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System;
	using System.Collections.Generic;
	using System.Windows;

	public class SharedResourceDictionary : ResourceDictionary
	{
		private static Dictionary<Uri, ResourceDictionary>			Global_Resources = new Dictionary<Uri, ResourceDictionary>();

		public SharedResourceDictionary()
		{
			// *EMPTY*
		}

		private Uri					source;

		/// <summary>
		/// Hides the base Source property. Each assignment adds one more merged dictionary and does
		/// not remove one added earlier.
		/// </summary>
		public new Uri Source
		{
			get
			{
				return source;
			}
			set
			{
				source = value;

				MergedDictionaries.Add(Resource_Dictionary(value));
			}
		}

		/// <summary>
		/// The first request for a URI loads and caches a dictionary. Later requests with an equal
		/// Uri get that same instance back. The static table is used without locking.
		/// </summary>
		public static ResourceDictionary Resource_Dictionary(Uri source)
		{
			if(!Global_Resources.ContainsKey(source))
			{
				Global_Resources[source] = new ResourceDictionary()
				{
					Source = source
				};
			}

			return Global_Resources[source];
		}

		public static ResourceDictionary Resource_Dictionary(string source_uri)
		{
			return Resource_Dictionary(new Uri( source_uri, UriKind.RelativeOrAbsolute ) );
		}
	}
}
