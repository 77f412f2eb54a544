/*
 * Holds three ESpace references fixed at construction, plus a byte payload that callers can read
 * and replace at any time.
 */
using ServiceStudio.Model;

internal class ESpaceBundle
{
    private readonly ESpace firstESpace;
    private readonly ESpace secondESpace;
    private readonly ESpace thirdESpace;
    /// <summary>
    /// Null until a caller sets Payload; the setter stores the array reference it is given, so the
    /// caller and the bundle share one array.
    /// </summary>
    private byte[] payload;

    public ESpaceBundle(ESpace firstESpace, ESpace secondESpace, ESpace thirdESpace)
    {
        this.firstESpace = firstESpace;
        this.secondESpace = secondESpace;
        this.thirdESpace = thirdESpace;
    }

    public ESpace FirstESpace => firstESpace;
    public ESpace SecondESpace => secondESpace;
    public ESpace ThirdESpace => thirdESpace;
    public byte[] Payload { get => payload; set => payload = value; }
}
