/*
 * Reference actions use the shared execute-action clash rules with nothing added.
 */
namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractReferenceActionHandler : ExecuteActionTargetAbstractHandler<AbstractReferenceActionHandler, AbstractReferenceAction>
    {
    }
}
