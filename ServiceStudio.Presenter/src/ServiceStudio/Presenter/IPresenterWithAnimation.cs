/*
 * Starts a stars animation on an AbstractObject and returns a bool.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithAnimation
    {
        bool StartStarsAnimation(AbstractObject obj);
    }
}
