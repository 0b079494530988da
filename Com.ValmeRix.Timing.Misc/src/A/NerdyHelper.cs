/*
 * Groups small string helpers reached through one shared instance: truthiness and number
 * conversion, where null or empty input maps to false or 0, and culture-aware string comparison,
 * optionally ignoring case, including against an XPathNavigator's value.
 */
using System;
using System.Xml.XPath;

namespace A
{
    public class NerdyHelper
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the instance only once, even under concurrent
        /// first access.
        /// </summary>
        private static readonly Lazy<NerdyHelper> __Instance = new Lazy<NerdyHelper>(() => new NerdyHelper());

        #region Singleton
        private NerdyHelper()
        {
        }

        public static NerdyHelper Instance
        {
            get
            {
                return __Instance.Value;
            }
        }

        #endregion /* Singleton */

        public string GetNewLine()
        {
            return Environment.NewLine;
        }

        public bool IsTruthy(string val)
        {
            bool retVal = false;

            if (!string.IsNullOrEmpty(val))
            {
                retVal = QB.KH(val);
            }

            return retVal;
        }

        /// <summary>
        /// A value for which QB.KH returns true becomes 1; otherwise Double.TryParse uses the
        /// current culture and leaves 0 on failure, so "abc" and "" both give 0.
        /// </summary>
        public double ToNumber(string val)
        {
            double retVal = 0d;
            if (!string.IsNullOrEmpty(val))
            {
                if (QB.KH(val))
                {
                    retVal = 1d;
                }
                else
                {
                    Double.TryParse(val, out retVal);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Determines whether the value stored in the passed in navigator
        ///  matches the provided value
        ///  
        /// Ignores case unless CASE_SENSITIVE is set
        /// </summary>
        /// <param name="nav"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool Matches(XPathNavigator nav, string val, bool CASE_SENSITIVE)
        {
            bool retVal = false;
            if (nav != null)
            {
                retVal = (Compare(nav.Value, val, CASE_SENSITIVE) == 0);
            }

            return retVal;
        }
        /// <summary>
        /// Compares two strings
        ///  
        /// Ignores case unless CASE_SENSITIVE is set
        /// </summary>
        /// <param name="val"></param>
        /// <param name="otherVal"></param>
        /// <returns></returns>
        public int Compare(string val, string otherVal, bool CASE_SENSITIVE)
        {
            // ignoreCase is the inverse of CASE_SENSITIVE; a null string sorts before any other
            // string and two nulls compare equal.
            return String.Compare(val, otherVal, !CASE_SENSITIVE);
        }

        /// <summary>
        /// Unlike ToNumber there is no truthiness check: "-2.5" gives 2.5 and unparsable text gives
        /// 0.
        /// </summary>
        public double ToAbsoluteNumber(string val)
        {
            double valueHolder = 0d;
            if (!string.IsNullOrEmpty(val))
            {
                if (Double.TryParse(val, out valueHolder))
                {
                    valueHolder = Math.Abs(valueHolder);
                }
            }
            return valueHolder;
        }
    }
}
