namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An identifier of an expression: a name that stands for an element, bound to what it
    /// refers to.
    /// </summary>
    public interface IIdentifier
    {
        IBinding Binding { get; }
    }
}
