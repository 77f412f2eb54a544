/*
 * Declares one read-only Object property typed IObjectSignature, with no base interface.
 */
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectBinding
    {
        IObjectSignature Object { get; }
    }
}
