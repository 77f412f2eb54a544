/*
 * Extends IPresenter with a single parameterless Flush operation.
 */
namespace ServiceStudio.Presenter
{
    public interface IFlushablePresenter : IPresenter
    {
        void Flush();
    }
}
