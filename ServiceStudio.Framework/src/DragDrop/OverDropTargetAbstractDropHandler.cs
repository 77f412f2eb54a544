/*
 * Specializes the generic drop handler for drops onto a target as a whole, with no position inside
 * it. The sealed override checks that the location is of the over-target kind and then calls the
 * parameterless abstract Handle, and the helpers pass the shared singleton location. Its recorder
 * serializer writes a fixed marker and always decodes back to that singleton.
 */
using System;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;

namespace ServiceStudio.DragDrop {
    public abstract class OverDropTargetAbstractDropHandler<ConcreteDropHandler, DropTargetType>: DropHandler<ConcreteDropHandler, DropTargetType> where ConcreteDropHandler: OverDropTargetAbstractDropHandler<ConcreteDropHandler, DropTargetType>, new() {
        protected abstract DropResult Handle(DropTargetType dropTarget, DropParameters dropParameters);

        protected sealed override DropResult Handle(DropTargetType dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters) {
            // Only the type is checked, because the location carries no data, and other location
            // kinds give null.
            return (dropTargetRelativeLocation is OverDropTargetRelativeLocation) ? this.Handle(dropTarget, dropParameters) : null;
        }

        protected DropResult BaseHandle(DropTargetType dropTarget, DropParameters dropParameters) {
            return this.BaseHandle((IDropTarget) dropTarget, OverDropTargetRelativeLocation.Instance, dropParameters);
        }

        protected DropResult HandleInDifferentTarget(IDropTarget dropTarget, DropParameters dropParameters) {
            return this.HandleInDifferentTarget(dropTarget, OverDropTargetRelativeLocation.Instance, dropParameters);
        }

        public override Type DropTargetRelativeLocationType {
            get {
                return typeof(OverDropTargetRelativeLocation);
            }
        }
    }

    public sealed class OverDropTargetRelativeLocation: DropTargetRelativeLocation {
        /// <summary>
        /// One shared instance is enough because the location has no fields, and the private
        /// constructor keeps it the only instance.
        /// </summary>
        public static readonly OverDropTargetRelativeLocation Instance = new OverDropTargetRelativeLocation();

        OverDropTargetRelativeLocation() { }

        public override string ToString() {
            return "Over Drop Target";
        }

        [DoNotObfuscate]
        internal class RecordableSerializer: AutoRegistryRecordableSerializer<RecordableSerializer, OverDropTargetRelativeLocation> {
            protected override string Encode(OverDropTargetRelativeLocation recordable) {
                return "OverDropTargetRelativeLocation";
            }

            protected override OverDropTargetRelativeLocation Decode(Model.AbstractObject owner, Presenter.IPresenter forPresenter, string recorded) {
                // The recorded text is ignored, so any string decodes to the singleton.
                return OverDropTargetRelativeLocation.Instance;
            }
        }
    }

}
