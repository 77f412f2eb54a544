/*
 * Declares click and close notifications and a resize callback that passes height before width.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public delegate void DiscreetErrorViewOnClickedForMoreInfoEventHandler();
    public delegate void DiscreetErrorViewOnCloseEventHandler();
    public delegate void DiscreetErrorViewResizeEventHandler(double height, double width);
}
