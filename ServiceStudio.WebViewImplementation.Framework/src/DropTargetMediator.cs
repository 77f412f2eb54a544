/*
 * Connects the drag-and-drop script events to the presenter-side drop logic. Enter, over and drop
 * each turn the script's arguments into allowed drop types and a local DropTargetEventArgs, then
 * ask ViewDropTargetRequested for a view-level target. Next they ask PresenterDropTargetRequested
 * for the presenter target and DragDropRequested for the resulting DropFeedback. Enter and over
 * then convert that feedback into the DragDropFeedback returned to the script. Each handler first
 * checks DragDropManager.ObjectBeingDragged and does nothing unless a valid drag is in progress.
 * The instance stays registered with DragDropManager from construction until Dispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using ContextualDispatcher;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Embedding;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Reactive;
using Avalonia.Threading;
using ReactViewControl;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework.Tooltip;
using WebViewControl;
using ServiceStudio.Common;
using DragDropFeedbackModel = ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class DropTargetMediator : IDropTargetMediator, IDisposable, IDropTargetSubject
    {
        public event DragEnterEventHandler DragEnter;
        public event DragOverEventHandler DragOver;
        public event DragLeaveEventHandler DragLeave;
        public event DropEventHandler Drop;
        public event PresenterDropTargetRequestedEventHandler PresenterDropTargetRequested;
        public event ViewDropTargetRequestedEventHandler ViewDropTargetRequested;
        public event HighlightRequestedEventHandler HighlightRequested;
        public event DragLeaveRequestedEventHandler DragLeaveRequested;
        public event DropRequestedEventHandler DropRequested;
        public event DragDropRequestedEventHandler DragDropRequested;
        /// <summary>
        /// It is invoked without a null check on every target lookup to supply the context for
        /// Runtime.SafeExecute, so it needs a subscriber by the time a valid drag reaches a
        /// handler.
        /// </summary>
        public event Func<PresenterContext> GetPresenterContext;
        public bool IsReadOnly { get; set; }

        private readonly BinaryStore binaryStore;

        /// <summary>
        /// Registration with DragDropManager happens before the script events are hooked, so the
        /// manager already knows this mediator when the first event arrives.
        /// </summary>
        public DropTargetMediator(IDragDropMediator dragDropMediator, BinaryStore binaryStore)
        {
            this.binaryStore = binaryStore;

            DragDropManager.RegisterDropTargetMediator(this);

            dragDropMediator.DragEnter += OnDragDropMediatorDragEnter;
            dragDropMediator.DragOver += OnDragDropMediatorDragOver;
            dragDropMediator.DragLeave += OnDragDropMediatorDragLeave;
            dragDropMediator.Drop += OnDragDropMediatorDrop;
        }

        public void Dispose()
        {
            DragDropManager.UnregisterDropTargetMediator(this);
        }

        /// <summary>
        /// Order matters here. Feedback is computed as a preview (isDrop false, so DropRequested is
        /// not raised), then the view target is highlighted, then DragEnter fires, and only then is
        /// the feedback converted for the script.
        /// </summary>
        private DragDropFeedback OnDragDropMediatorDragEnter(string dropTargetId, DragDropFeedbackModel.DropTargetEventArgs args)
        {
            DragInfo dragInfo = DragDropManager.ObjectBeingDragged;
            // Returning default gives the script the default drop effect and no elements; the same
            // guard opens all four handlers.
            if(dragInfo == null || !dragInfo.IsValid)
            {
                return default(DragDropFeedback);
            }

            AllowedDropTypes allowedDropTypes = args.GetAllowedDropTypes();
            DropTargetEventArgs dropTargetEventsArgs = new DropTargetEventArgs(dropTargetId, args);
            object viewDropTarget = GetViewDropTarget(dragInfo, dropTargetEventsArgs, allowedDropTypes);

            DropFeedback dropFeedback = GetDragDropFeedback(dragInfo, viewDropTarget, allowedDropTypes, false);
            HighlightRequested?.Invoke(viewDropTarget);

            DragEnter?.Invoke(this);

            return GetDragDropFeedback(dropFeedback, dragInfo);
        }

        /// <summary>
        /// Same pipeline as enter, run again for each over notification, so the resolved target and
        /// the highlight follow the latest location.
        /// </summary>
        private DragDropFeedback OnDragDropMediatorDragOver(string dropTargetId, DragDropFeedbackModel.DropTargetEventArgs args)
        {
            DragInfo dragInfo = DragDropManager.ObjectBeingDragged;
            if(dragInfo == null || !dragInfo.IsValid)
            {
                return default(DragDropFeedback);
            }

            AllowedDropTypes allowedDropTypes = args.GetAllowedDropTypes();
            DropTargetEventArgs dropTargetEventsArgs = new DropTargetEventArgs(dropTargetId, args);
            object viewDropTarget = GetViewDropTarget(dragInfo, dropTargetEventsArgs, allowedDropTypes);
            DropFeedback dropFeedback = GetDragDropFeedback(dragInfo, viewDropTarget, allowedDropTypes, false);
            HighlightRequested?.Invoke(viewDropTarget);

            DragOver?.Invoke(this);

            return GetDragDropFeedback(dropFeedback, dragInfo);
        }

        private void OnDragDropMediatorDragLeave(string dropTargetId, DragDropFeedbackModel.DropTargetEventArgs args)
        {
            DragInfo dragInfo = DragDropManager.ObjectBeingDragged;
            if (dragInfo == null || !dragInfo.IsValid)
            {
                return;
            }
            
            // Leave resolves no target; it only raises DragLeaveRequested and then DragLeave.
            DragLeaveRequested?.Invoke();

            DragLeave?.Invoke(this);
        }

        private void OnDragDropMediatorDrop(string dropTargetId, DragDropFeedbackModel.DropTargetEventArgs args)
        {
            DragInfo dragInfo = DragDropManager.ObjectBeingDragged;
            if (dragInfo == null || !dragInfo.IsValid)
            {
                return;
            }

            AllowedDropTypes allowedDropTypes = args.GetAllowedDropTypes();
            DropTargetEventArgs dropTargetEventsArgs = new DropTargetEventArgs(dropTargetId, args);
            object viewDropTarget = GetViewDropTarget(dragInfo, dropTargetEventsArgs, allowedDropTypes);
            // Subscribers get the same DragLeaveRequested as on a real leave before the drop
            // itself is requested.
            DragLeaveRequested?.Invoke();

            // isDrop true raises DropRequested and passes false as the preview flag to
            // DragDropRequested. The returned DropFeedback is discarded because nothing goes back
            // to the script on drop.
            GetDragDropFeedback(dragInfo, viewDropTarget, allowedDropTypes, true);
            Drop?.Invoke(this);
        }

        /// <summary>
        /// Returns null when no presenter target is found, including when the lookup throws, since
        /// the SafeExecute fallback lambda returns null. A null result makes the conversion below
        /// fall back to feedback built from the dragged content.
        /// </summary>
        private DropFeedback GetDragDropFeedback(DragInfo dragInfo, object viewDropTarget, AllowedDropTypes allowedDropTypes, bool isDrop)
        {
            if(isDrop)
            {
                DropRequested?.Invoke(dragInfo, viewDropTarget);
            }

            Pair<IDropTarget, DropTargetRelativeLocation> presenterDropTarget = Runtime.SafeExecute(ExceptionType.VALUE_NOT_SPECIFIED, 
                (_) => null, 
                () => PresenterDropTargetRequested?.Invoke(dragInfo.SourceObject, viewDropTarget),
                GetPresenterContext());

            DropFeedback dropFeedback = null;
            if (presenterDropTarget != null)
            {
                // The fifth argument is !isDrop: true for enter and over, false for the actual
                // drop.
                dropFeedback = DragDropRequested?.Invoke(dragInfo, presenterDropTarget.First, presenterDropTarget.Second, allowedDropTypes, !isDrop, GetDropLocationExtraInfo(viewDropTarget));
            }

            return dropFeedback;
        }

        private IDropLocationExtraInfo? GetDropLocationExtraInfo(object viewDropTarget)
        {
            return null;
        }

        /// <summary>
        /// Returns null when IsReadOnly is set or when the handler throws, because the SafeExecute
        /// fallback returns null; the presenter lookup then receives a null view target.
        /// </summary>
        private object GetViewDropTarget(DragInfo dragInfo, DropTargetEventArgs dropTargetEventsArgs, AllowedDropTypes allowedDropTypes)
        {
            if(IsReadOnly)
            {
                return null;
            }

            return Runtime.SafeExecute(ExceptionType.VALUE_NOT_SPECIFIED,
                (_) => null, 
                () => ViewDropTargetRequested?.Invoke(dragInfo, allowedDropTypes, dropTargetEventsArgs),
                GetPresenterContext());
        }

        /// <summary>
        /// Example: if a DropFeedback's GetDragDropEffects gives effect E and it has two elements,
        /// the script gets E and two rows. With null feedback, the script gets DropEffect.None and
        /// one row per item that DraggedContent reports for the effective source object. An element
        /// with an empty icon gets an empty string instead of a resolved path.
        /// </summary>
        private DragDropFeedback GetDragDropFeedback(DropFeedback? dropFeedback, DragInfo dragInfo)
        {
            DropEffect dropEffect = DropEffect.None;
            var elements = Enumerable.Empty<DragDropFeedbackElement>();

            if(dropFeedback != null)
            {
                dropEffect = dropFeedback.GetDragDropEffects();
                elements = dropFeedback.Elements.Select(e => new DragDropFeedbackElement { icon = (e.Icon.IsEmpty() ? string.Empty : e.Icon.GetIconPath(binaryStore)), text = e.Text });
            }
            else
            {
                // generate a basic drop feedback based on the drag source
                elements = DraggedContent.GetDraggedContent(dragInfo.EffectiveSourceObject).Select(e => new DragDropFeedbackElement { icon = (e.Icon.IsEmpty() ? string.Empty : e.Icon.GetIconPath(binaryStore)), text = e.Text });
            }

            return new DragDropFeedback { dropEffect = dropEffect, elements = elements.ToArray() };
        }

        /// <summary>
        /// This nested type shadows the serialized struct of the same name, which is why the
        /// DragDropFeedbackModel alias is used to reach that struct. It copies the three positions
        /// once, at construction, into the IDragDropEventArgs shape.
        /// </summary>
        class DropTargetEventArgs : IDragDropEventArgs
        {
            public DropTargetEventArgs(string elementId, DragDropFeedbackModel.DropTargetEventArgs args)
            {
                ElementId = elementId;
                AbsolutePosition = args.GetAbsolutePosition();
                RelativePosition = args.GetRelativePosition();
                TextPosition = args.GetTextPosition();
            }

            public string ElementId { get; }
            public ServiceStudio.View.AbsolutePosition AbsolutePosition { get; }
            public ServiceStudio.View.RelativePosition RelativePosition { get; }
            public ServiceStudio.View.TextPosition TextPosition { get; }
        }
    }
}
