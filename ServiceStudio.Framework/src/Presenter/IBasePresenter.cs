/*
 * Shared base of the presenter interfaces; it gives each presenter a string identifier.
 */
namespace ServiceStudio.Presenter {

    public interface IBasePresenter {
        string Id { get; }
    }
}
