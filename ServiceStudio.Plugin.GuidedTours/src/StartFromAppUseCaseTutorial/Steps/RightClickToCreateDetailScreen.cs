/*
 * Steps that lead from the placed element to the New Screen dialog for a detail screen.
 * RightClickToCreateDetailScreen always holds two substeps. The first opens a context menu, on the
 * widget if one was placed or otherwise on an expression inside the accelerator container. The
 * second opens the New Screen dialog and focuses the configured template. All three substep
 * classes return no view of their own and finish automatically when their validation holds.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.Plugin.GuidedTours.Validations;
using ServiceStudio.Plugin.GuidedTours.Actions;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    internal class RightClickToCreateDetailScreen : GuidedTourStep
    {
        private readonly IEnumerable<IGuidedTourStep> steps;
        private readonly string? detailLinkCopy;

        public RightClickToCreateDetailScreen(AcceleratorParameter acceleratorParameter, WidgetParameter? widgetParameter, string? detailLinkCopy, ScreenTemplateParameter screenTemplateParam)
        {
            this.detailLinkCopy = detailLinkCopy;
            steps = new List<IGuidedTourStep>();
            // The widget path is chosen whenever a widget parameter exists, so the expression path
            // only needs the accelerator's container name and detail link field.
            if (widgetParameter is not null)
            {
                steps = steps.Append(new OpenContextMenuOnWidget(widgetParameter.Name));
            }
            else
            {
                steps = steps.Append(new OpenContextMenuOnExpression(
                    acceleratorParameter.ContainerName,
                    acceleratorParameter.DetailLinkField));
            }
            steps = steps.Append(new OpenNewScreenDialog(screenTemplateParam.Key));
        }
        /// <summary>
        /// The composite's view shows the configured detail link copy, which may be null.
        /// </summary>
        public override object CreateStepView() => new RightClickToCreateDetailScreenView()
        {
            DetailLinkCopy = detailLinkCopy
        };
        public override IEnumerable<IGuidedTourStep> Substeps => steps;
    }

    /// <summary>
    /// Context-menu step used when there is no widget. Its start action passes the wrapper name and
    /// expression substring so the pointer can be set up on that expression. It ends once a context
    /// menu is open on an expression matching the substring.
    /// </summary>
    internal class OpenContextMenuOnExpression : GuidedTourStep
    {
        private readonly string expressionSubstring;
        private readonly string acceleratorWrapperName;

        public OpenContextMenuOnExpression(string acceleratorWrapperName, string expressionSubstring)
        {
            this.acceleratorWrapperName = acceleratorWrapperName;
            this.expressionSubstring = expressionSubstring;
        }

        public override object? CreateStepView() => null;

        /// <summary>
        /// This expression-bodied property builds a new target on every read. It copies name and
        /// path from the shared expression target and places the pointer on the right, 42 units
        /// lower.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer => new GuidedTourStepTarget
        {
            ElementName = GuidedTourPointerTargets.ExpressionToLinkDetailsScreen.ElementName,
            ElementPath = GuidedTourPointerTargets.ExpressionToLinkDetailsScreen.ElementPath
        }.AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Right,
            PointerPositionTopOffset = 42
        });

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;
        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;

        public override IGuidedTourActionResult? ExecuteStepStartAction() => new ExpressionInAcceleratorPointerSetup(acceleratorWrapperName, expressionSubstring);

        public override IGuidedTourValidationResult? GetValidationForEndingStep() => new ExpressionContextMenuOpened(expressionSubstring);
    }
    /// <summary>
    /// Context-menu step for a placed widget. It has no start action and ends once a context menu
    /// is open on the widget with this name.
    /// </summary>
    internal class OpenContextMenuOnWidget : GuidedTourStep
    {
        private readonly string widgetName;

        public OpenContextMenuOnWidget(string widgetName)
        {
            this.widgetName = widgetName;
        }

        public override object? CreateStepView() => null;

        /// <summary>
        /// The pointer sits on top of the shared widget-to-link target, moved 25 units left, and is
        /// rebuilt on each read.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer => GuidedTourPointerTargets.WidgetToLinkDetailsScreen.AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Top,
            PointerPositionLeftOffset = -25
        });

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;

        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;

        public override IGuidedTourValidationResult? GetValidationForEndingStep() => new WidgetContextMenuOpened(widgetName);
    }
    /// <summary>
    /// Last substep. It ends when the New Screen dialog is open, and its completion action then
    /// focuses the template target for the stored key, ready for the SelectScreenTemplate step that
    /// follows in the detail-screen flow.
    /// </summary>
    internal class OpenNewScreenDialog : GuidedTourStep
    {
        private readonly string? templateKey;
        public override GuidedTourStepTarget GuidedTourPointer { get; } = GuidedTourPointerTargets.LinkToNewScreen.AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Left,
            PointerPositionLeftOffset = 32,
            PointerPositionTopOffset = 0
        });

        public OpenNewScreenDialog(string? templateKey)
        {
            this.templateKey = templateKey;
        }

        public override object? CreateStepView() => null;

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;
        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;

        public override IGuidedTourValidationResult? GetValidationForEndingStep() => new DialogOpened(DialogOpened.DialogTitle.NewScreen);

        public override IGuidedTourActionResult? ExecuteStepCompletionAction() =>
            new GuidedTourActionResult(GuidedTourAction.FocusUIElement,
                    GuidedTourPluginPointerTargets.GetScreenTemplateTarget(templateKey));

    }
}
