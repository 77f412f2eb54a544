/*
 * Describes a compound type with a kind and a Guid. ReplaceBySimilarType takes the replacement
 * type and a during-clone-or-import flag.
 */
#region

using BridaNia.Model.Implementation.Signatures;

#endregion

namespace ServiceStudio.Model.Interfaces {

    public interface IAnonymousType : ICompoundType, ISignatureVisibleReferenceElement {
        CompoundTypeKind Kind { get; }
        System.Guid UniqueId {
            get;
        }

        bool IsBeingReplaced { get; }
        void ReplaceBySimilarType(IAnonymousType similarType, bool duringCloneOrImport);
    }
}
