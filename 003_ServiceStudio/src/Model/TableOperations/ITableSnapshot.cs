namespace ServiceStudio.Model.TableOperations
{
    public interface ITableSnapshot
    {
        /// <summary>
        /// True when the snapshot holds no content.
        /// </summary>
        bool IsEmpty { get; }
    }
}
