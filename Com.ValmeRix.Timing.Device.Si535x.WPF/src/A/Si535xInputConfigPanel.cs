using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Timers;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Annotations.Storage;
using System.Windows.Automation;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Resources;
using System.Windows.Shell;
using Com.ValmeRix.Timing.Core.DataProvider;
using Com.ValmeRix.Timing.Core.Graphics;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.WPF;
using Com.ValmeRix.Timing.Device.Si535x.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si535x.WPF.Controls.Feature;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Dialog;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Control;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Ookii.Dialogs.Wpf;

namespace A
{
	public class Si535xInputConfigPanel : UserControl, IComponentConnector
	{
		private Si535xDesign design;

		internal Grid rootGrid;

		internal Grid contentGrid;

		internal ColumnDefinition column0;

		internal ColumnDefinition column1;

		internal ColumnDefinition column2;

		internal ColumnDefinition column3;

		internal ColumnDefinition column4;

		internal ColumnDefinition column5;

		internal ColumnDefinition column6;

		internal Si535xConfigHeader inputHeader;

		internal Si535xSectionHeader firstInputLabel;

		internal ClockInputControl loadCapacitanceControl;

		internal ComboBoxEdit firstInputComboBox;

		internal Label secondInputLabel;

		internal Si535xSectionHeader secondInputHeader;

		internal ComboBoxEdit secondInputComboBox;

		internal RefDoublerPropertyControl partGroup1Control;

		internal RefFreqPropertyControl partGroup2Control;

		internal PhaseLockedLoopControl partGroup3Control;

		internal TextBlock partNoteText;

		internal StackPanel secondInputPanel;

		internal Si535xSpreadSpectrumExpandedControl spreadSpectrumControl;

		internal Si535xVCXOExpandedControl vcxoControl;

		internal InputSelectControl crystalSelectionControl;

		private bool contentLoaded;

		public Si535xInputConfigPanel()
		{
			InitializeComponent();
		}

		//
		// 摘要:
		//     設定對象.
		//
		// 參數:
		//   design:
		public void SetDesign(Si535xDesign design)
		{
			this.design = design;
			TimingUIUtils.Bind_Clock_Controls(design, rootGrid);
			crystalSelectionControl.SetDesign(design, PFF.ZZ(1579));
			vcxoControl.Initialize(design);
			spreadSpectrumControl.Set_Design(design);
			if (design.Part_ID == PartID.Si5345 || design.Part_ID == PartID.Si5348)
			{
				vcxoControl.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				vcxoControl.Visibility = System.Windows.Visibility.Collapsed;
			}
			if (design.Config.Inputs.Count < 2)
			{
				secondInputLabel.Visibility = System.Windows.Visibility.Collapsed;
				secondInputComboBox.Visibility = System.Windows.Visibility.Collapsed;
				secondInputPanel.Visibility = System.Windows.Visibility.Collapsed;
			}
			loadCapacitanceControl.R_Slider(design.Config.Inputs[0], Si535xClockInputConfig.Load_Capacitance_Key);
			foreach (Si535xClockInputConfig input in design.Config.Inputs)
			{
				input.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
			}
			UpdateInputVisibility();
			partNoteText.Text = partNoteText.Text.Replace(PFF.ZZ(1618), design.Part_ID.ToString());
			partGroup1Control.Visibility = ((design.Part_ID == PartID.Si5347 || design.Part_ID == PartID.Si5344) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
			partGroup2Control.Visibility = ((design.Part_ID != PartID.Si5348 && design.Part_ID != PartID.Si5345) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
			partGroup3Control.Visibility = ((design.Part_ID != PartID.Si5349 && design.Part_ID != PartID.Si5346) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
		}

		private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			UpdateInputVisibility();
		}

		private void UpdateInputVisibility()
		{
			if (design.Config.Inputs.Items.Count((Si535xClockInputConfig input) => input.Mode == ClockConfigMode.FrequencyXtal) < 2)
			{
				crystalSelectionControl.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				crystalSelectionControl.Visibility = System.Windows.Visibility.Visible;
			}
			firstInputComboBox.Visibility = ((design.Config.Inputs[0].Mode == ClockConfigMode.CLKIn) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
			loadCapacitanceControl.Visibility = ((design.Config.Inputs[0].Mode == ClockConfigMode.CLKIn) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
		}

		//
		// 摘要:
		//     InitializeComponent
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!contentLoaded)
			{
				contentLoaded = true;
				Uri resourceLocator = new Uri(PFF.ZZ(1637), UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				rootGrid = (Grid)target;
				break;
			case 2:
				contentGrid = (Grid)target;
				break;
			case 3:
				column0 = (ColumnDefinition)target;
				break;
			case 4:
				column1 = (ColumnDefinition)target;
				break;
			case 5:
				column2 = (ColumnDefinition)target;
				break;
			case 6:
				column3 = (ColumnDefinition)target;
				break;
			case 7:
				column4 = (ColumnDefinition)target;
				break;
			case 8:
				column5 = (ColumnDefinition)target;
				break;
			case 9:
				column6 = (ColumnDefinition)target;
				break;
			case 10:
				inputHeader = (Si535xConfigHeader)target;
				break;
			case 11:
				firstInputLabel = (Si535xSectionHeader)target;
				break;
			case 12:
				loadCapacitanceControl = (ClockInputControl)target;
				break;
			case 13:
				firstInputComboBox = (ComboBoxEdit)target;
				break;
			case 14:
				secondInputLabel = (Label)target;
				break;
			case 15:
				secondInputHeader = (Si535xSectionHeader)target;
				break;
			case 16:
				secondInputComboBox = (ComboBoxEdit)target;
				break;
			case 17:
				partGroup1Control = (RefDoublerPropertyControl)target;
				break;
			case 18:
				partGroup2Control = (RefFreqPropertyControl)target;
				break;
			case 19:
				partGroup3Control = (PhaseLockedLoopControl)target;
				break;
			case 20:
				partNoteText = (TextBlock)target;
				break;
			case 21:
				secondInputPanel = (StackPanel)target;
				break;
			case 22:
				spreadSpectrumControl = (Si535xSpreadSpectrumExpandedControl)target;
				break;
			case 23:
				vcxoControl = (Si535xVCXOExpandedControl)target;
				break;
			case 24:
				crystalSelectionControl = (InputSelectControl)target;
				break;
			default:
				contentLoaded = true;
				break;
			}
		}
	}
}
