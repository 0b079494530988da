// Stand-in for DevExpress.Xpf.Editors (DevExpress WPF editors): only the members the code uses.
// Each editor hands on to the WPF control that does its work (TextEdit is a TextBox, CheckEdit a
// CheckBox, ComboBoxEdit a ComboBox, ...); EditValue, its change event and Validate are kept here.
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Validation;

namespace DevExpress.Xpf.Editors
{
	public enum PostMode { Immediate, Delayed }
	public enum AutoCompleteType { Default, None, Strong, Optimistic }
	public enum MaskType { None, Simple, Regular, RegEx, Numeric, DateTime, DateTimeAdvancingCaret, TimeSpan }
	public enum EditMode { Standalone, InplaceActive, InplaceInactive }
	public enum PopupCloseMode { Normal, Cancel, Close }

	public class EditValueChangedEventArgs : RoutedEventArgs
	{
		public EditValueChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public EditValueChangedEventArgs(RoutedEvent e, object oldValue, object newValue) : base(e) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; }
		public object NewValue { get; }
	}
	public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

	public class EditValueChangingEventArgs : EditValueChangedEventArgs
	{
		public EditValueChangingEventArgs(object oldValue, object newValue) : base(oldValue, newValue) { }
		public bool IsCancel { get; set; }
	}
	public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);

	public class ValidationEventArgs : RoutedEventArgs
	{
		public ValidationEventArgs(RoutedEvent e, object source, object value, CultureInfo culture) : base(e, source) { Value = value; Culture = culture; }
		public object Value { get; }
		public CultureInfo Culture { get; }
		public bool IsValid { get; set; } = true;
		public object ErrorContent { get; set; }
		public ErrorType ErrorType { get; set; } = ErrorType.Default;
		public UpdateEditorSource UpdateSource { get; set; }
		public void SetError(object errorContent, ErrorType errorType = ErrorType.Default) { IsValid = false; ErrorContent = errorContent; ErrorType = errorType; }
	}
	public enum UpdateEditorSource { DoValidate, EnterKey, LostFocus, TextInput, ValueChanging }

	public class CustomDisplayTextEventArgs : RoutedEventArgs
	{
		public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
		public object Value { get; }
		public string DisplayText { get; set; }
	}
	public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

	public class ClosePopupEventArgs : RoutedEventArgs
	{
		public ClosePopupEventArgs(PopupCloseMode mode, object editValue) { CloseMode = mode; EditValue = editValue; }
		public PopupCloseMode CloseMode { get; }
		public object EditValue { get; set; }
	}
	public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);

	public class SpinEventArgs : RoutedEventArgs
	{
		public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
		public bool IsSpinUp { get; }
	}
	public delegate void SpinEventHandler(object sender, SpinEventArgs e);

	/// <summary>The shared editor properties; each editor adds itself as their owner.</summary>
	public abstract class BaseEdit : Control
	{
		public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(BaseEdit), new FrameworkPropertyMetadata(false));
		public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register("ShowBorder", typeof(bool), typeof(BaseEdit), new FrameworkPropertyMetadata(true));
		public static readonly DependencyProperty DisplayFormatStringProperty = DependencyProperty.Register("DisplayFormatString", typeof(string), typeof(BaseEdit), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(BaseEdit), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty HasValidationErrorProperty = DependencyProperty.Register("HasValidationError", typeof(bool), typeof(BaseEdit), new FrameworkPropertyMetadata(false));
		public static readonly DependencyProperty ValidationErrorProperty = DependencyProperty.Register("ValidationError", typeof(BaseValidationError), typeof(BaseEdit), new FrameworkPropertyMetadata(null));
		public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent("EditValueChanged", RoutingStrategy.Direct, typeof(EditValueChangedEventHandler), typeof(BaseEdit));
		public static readonly RoutedEvent ValidateEvent = EventManager.RegisterRoutedEvent("Validate", RoutingStrategy.Direct, typeof(ValidateEventHandler), typeof(BaseEdit));

		/// <summary>Runs Validate handlers on a value; sets or clears the editor's error.</summary>
		internal static bool Run_Validate(FrameworkElement edit, object value, UpdateEditorSource source)
		{
			var e = new ValidationEventArgs(ValidateEvent, edit, value, CultureInfo.CurrentCulture) { UpdateSource = source };
			edit.RaiseEvent(e);
			if (e.IsValid)
			{
				edit.SetValue(HasValidationErrorProperty, false);
				edit.SetValue(ValidationErrorProperty, null);
			}
			else
			{
				edit.SetValue(HasValidationErrorProperty, true);
				edit.SetValue(ValidationErrorProperty, new BaseValidationError(e.ErrorContent, null, e.ErrorType));
				// A failed check shows its content as the editor's tooltip in this stub, while
				// DevExpress editors mark the error with an icon that carries the message.
				edit.ToolTip = e.ErrorContent;
			}
			return e.IsValid;
		}
	}

	/// <summary>A text editor: a TextBox with EditValue, display format, validation and post mode.</summary>
	public class TextEditBase : TextBox
	{
		public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(TextEditBase),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextEditBase)d).On_Edit_Value_Changed(e)));
		public static readonly DependencyProperty ShowBorderProperty = BaseEdit.ShowBorderProperty.AddOwner(typeof(TextEditBase),
			new FrameworkPropertyMetadata(true, (d, e) => ((TextEditBase)d).BorderThickness = (bool)e.NewValue ? new Thickness(1) : new Thickness(0)));
		public static readonly DependencyProperty DisplayFormatStringProperty = BaseEdit.DisplayFormatStringProperty.AddOwner(typeof(TextEditBase),
			new FrameworkPropertyMetadata(null, (d, e) => ((TextEditBase)d).Show_Value()));
		public static readonly DependencyProperty NullTextProperty = BaseEdit.NullTextProperty.AddOwner(typeof(TextEditBase));
		public static readonly DependencyProperty HasValidationErrorProperty = BaseEdit.HasValidationErrorProperty.AddOwner(typeof(TextEditBase));
		public static readonly DependencyProperty ValidationErrorProperty = BaseEdit.ValidationErrorProperty.AddOwner(typeof(TextEditBase));
		public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(TextEditBase));
		public static readonly RoutedEvent ValidateEvent = BaseEdit.ValidateEvent.AddOwner(typeof(TextEditBase));

		public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
		public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
		public string DisplayFormatString { get => (string)GetValue(DisplayFormatStringProperty); set => SetValue(DisplayFormatStringProperty, value); }
		public string NullText { get => (string)GetValue(NullTextProperty); set => SetValue(NullTextProperty, value); }
		public bool HasValidationError => (bool)GetValue(HasValidationErrorProperty);
		public BaseValidationError ValidationError => (BaseValidationError)GetValue(ValidationErrorProperty);
		/// <summary>
		/// Delayed sets no timer here, so typed text reaches EditValue only on Enter, lost focus or
		/// DoValidate; DevExpress posts it after EditValuePostDelay.
		/// </summary>
		public PostMode EditValuePostMode { get; set; } = PostMode.Immediate;
		/// <summary>
		/// Never read in this stub, so WaitForValidValue does not hold focus in an editor whose
		/// value is invalid, as it does in DevExpress.
		/// </summary>
		public InvalidValueBehavior InvalidValueBehavior { get; set; }
		public bool ValidateOnTextInput { get; set; } = true;
		public bool ValidateOnEnterKeyPressed { get; set; } = true;
		/// <summary>
		/// The mask properties are stored but never applied. Any text can be typed, and EditValue
		/// stays a string. DevExpress masks restrict typing, and numeric or date masks give typed
		/// values.
		/// </summary>
		public MaskType MaskType { get; set; }
		public string Mask { get; set; }
		public bool MaskUseAsDisplayFormat { get; set; }
		public bool MaskShowPlaceHolders { get; set; } = true;
		public AutoCompleteType MaskAutoComplete { get; set; }
		public EditMode EditMode { get; set; }
		public string DisplayText => Text;
		public bool AllowNullInput { get; set; } = true;
		public bool IsTextEditable { get => !IsReadOnly; set => IsReadOnly = !value; }

		public event EditValueChangedEventHandler EditValueChanged { add => AddHandler(EditValueChangedEvent, value); remove => RemoveHandler(EditValueChangedEvent, value); }
		public event EditValueChangingEventHandler EditValueChanging;
		public event ValidateEventHandler Validate { add => AddHandler(ValidateEvent, value); remove => RemoveHandler(ValidateEvent, value); }
		public event CustomDisplayTextEventHandler CustomDisplayText;
		public event RoutedEventHandler EditorActivated;

		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);
			EditorActivated?.Invoke(this, new RoutedEventArgs());
		}

		bool _showing;

		protected virtual void On_Edit_Value_Changed(DependencyPropertyChangedEventArgs e)
		{
			Show_Value();
			RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue));
		}

		/// <summary>The text shown for the edit value: the display format, then CustomDisplayText.</summary>
		protected virtual void Show_Value()
		{
			if (IsKeyboardFocusWithin && !_showing && EditValue != null && Equals(Convert.ToString(EditValue, CultureInfo.CurrentCulture), Text))
				return;
			object v = EditValue;
			// A null EditValue shows empty text here because NullText is never read; DevExpress
			// shows NullText in an empty, unfocused editor.
			string text = v == null ? "" : (string.IsNullOrEmpty(DisplayFormatString) ? Convert.ToString(v, CultureInfo.CurrentCulture)
				: string.Format(CultureInfo.CurrentCulture, DisplayFormatString.Contains("{") ? DisplayFormatString : "{0:" + DisplayFormatString + "}", v));
			if (CustomDisplayText != null)
			{
				var args = new CustomDisplayTextEventArgs(v, text);
				CustomDisplayText(this, args);
				text = args.DisplayText;
			}
			_showing = true;
			Text = text ?? "";
			_showing = false;
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			if (_showing)
				return;
			if (EditValuePostMode == PostMode.Immediate && ValidateOnTextInput)
				Post_Text(UpdateEditorSource.TextInput);
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			Post_Text(UpdateEditorSource.LostFocus);
			Show_Value();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Key == Key.Enter && ValidateOnEnterKeyPressed)
				Post_Text(UpdateEditorSource.EnterKey);
		}

		/// <summary>Validates the text and, when valid, writes it to EditValue.</summary>
		protected virtual bool Post_Text(UpdateEditorSource source)
		{
			if (Equals(Convert.ToString(EditValue, CultureInfo.CurrentCulture), Text) && !HasValidationError)
				return true;
			object value = Text;
			if (!BaseEdit.Run_Validate(this, value, source))
				return false;
			var changing = new EditValueChangingEventArgs(EditValue, value);
			EditValueChanging?.Invoke(this, changing);
			if (changing.IsCancel)
				return false;
			_showing = true;
			EditValue = Parse_Text(Text);
			_showing = false;
			return true;
		}

		protected virtual object Parse_Text(string text) => (text == "" && AllowNullInput && EditValue == null) ? null : text;

		public bool DoValidate() => Post_Text(UpdateEditorSource.DoValidate);

		public void ClearError()
		{
			SetValue(HasValidationErrorProperty, false);
			SetValue(ValidationErrorProperty, null);
		}
	}

	public class TextEdit : TextEditBase
	{
	}

	public class ButtonEdit : TextEdit
	{
		/// <summary>
		/// This stub draws no buttons at all, whereas DevExpress shows a default button when
		/// AllowDefaultButton is true.
		/// </summary>
		public bool AllowDefaultButton { get; set; } = true;
	}

	/// <summary>A numeric text editor with spin keys (up and down arrows).</summary>
	public class SpinEdit : TextEdit
	{
		public decimal? MinValue { get; set; }
		public decimal? MaxValue { get; set; }
		public decimal Increment { get; set; } = 1;
		/// <summary>
		/// AllowRoundOutOfRangeValue, IsFloatValue and EditValueType are stored but never read.
		/// Typed and spun values stay decimal with fractions allowed. DevExpress converts EditValue
		/// to EditValueType, and IsFloatValue false limits it to whole numbers.
		/// </summary>
		public bool AllowRoundOutOfRangeValue { get; set; }
		public bool IsFloatValue { get; set; } = true;
		public Type EditValueType { get; set; }

		public static readonly RoutedEvent SpinEvent = EventManager.RegisterRoutedEvent("Spin", RoutingStrategy.Bubble, typeof(SpinEventHandler), typeof(SpinEdit));
		public event SpinEventHandler Spin { add => AddHandler(SpinEvent, value); remove => RemoveHandler(SpinEvent, value); }

		public decimal Value
		{
			get { try { return EditValue == null ? 0 : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture); } catch (FormatException) { return 0; } }
			set => EditValue = Clamp(value);
		}

		decimal Clamp(decimal v)
		{
			if (MinValue.HasValue && v < MinValue.Value) v = MinValue.Value;
			if (MaxValue.HasValue && v > MaxValue.Value) v = MaxValue.Value;
			return v;
		}

		protected override object Parse_Text(string text)
		{
			if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out decimal d))
				return Clamp(d);
			return base.Parse_Text(text);
		}

		/// <summary>
		/// Spinning comes only from the Up and Down keys, since this stub draws no spin buttons as
		/// DevExpress does.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (!IsReadOnly && (e.Key == Key.Up || e.Key == Key.Down))
			{
				var args = new SpinEventArgs(e.Key == Key.Up) { RoutedEvent = SpinEvent };
				RaiseEvent(args);
				if (!args.Handled)
					Value = Value + (e.Key == Key.Up ? Increment : -Increment);
				e.Handled = true;
			}
			base.OnPreviewKeyDown(e);
		}
	}

	/// <summary>A password editor: hosts a PasswordBox.</summary>
	public class PasswordBoxEdit : ContentControl
	{
		readonly PasswordBox box = new PasswordBox();
		public PasswordBoxEdit()
		{
			Content = box;
			box.PasswordChanged += (s, e) => { var old = EditValue; SetValue(BaseEdit.EditValueProperty, box.Password); RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, old, box.Password)); };
		}
		public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(PasswordBoxEdit));
		public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(PasswordBoxEdit));
		public event EditValueChangedEventHandler EditValueChanged { add => AddHandler(EditValueChangedEvent, value); remove => RemoveHandler(EditValueChangedEvent, value); }
		public object EditValue { get => GetValue(EditValueProperty); set { SetValue(EditValueProperty, value); box.Password = value as string ?? ""; } }
		public string Password { get => box.Password; set => box.Password = value; }
		public string Text { get => box.Password; set => box.Password = value; }
		/// <summary>
		/// Never read, so an empty password box shows no placeholder text, unlike DevExpress.
		/// </summary>
		public string NullText { get; set; }
	}

	/// <summary>A check box with EditValue (the checked state).</summary>
	public class CheckEdit : CheckBox
	{
		public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(CheckEdit),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((CheckEdit)d).On_Edit_Value_Changed(e)));
		public static readonly DependencyProperty IsReadOnlyProperty = BaseEdit.IsReadOnlyProperty.AddOwner(typeof(CheckEdit));
		public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(CheckEdit));

		public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
		public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
		public event EditValueChangedEventHandler EditValueChanged { add => AddHandler(EditValueChangedEvent, value); remove => RemoveHandler(EditValueChangedEvent, value); }

		bool _syncing;

		void On_Edit_Value_Changed(DependencyPropertyChangedEventArgs e)
		{
			if (!_syncing)
			{
				_syncing = true;
				IsChecked = e.NewValue == null ? (bool?)null : Convert.ToBoolean(e.NewValue, CultureInfo.InvariantCulture);
				_syncing = false;
			}
			RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue));
		}

		protected override void OnToggle()
		{
			if (!IsReadOnly)
				base.OnToggle();
		}

		protected override void OnChecked(RoutedEventArgs e) { base.OnChecked(e); Sync(); }
		protected override void OnUnchecked(RoutedEventArgs e) { base.OnUnchecked(e); Sync(); }
		protected override void OnIndeterminate(RoutedEventArgs e) { base.OnIndeterminate(e); Sync(); }

		void Sync()
		{
			if (_syncing)
				return;
			_syncing = true;
			EditValue = IsChecked;
			_syncing = false;
		}
	}

	public class OpenPopupEventArgs : System.ComponentModel.CancelEventArgs { }
	public delegate void OpenPopupEventHandler(object sender, OpenPopupEventArgs e);

	public abstract class LookUpEditBase : ComboBox { }

	/// <summary>An item written in a ComboBoxEdit's markup.</summary>
	public class ComboBoxEditItem : ComboBoxItem { }

	/// <summary>A combo box with EditValue (the picked item, or the typed text).</summary>
	public class ComboBoxEdit : LookUpEditBase
	{
		public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(ComboBoxEdit),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ComboBoxEdit)d).On_Edit_Value_Changed(e)));
		public static readonly DependencyProperty HasValidationErrorProperty = BaseEdit.HasValidationErrorProperty.AddOwner(typeof(ComboBoxEdit));
		public static readonly DependencyProperty ValidationErrorProperty = BaseEdit.ValidationErrorProperty.AddOwner(typeof(ComboBoxEdit));
		public static readonly DependencyProperty DisplayFormatStringProperty = BaseEdit.DisplayFormatStringProperty.AddOwner(typeof(ComboBoxEdit));
		public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(ComboBoxEdit));
		public static readonly RoutedEvent ValidateEvent = BaseEdit.ValidateEvent.AddOwner(typeof(ComboBoxEdit));
		public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent("SelectedIndexChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ComboBoxEdit));
		public static readonly RoutedEvent PopupClosedEvent = EventManager.RegisterRoutedEvent("PopupClosed", RoutingStrategy.Direct, typeof(ClosePopupEventHandler), typeof(ComboBoxEdit));

		public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
		public bool HasValidationError => (bool)GetValue(HasValidationErrorProperty);
		public BaseValidationError ValidationError => (BaseValidationError)GetValue(ValidationErrorProperty);
		public string DisplayFormatString { get => (string)GetValue(DisplayFormatStringProperty); set => SetValue(DisplayFormatStringProperty, value); }
		public bool IsTextEditable { get => IsEditable; set => IsEditable = value; }
		public string ValueMember { get => SelectedValuePath; set => SelectedValuePath = value; }
		public string DisplayMember { get => DisplayMemberPath; set => DisplayMemberPath = value; }
		/// <summary>
		/// Never read, so an empty box shows no NullText, unlike DevExpress.
		/// </summary>
		public string NullText { get; set; }
		public bool AllowRejectUnknownValues { get; set; }
		/// <summary>
		/// Never read, so the border always stays, while DevExpress hides it when ShowBorder is
		/// false.
		/// </summary>
		public bool ShowBorder { get; set; } = true;
		public TextTrimming TextTrimming { get; set; }
		public bool AllowNullInput { get; set; } = true;
		public PostMode EditValuePostMode { get; set; } = PostMode.Immediate;
		public InvalidValueBehavior InvalidValueBehavior { get; set; }
		public bool IsPopupOpen { get => IsDropDownOpen; set => IsDropDownOpen = value; }
		public bool AutoComplete { get; set; }
		public bool ShowCustomItems { get; set; } = true;
		public MaskType MaskType { get; set; }
		public string Mask { get; set; }
		public bool ImmediatePopup { get; set; }
		public double PopupMaxHeight { get => MaxDropDownHeight; set => MaxDropDownHeight = value; }
		/// <summary>Template of the closed, non-editable box; the WPF ComboBox shows its selection box instead.</summary>
		public ControlTemplate EditNonEditableTemplate { get; set; }
		public bool ApplyItemTemplateToSelectedItem { get; set; }

		public event EditValueChangedEventHandler EditValueChanged { add => AddHandler(EditValueChangedEvent, value); remove => RemoveHandler(EditValueChangedEvent, value); }
		public event ValidateEventHandler Validate { add => AddHandler(ValidateEvent, value); remove => RemoveHandler(ValidateEvent, value); }
		public event RoutedEventHandler SelectedIndexChanged { add => AddHandler(SelectedIndexChangedEvent, value); remove => RemoveHandler(SelectedIndexChangedEvent, value); }
		public event ClosePopupEventHandler PopupClosed { add => AddHandler(PopupClosedEvent, value); remove => RemoveHandler(PopupClosedEvent, value); }

		bool _syncing;

		void On_Edit_Value_Changed(DependencyPropertyChangedEventArgs e)
		{
			if (!_syncing)
			{
				_syncing = true;
				if (!string.IsNullOrEmpty(SelectedValuePath))
					SelectedValue = e.NewValue;
				else if (e.NewValue != null && Items.Contains(e.NewValue))
					SelectedItem = e.NewValue;
				else if (e.NewValue == null)
					SelectedIndex = -1;
				else
					Text = Convert.ToString(e.NewValue, CultureInfo.CurrentCulture);
				_syncing = false;
			}
			RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue));
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			if (!_syncing)
			{
				object v = string.IsNullOrEmpty(SelectedValuePath) ? SelectedItem : SelectedValue;
				if (BaseEdit.Run_Validate(this, v, UpdateEditorSource.ValueChanging))
				{
					_syncing = true;
					EditValue = v;
					_syncing = false;
				}
			}
			RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			if (IsEditable && SelectedIndex < 0 && !_syncing && !Equals(Convert.ToString(EditValue, CultureInfo.CurrentCulture), Text))
			{
				if (BaseEdit.Run_Validate(this, Text, UpdateEditorSource.LostFocus))
				{
					_syncing = true;
					EditValue = Text;
					_syncing = false;
				}
			}
		}

		public event OpenPopupEventHandler PopupOpening;
		public event RoutedEventHandler PopupOpened;

		protected override void OnDropDownOpened(EventArgs e)
		{
			var args = new OpenPopupEventArgs();
			PopupOpening?.Invoke(this, args);
			if (args.Cancel)
				IsDropDownOpen = false;
			else
			{
				base.OnDropDownOpened(e);
				PopupOpened?.Invoke(this, new RoutedEventArgs());
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			base.OnDropDownClosed(e);
			RaiseEvent(new ClosePopupEventArgs(PopupCloseMode.Normal, EditValue) { RoutedEvent = PopupClosedEvent });
		}

		public bool DoValidate() => BaseEdit.Run_Validate(this, EditValue, UpdateEditorSource.DoValidate);
		public void ClosePopup() => IsDropDownOpen = false;
		public void ShowPopup() => IsDropDownOpen = true;
	}

	/// <summary>A list box with EditValue (the selected item).</summary>
	public class ListBoxEdit : ListBox
	{
		public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(ListBoxEdit),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ListBoxEdit)d).On_Edit_Value_Changed(e)));
		public static readonly RoutedEvent EditValueChangedEvent = BaseEdit.EditValueChangedEvent.AddOwner(typeof(ListBoxEdit));
		public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent("SelectedIndexChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ListBoxEdit));

		public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
		public string DisplayMember { get => DisplayMemberPath; set => DisplayMemberPath = value; }
		public string ValueMember { get => SelectedValuePath; set => SelectedValuePath = value; }
		/// <summary>
		/// Never read, so the border always stays, unlike DevExpress.
		/// </summary>
		public bool ShowBorder { get; set; } = true;
		public event EditValueChangedEventHandler EditValueChanged { add => AddHandler(EditValueChangedEvent, value); remove => RemoveHandler(EditValueChangedEvent, value); }
		public event RoutedEventHandler SelectedIndexChanged { add => AddHandler(SelectedIndexChangedEvent, value); remove => RemoveHandler(SelectedIndexChangedEvent, value); }

		Settings.BaseListBoxEditStyleSettings _style;
		/// <summary>The list's kind: the checked list lets several items be picked.</summary>
		public Settings.BaseListBoxEditStyleSettings StyleSettings
		{
			get => _style;
			set { _style = value; SelectionMode = value is CheckedListBoxEditStyleSettings ? SelectionMode.Multiple : SelectionMode.Single; }
		}

		/// <summary>The picked items, as DevExpress types them (a list of objects); changes go to the list box's own.</summary>
		public new System.Collections.Generic.IList<object> SelectedItems => new SelectedItemsList(base.SelectedItems);

		sealed class SelectedItemsList : System.Collections.Generic.IList<object>
		{
			readonly System.Collections.IList items;
			public SelectedItemsList(System.Collections.IList items) { this.items = items; }
			public object this[int index] { get => items[index]; set => items[index] = value; }
			public int Count => items.Count;
			public bool IsReadOnly => items.IsReadOnly;
			public void Add(object item) => items.Add(item);
			public void Clear() => items.Clear();
			public bool Contains(object item) => items.Contains(item);
			public void CopyTo(object[] array, int index) => items.CopyTo(array, index);
			public System.Collections.Generic.IEnumerator<object> GetEnumerator() { foreach (object o in items) yield return o; }
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
			public int IndexOf(object item) => items.IndexOf(item);
			public void Insert(int index, object item) => items.Insert(index, item);
			public bool Remove(object item) { bool had = items.Contains(item); items.Remove(item); return had; }
			public void RemoveAt(int index) => items.RemoveAt(index);
		}

		bool _syncing;

		void On_Edit_Value_Changed(DependencyPropertyChangedEventArgs e)
		{
			if (!_syncing)
			{
				_syncing = true;
				SelectedItem = e.NewValue;
				_syncing = false;
			}
			RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue));
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			if (!_syncing)
			{
				_syncing = true;
				// Even with the checked style (several picks), EditValue takes only SelectedItem,
				// while DevExpress gives the list of checked items in that mode.
				EditValue = SelectedItem;
				_syncing = false;
			}
			RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
		}
	}

	/// <summary>A progress bar with EditValue (the position).</summary>
	public class ProgressBarEdit : ProgressBar
	{
		public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(ProgressBarEdit),
			new FrameworkPropertyMetadata(null, (d, e) => { if (e.NewValue != null) ((ProgressBarEdit)d).Value = Convert.ToDouble(e.NewValue, CultureInfo.InvariantCulture); }));
		public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
		/// <summary>
		/// IsPercent, DisplayFormatString, ShowBorder and ContentDisplayMode are never read, so no
		/// text is drawn on the bar and the border always stays, unlike DevExpress.
		/// </summary>
		public bool IsPercent { get; set; }
		public string DisplayFormatString { get; set; }
		public bool ShowBorder { get; set; } = true;
		public object ContentDisplayMode { get; set; }
	}
}

namespace DevExpress.Xpf.Editors.Validation
{
	public enum ErrorType { None, Default, Critical, Information, Warning, User1, User2, User3, User4, User5, User6, User7, User8, User9 }
	public enum InvalidValueBehavior { AllowLeaveEditor, WaitForValidValue }
	public delegate void ValidateEventHandler(object sender, ValidationEventArgs e);

	public class BaseValidationError
	{
		public BaseValidationError(object errorContent, Exception exception = null, ErrorType errorType = ErrorType.Default)
		{
			ErrorContent = errorContent; Exception = exception; ErrorType = errorType;
		}
		public object ErrorContent { get; }
		public Exception Exception { get; }
		public ErrorType ErrorType { get; }
	}
}
