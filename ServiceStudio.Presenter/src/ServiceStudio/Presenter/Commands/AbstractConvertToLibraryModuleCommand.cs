/*
 * Prepares a module for conversion to a library kind and reports what in it blocks that
 * conversion. PrepareForConversion edits the ESpace in place through a fixed series of private
 * steps, resetting properties, deleting view data and disabling resource deploy actions.
 * GetElementsNotAllowedForModuleKind passes one shared dictionary through repeated
 * CollectInstances calls, so each kind of blocking element ends up counted under its own report
 * kind. Service API methods are turned into public server actions by cloning each one with a kind
 * conversion, moving references to the clone, then deleting the original.
 */
namespace ServiceStudio.Presenter.Commands
{
    using WebScreen = ServiceStudio.Model.NRNodes.WebScreen;
    using WebFlow = ServiceStudio.Model.NRFlows.WebFlow;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Clone;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using static ServiceStudio.Model.NRFlows;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.Variables;

    /// <summary>
    /// Subclasses pass their own type as ConcreteConvertModule, which must have a parameterless
    /// constructor to satisfy the base type's constraint.
    /// </summary>
    public abstract class AbstractConvertToLibraryModuleCommand<ConcreteConvertModule> : AbstractConvertModuleCommand<ConcreteConvertModule>
        where ConcreteConvertModule : AbstractConvertModuleCommand<ConcreteConvertModule>, new()
    {
        /// <summary>
        /// The subclass picks the target module kind; false is always passed as the base
        /// constructor's second argument.
        /// </summary>
        protected AbstractConvertToLibraryModuleCommand(SegmentationKind targetModuleKind) : base(targetModuleKind, false)
        {
        }

        /// <summary>
        /// With the default false, static entities whose identifier is auto-numbered are listed as
        /// blockers; a subclass returning true skips that check entirely.
        /// </summary>
        protected virtual bool AllowStaticEntitiesWithAutoNumber
        {
            get { return false; }
        }

        protected override bool InnerAppliesTo(IAggregatorPresenter target)
        {
            // Modules already flagged as library are excluded, so the command is never offered for
            // them.
            return base.InnerAppliesTo(target) && !((IBaseAggregatorPresenter)target).ActiveESpace.IsLibraryEspace;
        }

        internal override void PrepareForConversion(ESpace eSpace)
        {
            // The module holding runtime definitions keeps its static entity query restriction
            // status unchanged; every other module has it set to true.
            if (!Constants.IsEspaceContainingRuntimeDefinitions(eSpace.Key))
            {
                SetStaticEntitiesQueryRestrictionStatus(eSpace, true);
            }
            DeleteEntitiesViewData(eSpace);
            DeleteSystemRoles(eSpace);
            DeleteLocalResources(eSpace);
            ConvertToMultiTenantable(eSpace);
            DisableDeployActionOnLibraries(eSpace);
        }

        private static void DeleteEntitiesViewData(ESpace eSpace)
        {
            // Entities without view data are skipped by the null-conditional call.
            eSpace.GetAllChildrenOfType<AbstractEntity>().Apply(x => x.ViewData?.Delete());
        }

        public override Dictionary<ReportElementKind, int> GetElementsNotAllowedForModuleKind(ESpace eSpace)
        {
            // Keys are report element kinds and values are counts; every CollectInstances call
            // below writes into this same dictionary.
            var result = new Dictionary<ReportElementKind, int> ();
            EspaceConfigurations espaceConfigurations = eSpace.EspaceConfigurations;
            // Configuration values are only inspected when the module has configurations at all.
            if (espaceConfigurations != null)
            {
                var espaceConfigurationsValuePropertyDescriptor = EspaceConfigurations.ValuePropertyDescriptor;
                var localResult = result;
                CollectProperty(eSpace.EspaceConfigurations, espaceConfigurationsValuePropertyDescriptor, localResult);
            }

            ISSCollection<Process> processes = eSpace.Processes;
            var collectInstances = result;
            CollectInstances(processes, collectInstances);

            CollectInstances(eSpace.Timers, result);


            foreach (WebFlow webFlow in eSpace.NRWebFlows)
            {
                CollectInstances(webFlow.Nodes.OfType<WebScreen>(), result);
                // The flow's single exception handler is wrapped as a one-item sequence so it goes
                // through the same collection overload.
                CollectInstances(webFlow.FlowExceptionHandler.ToEnumerable(), result);
            }

            foreach (AbstractSystemClientAction systemClientAction in eSpace.SystemClientActions)
            {
                CollectInstances(systemClientAction.ToEnumerable(), result);
            }

            CollectInstances(eSpace.WebServices, result);

            // Custom services are grouped by descriptor, so services with different descriptors
            // are collected as separate batches.
            foreach (var item in eSpace.CustomServices.GroupBy(svc => svc.GetCustomObjectDescriptor()))
            {
                CollectInstances(item, result);
            }

            CollectInstances(eSpace.Roles, result);

            // In the runtime-definitions module no server entities are reported; elsewhere,
            // entities that are neither static nor client count as blockers.
            var entitiesInUsersEspace = Constants.IsEspaceContainingRuntimeDefinitions(eSpace.Key) ? Enumerable.Empty<Entity>() : eSpace.Entities.Where(x => !x.IsStaticEntity && !x.IsClientEntity);
            var clientEntities = eSpace.Entities.Where(x => x.IsClientEntity);

            CollectInstances(new ReportEntityKind(false), entitiesInUsersEspace, result);
            CollectInstances(new ReportEntityKind(true), clientEntities, result);
            if (!AllowStaticEntitiesWithAutoNumber)
            {
                var staticEntitiesWithAutoNumber = eSpace.Entities.Where(x => x.IsStaticEntity && x.Identifier?.IsAutoNumber == AutoNumber.Yes);
                // Auto-numbered static entities are reported under a free-text label, since they
                // need manual handling after the clean-up.
                CollectInstances("Static Entities with Auto Number Identifier", "Manual conversion required after cleaning", staticEntitiesWithAutoNumber, result);
            }

            // Hidden reference entities are dropped before any of the three reference checks
            // below.
            var visibleReferenceEntities = eSpace.References.SelectMany(x => x.ReferenceEntities.Where(referenceEntity => !referenceEntity.Hidden));

            var serverReferenceEntities = visibleReferenceEntities.Where(x => !x.IsStaticEntity && !x.IsClientEntity);
            var clientReferenceEntities = visibleReferenceEntities.Where(x => x.IsClientEntity);
            // Static reference entities only count when their parent reference is a Service Center
            // reference.
            var staticEntitiesWithServiceCenterReference = visibleReferenceEntities.Where(x => x.IsStaticEntity && x.Parent.IsServiceCenterReference);

            CollectInstances(new ReportEntityDependencyKind(false, false, false), serverReferenceEntities, result);
            CollectInstances(new ReportEntityDependencyKind(true, false, false), clientReferenceEntities, result);
            CollectInstances(new ReportEntityDependencyKind(false, true, true), staticEntitiesWithServiceCenterReference, result);

            // Only client variables the user can delete are reported.
            var clientVariables = eSpace.ClientVariables.Where(x => x.CanBeUserDeleted);
            CollectInstances(clientVariables, result);

            // ViewEntityDataDataSet instances are excluded; every other data set in the module is
            // a blocker.
            var dataSetsWithoutStaticNodes = eSpace.GetAllChildrenOfType<AbstractDataSet>().Where(x => !(x is ViewEntityDataDataSet));
            CollectInstances(dataSetsWithoutStaticNodes, result);

            var nodesWithAdvancedQueries = eSpace.GetAllChildrenOfType<AdvancedQuery>();
            CollectInstances(nodesWithAdvancedQueries, result);
            var incompatibleReferences = eSpace.References.Where(x => x.IsIncompatibleLibraryReference);
            // Incompatible references are grouped by reference type so that each type gets its own
            // report kind.
            var libraryDependenciesByType = incompatibleReferences.GroupBy(x => x.ReferenceType);
            foreach (var libraryDependencyGroup in libraryDependenciesByType)
            {
                CollectInstances(new ReportModuleDependencyKind(eSpace, libraryDependencyGroup.Key), libraryDependencyGroup, result);
            }
            return result;
        }

        private static void DeleteLocalResources(ESpace eSpace)
        {
            // The module stops being a user provider and points at the Users module instead;
            // default screen, splash screen and global error handler are then cleared.
            eSpace.IsUserProvider = false;
            eSpace.UserProviderESpaceKey = Constants.UsersESpaceKey;
            eSpace.UserProviderESpaceName = "Users";
            eSpace.DefaultScreen = null;
            eSpace.SplashScreen = null;
            eSpace.GlobalErrorHandler = null;
        }

        private static void ConvertToMultiTenantable(ESpace eSpace)
        {
            // The module itself is set to non-multitenant, while each site property is set to
            // Inherited, taking its setting from the module.
            eSpace.IsMultitenant = false;
            foreach (SiteProperty siteProperty in eSpace.SiteProperties)
            {
                siteProperty.IsMultitenant = BooleanWithInheritance.Inherited;
            }
        }

        protected void DisableDeployActionOnLibraries(ESpace espace)
        {
            // Deploy actions are disabled on every resource unless the migration feature flag
            // allows them on libraries.
            if (!FeaturesProvider.Values.EnableDeployActionOnLibrariesForMigrations)
            {
                espace.Resources.Apply(elm => elm.DeployAction = DeployAction.Disable);
            }
        }

        protected void ConvertServiceApiMethodsToServerActions(ESpace eSpace, IPresenter targetPresenter)
        {
            // The loop works on a copied list because each conversion deletes the method it
            // visits.
            foreach (var serviceApiMethod in eSpace.ServiceAPIMethods.ToList())
            {
                ConvertServiceApiMethodToServerAction(serviceApiMethod, targetPresenter);
            }
        }

        private static void ConvertServiceApiMethodToServerAction(ServiceAPIMethod serviceApiMethod, IPresenter targetPresenter)
        {
            var kindConversion = GetServiceMethodConversion(serviceApiMethod);
            // Methods with no allowed conversion to a server action are left unchanged.
            if (kindConversion == null)
            {
                return;
            }
            // The name is read before the original is deleted and is reapplied to the clone after
            // the deletion.
            string name = serviceApiMethod.Name;
            UserAction serverAction = (UserAction)ObjectCloner.CloneObject(serviceApiMethod, serviceApiMethod.GetParent(), kindConversion, Enumerable.Empty<Pair<ObjectKey, IImportAdditionalData>>(), targetPresenter);
            // References are moved to the clone before the original is deleted, so callers end up
            // pointing at the new server action.
            serviceApiMethod.ReplaceAllReferences(serverAction);
            serviceApiMethod.Delete();
            serverAction.SetName(name);
            // Converted actions are always made public.
            serverAction.Public = true;
        }

        private static IKindConversion GetServiceMethodConversion(ServiceAPIMethod serviceApiMethod)
        {
            var importData = serviceApiMethod.AbstractObjectKind.GetImportAdditionalData(serviceApiMethod, false, false);
            var allowedConversions = KindConversion.GetAllowedConversions(serviceApiMethod.GetParent(), serviceApiMethod.AbstractObjectKind, importData);
            // This takes the first allowed conversion whose target is UserAction, or null if there
            // is none; the cast requires every allowed conversion to implement
            // IConversionToObject.
            return allowedConversions.FirstOrDefault(conversion => ((IConversionToObject)conversion).TargetKind == UserAction.Kind.Instance);
        }
    }
}
