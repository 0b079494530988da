/*
 * Lets the user type a password, judges it with DataConversion helpers and shows whether it is
 * valid and which features it unlocks. Each edit of the text box refreshes the status and raises
 * PasswordUpdated with the text and its validity. The validity flag, the feature set and the
 * description are never stored; each is worked out again from the text box. The _Is_From_API
 * counter is shared between Set_Focus and the lost-focus handler, so that a focus change started
 * by code does not refresh the status.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;
using DataConversion = Com.ValmeRix.Timing.Core.DataConversion;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// For entering a password and seeing what features are unlocked.
    /// </summary>
    public partial class FeatureUnlockPasswordControl : UserControl
    {
        /// <summary>
        /// The default is an empty string, and WPF does not call the change callback for a default,
        /// so _Caption_For_Password keeps whatever text InitializeComponent gave it until Caption
        /// is first set.
        /// </summary>
        static public DependencyProperty Caption_Property = DependencyProperty.Register(
            "Caption", typeof(string), typeof(FeatureUnlockPasswordControl),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.None, (d, e) => ((FeatureUnlockPasswordControl)d).On_Caption_Changed(e)));

        #region Events
        public event EventHandler<PasswordUpdatedEventArgs> PasswordUpdated;
        #endregion

        #region Event Args
        /// <summary>
        /// The values are read when the event is raised, so a handler sees the password as it was
        /// right after the edit.
        /// </summary>
        public class PasswordUpdatedEventArgs : EventArgs
        {
            public string Password;
            public bool Is_Valid;
        }
        #endregion

        public FeatureUnlockPasswordControl()
        {
            InitializeComponent();

            // At design time the invalid notice is forced on and the valid image off, so both
            // states can be seen in the designer.
            if(UIUtils.Is_Design_Time(this))
            {
                _Text_Invalid.Visibility = Visibility.Visible;
                _Image_Valid.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Passing true keeps the invalid notice hidden at start-up, so an empty box is not
                // flagged before the user has typed anything.
                _Update_Status_Label(true);
            }

        }

        #region Dynamic Properties
        /// <summary>
        /// The text to the left of the UnLock feature text box.
        /// </summary>
        [Category("ValmeRix"), Description("What to show to the left of the text box.")]
        public string Caption
        {
            get { return (string)GetValue(Caption_Property); }
            set { SetValue(Caption_Property, value); }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The base64 password.
        /// </summary>
        public string Password
        {
            get { return _Text_Password.Text; }
            set { _Text_Password.Text = value; }
        }

        /// <summary>
        /// Whether the current password is valid.
        /// </summary>
        public bool Is_Password_Valid
        {
            get
            {
                // Worked out again on every read, so it always matches the current text and
                // nothing has to be kept in step.
                return DataConversion.Is_Base64_Encoded_String_Valid(this.Password);
            }
        }

        /// <summary>The features a password can unlock, as the app's preferences name them.</summary>
        public static class Feature
        {
            /// <summary>
            /// Gives the DataConversion flag a name under this control, so callers can test it
            /// against Unlocked_Features.
            /// </summary>
            public const DataConversion.FeatureTypes Engineering_Data = DataConversion.FeatureTypes.Engineering_Data;
        }

        /// <summary>
        /// What features are locked / unlocked.
        /// </summary>
        public DataConversion.FeatureTypes Unlocked_Features
        {
            get
            {
                return DataConversion.Get_Features_From_Password(this.Password);
            }
        }
        #endregion

        #region API
        /// <summary>
        /// Set input focus to the password text box.
        /// </summary>
        public void Set_Focus()
        {
            // This is a counter rather than a flag, so nested calls stay balanced. While it is
            // above zero, Text_Password_LostFocus leaves the status alone.
            _Is_From_API++;
            bool b = this._Text_Password.Focus();
            _Is_From_API--;
        }

        /// <summary>
        /// Passes the current password on to allow unlocking.
        /// </summary>
        public void Set_In_API()
        {
            // The boolean the call returns is kept in a local and not used further.
            bool b = DataConversion.Set_Password_In_API(this.Password);
        }
        #endregion

        #region Public event handlers
        private void Text_Password_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // During an edit, true is passed, so a wrong password shows no invalid notice while
            // the user is still typing. The status is refreshed before the event is raised.
            _Update_Status_Label(true);
            this.OnPasswordUpdated();
        }

        private void Text_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only a focus loss that the user caused, with no Set_Focus call in progress, passes
            // false, which is the only way the invalid notice can appear.
            if (_Is_From_API == 0)
            {
                _Update_Status_Label(false);
            }
        }
        #endregion

        #region WPF raised events
        protected void On_Caption_Changed(DependencyPropertyChangedEventArgs e)
        {
            _Caption_For_Password.Text = this.Caption;
        }

        protected virtual void OnPasswordUpdated()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null reference.
            EventHandler<PasswordUpdatedEventArgs> evt = PasswordUpdated;
            if (evt != null)
            {
                PasswordUpdatedEventArgs e = new PasswordUpdatedEventArgs()
                {
                    Password = this.Password,
                    Is_Valid = Is_Password_Valid,
                };
                evt(this, e);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Shows whether the password is valid and which features it unlocks.
        /// </summary>
        /// <param name="is_editing">While editing, an invalid password is not flagged.</param>
        private void _Update_Status_Label(bool is_editing)
        {
            bool is_valid = Is_Password_Valid;
            _Image_Valid.SetVisible(is_valid);

            // The notice shows only when the password is invalid and the user has left the box.
            // For example, invalid text followed by focus loss gives true && true, and the notice
            // appears.
            _Text_Invalid.SetVisible(!is_valid && is_editing == false);

            // The description is filled in even for an invalid password, but the next line hides
            // it in that case.
            _Text_License_Satus.Text = DataConversion.Get_Features_Description(this.Password);

            _Text_License_Satus.SetVisible(is_valid);
        }
        #endregion

        #region Private data
        private int _Is_From_API;
        #endregion
    }
}
