using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// User Defined Types            
    /// </summary>
    public interface IType : IModelObject
    {
        /// <summary>
        /// Kinds come from BasicTypeKind, whose default value is None.
        /// </summary>
        BasicTypeKind GetTypeKind();
        IType GetListElementType();
    }
}
