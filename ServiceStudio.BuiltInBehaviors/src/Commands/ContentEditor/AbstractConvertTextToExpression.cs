/*
 * Base for commands that convert a text widget into an expression widget. Each closed generic type
 * gets its own static applier instance, and every target check combines that applier with a rule
 * that excludes reference widgets.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Commands.ContentEditor
{
    public abstract class AbstractConvertTextToExpression<CommandType, TargetType, ApplierType> : AutoRegistryCommand<CommandType, TargetType, ApplierType>
        where CommandType : AutoRegistryCommand<CommandType, TargetType, ApplierType>, new()
        where TargetType : class, ICommandTarget
        where ApplierType : IApplier, new()
    {
        protected static readonly ApplierType Applier = new ApplierType();

        protected override bool InnerAppliesTo(TargetType target)
        {
            // Reference widgets are rejected first. Because of the short-circuit,
            // Applier.AppliesTo runs only for non-reference targets.
            return target is not AbstractReferenceWidget && Applier.AppliesTo(target);
        }
    }
}
