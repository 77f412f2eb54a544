namespace ServiceStudio.Model
{
    /// <summary>
    /// A lookup in the Try... form: true, with the value found, when there is one.
    /// </summary>
    public delegate bool TryGetFunc<T>(out T result);
}
