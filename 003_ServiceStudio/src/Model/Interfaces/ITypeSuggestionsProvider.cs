namespace ServiceStudio.Model.Interfaces
{
    public interface ITypeSuggestionsProvider
    {
    }
}
