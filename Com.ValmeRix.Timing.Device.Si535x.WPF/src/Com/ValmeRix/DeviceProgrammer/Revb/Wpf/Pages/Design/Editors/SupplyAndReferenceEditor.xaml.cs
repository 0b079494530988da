/*
 * Binds the supply and reference page to a design. It sets a status line from the part grade,
 * hands the clock controls in GridMain to a shared binder, narrows the power columns for non-5350
 * parts, and shows the pin diagram that matches the package type. After Bind, a config
 * subscription keeps the diagram in step when the package changes.
 */
using System.ComponentModel;
using A;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.DeviceProgrammer.Revb.Wpf.Pages.Design.Editors
{
    /// <summary>
    /// Interaction logic for SupplyAndReferenceEditor.xaml
    /// </summary>
    public partial class SupplyAndReferenceEditor : UserControl
    {
        /// <summary>
        /// Set only near the end of a non-null Bind; the package handler reads it.
        /// </summary>
        Si535xDesign Design;

        public SupplyAndReferenceEditor(): base()
        {
            InitializeComponent();
        }

        public void Bind(Si535xDesign session)
        {
            // A null design leaves the page untouched and attaches no handler.
            if (session == null)
            {
                return;
            }

            // The status text depends on whether Part_Grade_Fixed equals one specific string.
            if (session.Part_Grade_Fixed == PFF.ZZ(10823))
            {
                Status.Text = PFF.ZZ(11000);
            }
            else
            {
                Status.Text = PFF.ZZ(11007);
            }

            TimingUIUtils.Bind_Clock_Controls(session, GridMain);

            //划分power width
            if (session != null)
            {
                if (!session.Is_5350)
                {
                    // Collapses the 5351 description and icon columns to zero width, widens the
                    // other icon column to 303 units and hides Label3_8.
                    powerDesc5351.Width =  new GridLength(0);

                    powerIcon5351.Width = new GridLength(0);
                    powerIconEx.Width   = new GridLength(303);
                    Label3_8.Visibility = Visibility.Collapsed;
                }
            }
            Design = session;
            Design.Config.Add_PropertyChanged_Weak_Handler(this.Config_PropertyChanged);

            // Initial call, so the diagram matches the package before any change notification
            // arrives.
            Update_Package_Visibility();
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == PFF.ZZ(3369))
            {
                Update_Package_Visibility();
            }
        }

        private void Update_Package_Visibility()
        {
            // A package type outside these three cases keeps whichever diagram was visible before.
            if (Design.Config.Package_Type == Si535xPackageType.Package50QFN)
            {
                pin50QFN.Visibility = Visibility.Visible;
                pin64QFP.Visibility = Visibility.Collapsed;
                pin40QFN.Visibility = Visibility.Collapsed;
            }
            else if (Design.Config.Package_Type == Si535xPackageType.Package64QFP)
            {
                pin50QFN.Visibility = Visibility.Collapsed;
                pin64QFP.Visibility = Visibility.Visible;
                pin40QFN.Visibility = Visibility.Collapsed;
            }
            else if (Design.Config.Package_Type == Si535xPackageType.Package40QFN)
            {
                pin40QFN.Visibility = Visibility.Visible;
                pin50QFN.Visibility = Visibility.Collapsed;
                pin64QFP.Visibility = Visibility.Collapsed;
            }
        }
    }
}
