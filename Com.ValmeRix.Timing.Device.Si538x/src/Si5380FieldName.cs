public partial class Si5380FieldName
{
    /// <summary>
    /// Parameterless constructor with an empty body, so construction sets no state.
    /// </summary>
    public Si5380FieldName()
    {

    }
}
