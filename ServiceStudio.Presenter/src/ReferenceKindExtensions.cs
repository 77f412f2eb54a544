/*
 * Maps each ReferenceElementKind to the model object kind used for it, and then to the name and
 * icon the view shows for it. The SegmentationKind argument picks the variant: for several
 * web-related kinds a web segmentation gives the classic model kind, and any other segmentation
 * gives the NewRuntime kind. ToKindProperties relies on ToAbstractObjectKind for most kinds and
 * falls back to a label and an empty icon when no object kind exists. Neither method keeps state,
 * so the result depends only on the two arguments.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using NewRuntime = ServiceStudio.Model.NewRuntime;

internal static class ReferenceKindExtensions
{
    /// <summary>
    /// Returns a shared Instance singleton per kind, or null for every kind not given a kind here;
    /// callers must handle null, as ToKindProperties does.
    /// </summary>
    internal static AbstractObjectKind ToAbstractObjectKind(this ReferenceElementKind kind, SegmentationKind segmentation)
    {
        switch (kind)
        {
            // Null and blank references have no object kind and leave through the final null
            // return.
            case ReferenceElementKind.NullReference:
            case ReferenceElementKind.BlankReference:
                break;
            case ReferenceElementKind.BusinessComponent:
            case ReferenceElementKind.MultipleBusinessComponent:
            case ReferenceElementKind.AppEntity:
            case ReferenceElementKind.MultipleAppEntity:
            case ReferenceElementKind.IntegrationStudioEntity:
                return AbstractEntityKind<ReferenceEntity.Kind>.Instance;
            case ReferenceElementKind.ReferenceWebBlock:
                // Only IsWeb decides the variant here: a web segmentation gets
                // ReferenceWebBlock.Kind, and all other segmentations get the NewRuntime
                // ReferenceWebBlock.Kind. The same test governs web flow, theme, web screen,
                // header/footer block and exception handling flow.
                return SegmentationUtil.IsWeb(segmentation) ? (AbstractObjectKind)AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance : AbstractReferenceWebBlockKind<NewRuntime.ReferenceWebBlock.Kind>.Instance;
            case ReferenceElementKind.ApplicationStructure:
                return AbstractStructureKind<ReferenceStructure.Kind>.Instance;
            case ReferenceElementKind.ServerAction:
                return AbstractReferenceServerActionKind<ReferenceAction.Kind>.Instance;
            case ReferenceElementKind.ActionSignature:
                return AbstractActionSignatureKind<ReferenceServiceAPIMethod.Kind>.Instance;
            case ReferenceElementKind.ReferenceClientAction:
                return AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance;
            case ReferenceElementKind.ReferenceWebFlow:
                return SegmentationUtil.IsWeb(segmentation) ? (AbstractObjectKind)AbstractObjectKind<ReferenceWebFlow.Kind>.Instance : AbstractObjectKind<NewRuntime.ReferenceWebFlow.Kind>.Instance;
            // Process-related kinds such as business processes, scheduled jobs and notifications
            // also map to null.
            case ReferenceElementKind.BusinessProcess:
            case ReferenceElementKind.ScheduledJob:
            case ReferenceElementKind.Notification:
                break;
            case ReferenceElementKind.fk_Role:
                return AbstractRoleKind<ReferenceRole.Kind>.Instance;
            case ReferenceElementKind.ReferenceImage:
                return AbstractImageKind<ReferenceImage.Kind>.Instance;
            case ReferenceElementKind.ReferenceTheme:
                return SegmentationUtil.IsWeb(segmentation) ? (AbstractObjectKind)AbstractThemeKind<ReferenceTheme.Kind>.Instance : NewRuntime.AbstractThemeKind<NewRuntime.ReferenceTheme.Kind>.Instance;
            case ReferenceElementKind.ReferenceScript:
                return AbstractScriptKind<ReferenceScript.Kind>.Instance;
            case ReferenceElementKind.ReferenceResource:
            case ReferenceElementKind.BundleableResource:
                return AbstractResourceKind<ReferenceResource.Kind>.Instance;
            case ReferenceElementKind.ReferenceExtensionContent:
                return AbstractObjectKind<ReferenceExtensionContent.Kind>.Instance;
            case ReferenceElementKind.NewDataTypeBuildProcess:
                return AbstractObjectKind<ReferenceProcess.Kind>.Instance;
            case ReferenceElementKind.ReferenceWebScreen:
                return SegmentationUtil.IsWeb(segmentation) ? (AbstractObjectKind)AbstractObjectKind<ReferenceWebScreen.Kind>.Instance : AbstractObjectKind<NewRuntime.ReferenceWebScreen.Kind>.Instance;
            case ReferenceElementKind.HumanWorkflowActivity:
                return AbstractReferenceActivityKind<ReferenceHumanActivity.Kind>.Instance;
            case ReferenceElementKind.ExternalProcessActivity:
                return AbstractReferenceActivityKind<ReferenceWaitActivity.Kind>.Instance;
            case ReferenceElementKind.ConditionalStartActivity:
                return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance;
            case ReferenceElementKind.HeaderFooterWebBlock:
                // A header/footer block resolves to the same kinds as an ordinary
                // ReferenceWebBlock.
                return SegmentationUtil.IsWeb(segmentation) ? (AbstractObjectKind)AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance : AbstractReferenceWebBlockKind<NewRuntime.ReferenceWebBlock.Kind>.Instance;
            case ReferenceElementKind.ExceptionHandlingFlow:
                return SegmentationUtil.IsWeb(segmentation) ? (AbstractObjectKind)AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance : AbstractReferenceFlowExceptionHandlingFlowKind<NewRuntime.ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
            // These kinds and any kind absent from the switch all give null.
            case ReferenceElementKind.fk_AvailabilityConfiguration:
            case ReferenceElementKind.ExtensionSupport:
            case ReferenceElementKind.Principal:
            case ReferenceElementKind.LogicalDatabase:
            case ReferenceElementKind.Timer:
            case ReferenceElementKind.RedisResponseHandler:
            case ReferenceElementKind.OneClickPublish:
            case ReferenceElementKind.OneClickPublishStep:
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Builds the name and icon for a kind, with fixed icons for a few kinds and the object kind's
    /// own data for the rest.
    /// </summary>
    internal static KindProperties ToKindProperties(this ReferenceElementKind kind, SegmentationKind segmentation)
    {
        switch (kind)
        {
            // Business components take their label from ReferenceElementKindUtils and the icon of
            // the plain Entity kind rather than of a reference kind.
            case ReferenceElementKind.BusinessComponent:
                return new KindProperties
                {
                    name = ReferenceElementKindUtils.GetLabel(kind),
                    icon = PresenterExtensions.ConvertToViewIcon(((AbstractObjectKind)ServiceStudio.Model.Entity.Kind.Instance).Icon)
                };
            // GetIconForEntity is called with both flags false, giving a single fixed icon for
            // every app entity.
            case ReferenceElementKind.AppEntity:
                return new KindProperties
                {
                    name = ReferenceElementKindUtils.GetLabel(kind),
                    icon = PresenterExtensions.ConvertToViewIcon(ReferenceEntity.Kind.Instance.GetIconForEntity(false, false))
                };
            case ReferenceElementKind.ReferenceWebScreen:
                // On mobile this breaks to the shared path below, so a mobile screen is named and
                // drawn from the NewRuntime kind that ToAbstractObjectKind picks when IsWeb is
                // false.
                if (SegmentationUtil.IsMobile(segmentation))
                {
                    break;
                }
                // On other segmentations the name comes from the reference kind, but the icon is
                // the local WebScreen kind's icon.
                return new KindProperties
                {
                    name = ToAbstractObjectKind(kind, segmentation).DisplayName,
                    icon = PresenterExtensions.ConvertToViewIcon(((AbstractObjectKind)AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance).Icon)
                };
            case ReferenceElementKind.ReferenceWebFlow:
                if (SegmentationUtil.IsMobile(segmentation))
                {
                    break;
                }
                return new KindProperties
                {
                    name = ToAbstractObjectKind(kind, segmentation).DisplayName,
                    icon = PresenterExtensions.ConvertToViewIcon(((AbstractObjectKind)AbstractServerScreenFlowKind<ServiceStudio.Model.Flows.WebFlow.Kind>.Instance).Icon)
                };
        }
        // Shared path: for a kind with no object kind, such as Timer, both lookups give null, so
        // the name is the GetLabel text and the icon is Icon.Empty converted for the view.
        return new KindProperties
        {
            name = ToAbstractObjectKind(kind, segmentation)?.DisplayName ?? ReferenceElementKindUtils.GetLabel(kind),
            icon = PresenterExtensions.ConvertToViewIcon(ToAbstractObjectKind(kind, segmentation)?.Icon ?? ServiceStudio.Model.Icon.Empty)
        };
    }

}
