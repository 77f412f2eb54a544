/*
 * Declares one factory method per presenter-level service, so callers get screenshot, search,
 * polling, compound data type, login, guidance and other services without naming concrete classes.
 * Some services are built from others. The compound data type tree service takes a compound data
 * type service, and the guided assistance provider takes a guidance service, so those must be
 * created first.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.View;
using System;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.PollingService;
using ServiceStudio.Presenter.ApplicationOperations;
using ServiceStudio.Presenter.ObjectKeyService;
using ServiceStudio.Model;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.SerializedRunner;
using ServiceStudio.ServerCommunications;
using ICompoundDataTypeProvider = ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider;

namespace ServiceStudio.Presenter
{
    public interface IServicesFactory
    {
        IScreenshotService CreateScreenshotService();

        ICrudWrappersService CreateCrudWrappersService(IAggregatorPresenter aggregator);

        ISearchService CreateSearchService(IAggregatorPresenter aggregator);

        /// <summary>
        /// Generic over the consume method's return type. debouncingDelay defaults to 2000 and
        /// isSilentCrashExperience to false when omitted.
        /// </summary>
        IPollingService<T> CreatePollingService<T>(Func<T> consumeMethod, string context, int debouncingDelay = 2000, bool isSilentCrashExperience = false);

        ICompoundDataTypeService CreateCompoundDataTypeService(ICompoundDataTypeProvider compoundDataTypeProvider);

        ICompoundDataTypeTreeService CreateCompoundDataTypeTreeService(ICompoundDataTypeService compoundDataTypeService);

        IApplicationOperations CreateApplicationOperations(ITopLevelPresenter topLevelPresenter, IApplicationOperations.OpenESpaceAction openESpace);

        IVariablesNavigationService CreateVariablesNavigationService();

        ILoginService CreateLoginService();

        /// <summary>
        /// The class constraint limits T to reference types.
        /// </summary>
        IObjectKeyService<T> CreateObjectKeyService<T>() where T : class;

        /// <summary>
        /// Takes a delegate that returns the provider, not the provider itself.
        /// </summary>
        IGuidanceService CreateGuidanceService(Func<IServerCommunicationsServicesProvider> serverCommunicationsServicesProviderGetter);

        IGuidedAssistanceProvider CreateGuidedAssistanceProvider(ITopLevelPresenter topLevelPresenter, IGuidanceService guidanceService);

        ISerializedRunner CreateSerializedRunner();
    }
}
