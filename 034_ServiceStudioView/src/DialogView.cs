#region

#endregion

namespace ServiceStudio.View
{
    public enum DialogFooterActionAlignment { Left, Right }

    /// <summary>
    /// Each action is reported by its string id through FooterActionTriggered.
    /// </summary>
    public enum DialogFooterActionType { Primary, Secondary, Cancel, Help, CallToAction }

    /// <summary>
    /// The values are implicit and take their meaning from their order.
    /// </summary>
    public enum DialogPointerPosition { TopRight, TopLeft, BottomRight, BottomLeft, UpperLeft, LowerLeft, UpperRight, LowerRight }

    public enum DialogType { Standard, Surface1, Surface2, Transparent, Recessed }

    public delegate void DialogViewBannerDismissedEventHandler();
    /// <summary>
    /// The id is the one given by the action returned from GetFooterActions.
    /// </summary>
    public delegate void DialogViewFooterActionTriggeredEventHandler(string actionId);
    public delegate BannerInfo DialogViewGetBannerInfoEventHandler();
    public delegate DialogFooterAction[] DialogViewGetFooterActionsEventHandler();
}
