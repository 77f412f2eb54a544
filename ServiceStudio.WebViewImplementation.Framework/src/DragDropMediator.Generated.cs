/*
 * Describes the data exchanged with a JavaScript drag-and-drop module and turns that module's
 * calls into .NET events. The structs are the payload shapes. Feedback goes back to the script as
 * a drop effect plus icon-and-text rows. Target arguments come in as mouse button, modifier keys
 * and a location holding relative, absolute and text positions. The script loaded from
 * MainJsSource talks to the object that CreateNativeObject returns. Each call lands on a
 * Properties method, which raises the matching event on the owning DragDropMediator and passes the
 * handler's feedback back.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using WebViewControl;
using Newtonsoft.Json;
using Avalonia;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// One row of drag feedback; DropTargetMediator fills icon with a resolved path, or with an
    /// empty string when the element has no icon.
    /// </summary>
    public struct DragDropFeedbackElement
    {
        public string icon { get; set; }
        public string text { get; set; }
    }

    public struct DragStartFeedback
    {
        public DragDropFeedbackElement[] elements { get; set; }
    }

    public struct DragDropFeedback
    {
        public DropEffect dropEffect { get; set; }
        public DragDropFeedbackElement[] elements { get; set; }
    }

    public struct AbsolutePosition
    {
        public double x { get; set; }
        public double y { get; set; }
    }

    public struct TextPosition
    {
        public double position { get; set; }
    }

    /// <summary>
    /// Relative, absolute and text positions travel together; DropTargetMediator copies all three
    /// into its own event arguments.
    /// </summary>
    public struct Location
    {
        public RelativePosition relativePosition { get; set; }
        public AbsolutePosition absolutePosition { get; set; }
        public TextPosition textPosition { get; set; }
    }

    public struct DropTargetEventArgs
    {
        public MouseButton mouseButton { get; set; }
        public bool isPrimaryModifierKeyPressed { get; set; }
        public bool isAltModifierKeyPressed { get; set; }
        public bool isShiftModifierKeyPressed { get; set; }
        public Location location { get; set; }
    }
    
    /// <summary>
    /// The start, enter and over handlers return DragDropFeedback, which is the script's answer on
    /// what to show; end, leave and drop only notify.
    /// </summary>
    public delegate DragDropFeedback DragDropMediatorDragStartEventHandler(string dragSourceId);
    public delegate void DragDropMediatorDragEndEventHandler(string dragSourceId);
    public delegate DragDropFeedback DragDropMediatorDragEnterEventHandler(string dropTargetId, DropTargetEventArgs args);
    public delegate DragDropFeedback DragDropMediatorDragOverEventHandler(string dropTargetId, DropTargetEventArgs args);
    public delegate void DragDropMediatorDragLeaveEventHandler(string dropTargetId, DropTargetEventArgs args);
    public delegate void DragDropMediatorDropEventHandler(string dropTargetId, DropTargetEventArgs args);
    
    public class DragDropMediator : ReactViewControl.ViewModuleContainer, IDragDropMediator
    {
        public event DragDropMediatorDragStartEventHandler DragStart;
        public event DragDropMediatorDragEndEventHandler DragEnd;
        public event DragDropMediatorDragEnterEventHandler DragEnter;
        public event DragDropMediatorDragOverEventHandler DragOver;
        public event DragDropMediatorDragLeaveEventHandler DragLeave;
        public event DragDropMediatorDropEventHandler Drop;
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation.Framework/Generated/DragDropMediator.js";
        protected override string NativeObjectName => "DragDropMediator";
        protected override string ModuleName => "DragDropMediator";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Six names, one per IProperties method, written in camel case; the names here and the
        /// methods below have to stay in step.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[] {
                    "dragStart",
                    "dragEnd",
                    "dragEnter",
                    "dragOver",
                    "dragLeave",
                    "drop"
                };
            }
        }

        internal interface IProperties
        {
            DragDropFeedback DragStart(string dragSourceId);
            void DragEnd(string dragSourceId);
            DragDropFeedback DragEnter(string dropTargetId, DropTargetEventArgs args);
            DragDropFeedback DragOver(string dropTargetId, DropTargetEventArgs args);
            void DragLeave(string dropTargetId, DropTargetEventArgs args);
            void Drop(string dropTargetId, DropTargetEventArgs args);
        }

        /// <summary>
        /// This is the object handed to the script; it keeps its owner so calls from JavaScript
        /// reach the owner's public events.
        /// </summary>
        private class Properties : IProperties
        {
            protected DragDropMediator Owner { get; }
            public Properties(DragDropMediator owner)
            {
                this.Owner = owner;
            }
            public DragDropFeedback DragStart(string dragSourceId)
            {
                // With no subscriber, the null-conditional call yields null and ?? substitutes
                // default(DragDropFeedback), which has the default DropEffect and a null elements
                // array. With several subscribers, the multicast call returns the last handler's
                // result.
                return Owner.DragStart?.Invoke(dragSourceId) ?? default(DragDropFeedback);
            }
            public void DragEnd(string dragSourceId)
            {
                // Notifications with no return value are simply dropped when nothing is
                // subscribed.
                Owner.DragEnd?.Invoke(dragSourceId);
            }
            public DragDropFeedback DragEnter(string dropTargetId, DropTargetEventArgs args)
            {
                return Owner.DragEnter?.Invoke(dropTargetId, args) ?? default(DragDropFeedback);
            }
            public DragDropFeedback DragOver(string dropTargetId, DropTargetEventArgs args)
            {
                return Owner.DragOver?.Invoke(dropTargetId, args) ?? default(DragDropFeedback);
            }
            public void DragLeave(string dropTargetId, DropTargetEventArgs args)
            {
                Owner.DragLeave?.Invoke(dropTargetId, args);
            }
            public void Drop(string dropTargetId, DropTargetEventArgs args)
            {
                Owner.Drop?.Invoke(dropTargetId, args);
            }
        }
    }

}
