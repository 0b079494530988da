/*
 * Pairs a folder text editor with a browse button that opens a folder picker and an optional
 * button that opens the chosen path. Five dependency properties set the button captions, the
 * dialog title, whether the open button shows and which side the browse button sits on. The
 * caption, visibility and placement callbacks push the new value straight onto the child controls.
 * The title has no callback, because it is read each time the picker opens. Whenever the editor's
 * value changes, the text scrolls to its end, SelectionChanged is raised and the open button is
 * enabled or disabled to match.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Misc;

using Ookii.Dialogs.Wpf;
using System;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A text box with buttons for selecting a folder and opening it in Explorer.
    /// </summary>
    public partial class SelectFolderControl : UserControl
    {
        /// <summary>
        /// Only Left is tested in _Position_Buttons; Right and any other value get the right-hand
        /// layout.
        /// </summary>
        public enum ButtonPlacement { Left, Right };

        private const string Default_Caption_For_Browse_Button = "...";
        /// <summary>
        /// The spaces around the word widen the button when the caption is shown.
        /// </summary>
        private const string Default_Caption_For_Open_Button = "   Open   ";
        private const string Default_Title_For_Dialog = "Select Folder";

        static public DependencyProperty Caption_For_Browse_Button_Property = DependencyProperty.Register(
            "Caption_For_Browse_Button", typeof(string), typeof(SelectFolderControl),
            new FrameworkPropertyMetadata(Default_Caption_For_Browse_Button, FrameworkPropertyMetadataOptions.None, (d, e) => ((SelectFolderControl)d).On_Caption_For_Browse_Button_Changed(e)));

        static public DependencyProperty Caption_For_Open_Button_Property = DependencyProperty.Register(
            "Caption_For_Open_Button", typeof(string), typeof(SelectFolderControl),
            new FrameworkPropertyMetadata(Default_Caption_For_Open_Button, FrameworkPropertyMetadataOptions.None, (d, e) => ((SelectFolderControl)d).On_Caption_For_Open_Button_Changed(e)));

        /// <summary>
        /// No change callback is needed, because Button_Select_Click reads this value each time the
        /// picker opens.
        /// </summary>
        static public DependencyProperty Title_For_Dialog_Property = DependencyProperty.Register(
            "Title_For_Dialog", typeof(string), typeof(SelectFolderControl),
            new FrameworkPropertyMetadata(Default_Title_For_Dialog));

        static public DependencyProperty Show_Open_Button_Property = DependencyProperty.Register(
            "Show_Open_Button", typeof(bool), typeof(SelectFolderControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, (d, e) => ((SelectFolderControl)d).On_Show_Open_Button_Changed(e)));

        static public DependencyProperty Button_Placement_Property = DependencyProperty.Register(
            "Button_Placement", typeof(ButtonPlacement), typeof(SelectFolderControl),
            new FrameworkPropertyMetadata(ButtonPlacement.Right, FrameworkPropertyMetadataOptions.None, (d, e) => ((SelectFolderControl)d).On_Button_Placement_Changed(e)));

        #region Events
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        #endregion

        #region Event Args
        /// <summary>
        /// Carries Pathname as it stands when the event is raised, after the edit.
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            public string Pathname;
        }
        #endregion

        public SelectFolderControl()
        {
            InitializeComponent();

            // WPF does not run change callbacks for default values, so the default captions, the
            // layout and the enabled state are copied by hand here. Show_Open_Button is not, so
            // the open button keeps the visibility InitializeComponent gave it until that property
            // changes.
            this.Button_Select.Content = this.Caption_For_Browse_Button;
            this.Button_Open_In_Explorer.Content = this.Caption_For_Open_Button;

            _Position_Buttons();

            _Update_Open_In_Explorer_IsEnabled();
        }

        #region Dynamic Properties
        /// <summary>
        /// The text displayed on the browse for folder button.
        /// </summary>
        [Category("ValmeRix"), Description("Caption for the browse for folder button")]
        public string Caption_For_Browse_Button
        {
            get { return (string)GetValue(Caption_For_Browse_Button_Property); }
            set { SetValue(Caption_For_Browse_Button_Property, value); }
        }

        /// <summary>
        /// The text displayed for the open folder in Explorer button.
        /// </summary>
        [Category("ValmeRix"), Description("Caption for the open folder in Explorer button")]
        public string Caption_For_Open_Button
        {
            get { return (string)GetValue(Caption_For_Open_Button_Property); }
            set { SetValue(Caption_For_Open_Button_Property, value); }
        }

        /// <summary>
        /// Sets both the description and, through UseDescriptionForTitle, the title bar of the
        /// picker.
        /// </summary>
        [Category("ValmeRix"), Description("What to display in the folder select dialog")]
        public string Title_For_Dialog
        {
            get { return (string)GetValue(Title_For_Dialog_Property); }
            set { SetValue(Title_For_Dialog_Property, value); }
        }

        /// <summary>
        /// If true, show the "open in explorer" button.
        /// </summary>
        [Category("ValmeRix"), Description("Whether to show the open folder in Explorer button")]
        public bool Show_Open_Button
        {
            get { return (bool)GetValue(Show_Open_Button_Property); }
            set { SetValue(Show_Open_Button_Property, value); }
        }

        /// <summary>
        /// Where to position the select button.
        /// </summary>
        [Category("ValmeRix"), Description("Where to place the select button.")]
        public ButtonPlacement Button_Placement
        {
            get { return (ButtonPlacement)GetValue(Button_Placement_Property); }
            set { SetValue(Button_Placement_Property, value); }
        }

        /// <summary>
        /// What the user has selected.
        /// </summary>
        public string Pathname
        {
            // The editor's value is cast to string, so it must hold a string or null.
            get { return (string)this.Text_Folder.Bound_Value_Or_Edit_Value; }
            set { this.Text_Folder.Bound_Value_Or_Edit_Value = value; }
        }
        #endregion

        #region API
        /// <summary>
        /// Forwards to Text_Folder, which then reads and writes the named property of obj.
        /// </summary>
        public void Bind(object obj, string property)
        {
            this.Text_Folder.Bind(obj, property);
        }
        #endregion

        #region WPF raised events
        protected void On_Caption_For_Browse_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Button_Select.Content = this.Caption_For_Browse_Button;
        }

        protected void On_Caption_For_Open_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Button_Open_In_Explorer.Content = this.Caption_For_Open_Button;
        }

        protected void On_Show_Open_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Button_Open_In_Explorer.SetVisible(this.Show_Open_Button);
        }

        private void Button_Select_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();

            dialog.Description = this.Title_For_Dialog;
            dialog.UseDescriptionForTitle = true;
            // The picker is modal and owned by the window that contains this control. A result of
            // false or null, when the user cancels, leaves Pathname unchanged.
            bool ? result = dialog.ShowDialog(this.Parent_Window());
            if (result == true)
            {
                this.Pathname = dialog.SelectedPath;
            }
        }

        protected void On_Button_Placement_Changed(DependencyPropertyChangedEventArgs e)
        {
            _Position_Buttons();
        }

        private void Text_Folder_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Scrolling to the end keeps the last part of a long path in view; the browse button
            // is passed along with the editor.
            UIUtils.Scroll_To_End(this.Text_Folder, this.Button_Select);
            // Handlers run before the open button's state is updated, but they already see the new
            // Pathname.
            this.OnSelectionChanged();
            _Update_Open_In_Explorer_IsEnabled();
        }

        private void Button_Open_In_Explorer_Click(object sender, RoutedEventArgs e)
        {
            // Passes the folder path itself to Launch_URL. The button is disabled while Pathname
            // is null or empty.
            UIUtils.Launch_URL(this.Pathname);
        }
        #endregion

        #region Virtual methods
        protected virtual void OnSelectionChanged()
        {
            // The delegate is copied to a local first, so a handler removed between the check and
            // the call cannot cause a null reference.
            EventHandler<SelectionChangedEventArgs> evt = SelectionChanged;
            if (evt != null)
            {
                SelectionChangedEventArgs e = new SelectionChangedEventArgs()
                {
                    Pathname = this.Pathname,
                };
                evt(this, e);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The browse button and the editor swap between columns 0 and 2, and each time the
        /// button's column is set to Auto and the editor's to star, so the editor takes the
        /// remaining width. Column 1 and the open button are not touched.
        /// </summary>
        private void _Position_Buttons()
        {
            if (this.Button_Placement == ButtonPlacement.Left)
            {
                Grid.SetColumn(this.Button_Select, 0);
                Grid.SetColumn(this.Text_Folder, 2);
                UIUtils.Set_Grid_Col_Width(this.Grid, 0, "Auto");
                UIUtils.Set_Grid_Col_Width(this.Grid, 2, "*");
            }
            else
            {
                Grid.SetColumn(this.Button_Select, 2);
                Grid.SetColumn(this.Text_Folder, 0);
                UIUtils.Set_Grid_Col_Width(this.Grid, 0, "*");
                UIUtils.Set_Grid_Col_Width(this.Grid, 2, "Auto");
            }
        }

        private void _Update_Open_In_Explorer_IsEnabled()
        {
            // Only null or empty disables the button. A path of spaces, or one that does not
            // exist, still enables it.
            this.Button_Open_In_Explorer.IsEnabled = !String.IsNullOrEmpty(this.Pathname);
        }
        #endregion
    }
}
