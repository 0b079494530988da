using System.Windows.Controls;

namespace Com.ValmeRix.DeviceProgrammer.Revb.Wpf.Pages.Design.Editors
{
    // The pin-controlled-function drawings of the 64-QFP, 50-QFN and 40-QFN packages that the
    // supply editor (SupplyAndReferenceEditor) shows: blank placeholders, as this code lacks them.
    public class PinDiagram64QFP : UserControl { }

    public class PinDiagram50QFN : UserControl { }

    public class PinDiagram40QFN : UserControl { }
}
