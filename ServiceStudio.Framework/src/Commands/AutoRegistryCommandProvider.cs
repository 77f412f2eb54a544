/*
 * Base classes for providers that register each constructed instance with CommandProvider and
 * supply a target-dependent list of commands. GetApplicableCommands returns an empty sequence when
 * the applier rejects the target, so the abstract GetCommands only runs for accepted targets.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Fixes the applier to AnyRuntimeApplier.
    /// </summary>
    public abstract class AutoRegistryCommandProvider<ConcreteCommandProvider>
        : AutoRegistryCommandProvider<ConcreteCommandProvider, AnyRuntimeApplier>
        where ConcreteCommandProvider : AutoRegistryCommandProvider<ConcreteCommandProvider>, new()
    { }

    public abstract class AutoRegistryCommandProvider<ConcreteCommandProvider, ApplierType>
        : AutoRegistryType<ConcreteCommandProvider>, ICommandProvider
        where ConcreteCommandProvider : AutoRegistryCommandProvider<ConcreteCommandProvider, ApplierType>, new()
        where ApplierType : IApplier, new()
    {
        /// <summary>
        /// The field is static, so one applier exists per closed generic type and all its instances
        /// share it.
        /// </summary>
        private static readonly ApplierType Applier = new ApplierType();

        protected AutoRegistryCommandProvider()
        {
            CommandProvider.Register(this);
        }

        protected abstract IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter);

        public IEnumerable<ICommand> GetApplicableCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            if (!Applier.AppliesTo(target))
                return Enumerable.Empty<ICommand>();

            return GetCommands(target, targetPresenter);
        }

        public abstract bool AppliesTo(InteractionType interactionType);
    }
}
