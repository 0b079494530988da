/*
 * Serializable request that submits a phase-noise design. It has the same customer fields as
 * SubmitOPNRequest, plus project file bytes, output names and the tool's identity. Unlike
 * SubmitOPNRequest, it derives from ProtectedRequestBase, not OPNKeyRequestBase. No property
 * checks its value.
 */
using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.OPN
{
	[Serializable]
	public class SubmitPhaseNoiseRequest : ProtectedRequestBase, ICustomerDesignRequest, IProtectedRequestBase
	{
		public SubmitPhaseNoiseRequest() : base()
		{
		}

		public bool Order_Is_For_Third_Party
		{
			get;
			set;
		}

		public string Customer_Name
		{
			get;
			set;
		}

		public string Customer_Company
		{
			get;
			set;
		}

		public string Customer_Title
		{
			get;
			set;
		}

		public string Customer_Email
		{
			get;
			set;
		}

		public string Application
		{
			get;
			set;
		}

		public int Estimated_Quantity
		{
			get;
			set;
		}

		public int? Production_Ramp_Year
		{
			get;
			set;
		}

		public string Part_ID
		{
			get;
			set;
		}

		public string Device_Revision
		{
			get;
			set;
		}

		public string Part_Name_Base
		{
			get;
			set;
		}

		public string Part_Name_Web
		{
			get;
			set;
		}

		public string Part_Family_ID
		{
			get;
			set;
		}

		/// <summary>
		/// The array is stored by reference, so the caller and the request share the same buffer.
		/// </summary>
		public byte[] Project_File_Contents
		{
			get;
			set;
		}

		public string[] Outputs
		{
			get;
			set;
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
	}
}
