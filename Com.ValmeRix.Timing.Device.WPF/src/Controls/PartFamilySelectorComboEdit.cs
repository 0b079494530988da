namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	using Com.ValmeRix.Timing.Device.API;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.WPF.Controls;
	using System.Collections.Generic;

	public class PartFamilySelectorComboEdit : EnumComboEditControl<PartFamilyID>
	{
		/////////////////////////////////////////////////////////////////////////////
		// Public

		public PartFamilySelectorComboEdit()
		{
			Set_Stock_Families();
		}

		/////////////////////////////////////////////////////////////////////////////
		// Public methods

		public override void Bind(object obj, string property)
		{
			// Binding with no family list restores the stock families, undoing any earlier custom
			// list.
			Set_Stock_Families();
			base.Bind(obj, property);
		}

		/// <summary>
		/// Used when alternate family options are used from the stock set of services used.
		/// This rebinds as well.
		/// </summary>
		public void Bind (IEnumerable<PartFamily> families, object obj, string property)
		{
			Clear_Items();
			foreach (var x in families)
				Add(x.ID, x.Label);
			Finished_Adding();
			// The items are replaced before binding so the bound value is matched against the new
			// list.
			base.Bind(obj, property);
		}

		/////////////////////////////////////////////////////////////////////////////
		// Private

		/// <summary>
		/// Set the drop down list to contain the stock list of part families.
		/// </summary>
		private void Set_Stock_Families()
		{
			Clear_Items();
			// Each entry uses the service key as its value and the service's label as the text.
			foreach (var p in PartFamilyServices.Services)
				Add(p.Key, p.Value.Label);
			Finished_Adding();
		}
	}
}
