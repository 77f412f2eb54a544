/*
 * Exposes an integer index for a model object used as an extension reference parameter.
 */
using System;

namespace ServiceStudio.Model.Interfaces
{
    public interface IExtensionReferenceParameter : IObject
    {
        int Index { get; }
    }
}
