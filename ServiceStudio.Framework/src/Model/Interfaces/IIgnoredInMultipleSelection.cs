namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Marks objects (such as links) that the properties panel leaves out when several objects are
    /// selected together.
    /// </summary>
    public interface IIgnoredInMultipleSelection
    {
    }
}
