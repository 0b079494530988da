/*
 * Serializable request that carries tool and part details for reserving an OPN ID. Every property
 * is a plain auto-property with a public get and set, so nothing here checks the values.
 */
using System;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.OPN
{
	[Serializable]
	public class ReserveOPNIDRequest : ProtectedRequestBase
	{
		public ReserveOPNIDRequest() : base()
		{
		}

		public TimingToolID Tool_ID
		{
			get;
			set;
		}

		public string Tool_Version
		{
			get;
			set;
		}

		/// <summary>
		/// This is a byte, so the revision ranges from 0 to 255.
		/// </summary>
		public byte OPN_Revision
		{
			get;
			set;
		}

		public string OPN_Template
		{
			get;
			set;
		}

		public string Part_ID
		{
			get;
			set;
		}

		public string Device_Grade
		{
			get;
			set;
		}

		public string Device_Revision
		{
			get;
			set;
		}

		public string Price_Reference_Material
		{
			get;
			set;
		}

		public string Part_Family_ID
		{
			get;
			set;
		}
	}
}
