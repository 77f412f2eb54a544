#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// The values are implicit and take their meaning from their order.
    /// </summary>
    public enum BookMeetingUseCase { FirstPublish, FirstPublishError, AfterReceive1CPValidationFailed, BeforeDeliveryPackage /* chosen: the tree holds no value for this */ }
}
