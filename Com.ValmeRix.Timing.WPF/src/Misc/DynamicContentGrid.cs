/*
 * Grid base that hosts a single child control whose type is chosen per data item by Control_Type.
 * Setup_Control rebuilds the child only when the chosen type differs from the one last created. It
 * reports through SetupResult whether the control is new, so callers can tell a fresh control from
 * a reused one.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using System;
	using System.Windows.Controls;

	public abstract class DynamicContentGrid<TData, TControl> : Grid {
		protected class SetupResult {
			private bool _is_new;
			public bool Is_New {
				get {
					return _is_new;
				}
				internal set {
					_is_new = value;
				}
			}
			private TControl _control;
			public TControl Control {
				get {
					return _control;
				}
				internal set {
					_control = value;
				}
			}
		}

		protected SetupResult Setup_Control(TData data) {
			var result = new SetupResult();

			var desired_type = Control_Type(data);
			// On the first call _original_type is null, so any non-null type creates a control.
			// Later calls with the same type hand back the existing one.
			if( _original_type != desired_type ) {
				UIUtils.Clear_Children(this);
				_control = (TControl)Activator.CreateInstance(desired_type);

				var control = (Control)(object)_control;
				// NaN width and height mean automatic size, so the child is sized by the grid
				// rather than fixed.
				control.Width = double.NaN;
				control.Height = double.NaN;
				base.Children.Add(control);
				_original_type = desired_type;
				result.Is_New = true;
			} else {
				result.Is_New = false;
			}

			result.Control = _control;
			return result;
		}

		protected abstract Type Control_Type(TData data);


		private Type _original_type;
		private TControl _control;

		protected DynamicContentGrid() {

		}
	}
}
