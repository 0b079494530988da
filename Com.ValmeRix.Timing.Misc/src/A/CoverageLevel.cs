/*
 * Three ordered levels, None 0 through Full 2; None is the default.
 */
namespace A
{
	public enum CoverageLevel
	{
		None,
		Partial,
		Full
	}
}
