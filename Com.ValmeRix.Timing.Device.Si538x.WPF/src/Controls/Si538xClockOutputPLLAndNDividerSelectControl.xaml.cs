namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {

	using Com.ValmeRix.Timing.Device.Si538x.Data;
	using Com.ValmeRix.Timing.WPF;
	using Com.ValmeRix.Timing.WPF.Controls;
	using Com.ValmeRix.Timing.WPF.Misc;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;


	/// <summary>
	///		Interaction logic for Si538xClockOutputPLLAndNDividerSelectControl.xaml
	///	</summary>
	[ SuppressMessage( "Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Compiler" ) ]
	public partial class Si538xClockOutputPLLAndNDividerSelectControl : UserControl {
		private Si538xClockOutputConfig[] Shared_Outputs;

		private RadioButtonWithTextWrap[] PLL_Radios;

		private Si538xDesign Design {
			// Design and the selected PLL are read from the first output only; Bind expects at
			// least one output and all outputs to share one design.
			get { return this.Shared_Outputs[0].Design; }
		}

		private bool Si5345_Like_PLLB_Selected {
			get {
				return this.Shared_Outputs[0].PLL_Index == this.Design.Meta.PLL_Index_That_Multiple_N_Dividers_Are_On;
			}
		}

		private int Num_PLLs {
			get {
				return this.Design.Meta.Num_PLLs_Avail;
			}
		}


		/// <summary>
		/// Constructor
		/// </summary>
		public Si538xClockOutputPLLAndNDividerSelectControl() {
			this.InitializeComponent();


			this.PLL_Radios = new RadioButtonWithTextWrap[] {
				this.PLLA_RadioBtn, this.PLLB_RadioBtn, this.PLLC_RadioBtn, this.PLLD_RadioBtn,
			};
			foreach( var r in this.PLL_Radios ) {
				r.Checked += this.PLL_Radio_Checked;
			}
		}

		public void Bind( params Si538xClockOutputConfig[] shared_outputs ) {
			this.Shared_Outputs = shared_outputs;
			Si538xClockOutputConfig output = shared_outputs[ 0 ];



			// PLL
			// Show corresponding radios
			for( int pll = 0; pll < this.PLL_Radios.Length; pll++ ) {
				var radio = this.PLL_Radios[ pll ];

				// Only show the radios for the PLLs this device has
				if( pll >= this.Num_PLLs ) {
					radio.Visibility = Visibility.Collapsed;

				} else {
					// A PLL that is still unset leaves every radio unchecked, so Bind never writes
					// a PLL choice of its own.
					radio.IsChecked = null == output.PLL ? false : output.PLL.Value == ( Si538xPLLID )pll;
					radio.Visibility = Visibility.Visible;
				}

			}


			// Binds the N-divider picker to the same outputs before Update_Visibility decides
			// whether to show it.
			this.N_Divider_Select.Bind( this.Shared_Outputs );


			this.Update_Visibility();
		}




		private void PLL_Radio_Checked( object sender, RoutedEventArgs e ) {
			// A radio's position in PLL_Radios is its PLL id, so the radio order must match
			// Si538xPLLID.
			int pll_index = this.PLL_Radios.IndexOf( ( RadioButtonWithTextWrap )sender );
			// Store the change in all outputs
			this.Shared_Outputs.ForEach( o => o.PLL = ( Si538xPLLID )pll_index );

			// Show/hide N dividers
			this.Update_Visibility();
		}




		private void Update_Visibility() {
			
			// MS div and N div only show for PLL B if the chip has PLL B
			this.N_Divider_Spacer_Grid.SetVisible( this.Num_PLLs > 1 && this.Si5345_Like_PLLB_Selected );
			// The spacer also needs more than one PLL because the radio panel above it is hidden
			// otherwise.
			this.N_Divider_Select.SetVisible( this.Si5345_Like_PLLB_Selected );

			// PLL radios only show if the chip has PLLB
			this.PLL_Radios_Panel.SetVisible( this.Num_PLLs > 1 );



			// radios are only enabled for used PLLs, and never for JESD204 outputs
			if( this.Num_PLLs > 1 ) {

				for( int pll_index = 0; pll_index < this.Num_PLLs; pll_index++ ) {
					var radio = this.PLL_Radios[ pll_index ];

					if( radio.Visibility == Visibility.Visible ) {
						// Doesn't matter if IsChecked is true, because disabled controls are not clickable
						radio.IsEnabled = !this.Shared_Outputs.Any( o => o.JESD204.Is_JESD ) && this.Design.Config.PLLs[ pll_index ].Is_Used;

					}
				}

			}

		}
	}

}
