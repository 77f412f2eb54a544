/*
 * Forge dependency states with explicit values 0 to 10. NA is 0, the default, and the incompatible
 * states are split by side or by cause.
 */
namespace ServiceStudio.Presenter.ForgeJSApi.Enum
{
    public enum eDependencyStatus
    {
        NA = 0,
        Installed = 1,
        NotInstalled = 2,
        CompatibleConsumer = 3,
        CompatibleProducer = 4,
        IncompatibleConsumer = 5,
        IncompatibleProducer = 6,
        Installing = 7,
        IncompatibleModuleMoved = 8,
        IncompatibleModuleName = 9,
        IncompatibleSystem = 10
    }
}
