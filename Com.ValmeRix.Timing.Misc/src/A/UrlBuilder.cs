/*
 * Builds a URL from a base and query parameters in one of two modes chosen by RawQuery. In table
 * mode Add stores unencoded string values in a Hashtable and Url rebuilds the encoded query on
 * every read; in raw mode Add encodes each pair at once and appends it to query, and lookups run
 * regex matches over the full Url. Setting BaseUrl also feeds entries parsed from the given value
 * through Add, so SkipEmptyValues and the current RawQuery apply to them.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;

namespace A
{
	public class UrlBuilder
	{
		public bool RawQuery;

		private string query;

		public bool SkipEmptyValues = true;

		private Hashtable parameters = new Hashtable();

		private string baseUrl = "";

		public string BaseUrl
		{
			get
			{
				return baseUrl;
			}
			set
			{
				// The IIL.ZZ(48218) match is removed only from the stored base; ParseQuery below
				// still reads the unmodified value.
				baseUrl = Regex.Replace(value, IIL.ZZ(48218), "");
				IDictionaryEnumerator dictionaryEnumerator = QueryUri.ParseQuery(value, false, true).GetEnumerator();
				try
				{
					while (dictionaryEnumerator.MoveNext())
					{
						DictionaryEntry dictionaryEntry = (DictionaryEntry)dictionaryEnumerator.Current;
						Add(dictionaryEntry.Key.ToString(), dictionaryEntry.Value);
					}
				}
				finally
				{
					IDisposable disposable = dictionaryEnumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}

		public string Url
		{
			get
			{
				if (!RawQuery)
				{
					// The query is rebuilt from scratch on each read, and Hashtable order is
					// unspecified, so pairs need not follow Add order.
					query = "";
					foreach (DictionaryEntry parameter in parameters)
					{
						if (!string.IsNullOrEmpty(query))
						{
							query += IIL.ZZ(984);
						}
						query += HYL.GZ(IIL.ZZ(47630), new object[]
						{
							Encode(parameter.Key),
							Encode(parameter.Value)
						});
					}
				}
				if (string.IsNullOrEmpty(query))
				{
					return BaseUrl;
				}
				return BaseUrl + IIL.ZZ(35320) + query;
			}
		}

		public UrlBuilder()
		{
		}

		public UrlBuilder(string url)
		{
			BaseUrl = url;
		}

		/// <summary>
		/// BaseUrl is assigned before RawQuery, so entries parsed from url go through Add while
		/// RawQuery is still false and land in the parameters table.
		/// </summary>
		public UrlBuilder(string url, bool rawQuery)
		{
			BaseUrl = url;
			RawQuery = rawQuery;
		}

		public static string Combine(string baseUrl, string relativeUrl)
		{
			// baseUrl must be absolute or Uri throws UriFormatException; relativeUrl replaces the
			// base's last path segment unless the base ends in '/'.
			return new Uri(new Uri(baseUrl), relativeUrl).AbsoluteUri;
		}

		public static string Encode(object value)
		{
			// Null encodes to an empty string; other values go through ToString,
			// HttpUtility.UrlEncode, then three chained regex replacements.
			if (value == null)
			{
				return "";
			}
			return Regex.Replace(Regex.Replace(Regex.Replace(HttpUtility.UrlEncode(value.ToString()), IIL.ZZ(706), IIL.ZZ(4785)), IIL.ZZ(48227), IIL.ZZ(5004)), IIL.ZZ(48234), IIL.ZZ(933));
		}

		public static string Decode(object value)
		{
			return HttpUtility.UrlDecode(value.ToString());
		}

		public static string Unescape(string text)
		{
			return Regex.Replace(text, IIL.ZZ(48241), (Match match) => HYL.QA(match.Result(IIL.ZZ(4883))));
		}

		public void Add(string key, object value)
		{
			// The non-short-circuit & still calls value.ToString(), so a null value throws even
			// when SkipEmptyValues is false.
			if (string.IsNullOrEmpty(value.ToString()) & SkipEmptyValues)
			{
				return;
			}
			if (RawQuery)
			{
				// Encoding happens at add time and pairs are appended, so adding one key twice
				// leaves both pairs in query.
				key = Encode(key);
				value = Encode(value);
				if (!string.IsNullOrEmpty(query))
				{
					query += IIL.ZZ(984);
				}
				query += HYL.GZ(IIL.ZZ(47630), new object[] { key, value });
			}
			else
			{
				// Stored unencoded and overwritten: Add("a", 1) then Add("a", 2) leaves only "2";
				// Url does the encoding.
				parameters[key] = value.ToString();
			}
		}

		public void Clear()
		{
			// Only the table is emptied; text already appended to query in raw mode stays.
			parameters.Clear();
		}

		public void Remove(string key)
		{
			if (RawQuery)
			{
				key = Encode(key);
				query = Regex.Replace(query, key + IIL.ZZ(48276), "");
			}
			else if (parameters.Contains(key))
			{
				parameters.Remove(key);
			}
		}

		public bool Contains(string key)
		{
			if (RawQuery)
			{
				key = Encode(key);
				return Regex.IsMatch(Url, IIL.ZZ(48291) + key + IIL.ZZ(48300));
			}
			return parameters.ContainsKey(key);
		}

		public string[] GetKeys()
		{
			if (RawQuery)
			{
				ArrayList arrayList = new ArrayList();
				IEnumerator enumerator = Regex.Matches(Url, IIL.ZZ(48309)).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						Match match = (Match)enumerator.Current;
						arrayList.Add(Decode(match.Result(IIL.ZZ(4883))));
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				return (string[])arrayList.ToArray(typeof(string));
			}
			return (string[])SUK.WZ(parameters.Keys);
		}

		public string[] GetValues(string key)
		{
			if (RawQuery)
			{
				key = Encode(key);
				ArrayList arrayList = new ArrayList();
				foreach (Match item in Regex.Matches(Url, IIL.ZZ(48291) + key + IIL.ZZ(48334)))
				{
					arrayList.Add(Decode(item.Result(IIL.ZZ(4883))));
				}
				return (string[])arrayList.ToArray(typeof(string));
			}
			return (string[])SUK.WZ(new object[] { parameters[key] });
		}

		public string GetValue(string key)
		{
			string[] array = null;
			array = GetValues(key);
			if (array == null || array.Length == 0)
			{
				return null;
			}
			return array[0];
		}

		public override string ToString()
		{
			return Url;
		}

		public void SetParameters(IDictionary values)
		{
			// Values bypass Add, so SkipEmptyValues is not applied and they stay unconverted
			// objects; a null dictionary throws ArgumentNullException.
			parameters = new Hashtable(values);
		}
	}
}
