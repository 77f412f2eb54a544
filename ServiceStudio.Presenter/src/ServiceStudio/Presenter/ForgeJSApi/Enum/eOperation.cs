/*
 * Forge operations; None is first, so it is the default value 0.
 */
namespace ServiceStudio.Presenter.ForgeJSApi.Enum
{
    public enum eOperation
    {
        None,
        Install,
        ForceInstall,
        Upgrade
    }
}
