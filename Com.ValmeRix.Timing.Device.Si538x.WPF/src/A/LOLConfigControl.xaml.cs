/*
 * Shows the loss-of-lock settings of a design. Bind binds the multi-PLL control and the text
 * control, then replaces whatever diagram Diagram_Grid held with one chosen by the design's part
 * ID. It writes the ungraded part name into a labelled text block of that diagram and adds the
 * diagram to the grid.
 */
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Misc;

namespace A
{
	[DesignTimeVisible(false)]
	partial class LOLConfigControl: UserControl, ISi538xBindDesign
	{
		public LOLConfigControl()
		{
			InitializeComponent();
		}

		public void Bind(Si538xDesign design)
		{
			LOL_Multi_PLL_Control.Bind(design);
			LOL_Text_Control.Configure(design, "外");
			UIUtils.Clear_Children(Diagram_Grid);
			UserControl uc;
			// Several part IDs share one diagram class. A part ID not listed here throws, with the
			// ID as the message, before any new diagram is added, so Diagram_Grid is left empty
			// after Clear_Children.
			switch (design.Part_ID)
			{
				case PartID.Si5340C:
				case PartID.Si5338A:
				case PartID.Si5338B:
				case PartID.Si5338C:
				case PartID.Si5338P:
					uc = new Si5346LOLDiagram();
					break;
				case PartID.Si5340B:
				case PartID.Si5341A:
				case PartID.Si5341B:
				case PartID.Si5341C:
				case PartID.Si5341D:
				case PartID.Si5338N:
				case PartID.Si5338P_NOTCH:
				case PartID.Si5338Q:
					uc = new Si5347LOLDiagram();
					break;
				case PartID.Si5340D:
					uc = new Si5348LOLDiagram();
					break;
				case PartID.Si5345A:
					uc = new Si5384LOLDiagram();
					break;
				default: throw new Exception(design.Part_ID + "");
			}
			UIUtils.Edit_TextBlock_Exact(uc, "設備番号" + ':', design.Part_Name_Ungraded, false);
			Diagram_Grid.Children.Add(uc);
		}
	}
}
