/*
 * Forge application states with explicit values 0 to 6, so reordering the members keeps each
 * value.
 */
namespace ServiceStudio.Presenter.ForgeJSApi.Enum
{
    public enum eApplicationStatus
    {
        NA = 0,
        NotInstalled = 1,
        Installed = 2,
        Installing = 3,
        OutDated = 4,
        ChangedLocally = 5,
        NewerVersionInstalled = 6
    }
}
