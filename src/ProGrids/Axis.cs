/*
 * Seven values numbered 0 to 6: None, X, Y, Z, NegX, NegY, NegZ.
 */
namespace ProGrids
{
	public enum Axis
	{
		None,
		X,
		Y,
		Z,
		NegX,
		NegY,
		NegZ
	}
}
