/*
 * Adds assembly, namespace and resource name strings to ICssStyleSheet.
 */
namespace ServiceStudio.Model.HtmlModel
{
    public interface IEmbeddedCssStyleSheet : ICssStyleSheet
    {
        string AssemblyName { get; }
        string Namespace { get; }
        string ResourceName { get; }
    }
}
