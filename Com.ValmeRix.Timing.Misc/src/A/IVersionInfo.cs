/*
 * Read-only System.Version and DateTime Date pair.
 */
using System;

namespace A
{
	public interface IVersionInfo
	{
		Version Version
		{
			get;
		}

		DateTime Date
		{
			get;
		}
	}
}
