/*
 * Element whose original object key can be read and reassigned.
 */
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model.Interfaces
{
    public interface ISignatureVisibleReferenceElement : IObject
    {
        ObjectKey OriginalKey {get; set;}
    }
}
