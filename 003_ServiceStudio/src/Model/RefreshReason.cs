using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Why an object gets refreshed.
    /// </summary>
    public enum RefreshReason
    {
        ChangedProperty,
        ImportedObject,
        MergedObject
    }
}
