/*
 * Declares nothing and extends nothing, serving purely as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithProfilerMetrics
    {
    }
}
