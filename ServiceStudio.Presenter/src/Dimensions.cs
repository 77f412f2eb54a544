/// <summary>
/// Width and height in whole units.
/// </summary>
internal struct Dimensions
{
    public int Width;
    public int Height;
}
