/*
 * Exposes a view resource's file name and unversioned URL.
 */
namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface IViewResource
    {
        string UnversionedUrl { get; }
        string Filename { get; }
    }
}
