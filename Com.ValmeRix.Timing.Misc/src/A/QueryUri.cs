/*
 * Extends Uri so that its own query is parsed once at construction: a query holding the key/value
 * separator becomes a Hashtable of decoded pairs in Parameters, and any other query is decoded
 * whole into QueryText. The static ParseQuery, BuildQuery, Encode and Decode helpers do the same
 * conversions on plain strings. Each constructor lets the base Uri parse and normalize the address
 * first and then calls ParseOwnQuery on the resulting Query.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace A
{
    public class QueryUri : Uri
    {
        /// <summary>
        /// Read only when a constructor without lowerCaseKeys runs; changing it later leaves
        /// existing instances as they are.
        /// </summary>
        public static bool DefaultLowerCaseKeys;

        private bool hasQuery;

        private string queryText;

        /// <summary>
        /// Starts empty, so HasParameters is false when there is no query or the query is plain
        /// text.
        /// </summary>
        private Hashtable parameters = new Hashtable();

        public bool HasQuery => hasQuery;

        public bool HasParameters => parameters.Count > 0;

        public string QueryText => queryText;

        public Hashtable Parameters => parameters;

        public QueryUri(string uri)
            : base(uri)
        {
            ParseOwnQuery(DefaultLowerCaseKeys);
        }

        public QueryUri(string uri, bool lowerCaseKeys)
            : base(uri)
        {
            ParseOwnQuery(lowerCaseKeys);
        }

        /// <summary>
        /// Goes through AbsoluteUri, so the address is parsed again as a string.
        /// </summary>
        public QueryUri(Uri uri)
            : this(uri.AbsoluteUri)
        {
        }

        public QueryUri(Uri uri, bool lowerCaseKeys)
            : this(uri.AbsoluteUri, lowerCaseKeys)
        {
        }

        public QueryUri(string baseUri, string relativeUri)
            : base(new Uri(baseUri), relativeUri)
        {
            ParseOwnQuery(DefaultLowerCaseKeys);
        }

        public QueryUri(string baseUri, string relativeUri, bool lowerCaseKeys)
            : base(new Uri(baseUri), relativeUri)
        {
            ParseOwnQuery(lowerCaseKeys);
        }

        public QueryUri(Uri baseUri, string relativeUri)
            : base(baseUri, relativeUri)
        {
            ParseOwnQuery(DefaultLowerCaseKeys);
        }

        public QueryUri(Uri baseUri, string relativeUri, bool lowerCaseKeys)
            : base(baseUri, relativeUri)
        {
            ParseOwnQuery(lowerCaseKeys);
        }

        /// <summary>
        /// Returns the escaped AbsoluteUri rather than the unescaped form that Uri.ToString gives.
        /// </summary>
        public override string ToString()
        {
            return AbsoluteUri;
        }

        public static string Decode(string text)
        {
            // Runs a plain replacement first, then turns each hex match into a character through
            // DecodeMatch.
            return Regex.Replace(Regex.Replace(text, LN.H(4728), LN.H(4733)), LN.H(4736), DecodeMatch);
        }

        public static string Encode(string text)
        {
            // Starts from Uri.EscapeUriString and applies fixed replacements in order, each
            // working on the previous result.
            return Uri.EscapeUriString(text).Replace(LN.H(976), LN.H(4771)).Replace(LN.H(984), LN.H(4778)).Replace(LN.H(706), LN.H(4785)).Replace(LN.H(568), LN.H(4792))
                .Replace(LN.H(4799), LN.H(939));
        }

        public static Hashtable ParseQuery(string query, bool lowerCaseKeys = false, bool extractFromUrl = false)
        {
            Hashtable hashtable = null;
            // A null query is treated as empty and yields an empty table.
            if (query == null)
            {
                query = "";
            }
            if (extractFromUrl)
            {
                Match match = Regex.Match(query, LN.H(4806));
                query = (match.Success ? match.Result(LN.H(4811)) : LN.H(2501));
            }
            else
            {
                query = Regex.Replace(query, LN.H(4816), LN.H(2501));
                query = Regex.Replace(query, LN.H(4849), LN.H(2501));
            }
            hashtable = new Hashtable();
            if (string.IsNullOrEmpty(query))
            {
                return hashtable;
            }
            // A key that appears twice keeps the later value, since the table is assigned by key.
            string[] array = query.Split(LN.H(984).ToCharArray());
            foreach (string pair in array)
            {
                Match match2 = Regex.Match(pair, LN.H(4858));
                string text = null;
                string obj;
                if (match2.Success)
                {
                    text = Decode(match2.Result(LN.H(4883)));
                    obj = Decode(match2.Result(LN.H(4888)));
                }
                else
                {
                    // A pair the pattern does not match becomes a key with the fixed default
                    // value.
                    obj = LN.H(2501);
                    text = Decode(pair);
                }
                if (lowerCaseKeys)
                {
                    // Lowercasing follows decoding, so escaped capitals are lowered too.
                    text = text.ToLower();
                }
                hashtable[text] = obj;
            }
            return hashtable;
        }

        public static string BuildQuery(Hashtable values)
        {
            string text = "";
            // Output order follows Hashtable enumeration, not insertion; keys must be strings and
            // values non-null, since each key is cast and each value has ToString called on it.
            foreach (string item in (IEnumerable)values.Keys)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    text += LN.H(984);
                }
                text = text + Encode(item) + LN.H(976) + Encode(values[item].ToString());
            }
            return text;
        }

        private void ParseOwnQuery(bool lowerCaseKeys)
        {
            // Only one of Parameters or QueryText gets filled; with no match both stay at their
            // initial values.
            Match match = Regex.Match(Query, LN.H(4893));
            hasQuery = match.Success;
            if (!hasQuery)
            {
                return;
            }
            string text = match.Result(LN.H(4883));
            if (Regex.IsMatch(text, LN.H(976)))
            {
                parameters = ParseQuery(text, lowerCaseKeys);
            }
            else
            {
                queryText = Decode(text);
            }
        }

        private static string DecodeMatch(Match match)
        {
            return TextFunctions.HexToChar(match.Result(LN.H(4883))).ToString();
        }
    }
}
