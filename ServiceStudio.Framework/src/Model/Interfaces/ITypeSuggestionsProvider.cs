/*
 * GetTypeSuggestions yields PredefinedValue entries for a TargetType constrained to AbstractType,
 * steered by two boolean flags.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITypeSuggestionsProvider
    {
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor.PredefinedValue> GetTypeSuggestions<TargetType>(bool showListType, bool useClientEntitiesPreferably) where TargetType : AbstractType;
    }
}
