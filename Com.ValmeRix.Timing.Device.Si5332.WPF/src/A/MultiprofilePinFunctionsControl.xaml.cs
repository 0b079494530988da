/*
 * Binds six scope controls to the same design, each with a different Si5332MultiprofileFunction
 * value: X2, C0, OE, Sel0, Sel1 and Sel2.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;



namespace A
{
	internal partial class MultiprofilePinFunctionsControl : UserControl
	{
		private Si5332Design design;

		public MultiprofilePinFunctionsControl()
		{
			InitializeComponent();
		}



		/// <summary>
		/// The constructor binds nothing, so the scopes stay unbound until this runs.
		/// </summary>
		public void Bind(Si5332Design design)
		{
			this.design = design;

			x2Scope.Bind(this.design, Si5332MultiprofileFunction.X2);
			c0Scope.Bind(this.design, Si5332MultiprofileFunction.C0);
			oeScope.Bind(this.design, Si5332MultiprofileFunction.OE);
			sel0Scope.Bind(this.design, Si5332MultiprofileFunction.Sel0);
			sel1Scope.Bind(this.design, Si5332MultiprofileFunction.Sel1);
			sel2Scope.Bind(this.design, Si5332MultiprofileFunction.Sel2);
		}

	}
}
