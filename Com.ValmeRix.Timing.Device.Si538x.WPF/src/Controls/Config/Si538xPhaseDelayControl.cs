/*
 * A grid that hosts a single phase-delay diagram chosen for a design's part. Bind clears any
 * existing children and adds the diagram returned by Create_Diagram. Create_Diagram maps listed
 * parts to fixed diagrams and otherwise chooses by the part's maximum N-divider count. At design
 * time the constructor binds an Si5380 design so the designer shows a diagram.
 */
using DevExpress.Xpf.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	internal class Si538xPhaseDelayControl : Grid
	{
		public Si538xPhaseDelayControl()
		{
			if (UIUtils.Is_Design_Time(this))
			{
				Bind(new Si538xDesign(PartID.Si5380));
			}
		}

		#region Public Methods

		public void Bind(Si538xDesign design)
		{
			UIUtils.Clear_Children(this);

			UserControl child = Create_Diagram(design);
			if (child != null)
			{
				// NaN is WPF's automatic size, so any fixed size on the diagram is dropped and the
				// grid's layout sizes it.
				child.Width =
				child.Height = Double.NaN;
				Children.Add(child);
			}
		}
		#endregion

		#region Implementation

		private UserControl Create_Diagram(Si538xDesign design)
		{
			switch (design.Part_ID)
			{
				case PartID.Si5357:
				case PartID.Si5358:
				case PartID.Si5359:
				case PartID.Si5381:
					return new Si5381PhaseDelayDiagram();

				case PartID.Si5385:
				case PartID.Si5382:
					return new Si5382PhaseDelayDiagram();

				case PartID.Si5380:
				case PartID.Si5389:
					return new Si5380PhaseDelayDiagram();

				case PartID.Si5383:
				case PartID.Si5384:
				// Si5383, Si5384 and every unlisted part choose by divider count; for example, a
				// count of 4 gives the 4-N diagram.
				default:
					switch (design.Meta.Max_Num_N_Dividers)
					{
						case 5:
							return new Si538xPhaseDelay5N6PlusOutputDiagram();

						case 4:
							return new Si538xPhaseDelay4N4OutputDiagram();

						case 2:
							return new Si538xPhaseDelay2N2OutputDiagram();

						// Other counts return null, so Bind leaves the grid empty after clearing
						// it.
						default:
							return null;
					}
			}
		}
		#endregion
	}
}
