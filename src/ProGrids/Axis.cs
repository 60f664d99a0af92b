namespace ProGrids
{
	public enum Axis
	{
		X,
		Y,
		Z,
		NegX,
		NegY,
		NegZ,
		None
	}
}
