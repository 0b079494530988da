/*
 * Shows the PHRD pairs of a Si55xx design in a grid, with one PairRow per pair. The first Bind
 * stores the design and builds the rows. Each later Bind only asks the existing rows to rebind
 * their coarse and fine input combos. It neither rebuilds the grid nor replaces the stored design.
 */
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PHRD
{
	//***********************************************************************************************************
	// Si55xxPHRDControl
	//***********************************************************************************************************
	public partial class Si55xxPHRDControl : UserControl, ISi55xxDesignBind
	{
		#region Fields

		private Si55xxDesign Design;

		#endregion

		#region Properties

		/// <summary>
		/// Reads through Design, so it is only usable after the first Bind.
		/// </summary>
		private Si55xxPHRDConfig PHRD { get { return Design.Config.PHRD; } }

		#endregion

		#region Constructors

		public Si55xxPHRDControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Methods

		public void Bind(Si55xxDesign design)
		{
			// The design passed on later calls is not stored. The rows keep the pairs of the first
			// design and only refresh their combo bindings.
			if (Design == null)
			{
				Design = design;

				Grid.Init<PairRow>(GridFullyDynamicControl.GridMode.Manual);

				var H = Grid.Helper;

				H.Add_Sized_Cols("", "Enable", "", "", "Coarse Input", "", "Fine Input", "", "", "Band:", "", "");

				foreach (var P in PHRD.Pairs)
				{
					var R = new PairRow(P);

					H.Add_Cells(R.Label_TextBlock, R.Enable_CheckBox, R.Coarse_Input_ComboEdit, R.Fine_Input_ComboEdit);

					H.Add_Row(R);
				}
			}
			else
			{
				((IGridControlHelper)Grid.Helper).Rows.Cast<PairRow>().ForEach(R =>
				{
					// Rebinding refreshes each combo's choices and selection without recreating
					// the row's controls.
					R.Update_References();
				});
			}
		}

		#endregion
	}
}
