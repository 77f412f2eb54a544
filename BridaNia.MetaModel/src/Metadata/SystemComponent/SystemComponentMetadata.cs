/*
 * Abstract base for system component metadata that requires a non-null ObjectKey at construction;
 * Key can still be set later through its public setter.
 */
using System;
using BridaNia.ObjectKeys;
namespace BridaNia.MetaModel.Metadata.SystemComponent
{
    public abstract class SystemComponentMetadata: ISystemComponentMetadata
    {
        public ObjectKey Key { get; set; }

        public SystemComponentMetadata(ObjectKey objectKey)
        {
            this.Key = objectKey ?? throw new ArgumentNullException(nameof(objectKey));
        }
    }
}
