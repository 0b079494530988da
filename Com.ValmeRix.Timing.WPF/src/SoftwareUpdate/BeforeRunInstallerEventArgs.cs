/*
 * Carries the action a BeforeRunInstaller handler may change; Shutdown unless a handler sets
 * otherwise.
 */
using System;

namespace Com.ValmeRix.Timing.WPF.SoftwareUpdate {

	public class BeforeRunInstallerEventArgs : EventArgs {
		public BeforeRunInstallerAction Action = BeforeRunInstallerAction.Shutdown;
	}
}
