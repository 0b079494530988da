using System;
using System.ComponentModel;
using System.Reflection;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Subscribes a handler to a source's PropertyChanged without the source keeping the handler's owner alive:
	/// the owner is held weakly, and once it is gone the subscription removes itself at the next change.
	/// </summary>
	public class AutoUnsub
	{
		private readonly INotifyPropertyChanged Source;
		private readonly WeakReference Target;
		private readonly MethodInfo Method;

		public AutoUnsub(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
		{
			Source = source;
			Target = handler.Target == null ? null : new WeakReference(handler.Target);
			Method = handler.Method;
			Source.PropertyChanged += Source_PropertyChanged;
		}

		private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			object target = null;
			if (Target != null)
			{
				target = Target.Target;
				if (target == null)
				{
					Unsubscribe();
					return;
				}
			}
			Method.Invoke(target, new object[] { sender, e });
		}

		/// <summary>Removes the subscription now.</summary>
		public void Unsubscribe()
		{
			Source.PropertyChanged -= Source_PropertyChanged;
		}
	}
}
