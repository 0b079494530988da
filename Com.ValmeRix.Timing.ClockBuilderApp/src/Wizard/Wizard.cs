/*
 * Declares wizard identifiers: page IDs, each tied by a PageControl attribute to the control type
 * for that page, custom-create page modes, widget IDs, and widget visibility states.
 */
using Com.ValmeRix.Timing.WPF.Wizard;

using Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard
{
    public enum CBProWizardPageID
    {
        [PageControl(typeof(WelcomePageControl))]
        Welcome,
        [PageControl(typeof(NewDesignApplicationPageControl))]
        NewDesignApplication,
        [PageControl(typeof(NewDesignSelectDevicePageControl))]
        NewDesignDevice,
        [PageControl(typeof(ImportDesignSelectDevicePageControl))]
        ImportDesignSelectDevice,
        [PageControl(typeof(ImportDesignSelectFileControl))]
        ImportDesignSelectFile,
        [PageControl(typeof(SelectSampleApplicationPageControl))]
        SelectSampleApplication,
        [PageControl(typeof(SelectSampleDesignPageControl))]
        SelectSampleDesign,
        [PageControl(typeof(OscillatorsPageControl))]
        Oscillators,
        [PageControl(typeof(PCIePageControl))]
        PCIe,
    }

    public enum WizardCustomCreatePageMode
    { 
        None,
        OSC,
        PCIe
    }

    public enum WizardWidgetID
    {
        Plan, 
        DRC, 
        Power
    }

    /// <summary>
    /// Bit flags: All is PlanOnly | ErrorOnly (0x01 | 0x02 = 0x03), and None has no bit set.
    /// </summary>
    public enum WizardWidgetState
    {
        None = 0x00,
        PlanOnly = 0x01,
        ErrorOnly = 0x02,
        All = 0x03
    }
}
