/*
 * Defines the contract for extracting sentence object records from a request, plus the type
 * helpers both processors use to fill Type and ReferencedEntityKey.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using static ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.RemoteEngine.Request;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.Sentence;

internal abstract class SentenceInfoProcessorBase
{

    public abstract IEnumerable<SentenceObjectInfoBase> GetSentenceObjectsInfo(
        INaturalLanguageRequest context);

    protected static bool IsBasicTypeOrIsEntityReference(AbstractType? type)
    {
        if(type is null)
            return false;
        return type.AbstractTypeKind.IsBasicType
               || type.IsEntityReference();
    }

    /// <summary>
    /// A null type, or one that is neither basic nor an entity reference, gives no name, so type is
    /// known to be non-null past this check.
    /// </summary>
    protected static string? GetTypeNameForObjectInfo(AbstractType? type)
    {
        if (!IsBasicTypeOrIsEntityReference(type))
            return null;
        return type!.DisplayName;
    }

    protected static string? GetReferencedEntityKeyForObjectInfo(AbstractType? type)
    {
        if(type is null || type.IsEntityReference() is false)
            return null;
        // The key comes from the reference type's parent and is turned into text. A missing parent
        // or a missing key gives null.
        return type.GetParent()?.Key?.ToString();
    }
}
