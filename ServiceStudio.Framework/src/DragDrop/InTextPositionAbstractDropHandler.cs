/*
 * Specializes the generic drop handler for drops at a character offset in text. The sealed
 * override takes the offset from a text-position location and hands it to the abstract Handle. The
 * helpers rebuild such a location when delegating to the base handler or to a different target.
 * The location's recorder serializer writes the offset as a plain integer string.
 */
using System;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;

namespace ServiceStudio.DragDrop {
    public abstract class InTextPositionAbstractDropHandler<ConcreteDropHandler, DropTargetType>: DropHandler<ConcreteDropHandler, DropTargetType> where ConcreteDropHandler: InTextPositionAbstractDropHandler<ConcreteDropHandler, DropTargetType>, new() {
        protected abstract DropResult Handle(DropTargetType dropTarget, int textPosition, DropParameters dropParameters);

        /// <summary>
        /// A location of any other type returns null instead of invoking the offset-based Handle.
        /// </summary>
        protected sealed override DropResult Handle(DropTargetType dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters) {
            InTextPositionDropTargetRelativeLocation relativeLocation = dropTargetRelativeLocation as InTextPositionDropTargetRelativeLocation;
            return (relativeLocation != null) ? this.Handle(dropTarget, relativeLocation.TextPosition, dropParameters) : null;
        }

        protected DropResult BaseHandle(DropTargetType dropTarget, int textPosition, DropParameters dropParameters) {
            return this.BaseHandle((IDropTarget) dropTarget, new InTextPositionDropTargetRelativeLocation(textPosition), dropParameters);
        }

        protected DropResult HandleInDifferentTarget(IDropTarget dropTarget, int textPosition, DropParameters dropParameters) {
            return this.HandleInDifferentTarget(dropTarget, new InTextPositionDropTargetRelativeLocation(textPosition), dropParameters);
        }

        /// <summary>
        /// Names the location class that Handle expects to receive.
        /// </summary>
        public override Type DropTargetRelativeLocationType {
            get {
                return typeof(InTextPositionDropTargetRelativeLocation);
            }
        }
    }

    public sealed class InTextPositionDropTargetRelativeLocation: DropTargetRelativeLocation {
        public readonly int TextPosition;

        public InTextPositionDropTargetRelativeLocation(int textPosition) {
            this.TextPosition = textPosition;
        }

        public override string ToString() {
            // A human-readable form, distinct from the bare number produced by Encode.
            return "TextPosition: " + this.TextPosition;
        }

        [DoNotObfuscate]
        private class RecordableSerializer: AutoRegistryRecordableSerializer<RecordableSerializer, InTextPositionDropTargetRelativeLocation> {
            protected override string Encode(InTextPositionDropTargetRelativeLocation recordable) {
                return recordable.TextPosition.ToString();
            }

            protected override InTextPositionDropTargetRelativeLocation Decode(Model.AbstractObject owner, Presenter.IPresenter forPresenter, string recorded) {
                // The inverse of Encode: "42" gives TextPosition 42, and text that is not an
                // integer makes int.Parse throw.
                return new InTextPositionDropTargetRelativeLocation(int.Parse(recorded));
            }
        }
    }

}
