/// <summary>
/// Plain pair of integer X and Y values held in public mutable fields.
/// </summary>
internal struct IntPoint
{
	public int X;

	public int Y;
}
