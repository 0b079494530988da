/*
 * Identifies the wizard pages. Each member's attributes name the page class to show and the title
 * displayed for it.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard
{
    /// <summary>
    /// Base_ucControl passes this enum to its generic base as the page-ID type.
    /// </summary>
    public enum ucControlID
    {
        [PageType(typeof(OverviewPage)), PageTitle("Wizard Overview")]
        Overview,
        [PageType(typeof(DesignNotesPage)), PageTitle("Design Notes")]
        DesignNotes,
        [PageType(typeof(BlockDiagramPage)), PageTitle("Block Diagram and Supply Voltages")]
        BlockDiagram,
        [PageType(typeof(JitterCriteriaPage)), PageTitle("Jitter Criteria")]
        JitterCriteria,
        [PageType(typeof(PinClockConfigurationPage)), PageTitle("Pin & Clock Configuration")]
        PinClockConfiguration
    }
}
