/*
 * Builds presenter services behind interfaces, each method returning a new concrete instance wired
 * to the arguments it receives. One shared factory is exposed through a static property whose
 * setter is internal, so code in the same assembly can swap in another implementation, such as a
 * subclass that overrides the virtual methods. The protected constructor keeps outside code from
 * creating factories directly while still allowing subclasses.
 */
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Presenter.ApplicationOperations;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.ObjectKeyService;
using ServiceStudio.Presenter.PollingService;
using ServiceStudio.Presenter.SerializedRunner;
using ServiceStudio.ServerCommunications;
using ICompoundDataTypeProvider = ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider;

namespace ServiceStudio.Presenter
{
    public class ServicesFactory : IServicesFactory
    {
        /// <summary>
        /// Created once when the type initializes and replaced only through the internal setter
        /// below.
        /// </summary>
        private static IServicesFactory _instance = new ServicesFactory();

        public static IServicesFactory Instance
        {
            get { return _instance; }
            internal set { _instance = value; }
        }

        protected ServicesFactory()
        {
        }

        public virtual IScreenshotService CreateScreenshotService()
        {
            return new ScreenshotService();
        }

        /// <summary>
        /// Callers that omit the optional arguments get a debouncing delay of 2000 and
        /// isSilentCrashExperience false; both go unchanged to DebouncedPollingService along with
        /// the consume function and the context.
        /// </summary>
        public virtual IPollingService<T> CreatePollingService<T>(Func<T> consumeMethod, string context, int debouncingDelay = 2000, bool isSilentCrashExperience = false)
        {
            return new DebouncedPollingService<T>(consumeMethod, context, debouncingDelay, isSilentCrashExperience);
        }

        public virtual ISearchService CreateSearchService(IAggregatorPresenter aggregator)
        {
            return new OmniSearchService(aggregator);
        }

        public virtual ICompoundDataTypeService CreateCompoundDataTypeService(ICompoundDataTypeProvider compoundDataTypeProvider)
        {
            return new CompoundDataTypeService(compoundDataTypeProvider);
        }

        public virtual ICompoundDataTypeTreeService CreateCompoundDataTypeTreeService(ICompoundDataTypeService compoundDataTypeService)
        {
            return new CompoundDataTypeTreeService(compoundDataTypeService);
        }

        public virtual IApplicationOperations CreateApplicationOperations(ITopLevelPresenter topLevelPresenter, IApplicationOperations.OpenESpaceAction openESpace)
        {
            return new ApplicationOperations.ApplicationOperations(topLevelPresenter, openESpace);
        }

        public virtual IVariablesNavigationService CreateVariablesNavigationService()
        {
            return new VariablesNavigationService();
        }

        /// <summary>
        /// Not virtual and takes no arguments, so it always passes the shared RestServiceProvider
        /// instance, and a subclass cannot override this method to supply another provider.
        /// </summary>
        public ILoginService CreateLoginService()
        {
            return new LoginService(BridaNia.Communication.RESTServices.RestServiceProvider.Instance);
        }

        /// <summary>
        /// Each call creates a new ObjectKeyService, and T must be a reference type.
        /// </summary>
        public virtual IObjectKeyService<T> CreateObjectKeyService<T>() where T : class
        {
            return new ObjectKeyService<T>();
        }

        /// <summary>
        /// Passes on a getter rather than a provider, so GuidanceService decides when the provider
        /// is fetched.
        /// </summary>
        public virtual IGuidanceService CreateGuidanceService(Func<IServerCommunicationsServicesProvider> serverCommunicationsServicesProviderGetter)
        {
            return new GuidanceService(serverCommunicationsServicesProviderGetter);
        }

        /// <summary>
        /// The concrete type behind the interface is GuidedAssistanceProvider2.
        /// </summary>
        public virtual IGuidedAssistanceProvider CreateGuidedAssistanceProvider(ITopLevelPresenter topLevelPresenter, IGuidanceService guidanceService)
        {
            return new GuidedAssistanceProvider2(topLevelPresenter, guidanceService);
        }

        public virtual ICrudWrappersService CreateCrudWrappersService(IAggregatorPresenter aggregator)
        {
            return new CrudWrappersService(aggregator);
        }

        /// <summary>
        /// Also not virtual, so subclasses cannot override the KeyedSerializedRunner choice.
        /// </summary>
        public ISerializedRunner CreateSerializedRunner()
        {
            return new KeyedSerializedRunner();
        }
    }
}
