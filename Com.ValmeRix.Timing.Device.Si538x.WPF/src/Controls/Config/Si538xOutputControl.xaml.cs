/*
 * Shows a design's output settings with an outputs diagram for its part. Bind(Si538xDesign) stores
 * the design and binds the output controls through a shared utility. It then fills a placeholder
 * in the description text and picks a diagram by part ID. The chosen diagram replaces the one
 * inserted by any earlier call. Bind(Si538xAPI) only stores the API reference.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	[DesignTimeVisible(false)]
	internal partial class Si538xOutputControl : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>, IBindable<Si538xAPI>
	{
		#region Attributes

		private Si538xDesign design;
		private Si538xAPI api;
		/// <summary>
		/// Holds the diagram inserted by the latest Bind so a later Bind can remove it from the
		/// grid.
		/// </summary>
		private UserControl shown_diagram;
		#endregion

		public Si538xOutputControl()
		{
			InitializeComponent();
		}

		//v-----------------------------------------------------------v//

		#region Public Methods

		public void Bind(Si538xDesign design)
		{
			this.design = design;
			Si538xUIUtils.Bind_Output_Controls(design, OutputControls);

			// The "[2/4/6/8]" placeholder becomes the part's one-hertz-capable output names. Once
			// it is replaced the text no longer contains the placeholder, so a later Bind leaves
			// the text unchanged.
			OutputDescription.Text =
				OutputDescription.Text.Replace("[2/4/6/8]", design.Meta.One_Hertz_Capable_Output_Names);

			UserControl diagram;
			switch (design.Part_ID)
			{
				case PartID.Si5348:
					diagram = new Si5348OutputsDiagram();
					break;

				// Si5383 and Si5386 share one diagram.
				case PartID.Si5383:
				case PartID.Si5386:
					diagram = new Si5383OutputsDiagram();
					break;

				case PartID.Si5384:
					diagram = new Si5384OutputsDiagram();
					break;

				case PartID.Si5388:
					diagram = new Si5388OutputsDiagram();
					break;

				default:
					// For any other part this throws after the design field and output controls
					// are already bound, and the previously shown diagram stays in the grid.
					throw new NotImplementedException();
			}
			// Inserting at index 0 puts the diagram ahead of any children already in the grid; a
			// diagram from an earlier Bind call is removed first.
			if (shown_diagram != null)
				OutputDiagrams.Children.Remove(shown_diagram);
			shown_diagram = diagram;
			OutputDiagrams.Children.Insert(0, diagram);
		}

		public void Bind(Si538xAPI api)
		{
			this.api = api;
		}
		#endregion
	}
}
