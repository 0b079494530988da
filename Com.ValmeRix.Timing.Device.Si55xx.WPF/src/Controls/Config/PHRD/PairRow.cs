/*
 * A grid row for one PHRD pair, holding its label, enable checkbox and coarse and fine input
 * combos. The combos are bound to the pair's Coarse and Fine values and are enabled only while the
 * pair is enabled. Any property change on the pair re-checks that state. Update_References is
 * public so the owning control can rebind the combos on a later Bind without building the row
 * again.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PHRD
{
	//***********************************************************************************************************
	// PairRow
	//***********************************************************************************************************
	class PairRow : GridFullyDynamicControl.RowInfo
	{
		#region Fields

		public Si55xxPHRDPair Pair;

		public TextBlock Label_TextBlock;
		public SiCheckEdit Enable_CheckBox;
		public Si55xxPHRDInputComboEdit Coarse_Input_ComboEdit;
		public Si55xxPHRDInputComboEdit Fine_Input_ComboEdit;

		#endregion

		#region Constructors

		public PairRow(Si55xxPHRDPair pair)
		{
			Pair = pair;

			Label_TextBlock = new TextBlock();
			Label_TextBlock.VerticalAlignment = VerticalAlignment.Center;
			// Set once here; the label is not refreshed if the pair changes later.
			Label_TextBlock.Text = pair.Label_Long;

			Enable_CheckBox = new SiCheckEdit();
			Enable_CheckBox.Content = "";
			Enable_CheckBox.Bind(pair, nameof(Pair.Enable));

			Coarse_Input_ComboEdit = new Si55xxPHRDInputComboEdit();
			Fine_Input_ComboEdit = new Si55xxPHRDInputComboEdit();

			Update_References();
			Update_Enable();

			pair.PropertyChanged += Pair_PropertyChanged;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Called from the constructor and again from Si55xxPHRDControl.Bind on every Bind after
		/// the first one.
		/// </summary>
		public void Update_References()
		{
			Coarse_Input_ComboEdit.Bind(Pair, nameof(Pair.Coarse));
			Fine_Input_ComboEdit.Bind(Pair, nameof(Pair.Fine));
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Both combos share the pair's Enable value, so an unchecked pair locks both input
		/// choices.
		/// </summary>
		private void Update_Enable()
		{
			Coarse_Input_ComboEdit.IsEnabled = Fine_Input_ComboEdit.IsEnabled = Pair.Enable;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Reacts to any pair property, not only Enable, and re-checks the combos' enabled state.
		/// </summary>
		private void Pair_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update_Enable();
		}

		#endregion
	}

}
