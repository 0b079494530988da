/*
 * Shows an Si535x output board pin map. SetConfig stores the config and its design, binds five
 * output pin controls to output-enable names and indices, and listens for config property changes.
 * At setup and whenever the package type changes, the view recomputes pin visibility and the
 * explanatory texts from the package type and part ID. The text step also adds or removes a
 * part-table list item, and a hyperlink opens the part table as a modal dialog. SetConfig must run
 * before the update methods, because they read _config and _design without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    /// <summary>
    /// Interaction logic for OutputPinMapView.xaml
    /// </summary>
    internal partial class OutputPinMapView : UserControl
    {
        /// <summary>
        /// Taken from the config in SetConfig and null before then, which Hyperlink_OnClick checks
        /// for.
        /// </summary>
        private Si535xDesign _design;
        private Si535xConfig _config;

        static string FSEL_Description_Str;
        /// <summary>
        /// Original text of OutputProgrammingGuidePinMap with its {PartID} placeholder, captured on
        /// the first mapping update so that later updates can substitute a different part ID.
        /// </summary>
        private string _pinMapTemplate;
        public OutputPinMapView ()
        {
            InitializeComponent();
        }

        public void SetConfig(Si535xConfig config)
        {
            _design = config.Design;
            _config = config;

            // Each pin control gets the config, an output-enable property name and an index, and
            // control names do not match enable names; for example, Output_Pin_8 is bound to
            // "Output_Enable_9" at index 4.
            Output_Pin_0.SetConfig ( config, "Output_Enable_0" ,0);
            Output_Pin_1_alt.SetConfig ( config, "Output_Enable_1" ,1);
            Output_Pin_2.SetConfig ( config, "Output_Enable_2" ,2);
            Output_Pin_9_alt.SetConfig ( config, "Output_Enable_3" ,3);
            Output_Pin_8.SetConfig ( config, "Output_Enable_9" ,4);
            // Only package type changes are acted on, in Config_PropertyChanged.
            _config.Add_PropertyChanged_Weak_Handler(new EventHandler<PropertyChangedEventArgs>(Config_PropertyChanged));
            // Both updates run once here so the view matches the config before any change event
            // arrives.
            UpdatePinMapping();
            UpdatePinVisibility();
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Other property names are ignored.
            switch(args.PropertyName)
            {
                case nameof(Si535xConfig.Package_Type):
                    {
                        UpdatePinVisibility();
                        UpdatePinMapping();
                    }
                    break;
            }
        }
        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            if (_design == null)
            {
                return;
            }
            // The window is centred on the parent window, and ShowDialog blocks until it closes.
            PartTableWindow partTableView = new PartTableWindow(_design.Part_ID)
            {
                Owner = this.Parent_Window(),
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            var dialogResult = partTableView.ShowDialog();
        }

        private void UpdatePinVisibility()
        {
            // Rev_G hides pins 8, 9_alt and 2; Standard hides pin 8 and shows 2 and 1_alt; any
            // other type shows 9_alt, 2 and 1_alt. In each case, the one remaining pin is shown
            // only for PartID_5350_A_GM.
            if (_config.Package_Type == Si535xPackageType.Rev_G)
            {
                Output_Pin_8.Visibility = Visibility.Collapsed;
                Output_Pin_9_alt.Visibility = Visibility.Collapsed;
                Output_Pin_2.Visibility = Visibility.Collapsed;
                if(_design.Part_ID == PartID.PartID_5350_A_GM)
                {
                    Output_Pin_1_alt.Visibility = Visibility.Visible;
                }
                else
                {
                    Output_Pin_1_alt.Visibility = Visibility.Collapsed;
                }
            }
            else if (_config.Package_Type == Si535xPackageType.Standard)
            {
                Output_Pin_8.Visibility = Visibility.Collapsed;
                Output_Pin_2.Visibility = Visibility.Visible;
                Output_Pin_1_alt.Visibility = Visibility.Visible;
                if(_design.Part_ID == PartID.PartID_5350_A_GM)
                {
                    Output_Pin_9_alt.Visibility = Visibility.Visible;
                }
                else
                {
                    Output_Pin_9_alt.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                Output_Pin_9_alt.Visibility = Visibility.Visible;
                Output_Pin_2.Visibility = Visibility.Visible;
                Output_Pin_1_alt.Visibility = Visibility.Visible;
                if (_design.Part_ID == PartID.PartID_5350_A_GM)
                {
                    Output_Pin_8.Visibility = Visibility.Visible;
                }
                else
                {
                    Output_Pin_8.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void UpdatePinMapping()
        {
            // Per-part pin count from a global table, used only in the Standard branch and the
            // fallback branch.
            int pinCount = Si535xGlobals.Pin_Count[_design.Part_ID];
            string pinCountStr1, pinCountStr2;
            // At format time, {0} receives the output name and {1} receives the count text, so the
            // arguments are passed in swapped order.
            string blurbFormat = "If you compare this with the 10x10 package drawing on the datasheet, you will see that the number of power pins is {1} less than on the datasheet drawing, and that the Si535x part's {0} is outputs";
            string mod = " (warning: output board is backwards)";
            if (_config.Package_Type == Si535xPackageType.Rev_G)
            {
                if (_design.Part_ID == PartID.PartID_5350_A_GM)
                {
                    pinCountStr1 = "three";
                    pinCountStr2 = "Outputs 1 and 2";
                }
                else
                {
                    pinCountStr1 = "two";
                    pinCountStr2 = "Output 2";
                    // Singular wording, because only one output is named.
                    blurbFormat = "If you compare this with the 10x10 package drawing on the datasheet, you will see that the number of power pins is {1} less than on the datasheet drawing, and that the Si535x part's {0} is output";
                }
            }
            else if (_config.Package_Type == Si535xPackageType.Standard)
            {
                // Worked example: if the table gives 20, Standard lowers it to 19 and the text
                // says "18", while the fallback branch would say "19".
                pinCount -= 1;
                pinCountStr2 = _design.Part_ID != PartID.PartID_5350_A_GM ? "Output 9" : "Output 1_alt";
                pinCountStr1 = string.Format("{0}", pinCount - 1);
                // Replaces the default warning suffix; Rev_G and other types keep it.
                mod = " modified";
            }
            else
            {
                pinCountStr2 = _design.Part_ID != PartID.PartID_5350_A_GM ? "Output 1_alt" : "Output 9";
                pinCountStr1 = string.Format("{0}", pinCount - 1);
            }

            UpdateLinkText();

            string blurb = string.Format(blurbFormat, pinCountStr2, pinCountStr1);
            // Example: Rev_G with PartID_5350_A_GM gives "...power pins is three less than on the
            // datasheet drawing, and that the Si535x part's Outputs 1 and 2 is outputs See the ".
            OutputProgrammingGuideLinkRun.Text = string.Concat(blurb, " See the ");
            // Placeholders are filled with Replace rather than string.Format, so the braces stay
            // literal tokens.
            OutputProgrammingGuidePinMapModified.Text = "The output board pin map of the {PartID}{PinMapModifier}.".Replace("{PartID}", _design.Part_ID.ToString()).Replace("{PinMapModifier}", mod);
            // This replaces the placeholder inside the original text, which is kept from the first call.
            if (_pinMapTemplate == null)
            {
                _pinMapTemplate = OutputProgrammingGuidePinMap.Text;
            }
            OutputProgrammingGuidePinMap.Text = _pinMapTemplate.Replace("{PartID}", _design.Part_ID.ToString());
        }

        private void UpdateLinkText()
        {
            // && binds tighter than ||, so the item is removed for Rev_G, or for Standard with
            // grade "A", and added otherwise. The Contains checks keep it from being added twice
            // or removed when it is absent.
            if (_config.Package_Type == Si535xPackageType.Rev_G || _config.Package_Type == Si535xPackageType.Standard && _design.Part_Grade_Fixed == "A")
            {
                if (OutputProgrammingGuideList.ListItems.Contains(_PartTableListItem))
                {
                    OutputProgrammingGuideList.ListItems.Remove(_PartTableListItem);
                }
            }
            else if (!OutputProgrammingGuideList.ListItems.Contains(_PartTableListItem))
            {
                OutputProgrammingGuideList.ListItems.Add(_PartTableListItem);
            }
        }
    }
}
