/*
 * Fills named tags in a template, each written between the delimiters WZ and ZZ, with text from
 * registered ReplacementTag objects. OZ first hides doubled delimiters behind escape markers, then
 * replaces each registered tag in registration order. Unless unresolved tags are allowed, it
 * throws AGL listing any tag-shaped text still left. Finally it turns the escape markers back into
 * single delimiters. Time tags read DateTime.Now each time a template is processed.
 */
using System;
using System.Text.RegularExpressions;

namespace A
{
	public class TagReplacer {
		public abstract class ReplacementTag {
			public string WZ;
			public abstract string AZ();

			public ReplacementTag() {
			}

			public ReplacementTag(string name) {
				this.WZ = name;
			}
		}

		public class TextTag : ReplacementTag {
			private string text;

			public TextTag(string name, string text) : base() {
				this.WZ = name;
				this.text = text;
			}

			public override string AZ() {
				return this.text;
			}
		}

		private class CurrentTimeTag : ReplacementTag {
			public CurrentTimeTag(string name) : base(name) {
			}

			public override string AZ() {
				DateTime v = DateTime.Now;
				return v.ToString(IIL.ZZ(24340));
			}
		}

		private class CurrentTimeAltTag : ReplacementTag {
			public CurrentTimeAltTag(string name) : base(name) {
			}

			public override string AZ() {
				DateTime v = DateTime.Now;
				return v.ToString(IIL.ZZ(47289));
			}
		}

		public string WZ = IIL.ZZ(47286);
		public string ZZ = IIL.ZZ(16669);
		private Com.ValmeRix.Timing.Misc.PelsaRel<ReplacementTag> tags = new Com.ValmeRix.Timing.Misc.PelsaRel<ReplacementTag>();

		public void FZ(ReplacementTag tag) {
			this.tags.Add(tag);
		}

		public void FZ(string name, object value) {
			// A null value is stored as a fixed text instead of failing on ToString.
			this.tags.Add(new TextTag(name, value == null ? IIL.ZZ(28063) : value.ToString()));
		}

		public void KZ(string name) {
			this.tags.Add(new CurrentTimeTag(name));
		}

		public void LZ(string name) {
			this.tags.Add(new CurrentTimeAltTag(name));
		}

		public string OZ(string template, bool allowUnresolved = false) {
			string openEscape = IIL.ZZ(47158);
			string closeEscape = IIL.ZZ(47189);
			// Escaping runs before tag matching, so doubled delimiters are never read as tag
			// boundaries.
			string result = GZ(template, this.WZ, openEscape);
			result = GZ(result, this.ZZ, closeEscape);
			foreach (ReplacementTag item in this.tags) {
				// Names, delimiters and values go into Regex.Replace as they are, so regex
				// metacharacters in them and $ substitutions in the value are interpreted.
				result = Regex.Replace(result, IIL.ZZ(14867) + this.WZ + item.WZ + IIL.ZZ(14867) + this.ZZ,
					item.AZ());
			}

			if (!allowUnresolved) {
				var unresolved = new MultiLineText();
				// Any remaining text that matches this pattern between the delimiters counts as
				// unresolved.
				foreach (Match match in Regex.Matches(result, IIL.ZZ(14867) + this.WZ + IIL.ZZ(47216) + this.ZZ)) {
					unresolved.Add(match.Value);
				}

				if (unresolved.Count > 0) {
					// All unresolved tags are reported together in one exception, joined with a
					// fixed separator.
					throw new AGL(IIL.ZZ(47225), unresolved.AZ(IIL.ZZ(12178)));
				}
			}

			// Restoring runs last, so escaped delimiters come out single and never reach the tag
			// or unresolved checks.
			result = Regex.Replace(result, openEscape, this.WZ);
			result = Regex.Replace(result, closeEscape, this.ZZ);
			return result;
		}

		private string GZ(string input, string delimiter, string replacement) {
			return Regex.Replace(input, IIL.ZZ(14867) + delimiter + IIL.ZZ(14867) + delimiter, replacement);
		}
	}
}
