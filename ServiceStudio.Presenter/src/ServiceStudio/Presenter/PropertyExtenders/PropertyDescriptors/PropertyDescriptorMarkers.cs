namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// Marks the descriptor of an ad hoc property, one built for a single object on the fly.
    /// </summary>
    public interface IAdhocWrapperPropertyDescriptor
    {
    }

    /// <summary>
    /// Marks the descriptor of an event that extends a widget or block (an extended event line).
    /// </summary>
    public interface IExtendedEventPropertyDescriptor
    {
    }

    /// <summary>
    /// Marks the descriptor of the empty line that creates a new argument when given a value.
    /// </summary>
    public interface INewArgumentPropertyDescriptor
    {
    }

    /// <summary>
    /// Marks the descriptor of an argument whose parameter no longer exists (shown as unused).
    /// </summary>
    public interface IUnusedArgumentPropertyDescriptor
    {
    }
}
