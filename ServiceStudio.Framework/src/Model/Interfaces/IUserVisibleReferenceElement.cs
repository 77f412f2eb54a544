/*
 * Extends ISignatureVisibleReferenceElement without declaring anything further.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IUserVisibleReferenceElement : ISignatureVisibleReferenceElement
    {
    }
}
