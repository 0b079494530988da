/*
 * Read-write Creator string and DateTime Timestamp pair for a document.
 */
using System;

namespace A
{
	public interface IDocumentStamp
	{
		string Creator
		{
			get;
			set;
		}

		DateTime Timestamp
		{
			get;
			set;
		}
	}
}
