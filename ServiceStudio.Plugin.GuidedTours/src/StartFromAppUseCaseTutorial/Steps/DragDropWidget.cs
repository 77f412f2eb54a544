/*
 * Drag-and-drop step in which the user drags a widget onto the actions placeholder. The static
 * helpers supply the drag and drop targets, the pre-drag action and the drop validation to the
 * base, which wraps them into the drag and drop substeps.
 */
using ServiceStudio.Plugin.GuidedTours.Actions;
using ServiceStudio.Plugin.GuidedTours.Validations;
using ServiceStudio.GuidedTourFramework;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class DragDropWidget : AbstractDragDropStep
    {
        private readonly WidgetParameter widgetParameter;

        /// <summary>
        /// Static methods are passed because the instance does not exist yet. The drop validation
        /// is created right away from the widget name. The dialog sits center-right during the drag
        /// and center-left during the drop.
        /// </summary>
        public DragDropWidget(WidgetParameter widgetParameter) : base(GetDragTarget, GetDropTarget, GetPreDragAction, widgetParameter, GetDropValidation(widgetParameter.Name), GuidedTourDialogPosition.CenterRight, GuidedTourDialogPosition.CenterLeft)
        {
            this.widgetParameter = widgetParameter;
        }

        public override object CreateStepView() => new DragDropWidgetView()
        {
            WidgetType = widgetParameter.WidgetType,
            WidgetText = widgetParameter.Text,
            TargetName = widgetParameter.ContainerName
        };
        /// <summary>
        /// Targets the element named after the widget type, reusing the element path of the shared
        /// widget-to-drag target, with the pointer on its right.
        /// </summary>
        private static GuidedTourStepTarget GetDragTarget(AcceleratorParameter widgetParameter)
        {
            return new GuidedTourStepTarget
            {
                ElementName = widgetParameter.WidgetType,
                ElementPath = GuidedTourPointerTargets.WidgetToDrag.ElementPath
            }.AssignNewPointer(new GuidedTourPointer
            {
                PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
                PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Right,
                PointerPositionLeftOffset = 0,
                PointerPositionTopOffset = 0
            });
        }

        private static GuidedTourStepTarget GetDropTarget(AcceleratorParameter widgetParameter)
        {
            // The pointer sits at the bottom-right of the actions placeholder, shifted 20 units
            // down.
            return GuidedTourPointerTargets.ActionsPlaceholder.AssignNewPointer(new GuidedTourPointer
            {
                PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
                PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.BottomRight,
                PointerPositionLeftOffset = 0,
                PointerPositionTopOffset = 20
            });
        }
        /// <summary>
        /// Runs when the drag substep starts and selects the actions placeholder by its element
        /// name.
        /// </summary>
        private static IGuidedTourActionResult GetPreDragAction()
        {
            return new SelectObject(GuidedTourPointerTargets.ActionsPlaceholder.ElementName);
        }
        /// <summary>
        /// The drop counts as done once a widget with this name has been instantiated.
        /// </summary>
        private static IGuidedTourValidationResult GetDropValidation(string widgetName)
        {
            return new WidgetInstantiated(widgetName);

        }
    }
}
