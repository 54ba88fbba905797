/*
 * Seven length units, Meter through Parsec, numbered from 0 in this order.
 */
namespace ProGrids
{
	public enum SnapUnit
	{
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
	}
}
