namespace BridaNia.MetaModel.Metadata.SystemComponent
{
    using global::BridaNia.ObjectKeys;

    /// <summary>
    /// Unversioned metadata of a system component, tied to the component's key.
    /// </summary>
    public interface ISystemComponentMetadata : IMetadata<ObjectKey>
    {
    }
}
