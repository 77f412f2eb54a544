namespace ServiceStudio.Model.Interfaces
{
    public interface IPlaceholdersProvider
    {
        ISSCollection<IClientPlaceholderWidget> Placeholders { get; }
        ISSCollection<IPlaceholderWidget> PlaceholderReferences { get; }
    }
}
