namespace A
{
    /// <summary>
    /// Si5332FieldProgrammerInfoPanel
    /// </summary>
    internal partial class Si5332FieldProgrammerInfoPanel {
    }
}
