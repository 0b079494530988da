/*
 * Two choice modes: Single is 0 and the default, Multiple is 1.
 */
using System;

namespace A
{
	public enum ChoiceMode
	{
		Single,
		Multiple
	}
}
