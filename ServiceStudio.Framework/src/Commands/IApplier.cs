/*
 * A single predicate that tells whether something applies to a command target.
 */
namespace ServiceStudio.Commands
{
    public interface IApplier
    {
        bool AppliesTo(ICommandTarget target);
    }
}
