/// <summary>
/// Provides one shared instance; only derived classes can call the constructor.
/// </summary>
internal class SingletonBase : CsatFeedbackController
{
    protected SingletonBase()
    {
    }

    public static readonly SingletonBase Instance = new SingletonBase();
}
