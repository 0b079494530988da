/*
 * Defines the wizard's page identifiers and the common base class for its pages. Each enum member
 * carries a PageType attribute naming its page control class and a PageName attribute with its
 * title. The base class binds the generic CBPro wizard page to the Si535x design, API and this
 * enum. It adds a Config shortcut that the pages use for validity checks and change notifications.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Values run from 0 to 9 without gaps, and each member has both attributes.
    /// </summary>
    public enum PR535xWizardPage
    {
        [PageType(typeof(IntroPage))]
        [PageName("Wizard Overview")]
        Intro = 0,
        [PageType(typeof(NotesPage))]
        [PageName("Design Notes")]
        Notes = 1,
        [PageType(typeof(PackageTypePage))]
        [PageName("Define Package Type")]
        PackageType = 2,
        [PageType(typeof(HostInterfacePage))]
        [PageName("Host Interface Communication")]
        HostInterface = 3,
        [PageType(typeof(InputConfigPage))]
        [PageName("Input Pin Configuration")]
        InputPins = 4,
        [PageType(typeof(InputFeaturesPage))]
        [PageName("Define Inputs and Features")]
        Inputs = 5,
        [PageType(typeof(OutputConfigPage))]
        [PageName("Define Output Frequencies")]
        OutputFrequencies = 6,
        [PageType(typeof(OutputSkewsPage))]
        [PageName("Define Output Skews")]
        OutputSkews = 7,
        [PageType(typeof(OutputDriverExtControlPage))]
        [PageName("Define Output Driver Configuration")]
        OutputDrivers = 8,
        [PageType(typeof(OEConfigPage))]
        [PageName("Define OE Configuration")]
        OEConfig = 9,
    }

    public class PR535xCBProPartWizardPageControl : CBProPartWizardPageControl<Si535xDesign, Si535xAPI, PR535xWizardPage>
    {
        public PR535xCBProPartWizardPageControl()
            : base()
        {
        }

        /// <summary>
        /// Reads through Design on every access instead of storing a copy, so a page always sees
        /// the config of the design currently set on it.
        /// </summary>
        public Si535xConfig Config
        {
            get
            {
                return base.Design.Config;
            }
        }
    }


    
}
