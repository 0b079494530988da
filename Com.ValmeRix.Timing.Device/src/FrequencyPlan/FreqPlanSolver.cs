/*
 * Runs one frequency-plan solve per solver instance. Solve calls the subclass's Do_Solve and then
 * Validate, which throws if Do_Validate reported any error. Whatever Solution the subclass set is
 * stored on the design even after a failure, with the error message attached. Extra_Calc and the
 * timing and version stamps are applied whenever a Solution exists. The exception is rethrown only
 * after request-end logging. The debug helpers send formatted text to the timing log and to the
 * DebugMessage event, and shorten long lists to their first and last five entries.
 */
using QuotientFilter = A.FidSolveOrder;
using static Com.ValmeRix.Timing.StringFormat;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Numerics;

using A;

using MathNet.Numerics.LinearAlgebra.Complex32;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	public abstract partial class FreqPlanSolver<TDesign, TPowerSet, TSolution, TOfflineDUT>
		: IFreqPlanSolver, IFreqPlanSolverWithDebug
		where TDesign : ISingleDeviceDesignWithPlan
		where TPowerSet : class, IEstimatedPowerSet
			where TSolution : FreqPlan<TDesign, TPowerSet, TOfflineDUT>
		where TOfflineDUT : IOfflineDUT // describes the offline DUT type we can do power estimation on
	{
		#region Debug
		public event EventHandler<FreqPlanSolverDebugMessageEventArgs> DebugMessage;
		#endregion Debug

		#region I/O
		public TDesign Design { get; private set; }
		public TSolution Solution { get; protected set; }
		IFreqPlan IFreqPlanSolver.Solution => Solution;
		#endregion I/O

		#region Constructor
		public FreqPlanSolver (TDesign design)
		{
			Design = design;
		}
		#endregion Constructor

		#region Entry Point
		public void Solve ()
		{
			// A solver is single-use: a second call throws before any logging or solving happens.
			if (solve_method_has_been_called)
				throw new Exception (L.TX (28218, "FreqPlanSolver.Solve <= solve method already called"));

			solve_method_has_been_called = true;

			L.TR (28366, "=".Repeat (8) + " FreqPlanSolver{0}.{1} BEGIN " + "=".Repeat (8), GetHashCode (), Design.Part_Name);
			TimingLogger.OnRequestStart (LogSource.FreqPlan, null, L.TX (28453, "SolveFrequencyPlan|device={0}"), Design.Part_Name);
			var elapsed = new Sw ();
			Exception exception = null;
			try
			{
				// Do_Solve is expected to set Solution, and Validate runs only if Do_Solve returns
				// without throwing.
				Do_Solve ();
				Validate ();
			}
			catch (Exception exc)
			{
				exception = exc;
				// With no Solution object there is nowhere to record the error, so only a log line
				// is written.
				if (Solution != null)
				{
					Solution.Error = exc.GetMessageEx ();
					TimingLogger.OnMiscMessage (LogSource.FreqPlan, null, L.TX (28514, "Error creating freq plan: ") + exc.GetMessageEx ());
				}
				else
					L.TE (28545, "Solution exsits, but has no error message.");
			}

			// Design.Plan is assigned even after a failure, so it can be null or a plan whose
			// Error is set.
			Design.Plan = Solution;
			if (Solution != null)
			{
				// Extra_Calc runs whenever a Solution exists, including after a failed solve or
				// validation.
				Extra_Calc ();

				Solution.Elapsed = elapsed.Elapsed;
				Solution.Timestamp = DateTime.Now;
				Solution.Algo_Version = Get_Version ();
				Solution.Creator = Package.Version;
			}

			TimingLogger.OnRequestEnd (LogSource.FreqPlan, null, false, L.TX (28705, "SolveFrequencyPlan"));
			L.TR (28776, "=".Repeat (8) + " FreqPlanSolver{0}.{1} END " + "=".Repeat (8), GetHashCode (), Design.Part_Name);

			// The caller still sees the failure, but only after the plan has been stored on the
			// design and the END log line has been written.
			if (exception != null)
			{
				L.TE_Exception (exception, L.TX (28859, "Exception occurred in frequency plan solver"));
				throw exception;
			}
		}
		#endregion Entry Point

		#region Default properties to arbitrary values (obsolete path)
		protected virtual void Override_Properties ()
		{
			if (Design.Planner_Config == null)
				return;

			// planner configs can also be automatically generated
			// in this case we may want to disable most of the default overrides
			if (((object) Design as ISingleDeviceDesignWithPlanInternal).Creating_Solver_To_Fetch_Planner_Config_Defaults > 0)
				return;

			// An override is applied only if it is enabled, has a value and names a member found
			// by reflection. A ClockFrequency value is unwrapped to its Frequency first. If
			// setting one member fails, the error is logged and reported, and the loop continues
			// with the next override.
			using (var e = Design.Planner_Config.Overrides.GetEnumerator ())
				while (e.MoveNext ())
				{
					var o = e.Current;
					if (o.Enabled && o.Value != null)
						if (this.Get_Reflected_Member (o.ID.ToString ()) != null)
							try
							{
								var value = o.Value is ClockFrequency ? (o.Value as ClockFrequency).Frequency : o.Value;
								this.Set_Reflected_Member (o.ID.ToString (), value);
							}
							catch (Exception exc)
							{
								L.TE (28898, "frequency plan: unable to set property {0}, error: {1}", o.ID, exc.Message);
								OnDebugMessage (L.TX (29003, "unable to set [{0}] to {1}, error: {2}"), o.ID, o.Value_String, exc.Message);
							}
				}
		}
		#endregion

		#region Subclass API
		protected abstract int Get_Version ();
		protected abstract void Do_Solve ();
		protected virtual void Extra_Calc () { }
		protected virtual void OnDebugMessage (string fmt, params object[] args)
		{
			// Each message goes to the timing log first and then to any DebugMessage subscribers.
			var message = Invariant (fmt, args);
			TimingLogger.OnMiscMessage (LogSource.FreqPlan, null, message);
			DebugMessage?.Invoke (this, new FreqPlanSolverDebugMessageEventArgs { Message = message });
		}
		#endregion

		#region Debug Helpers
		/// <summary>
		/// When true, the list helpers print every entry instead of only the first five and the
		/// last five.
		/// </summary>
		public static bool Debug_All_Common_MQs = false;
		void IFreqPlanSolverWithDebug.OnDebugMessage (string fmt, params object[] args) => OnDebugMessage (fmt, args);
		void IFreqPlanSolverWithDebug.Debug_Multiple_Group (MultipleGroup g) => Debug_Multiple_Group (g);
		void IFreqPlanSolverWithDebug.Debug_Quotients (ClockCommonQuotients qs, QuotientFilter filter, bool list_clocks, string explain_fmt, params object[] explain_args) => Debug_Quotients (qs, filter, list_clocks, explain_fmt, explain_args);
		void IFreqPlanSolverWithDebug.Debug_Multiples (MultipleGroupList groups, bool list_clocks, string explain_fmt, params object[] explain_args) => Debug_Multiples (groups, list_clocks, explain_fmt, explain_args);
		protected void Debug_Multiples (MultipleGroupList multiple_groups, bool list_clocks, string explain_fmt, params object[] explain_args)
		{
			OnDebugMessage (L.TX (29068, "***** created {0} multiples because {1}"), multiple_groups.Count, Invariant (explain_fmt, explain_args));

			if (multiple_groups.Count == 0)
				return;

			var printed_skipped_message = false;
			for (var i = 0; i < multiple_groups.Count; ++i)
			{
				// With 12 groups, indices 0–4 and 7–11 are printed, and 5 and 6 collapse into a
				// single "..." line.
				if (i <= 4 || i >= multiple_groups.Count - 5 || Debug_All_Common_MQs)
				{
					var group = multiple_groups [i];
					OnDebugMessage (L.TX (29091, "  [{0}]: ratio={1}"), i, group.Multiple.ToFreqString ());
					if (list_clocks)
						Debug_Multiple_Group (group);
				}
				else if (!printed_skipped_message)
				{
					OnDebugMessage (L.TX (29116, "  ..."));
					printed_skipped_message = true;
				}
			}
		}
		/// <summary>
		/// Lists the common quotients in the given order, the first five and the last five unless
		/// Debug_All_Common_MQs is set, and with append_stats the clocks they serve.
		/// </summary>
		protected void Debug_Quotients (ClockCommonQuotients quotients, QuotientFilter order, bool append_stats, string prefix, params object[] parameters)
		{
			// With no parameters the prefix is used verbatim, so braces in it are not read as
			// format items.
			var explain = parameters == null || parameters.Length == 0 ? prefix : string.Format (System.Globalization.CultureInfo.InvariantCulture, prefix, parameters);
			OnDebugMessage ("***** created {0} quotients because {1}", quotients.Count, explain);
			var count = quotients.Count;
			long i = 0;
			var printed_skipped_message = false;
			foreach (var quotient in quotients.Enumerate (order))
			{
				if (i <= 4 || i >= count - 5 || Debug_All_Common_MQs)
					OnDebugMessage ("  [{0}]: quotient={1}", i, quotient.ToFreqString ());
				else if (!printed_skipped_message)
				{
					OnDebugMessage ("  ...");
					printed_skipped_message = true;
				}
				++i;
			}
			// The clocks of the whole quotient set are listed once, after all quotients.
			if (append_stats)
				foreach (var clock in quotients.Clocks)
					OnDebugMessage ("    {0}", clock.ToStringWithLabel ());
		}
		protected void Debug_Multiple_Group (MultipleGroup group)
		{
			foreach (var clock in group.Clocks)
				OnDebugMessage (L.TX (29129, "    {0}"), clock.ToStringWithLabel ());
		}
		#endregion Debug Helpers

		#region Helpers
		void Validate ()
		{
			var errors = new A.MultiLineText ();
			Do_Validate (errors);
			// Any line added by Do_Validate makes the plan unrealizable, and the exception carries
			// every collected line.
			if (errors.Count > 0)
				throw new FrequencyPlanUnrealizableException (L.TX (29206, "Invalid clock combination"), errors);
		}

		protected abstract void Do_Validate (A.MultiLineText errors);

		private bool solve_method_has_been_called;
		#endregion Helpers
	}

	public class FreqPlanSolverDebugMessageEventArgs : EventArgs
	{
		public string Message;
	}
}
