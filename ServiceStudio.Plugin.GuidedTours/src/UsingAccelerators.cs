/*
 * Builds the accelerator part of the tutorial. UsingAccelerators turns an array of accelerator
 * parameters into DragDropAccelerator substeps, one per parameter, in array order. Each substep
 * gets its own DragDropAcceleratorView holding its position and name. DragDropAccelerator passes
 * static factories for the drag and drop targets, a drop validation built from the container name,
 * and two dialog positions to AbstractDragDropStep. Only the first substep also gets a pre-drag
 * action, which sets up the main content pointer.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.Plugin.GuidedTours.Actions;
using ServiceStudio.Plugin.GuidedTours.Validations;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours
{
    /// <summary>
    /// Position of an accelerator in the list. Values come from casting the Select index, so only
    /// indexes 0 and 1 match named members.
    /// </summary>
    public enum AcceleratorOrder
    {
        First,
        Second
    }
}

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class DragDropAccelerator : AbstractDragDropStep
    {
        /// <summary>
        /// View supplied by the caller and returned unchanged by CreateStepView, so every call
        /// returns the same object.
        /// </summary>
        private readonly object view;

        /// <summary>
        /// Overload for steps without a pre-drag action; it forwards null to the full constructor.
        /// </summary>
        internal DragDropAccelerator(AcceleratorParameter acceleratorParameter, object stepView) : this(
            acceleratorParameter, stepView, null)
        {
        }

        /// <summary>
        /// The targets are passed as method groups for the base class to build from the parameter.
        /// The drop validation, however, is built right away from the parameter's container name.
        /// </summary>
        internal DragDropAccelerator(
            AcceleratorParameter acceleratorParameter,
            object stepView,
            System.Func<IGuidedTourActionResult> getPreDragAction
        ) : base(
            GetDragTarget,
            GetDropTarget,
            getPreDragAction,
            acceleratorParameter,
            GetDropValidation(acceleratorParameter.ContainerName),
            GuidedTourDialogPosition.TopRight,
            GuidedTourDialogPosition.BottomRight)
        {
            this.view = stepView;
        }

        public override object CreateStepView()
        {
            return this.view;
        }

        /// <summary>
        /// The element name comes from the accelerator's name, while the element path comes from
        /// the shared AcceleratorToDrag target. The pointer offsets are the drag offsets from the
        /// parameter.
        /// </summary>
        private static GuidedTourStepTarget GetDragTarget(AcceleratorParameter acceleratorParameter)
        {
            return new GuidedTourStepTarget()
                {
                    ElementName = acceleratorParameter.Name,
                    ElementPath = GuidedTourPointerTargets.AcceleratorToDrag.ElementPath
                }
                .AssignNewPointer(new GuidedTourPointer()
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Right,
                    PointerPositionLeftOffset = acceleratorParameter.DragPointerPositionLeftOffset,
                    PointerPositionTopOffset = acceleratorParameter.DragPointerPositionTopOffset
                });
        }

        /// <summary>
        /// The drop target is always the main content, with a floating arrow at the top left. It
        /// takes the same drag offsets from the parameter as the drag pointer.
        /// </summary>
        private static GuidedTourStepTarget GetDropTarget(AcceleratorParameter acceleratorParameter)
        {
            return GuidedTourPointerTargets.MainContent.AssignNewPointer(new GuidedTourPointer()
            {
                PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
                PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.TopLeft,
                PointerPositionLeftOffset = acceleratorParameter.DragPointerPositionLeftOffset,
                PointerPositionTopOffset = acceleratorParameter.DragPointerPositionTopOffset
            });
        }

        /// <summary>
        /// Creates an AcceleratorInstantiated check for the given container name.
        /// </summary>
        private static IGuidedTourValidationResult GetDropValidation(string containerName)
        {
            return new AcceleratorInstantiated(containerName);
        }
    }

    public class UsingAccelerators(
        AcceleratorParameter[] acceleratorParameters
    ) : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new UsingAcceleratorsView();
        }

        public override IEnumerable<IGuidedTourStep> Substeps => steps;

        /// <summary>
        /// ToList runs the projection once at construction, so Substeps returns the same step
        /// objects on every read.
        /// </summary>
        private readonly IEnumerable<IGuidedTourStep> steps = acceleratorParameters
            .Select((acceleratorParameter, index) =>
            {
                // The index becomes the order: 0 gives First and 1 gives Second. Index 2 or higher
                // gives a value outside the named members.
                var acceleratorOrder = (AcceleratorOrder)index;

                var view = new DragDropAcceleratorView
                {
                    AcceleratorOrder = acceleratorOrder,
                    AcceleratorName = acceleratorParameter.Name
                };

                System.Func<IGuidedTourActionResult> getPreDragAction = null;

                // Only the first accelerator gets the pre-drag action. The later ones pass null
                // and have none.
                if (acceleratorOrder == AcceleratorOrder.First)
                {
                    getPreDragAction = GetPreDragAction;
                }

                return new DragDropAccelerator(acceleratorParameter, view, getPreDragAction);
            })
            .ToList();

        /// <summary>
        /// Returns a new MainContentPointerSetup action on each call.
        /// </summary>
        private static IGuidedTourActionResult GetPreDragAction()
        {
            return new Actions.MainContentPointerSetup();
        }
    }
}
