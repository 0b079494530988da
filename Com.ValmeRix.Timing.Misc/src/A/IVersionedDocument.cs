/*
 * Adds an int Version, Current_Version and Is_Current_Version to IDocumentStamp.
 */
using System;

namespace A
{
	public interface IVersionedDocument : IDocumentStamp
	{
		int Version
		{
			get;
			set;
		}

		int Current_Version
		{
			get;
		}

		bool Is_Current_Version
		{
			get;
		}
	}
}
