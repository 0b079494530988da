/*
 * Serializable request that uploads raw file bytes tagged with a FileID.
 */
using System;

namespace Com.ValmeRix.Timing.Device.OPN
{
	[Serializable]
	public class UploadFileRequest : OPNKeyRequestBase
	{
		public FileID File_Type;

		public byte[] File_Contents;

		public UploadFileRequest() : base()
		{
		}
	}
}
