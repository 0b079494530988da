/*
 * Launches external processes with standard output and error redirected and read line by line,
 * handing each line to an optional callback as it arrives. RunAsync returns a task completed from
 * the Exited event, Run blocks until the process exits, and Start returns the running process with
 * its readers already started. RunAsync and Run collect the lines into lists that ProcessResult
 * exposes together with the process and its exit code. Every entry point overwrites
 * UseShellExecute and the redirection flags on the given ProcessStartInfo, because redirection
 * requires the shell to be off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Free.Misc
{
	public static class ProcessRunner {
		public static Task<ProcessResult> RunAsync(ProcessStartInfo startInfo, ProcessOutputCallback outputCallback = null) {
			return RunAsync(startInfo, CancellationToken.None, outputCallback);
		}

		/// <summary>
		/// The task completes from the Exited event once the redirected streams have drained, so
		/// the lists are complete when the result is handed out.
		/// </summary>
		public static Task<ProcessResult> RunAsync(ProcessStartInfo startInfo, CancellationToken cancellationToken, ProcessOutputCallback outputCallback = null) {
			// These settings are written into the caller's object, so the caller sees them after
			// the call.
			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardError = true;
			startInfo.CreateNoWindow = true;
			TaskCompletionSource<ProcessResult> taskCompletionSource = new TaskCompletionSource<ProcessResult>();
			List<string> stdOutBuff = new List<string>();
			List<string> stdErrBuff = new List<string>();
			// EnableRaisingEvents must be true, or Exited never fires and the task never
			// completes.
			Process process = new Process() {
				StartInfo = startInfo,
				EnableRaisingEvents = true
			};
			process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				// A null Data marks the end of the stream and is not recorded.
				if (e.Data != null) {
					outputCallback?.Invoke(ProcessOutputStream.WZ, e.Data);
					stdOutBuff.Add(e.Data);
				}
			};
			process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				if (e.Data != null) {
					outputCallback?.Invoke(ProcessOutputStream.ZZ, e.Data);
					stdErrBuff.Add(e.Data);
				}
			};
			process.Exited += delegate {
				process.WaitForExit();
				// TrySetResult does nothing if cancellation has already completed the task, so the
				// first outcome wins.
				taskCompletionSource.TrySetResult(new ProcessResult(process, stdOutBuff, stdErrBuff));
			};
			// Cancelling only asks the main window to close. A process without a window may keep
			// running after the task reports cancelled.
			// This throws before Start when the token is already cancelled, so no process is
			// launched.
			cancellationToken.ThrowIfCancellationRequested();
			cancellationToken.Register(delegate {
				_ = taskCompletionSource.TrySetCanceled();
				process.CloseMainWindow();
			});
			// Start returns false when no new process resource is started, and the task is then
			// faulted.
			if (!process.Start()) {
				_ = taskCompletionSource.TrySetException(new InvalidOperationException(UPL.ZZ(5950)));
			}
			// Asynchronous reading can begin only after Start; without these calls the handlers
			// above receive nothing.
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			return taskCompletionSource.Task;
		}

		public static ProcessResult Run(ProcessStartInfo startInfo, ProcessOutputCallback outputCallback = null) {
			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardError = true;
			startInfo.CreateNoWindow = true;
			List<string> stdOutBuff = new List<string>();
			List<string> stdErrBuff = new List<string>();
			Process process = new Process
			{
				StartInfo = startInfo,
				EnableRaisingEvents = true
			};
			process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				if (e.Data != null)
				{
					outputCallback?.Invoke(ProcessOutputStream.WZ, e.Data);
					stdOutBuff.Add(e.Data);
				}
			};
			process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				if (e.Data != null)
				{
					outputCallback?.Invoke(ProcessOutputStream.ZZ, e.Data);
					stdErrBuff.Add(e.Data);
				}
			};
			if (!process.Start())
			{
				new InvalidOperationException(UPL.ZZ(5950));
			}
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			// WaitForExit with no timeout also waits for the redirected streams to reach end of
			// file, so both lists are complete before the result is built.
			process.WaitForExit();
			return new ProcessResult(process, stdOutBuff, stdErrBuff);
		}

		/// <summary>
		/// Unlike Run and RunAsync, this leaves CreateNoWindow untouched and keeps no output lists.
		/// Lines reach only the callback, and the caller owns the returned process and must wait on
		/// or dispose it.
		/// </summary>
		public static Process Start(ProcessStartInfo startInfo, ProcessOutputCallback outputCallback = null) {
			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardError = true;
			Process process = new Process
			{
				StartInfo = startInfo,
				EnableRaisingEvents = true
			};
			process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				if (e.Data != null)
				{
					outputCallback?.Invoke(ProcessOutputStream.WZ, e.Data);
				}
			};
			process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) {
				if (e.Data != null)
				{
					outputCallback?.Invoke(ProcessOutputStream.ZZ, e.Data);
				}
			};
			if (!process.Start()) {
				new InvalidOperationException(UPL.ZZ(5950));
			}
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			return process;
		}

		public static Task<ProcessResult> RunAsync(string fileName, ProcessOutputCallback outputCallback = null) {
			return ProcessRunner.RunAsync(new ProcessStartInfo(fileName), outputCallback);
		}

		public static Task<ProcessResult> RunAsync(string fileName, string arguments, ProcessOutputCallback outputCallback = null) {
			return ProcessRunner.RunAsync(new ProcessStartInfo(fileName, arguments), outputCallback);
		}

		/// <summary>
		/// The credentials travel in the ProcessStartInfo, and RunAsync then forces the remaining
		/// start settings as it does for any other call.
		/// </summary>
		public static Task<ProcessResult> RunAsync(string fileName, string userName, System.Security.SecureString password, string domain, ProcessOutputCallback outputCallback = null) {
			ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName)
			{
				UserName = userName,
				Password = password,
				Domain = domain,
				UseShellExecute = false
			};
			Task<ProcessResult> task = ProcessRunner.RunAsync(processStartInfo, outputCallback);
			return task;
		}

		public static Task<ProcessResult> RunAsync(string fileName, string arguments, string userName, System.Security.SecureString password, string domain, ProcessOutputCallback outputCallback = null) {
			return ProcessRunner.RunAsync(new ProcessStartInfo(fileName, arguments)
			{
				UserName = userName,
				Password = password,
				Domain = domain,
				UseShellExecute = false
			}, outputCallback);
		}
	}

	public class ProcessResult
	{
		private readonly Process _process;

		/// <summary>
		/// These hold the same list instances the output handlers filled, not copies.
		/// </summary>
		private readonly List<string> _standardOutput;

		private readonly List<string> _standardError;

		public Process Process => _process;

		public List<string> StandardOutput => _standardOutput;

		public List<string> StandardError => _standardError;

		/// <summary>
		/// Read live from the process on each access rather than stored.
		/// </summary>
		public int ExitCode => Process.ExitCode;

		public ProcessResult(Process process, List<string> standardOutput, List<string> standardError)
		{
			this._process = process;
			this._standardOutput = standardOutput;
			this._standardError = standardError;
		}
	}
}
