/*
 * Burns a device's non-volatile memory through a field programmer, leaving the actual scan, burn
 * and power-up steps to subclasses. The public Scan, Burn and power methods drive the programmer's
 * LEDs and DUT power through APIW.FP. The async variants wrap the same synchronous methods in a
 * task through the task helper. Subclasses report back through protected raise helpers that fire
 * the message, progress, scan-completed and before-burn events. APIW must be set before any of
 * these methods or Target is used, since each one dereferences it.
 */
using System;
using System.Threading.Tasks;
using StringHelpers = Com.ValmeRix.Timing.StringHelper;
using TaskHelpers = A.TaskHelper;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// The constraints tie all four type parameters together: TAPIWrapper must be a
	/// FieldProgrammerOrEVBAPIWrapper built over the same TDeviceAPI and TDUT that the class itself
	/// is closed over.
	/// </summary>
	public abstract class FieldProgrammerNVMBurner <TDesign, TAPIWrapper, TDeviceAPI, TDUT>
        where TDesign : Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan
        where TAPIWrapper : FieldProgrammerOrEVBAPIWrapper <TDeviceAPI, TDUT>
        where TDeviceAPI : class, Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI
        where TDUT : class, Com.ValmeRix.Timing.Device.IO.IDUT
	{
		#region Event args sub-classes --------------------------------------------------------

		public class ScanCompletedEventArgs : EventArgs
		{
			public readonly FieldProgrammerDeviceAPI API;
            public ScanCompletedEventArgs(FieldProgrammerDeviceAPI api) { this.API = api; }
        }

        public class MessageEventArgs : EventArgs
        {
            public String Message;
        }

        public class ProgressBarStartEventArgs : EventArgs
        {
            public int Maximum;
            public int Minimum;
        }

        public class ProgressBarUpdateEventArgs : EventArgs
        {
            public int Position;
        }

        public class ProgressBarEndEventArgs : EventArgs
        {
        }

        /// <summary>
        /// Deriving from CancelEventArgs gives handlers a Cancel flag, but nothing in this class
        /// reads it. A subclass that raises OnBeforeBurn decides what a set Cancel means.
        /// </summary>
        public class BeforeBurnEventArgs : System.ComponentModel.CancelEventArgs
        {
        }

		#endregion Event args sub-classes -----------------------------------------------------

		#region Event sets --------------------------------------------------------------------

        public event EventHandler <ScanCompletedEventArgs> ScanCompleted;
        public event EventHandler <MessageEventArgs> Message;
        public event EventHandler <ProgressBarStartEventArgs> ProgressBarStart;
        public event EventHandler <ProgressBarUpdateEventArgs> ProgressBarUpdate;
        public event EventHandler <ProgressBarEndEventArgs> ProgressBarEnd;
        public event EventHandler <BeforeBurnEventArgs> BeforeBurn;

        #endregion Event sets -----------------------------------------------------------------

        #region Public properties -------------------------------------------------------------

        public String Project_File;
        public String NVM_File;
        public TDesign Design;
        [Serializable]
        public enum DataSource
        {
            DesignObject, ProjectFile, NVMFile
        }
        /// <summary>
        /// Nothing in this class reads Data_Source or the three source fields above it; subclasses
        /// interpret them.
        /// </summary>
        public DataSource Data_Source;
        public TAPIWrapper APIW;

        public Com.ValmeRix.Timing.Device.IO.FieldProgrammerInterfacePrefs 
            FP_Prefs = new Com.ValmeRix.Timing.Device.IO.FieldProgrammerInterfacePrefs ();

        /// <summary>
        /// Burn never calls this check, so callers are expected to ask it before starting a burn.
        /// </summary>
        public abstract bool Is_Ready_For_Burn (bool ignore_data_source_state = false);

        #endregion Public properties ----------------------------------------------------------

        #region Public property-property shortcuts -------------------------------------------

        /// <summary>
        /// The setters are protected, so only subclasses update this state and the label strings
        /// below.
        /// </summary>
        public Com.ValmeRix.Timing.Device.IO.FieldProgrammer.SocketAndDUTState 
            Socket_State { get; protected set; }

        /// <summary>
        /// This is read through APIW.FP on every access and throws a NullReferenceException if APIW
        /// has not been assigned.
        /// </summary>
        public Com.ValmeRix.Timing.Device.IO.FieldProgrammerTarget Target { get { return this.APIW.FP.Target; } }

        public String Mode_Label { get; protected set; }

        public String Design_ID_Label { get; protected set; }

        public String NVM_Label { get; protected set; }

        #endregion Public property-property shortcuts ---------------------------------------------------

        #region Task and work methods ---------------------------------------------------------

        private void Do_Power_Up_And_Configure () { this.Power_Up_And_Configure(); }
        /// <summary>
        /// Neither Scan nor Scan_Async raises ScanCompleted itself; Do_Scan has to call
        /// OnScanCompleted.
        /// </summary>
        public async Task Scan_Async () { await TaskHelpers.Task_Factory__Start_New__For_Synchronous_Execution (new Action (this.Do_Scan)); }
        public void Scan () { this.Do_Scan (); }

        private void Do_Power_Down () { this.Power_Down (); }
        public async Task Burn_Async () { await TaskHelpers.Task_Factory__Start_New__For_Synchronous_Execution (new Action (this.Burn)); }
        /// <summary>
        /// Sets the busy LED and clears pass/fail before Do_Burn, so a stale result is not shown
        /// during the burn. On an exception it sets the fail LED and rethrows with a bare throw,
        /// which keeps the original stack trace. The finally block returns the LED to ready whether
        /// the burn passed or failed.
        /// </summary>
        public void Burn ()
        {
            try
            {
                this.APIW.FP.Set_LED_Busy ();
                this.Clear_Pass_Fail_LED ();
                this.Do_Burn ();
                this.APIW.FP.Set_LED_Pass ();
            }
            catch
            {
                this.APIW.FP.Set_LED_Fail ();
                throw;
            }
            finally
            {
                this.APIW.FP.Set_LED_Ready (false);
            }
        }

        public void Clear_Pass_Fail_LED () { this.APIW.FP.Clear_LED_Pass_Fail (); }
        public async Task Power_Up_And_Configure_Async () { await TaskHelpers.Task_Factory__Start_New__For_Synchronous_Execution (new Action (this.Do_Power_Up_And_Configure)); }

        public async Task Power_Down_Async () { await TaskHelpers.Task_Factory__Start_New__For_Synchronous_Execution (new Action (this.Do_Power_Down)); }
        /// <summary>
        /// Turns DUT power off by passing false as the first argument; the second false argument is
        /// passed through unchanged.
        /// </summary>
        public void Power_Down () { this.APIW.FP.Set_DUT_Power (false, false); }

        #endregion Task and work methods ---------------------------------------------------------

        #region Private methods ---------------------------------------------------------------

        protected abstract void Do_Scan ();
        protected abstract void Do_Burn ();
        public abstract void Power_Up_And_Configure ();

        protected virtual void OnScanCompleted ()
		{
		    // Copying the delegate into a local first means a handler removed after the null check
		    // cannot cause a null invocation.
		    EventHandler <ScanCompletedEventArgs> ev = this.ScanCompleted;
		    if (ev != null)
		    {
		        // Handlers receive the wrapper's API_FP object and read it through e.API.
		        var e = new ScanCompletedEventArgs (this.APIW.API_FP);
		        ev (this, e);
		    }
		}

        protected virtual void OnMessage (
            String fmt, params object [] args)
        {
            EventHandler <MessageEventArgs> ev = this.Message;
            if (ev != null)
            {
                // The message text is only formatted when at least one handler is subscribed, so
                // unheard messages cost nothing.
                var e = new MessageEventArgs ()
                {
                    Message = StringHelpers.Format_Safe (fmt, args)
                };
                ev (this, e);
            }
        }

        protected void OnProgressBarStart (
            int min_value, int max_value)
        {
            EventHandler <ProgressBarStartEventArgs> ev = this.ProgressBarStart;
            if (ev != null)
            {
                ProgressBarStartEventArgs e = new ProgressBarStartEventArgs ()
                {
                    Minimum = min_value,
                    Maximum = max_value
                };
                // The three progress events pass null as the sender, unlike the other events, so
                // their handlers must not rely on sender.
                ev (null, e);
            }
        }

        protected void OnProgressBarUpdate (
            int position)
        {
            EventHandler <ProgressBarUpdateEventArgs> ev = this.ProgressBarUpdate;
            if (ev != null)
            {
                ProgressBarUpdateEventArgs e = new ProgressBarUpdateEventArgs ()
                {
                    Position = position
                };
                ev (null, e);
            }
        }

        protected void OnProgressBarEnd ()
        {
            EventHandler <ProgressBarEndEventArgs> ev = this.ProgressBarEnd;
            if (ev != null)
            {
                ProgressBarEndEventArgs e = new ProgressBarEndEventArgs ();
                ev (null, e);
            }
        }

        /// <summary>
        /// The caller creates the args and passes them in, so after the handlers run it can read
        /// whether any handler set Cancel.
        /// </summary>
        protected virtual void OnBeforeBurn (BeforeBurnEventArgs e)
        {
            EventHandler <BeforeBurnEventArgs> ev = this.BeforeBurn;
            if (ev != null)
            {
                ev (this, e);
            }
        }

        #endregion Private methods ------------------------------------------------------------
    }
}
