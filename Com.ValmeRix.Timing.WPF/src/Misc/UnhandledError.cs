/*
 * Routes process-wide exceptions to a fatal error dialog. Register hooks AppDomain and dispatcher
 * unhandled exceptions, unless the app runs from the repository and no_catch_if_under_repo is
 * true. It always hooks first-chance exceptions, which are logged only when the app runs from the
 * repository. Each unhandled error is logged and then shown in the dialog through the UI thread. A
 * BeforeDisplay subscriber can set Handled to suppress the dialog. When auto exit applies,
 * BeforeExit fires just before AppEnvironment.Exit.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.ExceptionServices;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using Log = Com.ValmeRix.Timing.Misc.Log;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	public static class UnhandledError
	{
		
		public class ExceptionEventArgs : EventArgs
		{
			
			public Exception Exception;
			
		}
		
		public class BeforeDisplayEventArgs : ExceptionEventArgs
		{
			
			public bool Handled;
			
		}
		
		public class BeforeExitEventArgs : ExceptionEventArgs
		{
			
		}
		
		public static event EventHandler<BeforeDisplayEventArgs> BeforeDisplay;
		
		public static event EventHandler<BeforeExitEventArgs> BeforeExit;
		
		public static bool Is_Registered { get; private set; }
		
		/// <summary>
		/// This is read each time an unhandled error arrives, not when Register runs.
		/// </summary>
		public static bool Auto_Exit = true;
		
		public static string Error_Lines;

		public static void Register(bool no_catch_if_under_repo = true)
		{
			// Repeated calls return here, so no handler is attached twice.
			if (Is_Registered)
				return;
			// For example, when running from the repository with the default argument, the
			// unhandled-exception hooks are skipped; passing false attaches them anyway.
			if (!AppEnvironment.Is_Running_From_Repo || !no_catch_if_under_repo)
			{
				Log.Info("Catching unhandled exceptions");
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				// Register needs Application.Current to exist, because it subscribes to that
				// application's dispatcher event.
				Application.Current.DispatcherUnhandledException += New_DispatcherUnhandledException;
			}
			Log.Info("Catching first-chance exceptions");
			AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
			Is_Registered = true;
		}
		
		private static void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
		{
			if (AppEnvironment.Is_Running_From_Repo)
				Log.Error(e.Exception, "First-Chance Exception");
		}
		
		public static void Show_Dialog(Exception ex, bool auto_exit = true)
		{
			UIUtils.Run_On_UI_Thread_Sync(delegate { _Show_Fatal_Error_Dialog(ex, auto_exit); });
		}
		
		public static void Show_Dialog(string error_msg, bool auto_exit = true)
		{
			Show_Dialog(new Exception(error_msg), auto_exit);
		}
		
		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			var exception = (Exception)e.ExceptionObject;
			Log.Error(exception, "Domain Unhandled");
			Handle_New_Error(exception);
		}

		static void New_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			Log.Error(e.Exception, "Dispatcher Unhandled");
			Handle_New_Error(e.Exception);
			// This is set after the dialog returns, which stops WPF from treating the exception as
			// unhandled when Auto_Exit is false.
			e.Handled = true;
		}

		private static void _Show_Fatal_Error_Dialog(Exception ex, bool auto_exit)
		{
			// A handled BeforeDisplay skips both the dialog and the exit.
			if (_Call_BeforeDisplay(ex).Handled)
				return;

			FatalErrorWindow fatal_exception_dialog = new FatalErrorWindow();
			fatal_exception_dialog.Show_Dialog(ex, SiApp.Engine.Display_Name);
			if (auto_exit)
			{
				_Call_BeforeExit(ex);
				AppEnvironment.Exit();
			}
		}
		
		static BeforeDisplayEventArgs _Call_BeforeDisplay(Exception ex)
		{
			// Copying the delegate into a local keeps the null check and the call on the same
			// subscriber list; sender is null because the class is static.
			var handle = BeforeDisplay;
			var args = new BeforeDisplayEventArgs { Exception = ex };
			if (handle != null)
				handle(null, args);
			return args;
		}
		
		static void _Call_BeforeExit(Exception ex)
		{
			var handle = BeforeExit;
			if (handle != null)
				handle(null, new BeforeExitEventArgs { Exception = ex });
		}

		static void Handle_New_Error(Exception ex)
		{
			Show_Dialog(ex, Auto_Exit);
		}
		
	}
}
