/*
 * Serializable request that submits an OPN with customer, order and part details. It extends
 * OPNKeyRequestBase and implements the customer-design and protected-request interfaces. All
 * properties are plain auto-properties, so nothing here checks their values.
 */
using System;

namespace Com.ValmeRix.Timing.Device.OPN
{
	[Serializable]
	public class SubmitOPNRequest : OPNKeyRequestBase, ICustomerDesignRequest, IProtectedRequestBase
	{
		public SubmitOPNRequest() : base()
		{
		}

		public string OPN_Short
		{
			get;
			set;
		}

		public bool Order_Is_For_Third_Party
		{
			get;
			set;
		}

		public OrderType Order_Type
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

		/// <summary>
		/// Nullable, so null means no ramp year was given, while Estimated_Quantity defaults to 0.
		/// </summary>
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

		public string Price_Reference_Material
		{
			get;
			set;
		}

		public string Part_Code
		{
			get;
			set;
		}

		public string Part_Revision
		{
			get;
			set;
		}

		public string Web_Part_Num
		{
			get;
			set;
		}
	}
}
