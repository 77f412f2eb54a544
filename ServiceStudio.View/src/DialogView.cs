#region

#endregion

namespace ServiceStudio.View
{
    public enum DialogFooterActionAlignment { Left, Right, Auxiliary, BACK, END, End, FRONT, Start /* chosen: the tree holds no value for this */ }

    /// <summary>
    /// Each action is reported by its string id through FooterActionTriggered.
    /// </summary>
    public enum DialogFooterActionType { Primary, Secondary, Cancel, Help, CallToAction, APPLY, Action, Alternative, BUTTON, Blank, Button, Click, CloseIconButton, Confirm, CustomIcon, Default, DefaultButton, External, Feedback, Generic, Image, Link, LinkButton, Normal, OkCancel, String, Tertiary /* chosen: the tree holds no value for this */ }

    /// <summary>
    /// The values are implicit and take their meaning from their order.
    /// </summary>
    public enum DialogPointerPosition { TopRight, TopLeft, BottomRight, BottomLeft, UpperLeft, LowerLeft, UpperRight, LowerRight, OffTop, OffTopLeft, OffTopRight /* chosen: the tree holds no value for this */ }

    public enum DialogType { Standard, Surface1, Surface2, Transparent, Recessed, AdvancedQueryEditor, BridaNiaDesign, Confirmation, ControlBox, Custom, Default, Details, DialogCancelConfirmExtra, EDITOR, ElementPicker, ExpressionDialog, Feedback, FooteredModal, GoTo, Info, InfoBalloon, Information, Installation, InstantApp, Large, Left, MediumNoMinSize, Minimal, Modal, Modeless, ModelessContentDialog, ModelessWindow, NonModal, None, PopUp, Popup, Preferences, PromptInput, SearchDialog, SearchReferences, Settings, Tool, Toolbar, Tooltip, Update, WithDynamicHeaderAndDynamicFooter /* chosen: the tree holds no value for this */, ConfigureAiAgent /* chosen: the tree holds no value for this (ServiceStudio.Mcp ConfigureAiAgentProvider) */ }

    public delegate void DialogViewBannerDismissedEventHandler();
    /// <summary>
    /// The id is the one given by the action returned from GetFooterActions.
    /// </summary>
    public delegate void DialogViewFooterActionTriggeredEventHandler(string actionId);
    public delegate BannerInfo DialogViewGetBannerInfoEventHandler();
    public delegate DialogFooterAction[] DialogViewGetFooterActionsEventHandler();
}
