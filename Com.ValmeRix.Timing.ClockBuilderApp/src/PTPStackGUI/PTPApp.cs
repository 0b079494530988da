using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.GridData;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Si538x.PTP;
using Com.ValmeRix.Timing.Device.WPF.GridData;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.IO.CargoCult;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Dialogs;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using TaskHelper = A.TaskHelper;

namespace Com.ValmeRix.Timing.ClockBuilderApp.PTPStackGUI
{
    public static class PTPApp
    {
        #region "SLN and Device File"

        public static string Solution_File_Filter = "PTP Solution File (*.sln)|*.sln";        
        /// <summary>
        /// Off by default; code reading this flag decides whether solution files are offered.
        /// </summary>
        public static bool Support_Solution_Files = false;

        public class OpenSolutionResult : OpenFileResult
        {
            public PTPSolution Solution;
        }

        static ModelessWindowTracker<PTPStackGUIWindow> Registrar = new ModelessWindowTracker<PTPStackGUIWindow>();

        /// <summary>
        /// Starts with device discovery and the startup dialog, then opens the PTP window according
        /// to the choice made there.
        /// </summary>
        public static void Display()
        {
            // Sometimes reverse RMII mode is not enabled on first startup
            PTPDeviceAPI.Discover();

            // The Splash window sometimes is not closed
            MyApp.Close_Splash();
            Gum_Startup gum = new Gum_Startup();
            gum.ShowDialog();
            switch (gum.Selection)
            {
                case Gum_Startup.ContinuationItem.None:
                    {
                        break;
                    }

                case Gum_Startup.ContinuationItem.New:
                    {
                        // Only one online window is allowed; a registered one is brought forward
                        // instead of opening another.
                        if (Registrar.Show_If_Registered())
                        {
                            break;
                        }
                        var window = new PTPStackGUIWindow(PTPStackGUIWindow.ModeID.Online, null);
                        window.Show();
                        Registrar.Register(window);
                        break;
                    }
                case Gum_Startup.ContinuationItem.Open:
                    {
                        // Offline windows are never registered, so each opened solution gets its
                        // own window.
                        var window = new PTPStackGUIWindow(PTPStackGUIWindow.ModeID.Offline, gum.Solution);
                        window.Show();
                        break;
                    }
            }            
        }

        public static async Task<OpenSolutionResult> Open_Solution(bool deserialize = true)
        {
            OpenFileDialog o = new OpenFileDialog();
            o.Filter = PTPApp.Solution_File_Filter;
            o.Title = "Open PTP Solution File(s)";
            OpenSolutionResult result = new OpenSolutionResult();
            if (o.ShowDialog2().GetValueOrDefault(false))
            {
                try
                {
                    if (deserialize)
                    {
                        // Deserialization runs off the UI thread; the device check below runs
                        // after the await returns.
                        await TaskHelper.Run(() =>
                        {
                            result.Solution = PTPSolution.Deserialize_File(o.FileName);
                        });
                        // A solution with a null or empty device list is reported as a failure and
                        // its filename is not set.
                        if (result.Solution.Devices == null || result.Solution.Devices.Count == 0)
                        {
                            MessageWindow.Do_Show_Error_Dialog("This "+PTPApp.Solution_File_Filter+" has no devices in it.", "", "");
                            result.Result = OpenFileResultID.Error;
                            return result;
                        }
                    }
                    // With deserialize false only the chosen filename is returned and Solution
                    // stays null.
                    result.Filename = o.FileName;
                    result.Result = OpenFileResultID.Opened;                    
                    return result;
                }
                catch (Exception ex)
                {
                    App_Logger.Error(ex, "Open PTP Solution file release failure.");
                    MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to load the following " + PTPApp.Solution_File_Filter + ".\r\n\r\n" + o.FileName + ".", ex, "", "", "");
                    result.Exception = ex;
                    result.Result = OpenFileResultID.Error;
                    return result;
                }
            }
            // Reached only when the dialog is dismissed.
            result.Result = OpenFileResultID.Cancelled;
            return result;
        }

        public static SaveProjectResult Save_Solution(PTPSolution sln, string default_filename = "")
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "Save PTP Solution File";
            dlg.Filter = "PTP Solution File (*.sln)|*.sln";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".sln";
            if (!string.IsNullOrEmpty(default_filename))
            {
                // A path in default_filename is split so the dialog opens in its folder with its
                // name prefilled.
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(default_filename);
                dlg.FileName = System.IO.Path.GetFileName(default_filename);
            }
            else
            {
                dlg.FileName = Strings.File_Name_Untitled_sln;
            }

            SaveProjectResult result = new SaveProjectResult();
            if (dlg.ShowDialog2().GetValueOrDefault(false))
            {
                try
                {
                    sln.Serialize_File(dlg.FileName);
                    result.Filename = dlg.FileName;
                    result.Result = SaveProjectResultID.Saved;
                }
                catch (Exception ex)
                {
                    App_Logger.Error(ex, "Save PTP Solution file release failure.");
                    MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to save the following solution file.\r\n\r\n" + dlg.FileName + ".", ex, "", "", "");
                    result.Result = SaveProjectResultID.Error;
                    result.Exception = ex;
                }

                
            }
            else
            {
                result.Result = SaveProjectResultID.Cancelled;
            }
            return result;
        }

        #endregion

        #region "GUI API"

        public static string Bullet_List(IEnumerable<object> items)
        {
            const string Indent = "    ";
            // Items joined with newline plus indent, with the indent also prefixed to the first,
            // e.g. ["a","b"] gives "    a\n    b".
            return Indent + items.Join(Environment.NewLine + Indent); 
        }

        public class EVBWriteResult
        {
            public int Num_OK;
            public int Num_Errors;
        }

        /// <summary>
        /// Writes each device in turn; one failure is recorded and the loop continues, so one call
        /// can raise both an error dialog and a success dialog.
        /// </summary>
        public static EVBWriteResult Write_EVB_Config(IEnumerable< PTPDeviceAPI> devices)
        {
            List<string> list_bad = new List<string>();
            List<string> list_ok = new List<string>();

            foreach(var device in devices)
            {
                try
                {
                    device.Write_Config_To_EVB();
                    list_ok.Add(device.ToString());
                }
                catch (Exception ex)
                {                    
                    list_bad.Add(string.Format("Failed to write registers; {0}; {1}.", device.ToString(), ex.ToMessageAndCodeString()));
                }                             
            }

            if (list_bad.Count > 0)
            {
                var plural = HelperPluralize.To(list_bad.Count, "device", true);
                MessageWindow.Do_Show_Error_Dialog(Bullet_List(list_bad), "Register write failure to " + plural, "");
            }
            if (list_ok.Count > 0)
            {
                var plural = HelperPluralize.To(list_ok.Count, "device", true);
                MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Complete, Bullet_List(list_ok), "Register write to " + plural, "");
            }
            EVBWriteResult result = new EVBWriteResult() { Num_Errors = list_bad.Count, Num_OK = list_ok.Count };
            return result;
        }

        #endregion
    }
}
