namespace A;

/// <summary>
/// Empty type; it declares no members and holds no state.
/// </summary>
internal class Placeholder
{
}
