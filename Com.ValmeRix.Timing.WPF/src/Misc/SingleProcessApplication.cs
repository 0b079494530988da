/*
 * Enforces a single running instance of the application. App_Is_Already_Running tries a
 * SingleInstanceLock keyed by Unique_App_ID. When that lock fails, Stop_If_Already_Running finds
 * other processes with the same name and may ask the user whether to stop them. It then closes or
 * kills them and retries the lock using Timeout. If the user declines, or no matching process is
 * found while the lock is still held elsewhere, it shows switch instructions and calls
 * AppExit.Exit.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Threading;
	using A;
	using Com.ValmeRix.Timing.WPF.Controls;
	using Com.ValmeRix.Timing.WPF.Windows;

	public class SingleProcessApplication
	{
		public enum LockResult
		{
			Cancelled
			,Failure
			,Success
		}

		public enum LockMode
		{
			ReturnImmediately
			,UseTimeoutNoStatusWindow
		}

		public string		App_Name;

		public string		Unique_App_ID = AppInfo.Id_Prefix + "C0F7F7D1-67CF-495C-9BC1-6D4DA6710625" + AppInfo.Product_Name;

		public string		Process_Name = "";

		/// <summary>
		/// Left at its default of zero unless set, in which case the retry after killing waits no
		/// time.
		/// </summary>
		public TimeSpan		Timeout;

		/// <summary>
		/// How long to wait for each process to exit after its main window is asked to close.
		/// </summary>
		public TimeSpan		Kill_Cycle_Timeout = new TimeSpan(0, 0, 3);

		public string		Switch_Instructions;

		/// <summary>
		/// Set true just before the lock is retried after killing, and reset at the end of
		/// Stop_If_Already_Running.
		/// </summary>
		internal bool					Killing_Running_Instance;

		private SingleInstanceLock				instance_lock;

		/***************************************************************************************************/

		public SingleProcessApplication()
		{
			App_Name = AppInfo.Product_Name;
			
			Switch_Instructions = @"Click OK to close Application1 and launch a new instance."
				+ AppInfo.Product_Name
				+ @"Click Cancel to switch to the Application1 window.";
		}

		/// <summary>
		/// Success means this instance now holds the lock, so no other instance holds it. The lock
		/// object is created once and reused on later calls. An immediate attempt comes first. In
		/// ReturnImmediately mode the second attempt also waits zero time; otherwise it waits
		/// Timeout.
		/// </summary>
		public LockResult App_Is_Already_Running(LockMode Mode)
		{
			if(this.instance_lock == null)
			{
				this.instance_lock = new SingleInstanceLock(Unique_App_ID); 
			}
			
			if(this.instance_lock.Try_Lock(0))
			{
				return LockResult.Success;
			}

			TimeSpan spanTimeout = Mode == LockMode.UseTimeoutNoStatusWindow ? Timeout : new TimeSpan(0);

			if (this.instance_lock.Try_Lock(spanTimeout))
			{
				return LockResult.Success;
			}

			return LockResult.Failure;
		}

		/*****************************************************/

		public void Stop_If_Already_Running(LockMode mode)
		{
			Stop_If_Already_Running(mode, true, true);
		}

		public void Stop_If_Already_Running(LockMode mode, bool prompt_to_kill, bool inform_user_on_success)
		{
			Killing_Running_Instance = false;

			if(App_Is_Already_Running(mode) == LockResult.Success)
			{
				return;
			}

			List<Process>		processes_already_running = App_List_Of_Already_Running();

			if(processes_already_running.Count > 0)
			{
				// When no prompt is wanted, the answer is treated as Yes, so running instances are
				// stopped without asking.
				MessageWindow.ResultID		result = prompt_to_kill
					? MessageWindow.Do_Show_Dialog
						(
							MessageWindow.MessageButtons.YesNo 
							,DialogPictureID.Alert 
							,@"An instance of " + App_Name + @" is already running." 
							,App_Name + @" Already Running"
							,""
						)
					: MessageWindow.ResultID.Yes;

				if(result == MessageWindow.ResultID.No)
				{
					Show_Switch_Help_And_Exit();
				}
				else
				{
					foreach(Process process in processes_already_running)
					{
						Logger.Log_Info(@"Killing Process ID {0}, Name {1}", process.Id, process.ProcessName);

						// Each process is first asked to close its main window and given
						// Kill_Cycle_Timeout to exit. Kill is called only if it did not exit in
						// that time or an exception was thrown along the way.
						Boolean		killing = false;

						try
						{
							Logger.Log_Info(@"Closing main window ...");
							
							process.CloseMainWindow();
							
							killing = Wait_For_Kill(process);
						}
						catch(Exception Ex)
						{
							Logger.Log_Exception(Ex);
						}

						if(!killing)
						{
							try
							{
								Logger.Log_Info(@"Calling Kill() ...");
							
								process.Kill();
							}
							catch(Exception Ex)
							{
								Logger.Log_Exception(Ex);
							}
						}
					}

					// Pauses one second after the kills, then retries the lock, waiting up to
					// Timeout, before reporting success or giving up with an exit.
					Thread.Sleep(1000);

					Killing_Running_Instance = true;

					if(App_Is_Already_Running(SingleProcessApplication.LockMode.UseTimeoutNoStatusWindow) == LockResult.Success)
					{
						if(inform_user_on_success)
						{
							MessageWindow.Do_Show_Dialog
								(
									MessageWindow.MessageButtons.OK 
									,DialogPictureID.Info 
									,@"The open process of " + App_Name + @" has been stopped."
									,App_Name + @" Instance Stopped"
									,""
								);
						}
					}
					else
					{
						MessageWindow.Do_Show_Dialog
							(
									MessageWindow.MessageButtons.OK 
									,DialogPictureID.Critical 
									,@"Could not close the previously running instance of " + App_Name 
										+ @". The problem may be hidden from the user by some process. Please try closing it via Task Manager or some other means."
									,App_Name + @" Cannot Start"
									,""
							);

						AppExit.Exit();
					}
				}
			}
			else
			{
				Show_Switch_Help_And_Exit();
			}

			Killing_Running_Instance = false;
		}

		/// <summary>
		/// Matches processes by name after stripping ".vshost" from both names, so "Foo.vshost" and
		/// "Foo" count as the same program. The current process is excluded by Id. An empty
		/// Process_Name means the current process's own name is used.
		/// </summary>
		public List<Process> App_List_Of_Already_Running()
		{
			List<Process>				result = new List<Process>();

			Process						this_instance = Process.GetCurrentProcess();

			String						our_process_name = Process_Name;
			
			if(Process_Name == "")
			{
				our_process_name = this_instance.ProcessName;
			}
			
			our_process_name = our_process_name.Replace(@".vshost", "");

			Process[]					processes = Process.GetProcesses();

			foreach(Process process in processes)
			{
				Logger.Log_Info(@"Process: {0}", process);

				if(!(process.Id == this_instance.Id))
				{
		            if(process.ProcessName.Replace(@".vshost", "") == our_process_name)
					{
						result.Add(process);
					}
				}
			}

			return result;
		}

		public void Show_Switch_Help_And_Exit()
		{
			MessageWindow.Do_Show_Html_Dialog
				(
					MessageWindow.MessageButtons.OK 
					,DialogPictureID.Alert 
					,App_Name + @" is already running. " + Switch_Instructions 
					,App_Name + @" Already Running"
					,""
				);

				AppExit.Exit();
		}

		/// <summary>
		/// Polls HasExited every 250 ms until the deadline. With the default 3 seconds that is
		/// about a dozen checks. Exceptions from the polling propagate to the caller's catch.
		/// </summary>
		private bool Wait_For_Kill(Process process)
		{
			Logger.Log_Info(@"Process {0}: Wait_For_Kill() ...", process.Id);

			DateTime		T0 = DateTime.Now.Add(Kill_Cycle_Timeout);

			while(true)
			{
				if(process.HasExited)
				{
					Logger.Log_Info(@"The process exited.");

					return true;
				}
				if(DateTime.Now >= T0)
				{
					Logger.Log_Info(@"The process did not exit before timeout.");

					return false;
				}

				Logger.Log_Info(@"Waiting...");

				Thread.Sleep(250);
			}
		}
	}
}
