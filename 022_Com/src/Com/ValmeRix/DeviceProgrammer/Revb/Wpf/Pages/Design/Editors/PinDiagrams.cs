using System.Windows.Controls;

namespace Com.ValmeRix.DeviceProgrammer.Revb.Wpf.Pages.Design.Editors
{
    // The pin-controlled-function drawings of the 64-QFP, 50-QFN and 40-QFN packages that the
    // supply editor (ENA) shows: blank placeholders, as this code lacks them.
    public class ESBF : UserControl { }

    public class EXB_ZA : UserControl { }

    public class EXB_ZB : UserControl { }
}
