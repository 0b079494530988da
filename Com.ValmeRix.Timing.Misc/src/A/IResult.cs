/*
 * Read-only Exception plus Is_Success flag; the base of IDetailedResult.
 */
using System;

namespace A
{
	public interface IResult
	{
		Exception Exception
		{
			get;
		}

		bool Is_Success
		{
			get;
		}
	}
}
