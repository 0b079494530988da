/*
 * Shows a one-line summary of the format shared by a group of clock outputs and opens the full
 * format editor on demand. Every Bind overload ends in the array version, which records the design
 * and outputs, attaches listeners to the format and to each output, and evaluates the caption. A
 * mode or frequency change on any output, or any format property change, re-evaluates the caption.
 * The editor itself is bound just before each popup.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    ///  Represents a caption control that displays a summarized value of a device clock config 
    ///  and can popup a modal window with complete settings when clicked or after a picker button is pressed. 
    /// </summary>
    public class Si538xClockOutputFormatPopupEdit : PopupEditControlWithManager<Si538xClockOutputFormatControl>, ISi538xBindClock, IBindClock<Si538xDesign>
    {
        private Si538xClockOutputConfig[] Outputs;
        /// <summary>
        /// The format is read from the first output, so Bind needs at least one; it is handed to
        /// the editor as the shared format.
        /// </summary>
        private Si538xClockOutputFormat Format => Outputs[0].Format;
        private Si538xDesign Design;

        /// <summary> Default constructor. </summary>
        public Si538xClockOutputFormatPopupEdit()
        {
            this.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
        }

        public void Bind( Si538xDesign design, string clock_name )
        {
            Bind( design, new string[] { clock_name } );
        }

        public void Bind( Si538xDesign design, params string[] clock_names )
        {
            Bind( design, design.Config.Outputs.Find_By_Names( clock_names ) );
        }

        public void Bind( Si538xDesign design, params Si538xClockOutputConfig[] all_outputs )
        {
            Design = design;
            Outputs = all_outputs;
            WeakPropertyChangedListener.Create( Format, Format_PropertyChanged );
            foreach ( var output in all_outputs )
                WeakPropertyChangedListener.Create( output, Output_PropertyChanged );
            Evaluate();
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName == ClockConfig.Mode_Key || e.PropertyName == ClockFrequency.Frequency_Key )
                Evaluate();
        }

        private void Format_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Evaluate();
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            // Binding here before each popup gives the editor the current design, format and
            // outputs whenever it opens.
            Manager.Control.Bind( Design, Format, Outputs );
        }

        private void Evaluate()
        {
            // If all outputs are Unused the control shows N/C, is disabled and never flags missing
            // input; e.g. outputs {Unused, active} count one in use and show the format text, or
            // Off.
            if ( Outputs.Count( output => output.Mode != ClockConfigMode.Unused ) > 0 )
            {
                Caption = Format.Mode == OutputModeID.Off ? "Off" : Format.ToString();
                Input_Needed = !Format.Is_Valid;
                IsEnabled = true;
            }
            else
            {
                Caption = "N/C";
                IsEnabled = false;
                Input_Needed = false;
            }
        }

        #region Interface Implementations

        /// <summary>
        /// Exposes the control's own Tag through the interface.
        /// </summary>
        object IBindClock<Si538xDesign>.Tag { get => Tag; set => Tag = value; }

        #endregion
    }
}
