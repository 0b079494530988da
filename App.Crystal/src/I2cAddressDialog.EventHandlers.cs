/*
 * Drives the connection dialog. On load it lists the attached USB controllers, shows or hides the
 * serial and address inputs to match, and starts a background update check whose result toggles
 * the download panel. A background search walks slave addresses 1 to 127 on the chosen controller.
 * It pushes each candidate into the address box through Invoke and stops on the first address
 * whose register reads vary, or when the cancel flag is set. The fields bUpdate and sNewVersion,
 * and the field bCancelSearch, are each shared between a worker's DoWork and its completion
 * handler.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
using Com.ValmeRix.Timing.ProgOsc;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Crystal
{
    public partial class I2cAddressDialog : System.Windows.Forms.Form
    {

        /// <summary>
        /// Chip families the dialog can report. Unknown sits outside the 0 to 7 range, so it cannot
        /// collide with a real series.
        /// </summary>
        public enum DeviceSeries
        {
            Si57x = 0,
            Si59x = 1,
            Si514 = 2,
            Si50x = 3,
            Si564 = 4,
            Si569 = 5,
            Si544 = 6,
            Si549 = 7,
            Unknown = -99, // Unknown value

        }

#region Events

        /// <summary>
        /// Tests each radio button in a fixed order and maps the first checked one to its series.
        /// Unknown comes back only when none is checked, which the designer's default check on
        /// Si569Radio avoids at startup.
        /// </summary>
        public DeviceSeries SelectedSeries
        {
            get
            {
                DeviceSeries msClockSeries;
                if (Si57xRadio.Checked)
                {
                    msClockSeries = DeviceSeries.Si57x;
                }
                else if (Si514Radio.Checked)
                {
                    msClockSeries = DeviceSeries.Si514;
                }
                else if (Si50xRadio.Checked)
                {
                    msClockSeries = DeviceSeries.Si50x;
                }
                else if (Si544Radio.Checked)
                {
                    msClockSeries = DeviceSeries.Si544;
                }
                else if (Si549Radio.Checked)
                {
                    msClockSeries = DeviceSeries.Si549;
                }
                else if (Si59xRadio.Checked)
                {
                    msClockSeries = DeviceSeries.Si59x;
                }
                else if (Si564Radio.Checked)
                {
                    msClockSeries = DeviceSeries.Si564;
                }
                else if (Si569Radio.Checked)
                {
                    msClockSeries = DeviceSeries.Si569;
                }
                else
                {
                    msClockSeries = DeviceSeries.Unknown;
                }
                return msClockSeries;
            }
        }

        /// <summary>
        /// Hooked to Load in the constructor. A null controller list hides the serial and address
        /// inputs, selects rb_Disconnect and disables the connect group. Otherwise every serial
        /// number is added and the first one selected, so a non-null list is expected to hold at
        /// least one entry.
        /// </summary>
        private void Main_DeviceConnect_Load(System.Object eventSender, System.EventArgs eventArgs)
        {
            string[] connectedControllerList = F32xMCUCommunication.GetConnectedUSBXpressControllers(Com.ValmeRix.Timing.ProgOsc.MCUInterface.F32xMCUCommunication.ConnectedControllerStringOption.SerialNumber);

            // 'Test for first connect and disable Download Section
            DownloadGroupBox.Visible = false;
            if (connectedControllerList == null)
            {
                // No controllers connected
                lbl_SerialNum.Visible = false;
                cmBx_SerialNum.Visible = false;
                Ll_I2cSearch.Visible = false;
                nudI2CAddr.Visible = false;
                lbl_I2cAddr.Visible = false;
                rb_Connect.Checked = false;
                rb_Disconnect.Checked = true;
                Grp_Bx_Connect.Enabled = false;
            }
            else
            {
                // Controllers connected (Serial always leads I2C)
                lbl_SerialNum.Visible = true;
                cmBx_SerialNum.Visible = true;
                Ll_I2cSearch.Text = "I2C Address Search";
                Ll_I2cSearch.Visible = true;
                nudI2CAddr.Visible = true;
                lbl_I2cAddr.Visible = true;
                rb_Connect.Checked = true;
                rb_Disconnect.Checked = false;
                Grp_Bx_Connect.Enabled = true;
                // Fill in the combo box with all of the serial numbers
                foreach (var controllerIndex in connectedControllerList)
                {
                    cmBx_SerialNum.Items.Add(controllerIndex);
                }
                // Setting index 0 also fires SelectedIndexChanged, which resets the search link
                // text.
                cmBx_SerialNum.SelectedIndex = 0;
            }

            lblCurrentVersionNoUpdate.Text = "Current Software Version: v" + Constants.SOFTWARE_VERSION;
            lblCurrentVersionNoUpdate.Visible = true;
            lblCurrentVersion.Text = "Current Version: v" + Constants.SOFTWARE_VERSION;
            // Assigning through the property unhooks the designer's worker and attaches DoWork and
            // RunWorkerCompleted to this fresh worker, so the check runs with the handlers below.
            CheckForUpdatesWorker = new System.ComponentModel.BackgroundWorker();
            CheckForUpdatesWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on a worker thread and touches no controls; it only records the outcome in bUpdate
        /// and sNewVersion for the completion handler. Both are reset first, so any exception from
        /// the checker leaves the result as no update.
        /// </summary>
        private void CheckForUpdatesWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            sNewVersion = "";
            bUpdate = false;
            try
            {
                var verChk = new VerChk.SoftwareVersionChecker("Clock/OSC Toolkit - Device Selection and Connection", true, "http://www.valmerix.com/version.txt");
                if (verChk.CheckIfUpdateNeeded() == true)
                {
                    sNewVersion = "Updated Version: v" + verChk.NewVersionNumber;
                    bUpdate = true;
                }

            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Written by CheckForUpdatesWorker_DoWork and read by its completion handler on the UI
        /// thread once the work has ended.
        /// </summary>
        bool bUpdate;
        string sNewVersion;

        /// <summary>
        /// Back on the UI thread. An update shows the download panel with the new version text and
        /// hides the plain version label; otherwise the panel stays hidden and the label reports
        /// the version as current.
        /// </summary>
        private void CheckForUpdatesWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (bUpdate == true)
            {
                lblSoftwareStatus.Text = "Software Update is Available!";
                lblNewVersion.Text = sNewVersion;
                DownloadGroupBox.Visible = true;
                lblCurrentVersionNoUpdate.Visible = false;
            }
            else
            {
                DownloadGroupBox.Visible = false;
                lblCurrentVersionNoUpdate.Visible = true;
                lblCurrentVersionNoUpdate.Text = "Current Software Version is Current!";
            }
        }

        /// <summary>
        /// Returns the combo text, which is empty when no controller was listed.
        /// </summary>
        public string SelectedSerialNumber
        {
            get
            {
                return cmBx_SerialNum.Text;
            }
        }

        /// <summary>
        /// Converts the decimal spinner value to a byte; the designer limits it to 0 to 127, so the
        /// conversion stays in range.
        /// </summary>
        public byte SelectedI2cAddress
        {
            get
            {
                return Convert.ToByte(nudI2CAddr.Value);
            }
        }
        /// <summary>
        /// Opens the part lookup page with the shell; any failure is shown in a message box instead
        /// of propagating.
        /// </summary>
        private void llLookUpPartNum_LinkClicked(object eventSender, System.Windows.Forms.LinkLabelLinkClickedEventArgs eventArgs)
        {
            try
            {
                Process.Start("http://www.valmerix.com/support/resources.p.html?cmp=FAE_Tools_timing#part");
            }
            catch (Exception ex)
            {
                Interaction.MsgBox("Web Link Cannot be Opened; " + ex.Message, MsgBoxStyle.OkOnly);
            }
        }
        /// <summary>
        /// CheckedChanged fires when the button is cleared as well as when it is set, so this
        /// writes 85 on either change; the spinner is hexadecimal and shows it as 55.
        /// </summary>
        private void rbSi59x_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            nudI2CAddr.Value = 85;
        }
        /// <summary>
        /// Same rule as above: runs on check and on uncheck, writing 85 each time.
        /// </summary>
        private void rb_Chip_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            nudI2CAddr.Value = 85;
        }
        /// <summary>
        /// Runs on check and on uncheck, writing 114, shown as 72 by the hexadecimal spinner.
        /// </summary>
        private void rbSi514_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            nudI2CAddr.Value = 114;
        }
        private void llGoToDownload_LinkClicked(object eventSender, System.Windows.Forms.LinkLabelLinkClickedEventArgs eventArgs)
        {
            try
            {
                Process.Start("http://www.valmerix.com/documents/public/software/ClockOSCToolkit.msi");
            }
            catch (Exception ex)
            {
                Interaction.MsgBox("Web Link Cannot be Opened; " + ex.Message, MsgBoxStyle.OkOnly);
            }
        }
        /// <summary>
        /// Checking this series disables the serial and address inputs; clearing it enables them
        /// again.
        /// </summary>
        private void rbSi50x_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (Si50xRadio.Checked == true)
            {
                cmBx_SerialNum.Enabled = false;
                nudI2CAddr.Enabled = false;
            }
            else
            {
                cmBx_SerialNum.Enabled = true;
                nudI2CAddr.Enabled = true;
            }
        }
        /// <summary>
        /// The link is both start and cancel, and its text decides which. Starting locks OK, serial
        /// and address until the completion handler runs, clears the cancel flag before the worker
        /// starts, and passes the selected serial number as the worker argument. Cancelling only
        /// sets the flag, which the worker reads after each probe.
        /// </summary>
        private void Ll_I2cSearch_LinkClicked(object eventSender, System.Windows.Forms.LinkLabelLinkClickedEventArgs eventArgs)
        {
            var cancelString = "Cancel Address Search";
            if (Ll_I2cSearch.Text == cancelString)
            {
                bCancelSearch = true;
            }
            else
            {
                Ll_I2cSearch.Text = cancelString;
                btnOK.Enabled = false;
                cmBx_SerialNum.Enabled = false;
                nudI2CAddr.Enabled = false;
                bCancelSearch = false;
                SearchI2CWorker.RunWorkerAsync(cmBx_SerialNum.Text);
            }
        }
        /// <summary>
        /// Signature used to carry a probed address from the search worker onto the UI thread.
        /// </summary>
        public delegate void ProbeCallback(byte i2c_addr);
        /// <summary>
        /// Shows an address in the spinner; the search calls it through Invoke so the control is
        /// touched only on the UI thread.
        /// </summary>
        public void SetI2cAddress(byte i2c_addr)
        {
            nudI2CAddr.Value = i2c_addr;
        }

        /// <summary>
        /// Set on the UI thread by a cancel click, read by the search loop on each pass, and reset
        /// in the completion handler.
        /// </summary>
        bool bCancelSearch;
        /// <summary>
        /// Opens a temporary controller connection by serial number, switches it to I2C, and probes
        /// addresses 1 to 127. The spinner is updated before each probe, so on success it already
        /// shows the found address, and after a full miss it shows 127. Result is true on a find or
        /// a cancel and false on any exception. The connection is closed in every case.
        /// </summary>
        private void SearchI2CWorker_DoWork(System.Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ProbeCallback updateUIDelegate = SetI2cAddress;
            var tempLLControl = new LowLevelControl();
            e.Result = false;
            try
            {
                tempLLControl.Open(Conversions.ToString(e.Argument));
                tempLLControl.CommunicationMode = Com.ValmeRix.Timing.ProgOsc.MCUInterface.F32xMCUCommunication.CommunicationModeType.I2C;
                byte i = 1;

                do
                {
                    // Invoke blocks until the UI thread has applied the value, keeping the spinner
                    // in step with the probe.
                    Invoke(updateUIDelegate, new object[] { i });
                    var foundAddr = devTest(tempLLControl, i);
                    // A cancel also ends the loop with Result true; the completion handler tells
                    // the two apart by checking the flag first.
                    if (foundAddr | bCancelSearch)
                    {
                        e.Result = true;
                        break;
                    }
                    else{
                        // At i = 127 this gives 128, which ends the loop, so the checked cast
                        // never exceeds a byte here.
                        i = checked((byte)(i + 1));
                    }
                }
                while ((i <= 127));
            }
            catch (Exception ex)
            {
                e.Result = false;

            }
            finally
            {
                tempLLControl.Close();

            }
        }

        /// <summary>
        /// The cancel flag is tested before Result because DoWork reports true for a cancel too.
        /// Afterwards the flag is cleared and the inputs locked at start are re-enabled.
        /// </summary>
        private void SearchI2CWorker_RunWorkerCompleted(System.Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (bCancelSearch == true)
            {
                Ll_I2cSearch.Text = "Cancelled";
            }
            else if (Equals(e.Result, true))
            {
                Ll_I2cSearch.Text = "Found";
            }
            else
            {
                Ll_I2cSearch.Text = "Address Not Found";
            }
            bCancelSearch = false;
            btnOK.Enabled = true;
            cmBx_SerialNum.Enabled = true;
            nudI2CAddr.Enabled = true;
        }
        /// <summary>
        /// Switching controller clears any earlier search outcome shown on the link.
        /// </summary>
        private void cmBx_SerialNum_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            Ll_I2cSearch.Text = "I2C Address Search";

        }
        #endregion

        #region Functions

        /// <summary>
        /// Treats an address as occupied only when its register reads vary. If setting the slave
        /// address throws, it returns false at once. Registers 0 to 14 are then read (testTimes 15,
        /// loop bound 14), and reads that are all 0xFF, all 0x00 or all identical return false.
        /// Example: 0x12 read fifteen times leaves allEqual true and returns false, while 0x00 then
        /// 0x01 clears allEqual and returns true. Any read error returns false.
        /// </summary>
        private bool devTest(LowLevelControl llControl, int i)
        {
            bool functionReturnValue;
            try
            {
                llControl.SetI2CSlaveAddress( checked((byte)( i)) );
            }
            catch (Exception ex)
            {
                functionReturnValue = false;
                return functionReturnValue;
            }

            try
            {
                byte foundFF = 0;
                byte found00 = 0;
                bool allEqual = true;
                var prevValue = default(byte);
                byte testTimes = 0xf;
                byte i2;
                var loopTo = checked((byte)(testTimes - 1));
                for (i2 = 0; i2 <= loopTo; i2++)
                {
                    llControl.SetAddress(i2);
                    byte readValue = llControl.Read();
                    if (readValue == 0xff)
                    {
                        foundFF = checked((byte)(foundFF + 1));
                    };
                    if (readValue == 0)
                    {
                        found00 = checked((byte)(found00 + 1));
                    };
                    // The i2 <= 0 term skips the first read, which has no earlier value to compare
                    // with.
                    if (!(readValue == prevValue | (i2 <= 0)))
                    {
                        allEqual = false;
                    }
                    ;
                    prevValue = readValue;
                };
                if ((foundFF == testTimes) | (found00 == testTimes) | allEqual)
                {
                    functionReturnValue = false;
                    return functionReturnValue;
                }
                functionReturnValue = true;
            }
            catch (Exception ex)
            {
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        #endregion
    }
}
