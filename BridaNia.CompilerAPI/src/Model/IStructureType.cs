/*
 * Type whose fields can be listed and that may be anonymous.
 */
using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model
{
    public interface IStructureType : IType, IModelObject
    {
        IEnumerable<IStructureField> GetStructureFields();
        bool IsAnonymous();
    }
}
