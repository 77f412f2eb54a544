/*
 * Joins IObject and IArgumentParameter; IPlaceholdersProvider.Placeholders enumerates items of
 * this type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IPlaceholderWidget : IObject, IArgumentParameter
    {
    }
}
