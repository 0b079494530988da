/*
 * Collects text lines in a list of strings and joins them into one block of text. The constructors
 * and the AA overloads turn any objects into entries through ToString and keep null items as null
 * entries. FA instead drops null items and items whose text is null or empty. FZ joins the entries
 * through the inherited AZ and adds one trailing separator unless the joined text equals BZ().
 * ToString uses the platform newline with a trailing separator, and DZ and Clone build a new
 * instance from this one's entries.
 */
using System;
using System.Collections.Generic;

namespace A
{
	public partial class MultiLineText : Com.ValmeRix.Timing.Misc.PelsaRel<string>, ICloneable
    {

        public MultiLineText()
        {

        }

		/// <summary>
		/// An object array is routed through AA, so each item is converted to text; a plain string
		/// array binds to the string overload instead.
		/// </summary>
		public MultiLineText(params object[] items) {
			this.AA(items);
		}

		public MultiLineText(params string[] items) {
			this.AddRange(items);
        }

		/// <summary>
		/// Enumerating an existing instance copies its entries, which is how DZ builds its copy.
		/// </summary>
		public MultiLineText(System.Collections.IEnumerable items) {
			this.AA(items);
        }

        public void WA(string format, params Object[] args)
        {
            this.Add(HYL.GZ(format, args));
        }

        public static MultiLineText ZA(params Object[] items)
        {
            MultiLineText RetVal = new MultiLineText();
            RetVal.AA(items);
            return RetVal;
        }

        public void AA(params Object[] items)
        {
            foreach (var item in items)
            {
                if (item == null)
                {
                    Add(null);
                    continue;
                }
                
                // Strings are added as they are, since their ToString would give back the same
                // text.
                if (item.GetType() == typeof(String))
                {
                    Add((String)item);
                    continue;
                }

                Add(item.ToString());
            }
        }

        public void AA(System.Collections.IEnumerable items)
        {
            foreach (var item in items)
            {
                if (item == null)
                {
                    Add(null);
                    continue;
                }

                Add(item.ToString());
            }
        }

        /// <summary>
        /// Unlike AA, a null collection adds nothing, and null or empty texts are skipped: for the
        /// items null, "", "x" only "x" is added.
        /// </summary>
        public void FA(System.Collections.IEnumerable items)
        {
            if (items == null)
                return;

            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                string text = item.ToString();
                if (string.IsNullOrEmpty(text))
                    continue;

                Add(text);
            }
        }

        public override string ToString()
        {
            return this.FZ(true);
        }

        public string FZ(bool trailingSeparator)
        {
            return FZ(Environment.NewLine, trailingSeparator);
        }

        public string FZ(string separator, bool trailingSeparator)
        {
            string RetVal = AZ(separator);
            // Text equal to BZ() is returned bare; otherwise the separator is appended after
            // whatever AZ returned when trailingSeparator is true.
            if (RetVal == BZ())
                return RetVal;
            if (!trailingSeparator)
                return RetVal;
            return RetVal + separator;
        }

        /// <summary>
        /// The copy holds the same immutable strings in a separate list, so adding to or removing
        /// from it leaves this instance unchanged.
        /// </summary>
        public MultiLineText DZ()
        {
            MultiLineText RetVal = new MultiLineText(this);
            return RetVal;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.DZ();
        }

        #endregion
    }
}
