/*
 * Keeps an event subscription switched on or off through the element passed in: the constructor
 * hands the conditional wire and unwire steps to UIUtils.Run_Load_Unload. The Wired flag, checked
 * and set under a lock, makes repeated wire or unwire calls do nothing. The generic form holds one
 * target object and applies caller-supplied Wire and Unwire actions to it.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using System;
	using System.Windows;

	public abstract class EventSubscriptionHelper {
		protected bool Wired;
		protected EventSubscriptionHelper(FrameworkElement element) {
			UIUtils.Run_Load_Unload(element, Conditionally_Wire, Conditionally_Unwire);
		}

		protected abstract void Do_Wire();
		protected abstract void Do_Unwire();

		public void Wiredown() {
			Conditionally_Unwire();
		}

		protected void Conditionally_Wire() {
			lock (this) {
				if (Wired == false) {
					Wired = true;
					Do_Wire();
				}
			}
		}
		protected void Conditionally_Unwire() {
			lock (this) {
				if (Wired == true) {
					Wired = false;
					Do_Unwire();
				}
			}
		}

	}

	public class EventSubscriptionHelper<T> : EventSubscriptionHelper {
		public Action<T> Wire, Unwire;
		public EventSubscriptionHelper(FrameworkElement element) : base(element) {
		}
		private T Object1;
		/// <summary>
		/// Unwires the old target before storing the new one, so switching targets does not leave
		/// the old one subscribed. A null target is stored, but no action runs for it.
		/// </summary>
		public void Wireup(T object1) {
			Conditionally_Unwire();
			Object1 = object1;
			Conditionally_Wire();
		}

		protected override void Do_Unwire() {
			if(Object1 != null) {
				Unwire(Object1);
			}
		}

		protected override void Do_Wire() {
			if(Object1 != null) {
				Wire(Object1);
			}
		}
	}
}
