/*
 * Wizard page for input clocks that binds the input control to the design and keeps Next in step
 * with the inputs. The constructor gives a subscription helper paired Wire and Unwire steps for
 * the config's PropertyChanged event, and Show hands it the current config. Every config change
 * then reruns the Next check, which asks for at least one enabled input that is valid.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si53xxInputClockPage.xaml
    /// </summary>
    public partial class Si5332InputClockPage : Si5332WizardPage
    {
        /// <summary>
        /// Holds the add and remove steps for the config handler so they are kept together for one
        /// Si5332Config.
        /// </summary>
        EventSubscriptionHelper<Si5332Config> my_config_sub;

        public Si5332InputClockPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();

            my_config_sub = new EventSubscriptionHelper<Si5332Config>(this);
            // Wire adds and Unwire removes the same handler, keeping the two steps symmetric for
            // whichever config is passed in.
            my_config_sub.Wire = (dcg) =>
            {
                dcg.PropertyChanged += new PropertyChangedEventHandler(Config_PropertyChanged);
            };
            my_config_sub.Unwire = (dcg) =>
            {
                dcg.PropertyChanged -= new PropertyChangedEventHandler(Config_PropertyChanged);
            };
        }


        public override void Show(WizardShowPageMode mode)
        {

            base.Show(mode);


            // Re-enabled on each show, before binding, so the control is usable whatever state it
            // was left in.
            My_Input_Clock_Control.IsEnabled = true;

            My_Input_Clock_Control.Bind(Design, true);

            // Called after Bind so the handler watches the config the page is now showing.
            my_config_sub.Wireup(Config);


            this.Update_Wizard_Buttons();


        }


        /// <summary>
        /// Checks the input section as a whole, unlike Next, which looks at enabled items one by
        /// one.
        /// </summary>
        public override bool Ready_For_Calculation
        {
            get
            {
                return this.Config.Inputs.Is_Valid;
            }
        }


        void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update_Wizard_Buttons();
        }


        void Update_Wizard_Buttons()
        {
            Wizard.Set_Button_Enable(WizardButtonID.Next, should_next_be_enabled());
        }

        private bool should_next_be_enabled()
        {
            var config_items = this.Design.Config.Inputs.Items;


            // No enabled input means Next stays off, even if some disabled items are valid.
            if (!config_items.Any(iic => iic.Is_Enabled ))
            {
                return false;
            }


            // Returns true at the first enabled item that is valid: with inputs enabled-invalid
            // and enabled-valid the result is true; with only enabled-invalid items it is false.
            foreach ( var cur_settings in config_items.Where( iic => iic.Is_Enabled ))
            {
                if ( cur_settings.Is_Valid)
                {
                    return true;
                }
            }
            return false;
        }



    }// end class Si5332InputClockPage






} // end ns
