/*
 * Holds the NVM burn options dialog and the serializable preferences it belongs to. The window
 * binds its validate-mode combo and a pair of skip-burn choices to keys of a debug options object
 * passed in, and OK simply closes it. The preferences class stores a project file path and a
 * nested debug options object under string keys through its NotifyPropertyChanged base.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CM = System.Configuration;

using Com.ValmeRix.Timing.Device.Si538x.IO;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer
{
    /// <summary>
    /// Interaction logic for Si538xFieldProgrammerNVMBurnOptionsWindow.xaml
    /// </summary>
    public partial class Si538xFieldProgrammerNVMBurnOptionsWindow : Window
    {
        public Si538xFieldProgrammerNVMBurnOptionsWindow(
            Si538xFieldProgrammerDebugOptions opts
            )
        {
            InitializeComponent();
            Icon = SiApp.Engine.Icon;

            ValidateMode_Combo.Bind(opts,
                Si538xFieldProgrammerDebugOptions.Validate_Key
                );

            // Both skip-burn controls share one key, and each is bound to the value it stands for:
            // No to false, Yes to true.
            SkipBurn_No.Bind(opts,
                Si538xFieldProgrammerDebugOptions.Skip_Burn_Key,
                false
                );
            SkipBurn_Yes.Bind(opts,
                Si538xFieldProgrammerDebugOptions.Skip_Burn_Key,
                true
                );

            // Grows the window by 10 units in each direction after the content is set up.
            Width += 10;
            Height += 10;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }

    [Serializable]
    public class Si538xFieldProgrammerNVMBurnPrefs : NotifyPropertyChanged
    {

        /// <summary>
        /// The constructor creates a new debug options object and stores it through the Debug
        /// setter, which uses SetChildVal rather than SetVal.
        /// </summary>
        public Si538xFieldProgrammerNVMBurnPrefs()
        {
            Debug = new Si538xFieldProgrammerDebugOptions();
        }

        /// <summary>
        /// These strings are the storage keys that the property getters and setters pass to GetVal,
        /// SetVal and SetChildVal.
        /// </summary>
        public static readonly string Project_File_Key = "Project_File";
        public static readonly string Debug_Key = "Debug";


        public string Project_File
        {
            get
            {
                return GetVal<string>(Project_File_Key);
            }
            set
            {
                SetVal(Project_File_Key, value);
            }
        }

        public Si538xFieldProgrammerDebugOptions Debug
        {
            get
            {
                return GetVal<Si538xFieldProgrammerDebugOptions>(Debug_Key);
            }
            set
            {
                SetChildVal(Debug_Key, value);
            }
        }

    }
}
