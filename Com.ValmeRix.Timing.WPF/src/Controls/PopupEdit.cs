/*
 * Shows a caption in a DevExpress ComboBoxEdit that can't be typed into or edited, hosted in a
 * fixed-height Grid, and shows an error message set from outside as the combo's validation error.
 * Setting Validation_Error stores the message and calls Combo.DoValidate, whose Validate event
 * reaches Combo_Validate, which reads the stored message back. The generic subclass adds a
 * PopupManager: when keyboard focus arrives from elsewhere and Auto_Popup_On_Keyboard_Focus is on,
 * Manager.Show is called, and the manager's PopupClosed event then clears keyboard focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using A;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public class PopupEditControl : Grid, IInputNeeded
    {
        /// <summary>
        /// The metadata default is the same HJL.ZZ(29202) value the constructor writes into
        /// Combo.Text, and the callback runs only on change, so the two agree until Caption is set.
        /// </summary>
        public static DependencyProperty Caption_Property = DependencyProperty.Register(HJL.ZZ(18253), typeof(string), typeof(PopupEditControl), new FrameworkPropertyMetadata(HJL.ZZ(29202), FrameworkPropertyMetadataOptions.None, 
            (o, args) => ( ( PopupEditControl ) o ).OnCaptionChanged( args ) ));

        public ComboBoxEdit Combo { get; private set; }

        /// <summary>
        /// Empty means no error; Combo_Validate marks the combo invalid only when this is
        /// non-empty.
        /// </summary>
        string _Validation_Error = "";

        public PopupEditControl()
        {
            UseLayoutRounding = true;

            Combo = new ComboBoxEdit();
            // Lets focus leave the combo while Validation_Error keeps it marked invalid.
            Combo.InvalidValueBehavior = DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.AllowLeaveEditor;
            Combo.IsReadOnly = true;
            Combo.IsTextEditable = false;
            // NaN is WPF's automatic size, so the combo takes its size from the grid instead of a
            // fixed width or height.
            Combo.Width = double.NaN;
            Combo.UseLayoutRounding = true;
            Combo.Height = double.NaN ;
            Combo.Text = HJL.ZZ(29202) ;
            Combo.Padding = new Thickness( 0, 0, 0, 0 );

            Children.Add( Combo );

            Height = 24;

            // Validation result depends only on the stored error, so any non-empty Validation_Error marks the
            // combo invalid.
            Combo.Validate += new ValidateEventHandler( Combo_Validate );
        }

        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("The read-only caption displayed in the control.")]
        public string Caption
        {
            get { return ( string ) GetValue( Caption_Property ); }
            set { SetValue( Caption_Property, value ); }
        }

        public string Validation_Error
        {
            get { return _Validation_Error; }
            set
            {
                // Stored before DoValidate because Combo_Validate reads this field; setting null
                // or an empty string clears the error on the next validation.
                _Validation_Error = value;
                Combo.DoValidate();
            }
        }

        public bool Input_Needed
        {
            // The flag is kept as an attached value on Combo, not on this grid.
            get { return UIElementDepProps.GetInput_Needed( Combo ); }
            set
            {
                UIElementDepProps.SetInput_Needed( Combo, value );
            }
        }

        void Combo_Validate( object sender, ValidationEventArgs e )
        {
            if ( !string.IsNullOrEmpty( _Validation_Error ) )
            {
                e.IsValid = false;
                e.ErrorContent = Validation_Error;
            }
        }

        protected void OnCaptionChanged( DependencyPropertyChangedEventArgs e )
        {
            Combo.Text = Caption;
        }
    }

    public class PopupEditControlWithManager< TControl > : PopupEditControl, IPopupEditControlWithManager where TControl : Control
    {
        public PopupEditControlWithManager()
        {
            // TControl is constrained to Control, a reference type, so the second argument passed
            // here is null.
            Manager = new PopupManager< TControl >( this, default( TControl ) );
            Manager.PopupClosed += new EventHandler( Manager_PopupClosed );
        }

        public static DependencyProperty Auto_Popup_On_Keyboard_Focus_Property = DependencyProperty.Register(HJL.ZZ(29282), typeof(bool), typeof(PopupEditControlWithManager<TControl>), new FrameworkPropertyMetadata(false));

        public PopupManager< TControl > Manager { get; private set; }

        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Show the editor in popup automatically when the user tabs into it via keyboard. Off by default. See Move_Focus_Here_On_Popdown.")]
        public bool Auto_Popup_On_Keyboard_Focus
        {
            get { return ( bool ) GetValue( Auto_Popup_On_Keyboard_Focus_Property ); }
            set { SetValue( Auto_Popup_On_Keyboard_Focus_Property, value ); }
        }

        protected override void OnGotKeyboardFocus( System.Windows.Input.KeyboardFocusChangedEventArgs e )
        {
            base.OnGotKeyboardFocus( e );
            EPK.BZ(string.Format(HJL.ZZ(29219), GetHashCode(), e.OldFocus, e.NewFocus ) );

            // For example, tabbing in from a text box gives OldFocus as that box, so Show runs;
            // focus moving from this control on to its own combo has OldFocus equal to this and
            // does not.
            if ( Auto_Popup_On_Keyboard_Focus )
            {
                // This logic to prevent showing popup endlessly, see PopupManager.popup_Closed

                if ( e.OldFocus != this && e.OldFocus != e.NewFocus )
                    Manager.Show();
            }
        }

        /// <summary>
        /// Acts only when auto popup is on; otherwise focus stays wherever closing the popup left
        /// it.
        /// </summary>
        void Manager_PopupClosed( object sender, EventArgs e )
        {
            if ( Auto_Popup_On_Keyboard_Focus )
            {
                // If we leave keyboard focus on this control the user will need to press TAB again to get away
                System.Windows.Input.Keyboard.ClearFocus();
            }
        }
    }
}
