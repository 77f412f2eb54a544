/*
 * Lock dialog callbacks: the lock click passes the allowClone and countSUs flags; cancel passes
 * nothing.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void LockModuleViewLockButtonClickedEventHandler(bool allowClone, bool countSUs);

    public delegate void LockModuleViewCancelButtonClickedEventHandler();
}
