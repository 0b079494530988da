/*
 * Tracks which of four visual states a WPF element is in, using its mouse and enabled events, and
 * calls an overridable hook for each state so subclasses can restyle the element. State is
 * computed on demand: disabled wins over pressed (mouse captured), pressed wins over hover, and
 * hover wins over normal. Every watched event first raises StateChanged if the computed state
 * differs from the state recorded at the last Refresh. It then calls Refresh, which runs the hook
 * for the current state and records that state. Pressing captures the mouse, and the preview
 * mouse-up releases it.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	using System;
	using System.Windows;
	using System.Windows.Input;

	public class ElementStateRunner
	{
		public enum StateId
		{
			Normal
			, Hover
			, Pressed
			, Disabled
		}

		/// <summary>
		/// Setters are internal, so only this assembly fills in the element and the states.
		/// </summary>
		public class StateChangedEventArgs : EventArgs
		{
			private FrameworkElement				element;

			private StateId							old_state;

			private StateId							new_state;

			public StateChangedEventArgs()
			{
				// *NOP*
			}

			/*****************************************************************************/

			public FrameworkElement Element
			{
				get
				{
					return element;
				}
				internal set
				{
					element = value;
				}
			}

			public StateId Old_State
			{
				get
				{
					return old_state;
				}
				internal set
				{
					old_state = value;
				}
			}

			public StateId New_State
			{
				get
				{
					return new_state;
				}
				internal set
				{
					new_state = value;
				}
			}
		}

		private FrameworkElement							element;

		/// <summary>
		/// Stays null until the first Refresh; while it is null, OnStateChanged raises nothing.
		/// </summary>
		private StateId?									last_state;

		/// <summary>
		/// Subscribes to the element's events and then refreshes at once, so the hook for the
		/// initial state runs and last_state gets a value. No StateChanged is raised for that first
		/// state. The base constructor runs before a subclass constructor body, so overrides called
		/// here still see the subclass's fields unset.
		/// </summary>
		public ElementStateRunner(FrameworkElement element)
		{
			if(element == null)
			{
				throw new ArgumentNullException(@"element");
			}

			Element = element;

			Element.MouseEnter += Element_MouseEnter;

			Element.MouseLeave += Element_MouseLeave;

			Element.MouseDown += Element_MouseDown;

			Element.MouseUp += Element_MouseUp;

			Element.PreviewMouseUp += Element_PreviewMouseUp;

			Element.IsEnabledChanged += Element_IsEnabledChanged;

			Refresh();
		}

		public event EventHandler<StateChangedEventArgs> StateChanged;

		public FrameworkElement Element
		{
			get
			{
				return element;
			}
			protected set
			{
				element = value;
			}
		}

		/// <summary>
		/// Checks run in priority order. A disabled element under the pointer reports Disabled. A
		/// captured element whose pointer has moved off it still reports Pressed.
		/// </summary>
		public StateId State
		{
			get
			{
				if(!Element.IsEnabled)
				{
					return StateId.Disabled;
				}

				if(Element.IsMouseCaptured)
				{
					return StateId.Pressed;
				}

				if(Element.IsMouseOver)
				{
					return StateId.Hover;
				}

				return StateId.Normal;
			}
		}

		public void Refresh()
		{
			switch(State)
			{
				case StateId.Normal:

					Normal();
					
					break;

				case StateId.Pressed:

					Pressed();
					
					break;
				
				case StateId.Hover:

					Hover();
					
					break;

				case StateId.Disabled:

					Disabled();
					
					break;

				default:

					throw new Exception(@"unknown state");
			}

			last_state = State;
		}

		private void Element_MouseEnter(object sender, MouseEventArgs e)
		{
			OnStateChanged();

			Refresh();
		}

		private void Element_MouseLeave(object sender, MouseEventArgs e)
		{
			OnStateChanged();

			Refresh();
		}

		/// <summary>
		/// Capturing makes IsMouseCaptured true, so State reports Pressed until capture is
		/// released, even if the pointer leaves the element.
		/// </summary>
		private void Element_MouseDown(object sender, MouseButtonEventArgs e)
		{
			bool			result = Element.CaptureMouse();

			OnStateChanged();

			Refresh();
		}

		private void Element_MouseUp(object sender, MouseButtonEventArgs e)
		{
			OnStateChanged();

			Refresh();
		}

		private void Element_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			OnStateChanged();

			Refresh();
		}

		/// <summary>
		/// PreviewMouseUp tunnels before MouseUp, so capture is already released when MouseUp's
		/// Refresh computes hover or normal. If the pointer is outside the element, marking the
		/// event handled stops it from reaching normally subscribed MouseUp handlers, including
		/// this class's own.
		/// </summary>
		private void Element_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			Element.ReleaseMouseCapture();
			
			if(!Element.IsMouseOver)
			{
				e.Handled = true;
			}
		}

		protected virtual void Hover()
		{
			// *NOP*
		}

		protected virtual void Disabled()
		{
			// *NOP*
		}

		protected virtual void Pressed()
		{
			// *NOP*
		}

		protected virtual void Normal()
		{
			// *NOP*
		}

		/// <summary>
		/// The handler is copied to a local before the null check so it cannot become null in
		/// between. The arguments take a fresh read of State as the new state.
		/// </summary>
		protected virtual void OnStateChanged()
		{
			if(last_state.HasValue)
			{
				if(last_state != State)
				{
					EventHandler<StateChangedEventArgs>		handler = StateChanged;

					if(handler != null)
					{
						handler
							(
								this
								,new StateChangedEventArgs()
								{
									Old_State = last_state.Value
									, New_State = State
									, Element = Element
								}
							)
						;
					}
				}
			}
		}
	}
}
