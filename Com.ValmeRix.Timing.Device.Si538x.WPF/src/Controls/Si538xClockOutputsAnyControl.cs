/*
 * Hosts the clock-output layout that suits a design's part and keeps output formats in line with
 * their frequencies. Bind clears the grid, creates a layout control by reflection from the part
 * ID, stretches it to fill the grid, binds it to the design and, if the layout accepts one, to the
 * API. Bind then moves the item-change subscription to the newly bound design's outputs
 * collection. When an output's frequency changes, the handler switches its format mode between
 * high-speed differential and differential.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Frequency_Formatter = Com.ValmeRix.Timing.Misc.NumberFormatting;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
	public class Si538xClockOutputsAnyControl : Grid {
		/// <summary>
		/// Detaches the handler from the outputs collection of the last bound design; null until
		/// the first Bind.
		/// </summary>
		private Action unsubscribe_outputs;

		public Si538xClockOutputsAnyControl() {
			// At design time the control binds a sample design with no API so the designer has
			// something to show.
			if (UIUtils.Is_Design_Time(this))
				Bind(Si538xDesign.Sample(), null);

			UseLayoutRounding = true;
		}

		public void Bind(Si538xDesign design, Si538xAPI api) {
			UIUtils.Clear_Children(this);

			// The chosen type needs a public parameterless constructor and must be a UserControl
			// that implements ISi538xBindDesign, or the casts here and below throw.
			var ui = (UserControl)(Activator.CreateInstance(Get_Implementation_Type(design)));
			// NaN width and height size the layout automatically, so the stretch alignments make
			// it fill the grid.
			ui.Width = double.NaN;
			ui.HorizontalAlignment = HorizontalAlignment.Stretch;
			ui.Height = double.NaN;
			ui.VerticalAlignment = VerticalAlignment.Stretch;

			Children.Add(ui);

			var ibd = (ISi538xBindDesign)ui;
			ibd.Bind(design);

			// API binding is optional; a layout without IBindable<Si538xAPI> gets only the design.
			var ibdk = ui as Device.WPF.Misc.IBindable<Si538xAPI>;
			if (ibdk != null)
				ibdk.Bind(api);

			// Drops the previous subscription so only the latest bound design raises the handler.
			if (unsubscribe_outputs != null)
				unsubscribe_outputs();
			// The lambda captures this local, so it later detaches from this same collection
			// instance.
			var outputs = design.Config.Outputs;
			outputs.ItemPropertyChanged += Outputs_ItemPropertyChanged;
			unsubscribe_outputs = () => outputs.ItemPropertyChanged -= Outputs_ItemPropertyChanged;
		}

		/// <summary>
		/// Reacts only to frequency changes on items that are Si538xClockOutputConfig.
		/// </summary>
		void Outputs_ItemPropertyChanged(object sender, Metadata.Events.ItemPropertyChangedEventArgs e) {
			if (e.PropertyName == ClockFrequency.Frequency_Key) {
				var clock = e.Item as Si538xClockOutputConfig;

				#region fix Format.Mode if necessary when the frequency specification has changed to a high-speed differential frequency
				// A frequency needing high speed forces the IO voltage to 3.3 unless it is already
				// 2.5 or 3.3. For example, 1.8 becomes 3.3. The mode becomes HSDiff and a dialog
				// tells the user.
				if (clock != null && clock.Frequency_Requires_Format_Changed_To_High_Speed) {
					if (clock.Format.IO_Voltage != 2.5 && clock.Format.IO_Voltage != 3.3) {
						clock.Format.IO_Voltage = 3.3;
					}
					clock.Format.Mode = OutputModeID.HSDiff;
					MessageWindow.Do_Show_Dialog(clock.Name + " requires high speed output. Mode of the format will change to be high speed when applying the parameters." + Frequency_Formatter.To_Display_String(clock.Frequency_Requiring_High_Speed_Diff), clock.Name + " Frequency Change Results In A Format Change", "");
				}
				#endregion

				#region fix Format.Mode if necessary when the frequency specification has changed to a non-high-speed frequency
				// The mode reverts from HSDiff to Differential only when the frequency is below
				// the high-speed threshold. A null frequency or a null threshold leaves the mode
				// alone.
				if (clock != null) {
					if (clock.Frequency != null)
						if (clock.Frequency_Requiring_High_Speed_Diff != null)
							if (clock.Frequency < (RationalFraction)clock.Frequency_Requiring_High_Speed_Diff)
								if (clock.Format.Mode == OutputModeID.HSDiff)
									clock.Format.Mode = OutputModeID.Differential;  // set back
				}
				#endregion
			}
		}

		/// <summary>
		/// Maps the part ID to a layout type. Si5390 and unlisted IDs throw.
		/// </summary>
		private Type Get_Implementation_Type(Si538xDesign design) {
			switch (design.Part.ID) {
				case PartID.Si5340A:
				case PartID.Si5340B:
				case PartID.Si5340C:
				case PartID.Si5340D:
				case PartID.Si5342A:
				case PartID.Si5342B:
				case PartID.Si5342C:
					return typeof(Si538xClockOutputsLayoutAControl);
				
				case PartID.Si5383:
				case PartID.Si5385:
				case PartID.Si5386:
					return typeof(Si538xClockOutputsLayoutBControl);

				// Si5384 shares layout A with the Si5340 and Si5342 parts.
				case PartID.Si5384:
					return typeof(Si538xClockOutputsLayoutAControl);

				case PartID.Si5380:
				case PartID.Si5381:
				case PartID.Si5382:
				case PartID.Si5395:
					return typeof(Si538xClockOutputsLayoutCControl);
					
				case PartID.Si5390:
					throw new NotSupportedException();

				case PartID.Si5353:
				case PartID.Si5364:
					return typeof(Si538xClockOutputsLayoutDControl);

				case PartID.Si5356:
					return typeof(Si538xClockOutputsLayoutEControl);

				case PartID.Si5357:
				case PartID.Si5358:
					return typeof(Si538xClockOutputsLayoutFControl);

				case PartID.Si5359:
				case PartID.Si5360:
					return typeof(Si538xClockOutputsLayoutGControl);

				case PartID.Si5361:
				case PartID.Si5362:
					return typeof(Si538xClockOutputsLayoutHControl);

				case PartID.Si5363:
				case PartID.Si5366:
					return typeof(Si538xClockOutputsLayoutIControl);

				case PartID.Si5365:
				case PartID.Si5368:
					return typeof(Si538xClockOutputsLayoutJControl);

				case PartID.Si5367:
				case PartID.Si5374:
				case PartID.Si5375:
					return typeof(Si538xClockOutputsLayoutKControl);

				case PartID.Si5387:
				case PartID.Si5388:
					// For these two parts the layout depends on the Si5388 mode. R1 and R0Simple
					// share layout L, R0Advanced uses M, and any other mode throws.
					switch (design.Config.Si5388.Mode) {
						case Si5388ModeID.R1:
						case Si5388ModeID.R0Simple:
							return typeof(Si538xClockOutputsLayoutLControl);

						case Si5388ModeID.R0Advanced:
							return typeof(Si538xClockOutputsLayoutMControl);

						default:
							throw new NotSupportedException();
					}

				case PartID.Si5391A:
				case PartID.Si5391B:
					return typeof(Si538xClockOutputsLayoutNControl);

				default:
					throw new FormattedException("Unrecognized {0}", design.Part.ID);
			}
		}
	}
}
