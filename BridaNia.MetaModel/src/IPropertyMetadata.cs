/*
 * Describes a property's metadata: its name, documentation name, and flags for signatures and user
 * state.
 */
namespace BridaNia.MetaModel
{

    public interface IPropertyMetadata
    {
        string Name { get; }
        string DocName { get; }
        bool DocSummary { get; }
        bool ExcludeFromSignature { get; }
        bool IncludeInCompatibilitySignature { get; }
        bool IsUserState { get; }
    }
}
