/*
 * Adds no members to IInputParametersProvider, so that interface's InputParameters default, which
 * throws NotSupportedException, applies unless an implementer supplies its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IRefreshQueryTarget : IInputParametersProvider
    {
    }
}
