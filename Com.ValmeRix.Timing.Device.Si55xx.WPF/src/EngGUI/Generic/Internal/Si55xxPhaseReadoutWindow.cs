/*
 * Shows the firmware phase readout for seven pairs as an HTML table in a browser control. Loading
 * the window or clicking Refresh runs RefreshAsync, which builds the HTML away from the UI thread
 * through GetHtml and then navigates the browser to it. GetHtml asks the board's GUI which pairs
 * the last written design enabled, reads each of those pairs through the firmware API, and renders
 * the flags with Add_High_Low_Display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.SiUtilities.Loaders;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;


namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic.Internal
{
	/// <summary>
	/// Interaction logic for Si55xxPhaseReadoutWindow.xaml
	/// </summary>
	public partial class Si55xxPhaseReadoutWindow : Window
	{
		private IDUTEVBDeviceAPI DAPI;
		private Si55xxFWAPI FW_API;

		internal Si55xxPhaseReadoutWindow(IDUTEVBDeviceAPI dapi, Si55xxFWAPI fw_api)
		{
			InitializeComponent();

			this.DAPI = dapi;
			this.FW_API = fw_api;

			Loaded += Si55xxPhaseReadoutWindow_Loaded;
			Title = dapi.Part_ID_Or_Fallback.ToString() + " - Phase Readout"; 
		}

		async private void Si55xxPhaseReadoutWindow_Loaded(object sender, RoutedEventArgs e)
		{
			await RefreshAsync();
		}

		async private void Button_Refresh_Click(object sender, RoutedEventArgs e)
		{
			await RefreshAsync(); 
		}

		async private Task RefreshAsync()
		{
			UIUtils.Cursor_Busy(); 

			Button_Refresh.IsEnabled = false;
			// The firmware reads run on a thread-pool task so the window stays responsive. The
			// button is disabled meanwhile so that a second click cannot start an overlapping
			// refresh.
			var html = await Task.Run(() => GetHtml());
			Browser.Browser.NavigateToString(html); 
			Button_Refresh.IsEnabled = true;

			UIUtils.Cursor_Normal();
		}


		/// <summary>
		/// Writes one cell with three lines: the verdict for HIGH, the verdict for LOW, then the
		/// actual level. With value false and bad_if true, it reads Bad (bold), Good, LOW.
		/// </summary>
		private static void Add_High_Low_Display(bool value, bool bad_if, ref StringBuilder sb)
		{
			string high_text = bad_if ? "<b>Bad</b>" : "Good";
			string low_text = (bad_if ? "Good" : "<b>Bad</b>");
			string value_text = (value ? "HIGH" : "LOW");
			sb.Append("<td>" + high_text + "<br />" + low_text + "<br />" + value_text + "</td>");
		}

		private string GetHtml()
		{
			var gui = EVBGUIs.Find(DAPI);
			IEnumerable<int> used_indexes;
             
			// Without a written Si55xx design, pairs 0 to 6 are all treated as used. Otherwise
			// only the enabled pair indexes are read, copied into an array so that Contains does
			// not rerun the query.
			if (gui?.Last_Design_Written is Si55xxDesign d)
			{
				used_indexes = d.Config.PHRD.Pairs.Where(x => x.Enable).Select(x => x.Index).ToArray();
			}
			else
			{
				used_indexes = Enumerable.Range(0, 7);
			}

			var html_sb = new StringBuilder();
			html_sb.Append("<html><head></head><body><table>");

			for (int i = 0; i < 7; i++)
			{
				html_sb.Append($"<h3>Pair {i}</h3>");

				try
				{
					if (used_indexes.Contains(i) == false)
					{
						html_sb.Append("<p>Not Used</p>");
					}
					else
					{
						Si55xxFWAPI.PhaseReadoutResult rez = FW_API.PHASE_READOUT(i);

						// For the error flags HIGH is the Bad level, so bad_if is true on the
						// HIGH/LOW lines.
						Add_High_Low_Display(rez.ERR_CYC, true, ref html_sb);
						Add_High_Low_Display(rez.ERR_TSP, true, ref html_sb);
						Add_High_Low_Display(rez.ERR_LOS, true, ref html_sb);

						// The difference is scaled by 1e-12 into seconds, so a reading of 1500
						// becomes 1.5e-9 before formatting.
						string diff_ps = LoadersToDouble.ToString_Number(rez.PHASE_DIFFERENCE * 1e-12);
						diff_ps = UIUtils.Hyphens2Minuses(diff_ps);

						html_sb.Append("<td> PHASE DIFFERENCE: " +
							diff_ps + " s </td>");

						// Unlike the error flags, PHRDG_VALID is bad when LOW.
						Add_High_Low_Display(rez.PHRDG_VALID, false, ref html_sb);
					}
				}
				catch (Exception ex)
				{
					// A failing pair is reported and its error text is written into its row, and
					// the loop goes on to the next pair.
					TheExceptionHandler.Handle_Exception(ex, "Error refreshing"); 
					html_sb.Append("<td>" + TheStringUtils.ToString(ex) + " s </td>");  
				}
				html_sb.AppendLine("</tr>");
			}
			html_sb.AppendLine("</table></body></html>");
			return html_sb.ToString();
		}
	}
}
