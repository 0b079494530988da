/*
 * Keeps a vertical panel of rows in step with a preferences collection, one GenericAPICallControl
 * per entry, each bound to the firmware API, its own entry and this parent. Bind must run before
 * the buttons or Remove are used, since it supplies the API and collection every row needs. Add,
 * Remove and Clear All change the collection and the panel together.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using A;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic;


namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// Interaction logic for GenericAPICallsControl.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class GenericAPICallsControl : UserControl
    {
        private IBasicFirmwareAPI FWAPI;
        private HGL<GenericAPICallControlPrefs> Prefs;

        public GenericAPICallsControl()
        {
            InitializeComponent();
        }

        public void Bind(IBasicFirmwareAPI fw_api, HGL<GenericAPICallControlPrefs> prefs)
        {
            // The collection is never left empty here, so at least one row appears after binding.
            if (prefs.Count == 0)
                prefs.Add(new GenericAPICallControlPrefs());

            FWAPI = fw_api;
            Prefs = prefs;

            Create_Rows();

        }

        public void Remove(GenericAPICallControl row)
        {
            _Panel.Children.Remove(row);
            // Rows call this on their parent, so the row and its preferences entry are dropped
            // together.
            Prefs.Remove(row.Prefs);
        }


        private void Button_Add_Row_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var prefs = new GenericAPICallControlPrefs();

            Prefs.Add(prefs);

            Add_Row(prefs);
        }

        private void Button_Clear_All_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Prefs.Clear();
            // Clearing all leaves one fresh default row rather than an empty panel.
            Prefs.Add(new GenericAPICallControlPrefs());
            Create_Rows();
        }

        private void Create_Rows()
        {
            // The panel is emptied first so rebuilding from the collection does not duplicate
            // rows.
            _Panel.Children.Clear();

            foreach (GenericAPICallControlPrefs prefs in Prefs)
            {
                Add_Row(prefs);
            }
        }

        private void Add_Row(GenericAPICallControlPrefs prefs)
        {
            GenericAPICallControl row = new GenericAPICallControl();

            row.SetMarginBottom(10);

            // The row gets this control so it can later call Remove on itself.
            row.Bind(FWAPI, prefs, this);

            var index = _Panel.Children.Add(row);

        }
    }
}
