/*
 * Two small status controls. FieldProgrammerDesignDRCResult shows a design rule check outcome,
 * either a pass label or an error link that opens the full messages in a dialog.
 * FieldProgrammerDesignIDControl shows a design's ID with a fallback text. Update_With_DRC can
 * compute the frequency plan first, then runs the check; both run on background tasks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public partial class FieldProgrammerDesignDRCResult : UserControl
    {
        #region Public Constructors
        public FieldProgrammerDesignDRCResult()
        {
            InitializeComponent();
            // In the designer, a sample passed state is shown and Clear is skipped.
            if (UIUtils.Is_Design_Time(this))
            {
                Update_With_Error("No Errors");
                return;
            }

            Clear();
        }
        #endregion

        #region Public Methods
        public async Task<bool> Update_With_DRC(ISingleDeviceDesignWithPlan design, bool calc_plan)
        {
            if(calc_plan)
            {
                try
                {
                    // Exceptions from plan computation are swallowed; the following check reports
                    // the problem instead.
                    await Task.Run(() => { design.Compute_Freq_Plan(); });
                }
                catch
                {
                    //drc takes care of failures
                }
            }

            // When awaited from the UI thread, the continuation comes back to it, so Status and
            // Errors are updated there.
            DesignCheckResult r = await Task.Run(() => { return design.Check(DeviceTarget.Final); });
            if (r.Num_Errors == 0)
                Update_With_Error(string.Empty);
            else
                Update_With_Error(string.Join(Environment.NewLine, r.Errors()));
            // Returns true only when the check found zero errors.
            return r.Num_Errors == 0;
        }

        /// <summary>
        /// Status text is always set to "Passed" but is shown only when the message is empty or
        /// whitespace. Any other message hides Status and shows the Errors link. Example: an empty
        /// string shows "Passed".
        /// </summary>
        public void Update_With_Error(string dialog_error_msg)
        {
            dialog_errors = dialog_error_msg;
            Status.Text = "Passed";
            bool have = !string.IsNullOrWhiteSpace(dialog_error_msg);
            Errors.SetVisible(have);
            Status.SetVisible(!have);
        }

        public void Clear()
        {
            Status.Text = "Not Yet Checked";
            Status.SetVisible(true);
            Errors.SetVisible(false);
        }
        #endregion

        #region Private Methods
        void Link_Show_Errors_BeforeNavigate(object sender, HyperlinkControl.BeforeNavigateEventArgs e)
        {
            MessageWindow.Do_Show_Error_Dialog(dialog_errors, "Device Design DRC and Calculations");
        }
        #endregion

        #region Private Fields
        string dialog_errors;
        #endregion
    }

    public partial class FieldProgrammerDesignIDControl : UserControl
    {
        #region Public Constructors
        public FieldProgrammerDesignIDControl()
        {
            InitializeComponent();
            Clear();
        }
        #endregion

        #region Public Methods
        public void Set(ISingleDeviceDesign design)
        {
            // A null design gives a null ID, which displays "No Design ID".
            Set(design?.Design_ID);
        }
        public void Set(string design_id)
        {
            Label.Text = string.IsNullOrWhiteSpace(design_id) ? "No Design ID" : design_id;
        }

        public void Clear()
        {
            Label.Text = "Not Yet Checked";
        }
        #endregion
    }
}
