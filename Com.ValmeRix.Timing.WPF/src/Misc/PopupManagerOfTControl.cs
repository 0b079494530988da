using System;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Shows a TControl under an anchor element, either as a non-topmost popup or as a modal window
	/// depending on PopupManager.Mode, and keeps at most one manager shown at a time.
	/// </summary>
	public class PopupManager<TControl>
		: IPopupManager
		where TControl
			: System.Windows.Controls.Control
	{
		public bool Hide_When_Titlebar_Is_Clicked ;
		public Thickness Padding =  new Thickness(
			left:0,
			top:0,
			right:0,
			bottom:0);
		/// <summary>
		/// Starts true so window clicks are swallowed until a popup has actually been opened by
		/// Show.
		/// </summary>
		private bool  Suppress_Hide = true;
		private static Thickness Control_Margin = new Thickness(7, 7, 7, 7);
		/// <summary>
		/// Shared across all managers so that showing one hides whichever was shown last.
		/// </summary>
		private static IPopupManager Global_Last_Showed;
		private PopupNonTopmost Popup;
		private PopupManagerWindow Dialog_Window;
		private PopupManagerBorder M_Border;
		private FrameworkElement Anchor_Element;
		private bool M_Is_Shown;
		private bool Positioned_Vertically;

		public PopupManager(
			  PopupEditControl popup_edit = null
			, TControl control = null)
		{
			this.Popup_Edit = popup_edit;
			this.Control = control;
			if (this.Popup_Edit != null)
			{
				this.Popup_Edit.KeyDown += this.On_Combo_Key_Down;
			}
		}

		public event EventHandler PopupClosed;
		public event EventHandler<CreateControlEventArgs> CreateControl;

		public event EventHandler CreatedControl;
		public class CreateControlEventArgs : EventArgs
		{
			public TControl Control ;
		}
		public event EventHandler BeforePopup;
		public event EventHandler PopupOpened;

		private TControl  M_Control;
		public TControl Control
		{
			get { return this.M_Control; }
			set { this.M_Control = value; }
		}

		private PopupEditControl M_Popup_Edit;
		public Com.ValmeRix.Timing.WPF.Controls.PopupEditControl  Popup_Edit
		{
			get
			{
				return this.M_Popup_Edit ;
			}
			set
			{
				// Handlers are detached from the old edit before attaching to the new one, so
				// reassigning never leaves duplicate subscriptions.
				if (this.Popup_Edit != null)
				{
					this.Popup_Edit.Combo.PopupOpening -= this.On_Popup_Opening;
					this.Popup_Edit.Combo.MouseLeftButtonDown -= this.On_Combo_Mouse_Left_Button_Down;
					this.Popup_Edit.Combo.GotFocus -= this.Focus_Entered;
					this.Popup_Edit.Combo.LostFocus -= this.Focus_Left;
				}
				this.M_Popup_Edit = value;
				if (this.Popup_Edit != null)
				{
					this.Popup_Edit.Combo.PopupOpening += this.On_Popup_Opening;
					this.Popup_Edit.Combo.MouseLeftButtonDown += this.On_Combo_Mouse_Left_Button_Down;
					this.Popup_Edit.Combo.GotFocus += this.Focus_Entered;
					this.Popup_Edit.Combo.LostFocus += this.Focus_Left;
				}
			}
		}

		public bool  Is_Shown
		{
			get { return this.M_Is_Shown; }
			set
			{
				// Setting the same value again does nothing, so toggling code can assign freely
				// without reopening or re-hiding.
				if (value == true)
				{
					if (this.Is_Shown == false)
					{
						this.Show();
					}
				}
				if (value == false)
				{
					if (this.Is_Shown == true)
					{
						this.Hide();
					}
				}
			}
		}

		/// <summary>
		/// Mode 0 gives a gap of 2 below the anchor, any other mode gives 5.
		/// </summary>
		private double  Vertical_Margin =>(int)PopupManager.Mode==0 ? 2 : 5;
		private double Popup_Only_Focus_Vertical_Position_Offset { get { return (int)PopupManager.Mode == 0 ? -5 : -6 ; } }

		private HwndSource  Window_Source => (HwndSource) PresentationSource.FromVisual(this.M_Window);


		public void Show()
		{
			if (this.Popup_Edit == null)
			{
				throw new Exception("Popup edit is not set");
			}
			this.Show(this.Popup_Edit);
		}

		bool Initing_Showing = false;
		public void Show(FrameworkElement  anchor_element)
		//	called whenever the control should be shown
			//	it calls Create Control() which is also virtual subject to overriding
		{
			// Guards against re-entry, since hiding the previous popup or raising events can lead
			// back into Show while it is running.
			if ( this.Initing_Showing  )
			{
				return;
			}
			try
			{
				this.Initing_Showing = true;
				if (anchor_element == null)
				{
					throw new ArgumentNullException(paramName:nameof(anchor_element));
				}
				if (Global_Last_Showed != null)
				{
					if (Global_Last_Showed.Is_Shown)
					{
						Global_Last_Showed.Hide(false);
					}
				}
				//	set the anchor
				this.Anchor_Element = anchor_element;
				// The anchor is updated even when already shown, so a later vertical reposition
				// measures against the new anchor.
				if (this.Is_Shown)
				{
					return;
				}
				//	create it
				if (this.Control == null)
				{
					var event_arguments = new CreateControlEventArgs();
					this.OnCreateControl(event_arguments);
					if (event_arguments.Control == null)
					{
						//	create it by calling ctor default
						this.Control = (TControl) Activator.CreateInstance( typeof( TControl ));
                    }
                    else
					{
						this.Control = event_arguments.Control;
					}
					this.OnCreatedControl();
				}
				//	show it
				if (PopupManager.Mode == PopupMode.Window)
				{
					//	show ourselves as a window
					var window = new PopupManagerWindow();
					this.Dialog_Window = window;
					UIUtils.Clear_Children(window.Panel_Content);
					window.Panel_Content.Children.Add(this.Control);
					//	show
					this.OnBeforePopup();
					// In window mode ShowDialog blocks, so Is_Shown stays true until the dialog
					// closes and is reset just after.
					this.M_Is_Shown = true;
					Global_Last_Showed = this;
					window.Owner = anchor_element.Parent_Window( );
						//	if we do not set the owner and make it a dialog then the wpf notifier does not show
					window.Loaded += this.On_Control_Delayed_Loaded;
					var result_ignored = window.ShowDialog();
					this.Dialog_Window = null;
					UIUtils.Clear_Children(window.Panel_Content);
					this.M_Is_Shown = false;
				}
				else
				{
					// The popup, border and hook target window are built once and reused on every
					// later Show.
					if (this.Popup == null)
					{
						this.Popup = new Com.ValmeRix.Timing.WPF.Controls.PopupNonTopmost();
						this.Popup.PlacementTarget = anchor_element;
						this.Popup.Placement = PlacementMode.Bottom;
						this.Popup.AllowsTransparency = PopupManager.Mode== PopupMode.TransparentPopup;
						this.Popup.StaysOpen = true;
						this.Popup.Focusable = true;
						this.Popup.Opened += this.Popup_Opened;
						this.Popup.Closed += this.Popup_Closed;
						this.Popup.KeyDown += (sender, e) =>
							{
								if ( e.Key == Key.Return ) { this.Hide() ; }
							};
						// The popup is added to the anchor's panel so it sits in the same visual
						// tree; an anchor outside any panel cannot be shown.
						var parent_panel = UIUtils.Find_Parent<Panel>(anchor_element);
						if (parent_panel == null)
						{
							throw new Exception( "Control " + anchor_element + "  is  not part of any panel");
						}
						parent_panel.Children.Add(this.Popup);

						//	create border and control
						this.M_Border = new PopupManagerBorder();
						this.M_Border.Border.LostFocus += this.Border_LostFocus;
						// The control always gets a 7 margin on each side plus Padding, e.g. a
						// Padding of 3 gives 10 on each side.
						this.Control.Margin = Control_Margin.Add( this.Padding );
						int ignore = this.M_Border.Panel_Content.Children.Add(this.Control);

						this.M_Border.Width = Double.NaN;
						this.M_Border.Height = Double.NaN;
						this.M_Border.LayoutUpdated += this.Border_Layout_Updated;
						System.Windows.Controls.Primitives.Popup.CreateRootPopup(this.Popup, this.M_Border);
						//	we use the border as the root popup content to have border around the content of popup
						//	but because createrootpopup() methods changes the popup child, the content of the popup is not the control but the border

						this.M_Window = UIUtils.Find_Parent<Window>(this.Popup);
					}
					//	hide the popup when the titlebar is clicked, if requested
					this.Window_Source.AddHook(this.On_Size_Changed);
					// Cleared only after the popup is set up, so window clicks start reaching the
					// hide logic from here on.
					this.Suppress_Hide = false;
					//	if you click on the titlebar, WPF sends the messages to popup not the window
					//	and the popup wrongly closes itself, so we need to catch it manually
					M_Window.PreviewMouseDown += On_Window_Mouse_Down;
					M_Window.PreviewMouseUp += On_Window_Mouse_Up;

					//	detect when the window moves and move the popup
					this.M_Window.LocationChanged += On_Window_Moved;

					//	"animate" the popup and open it
					this.Popup.PopupAnimation = PopupAnimation.Fade;
					this.Popup.HorizontalOffset = (int)PopupManager.Mode==0 ? -3 : 0;
					this.Popup.VerticalOffset = this.Vertical_Margin;
					this.Popup.PlacementTarget = anchor_element;
					
					this.OnBeforePopup();
					// Marks the open time used by Hide to ignore close requests within the first
					// 500 ms.
					Opening = DateTime.Now; 
					// Reset so the next layout pass of the border repositions the popup once.
					this.Positioned_Vertically = false;
					try
					{
						// An InvalidOperationException while opening is swallowed and the popup is
						// still treated as shown.
						this.Popup.IsOpen = true;
					}
					catch (InvalidOperationException)
					{
						;
					}
					this.M_Is_Shown = true;
					Global_Last_Showed = this;
					this.Popup.Unloaded += Popup_unloaded;
				}
			}
			finally
			{
				this.Initing_Showing = false;
			}
		}

		void Popup_unloaded(object sender, RoutedEventArgs e)
		{
			// Unloading the popup hides it and drops the layout handler and the global last-shown
			// reference.
			this.Hide();
			this.Popup.Unloaded -= Popup_unloaded;
			this.M_Border.LayoutUpdated -= Border_Layout_Updated;
			Global_Last_Showed = null;
		}

		public void Hide()
		{
			this.Hide(animate: true);
		}
		private DateTime Opening ;
		public void Hide(bool animate)
		//	called when the form must be hidden, e.g. when the user selects a row
		{
			// Hide also does nothing within 500 ms of opening, so a call at that moment leaves the
			// popup shown.
			if (this.Is_Shown == false) return;

			if (DateTime.Now.Subtract(Opening).TotalMilliseconds <= 500)
			{
				//	this is necessary because if you click on the drop-down arrow of the combo popupeditcontrol
				//	the popup would first open and then close straight away so we check whether it has been
				//	open and show for at least 500 ms and close only then
				//	note that calling this.Popup.StaysOpen = true; has no effect on this problem
				return;
			}
			if (this.Popup != null)
			{
				// Set before closing so window clicks arriving during the close are swallowed.
				this.Suppress_Hide = true;
				this.Popup.PopupAnimation = animate ? PopupAnimation.Fade : PopupAnimation.None;
				this.Popup.IsOpen = false;

				this.M_Is_Shown = false;

				// Mouse handlers are removed 100 ms later, so the click that closed the popup is
				// still swallowed instead of reaching the window.
				UIUtils.Run_On_UI_Thread_After_Delay(
					100
					, this.Delayed_Clean_Up );

				if ( this.M_Window != null) this.M_Window.LocationChanged -= On_Window_Moved;
				if ( this.M_Window != null)
				{
					if ( this.Window_Source != null) 	this.Window_Source.RemoveHook(this.On_Size_Changed);
				}
				this.OnPopupClosed();
			}
			else if (this.Dialog_Window != null)
			{
				this.Dialog_Window.Close();
			}

		}
		private void On_Popup_Opening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
		{
			this.On_Popup_Clicked();
		}
		private void On_Combo_Mouse_Left_Button_Down(object sender, MouseButtonEventArgs e)
		{
			// Marked handled so the combo does not run its own drop-down on top of this toggle.
			e.Handled = true;
			this.On_Popup_Clicked();
		}
		private void On_Combo_Key_Down(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.Is_Shown = !this.Is_Shown;
			}
		}
		private void Focus_Left(object sender, RoutedEventArgs e)
		{
		}

		private void Focus_Entered(object sender, RoutedEventArgs e)
		{
		}
		private void On_Window_Mouse_Down(object sender, MouseButtonEventArgs e)
		{
			if ( this.Suppress_Hide)
			{
				//	the popup is closing, swallow the click
				e.Handled = true;
				return;
			}
			if (UIUtils.Is_Mouse_Inside_Element(e, this.M_Border) == false)
				//	if clicked outside the popup then hide the popup
			{
				e.Handled = true;
				this.Hide();
			}
			else
			{
				e.Handled = false;
			}
		}
		private void On_Window_Mouse_Up(object sender, MouseButtonEventArgs e)
		{
			if (this.Suppress_Hide)
			{
				//	the popup is closing, swallow the click
				e.Handled = true;
				return;
			}
			// Releases outside both popup and anchor are swallowed; releases over the anchor pass
			// through.
			if (UIUtils.Is_Mouse_Inside_Element(e, this.M_Border) == false && UIUtils.Is_Mouse_Inside_Element(e, this.Anchor_Element) == false)
			//	clicked outside both the popup and the anchor
			{
				e.Handled = true;
			}
		}
		private void On_Window_Moved(object sender, EventArgs e)
		{
			//	nudge the offset so that the popup follows the window
			double old = this.Popup.HorizontalOffset;
			this.Popup.HorizontalOffset = old + 1;
			this.Popup.HorizontalOffset = old;
			this.Move_Popup_Vertically();
		}
		private void Border_LostFocus(object sender, RoutedEventArgs e)
		{
			this.M_Border.Border.Focusable = false;
		}
		private void Border_Layout_Updated(object sender, EventArgs e)
		{
			// Runs only on the first layout pass after each Show, because the border has no
			// position before then.
			if ( this.Positioned_Vertically == false )
			{
				this.Positioned_Vertically = true;
				this.Move_Popup_Vertically();
			}
		}
		private void Delayed_Clean_Up()
		{
			this.M_Window.PreviewMouseDown -= this.On_Window_Mouse_Down;
			this.M_Window.PreviewMouseUp -= this.On_Window_Mouse_Up;
		}

		private void Popup_Closed(object sender, EventArgs e)
		{
			//	clean up after popup closed

			if (this.Popup_Edit != null)
			{
				// Focus goes back to the edit only when it does not open the popup on keyboard
				// focus, otherwise refocusing would reopen it.
				if ((this.Popup_Edit as IPopupEditControlWithManager).Auto_Popup_On_Keyboard_Focus == false)
				{
					//	fixes position back to the control after popup has closed
					UIUtils.Focus_First(this.Popup_Edit);
				}
			}
		}

		private void On_Popup_Clicked()
		{
			//	shows or hides the popup on click or drop-down arrow
			this.Is_Shown = !this.Is_Shown;
		}

		private void  Popup_Opened(object sender, EventArgs e)
		{
			this.M_Border.Border.Focusable = true;
			this.M_Border.Border.Focus();
			this.OnPopupOpened();
		}

		protected virtual void OnBeforePopup()
		{
			//	called before the control has become visible but after it has been created
			this.BeforePopup?.Invoke(
				 sender: this
				, e: new EventArgs());

		}

		protected virtual void OnPopupClosed()
		{
			this.PopupClosed?.Invoke(
				 sender: this
				, e: new EventArgs());
		}

		protected virtual void OnCreateControl(CreateControlEventArgs e)
		{
			//	Called when user has not set the control but then popup manager must create it by itself
			//	if you wish to set a simple grid, you should do it here
			this.CreateControl?.Invoke(
				 sender: this
				,e: e);
		}

		protected virtual void OnCreatedControl()
		{
			this.CreatedControl?.Invoke(
				sender: this
				, e: new EventArgs());
		}

		protected virtual void OnPopupOpened()
		{
			this.PopupOpened?.Invoke(
				 sender: this
				, e: new EventArgs());
		}

		/// <summary>
		/// Window message hook; it hides without animation on a non-client left button down when
		/// Hide_When_Titlebar_Is_Clicked is set, and never marks the message handled.
		/// </summary>
		private IntPtr On_Size_Changed(IntPtr source, int msg, IntPtr wParam, IntPtr lParam, ref bool hooked_after_base_implementation)
		{
			const int WM_NCLBUTTONDOWN = 0x00A1;
			if (this.Hide_When_Titlebar_Is_Clicked == true && msg == WM_NCLBUTTONDOWN)
			{
				this.Hide(animate: false);
			}
			return ( IntPtr.Zero );
		}
		private void  Move_Popup_Vertically()
		{
			Point popup_position = UIUtils.Position_In_Window(this.M_Border);
			Point anchor_element_position = UIUtils.Position_In_Window(this.Anchor_Element);
			// A Y of 0 is taken as not yet laid out and left unchanged.
			if ( popup_position.Y != 0 )
			{
				// When the popup has been placed above the anchor, the offset switches to the
				// negative mode-specific value instead of the margin below.
				this.Popup.VerticalOffset = popup_position.Y < anchor_element_position.Y ? this.Popup_Only_Focus_Vertical_Position_Offset : this.Vertical_Margin;
			}
		}
		private void On_Control_Delayed_Loaded(object sender, RoutedEventArgs e)
		{
			// In window mode the opened event is raised once the window has loaded.
			this.	OnPopupOpened();
		}
		private Window M_Window;
	}

}
