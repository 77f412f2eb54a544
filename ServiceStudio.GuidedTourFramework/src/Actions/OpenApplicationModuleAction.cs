/*
 * Opens the front-office module of the application shown in a server page presenter. It returns
 * false when the presenter is not an IServerPagePresenter, when no application is active, or when
 * no module matches the application's front-office key.
 */
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.GuidedTourFramework.Actions;

public sealed class OpenApplicationModuleAction : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
    public OpenApplicationModuleAction(ITopLevelPresenter topLevelPresenter)
        : base(topLevelPresenter, null) { }

    protected override bool InnerExecute()
    {
        return TopLevelPresenter is IServerPagePresenter serverPagePresenter && TryOpenActiveFrontOfficeModule(serverPagePresenter);
    }

    private static bool TryOpenActiveFrontOfficeModule(IServerPagePresenter serverPagePresenter)
    {
        ApplicationInfo? applicationInfo = serverPagePresenter.ActiveApplicationInfo;
        
        if (applicationInfo is null)
        {
            return false;
        }
        
        ModuleInfo frontOfficeModule = applicationInfo.Modules
            .FirstOrDefault(m => m.Key == applicationInfo.FrontOfficeESpaceKey);

        // FirstOrDefault yields default(ModuleInfo) when no module's Key equals
        // FrontOfficeESpaceKey, and that value is what this check rejects.
        if (frontOfficeModule.Equals(default(ModuleInfo)))
        {
            return false;
        }
        
        // The module's key and name are passed together with its application's key, name and
        // isolation flag; true is returned once OpenESpace has been called.
        serverPagePresenter.OpenESpace(
            frontOfficeModule.Key,
            frontOfficeModule.Name,
            frontOfficeModule.ApplicationKey,
            frontOfficeModule.ApplicationName,
            frontOfficeModule.ApplicationIsIsolated);
        
        return true;
    }
}
