/*
 * Immutable pair of a use-case string and an app-type string, set in the constructor.
 */
namespace ServiceStudio.PluginAPI.Workspace
{
    public class UseCaseAppType
    {
        public UseCaseAppType(string useCase,string appType)
        {
            UseCase = useCase;
            AppType = appType;
        }
        public string UseCase { get; }
        public string AppType { get;}
    }
}
