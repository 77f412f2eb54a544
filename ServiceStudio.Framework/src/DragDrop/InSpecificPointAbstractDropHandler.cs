/*
 * Specializes the generic drop handler for drops located at an x/y point. The sealed override
 * unpacks a point location and forwards it to the coordinate-based abstract Handle. The helpers
 * wrap coordinates back into a location when delegating to the base handler or to another target.
 * The point location also has a recorder serializer that encodes it as "x:y" and parses it back.
 */
using System;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;

namespace ServiceStudio.DragDrop {
    public abstract class InSpecificPointAbstractDropHandler<ConcreteDropHandler, DropTargetType>: DropHandler<ConcreteDropHandler, DropTargetType> where ConcreteDropHandler: InSpecificPointAbstractDropHandler<ConcreteDropHandler, DropTargetType>, new() {
        protected abstract DropResult Handle(DropTargetType dropTarget, int x, int y, DropParameters dropParameters);

        /// <summary>
        /// Any other kind of relative location yields a null result, so the subclass only receives
        /// point drops.
        /// </summary>
        protected sealed override DropResult Handle(DropTargetType dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters) {
            InSpecificPointDropTargetRelativeLocation relativeLocation = dropTargetRelativeLocation as InSpecificPointDropTargetRelativeLocation;
            return (relativeLocation != null) ? this.Handle(dropTarget, relativeLocation.X, relativeLocation.Y, dropParameters) : null;
        }

        protected DropResult BaseHandle(DropTargetType dropTarget, int x, int y, DropParameters dropParameters) {
            return this.BaseHandle((IDropTarget) dropTarget, new InSpecificPointDropTargetRelativeLocation(x, y), dropParameters);
        }

        protected DropResult HandleInDifferentTarget(IDropTarget dropTarget, int x, int y, DropParameters dropParameters) {
            return this.HandleInDifferentTarget(dropTarget, new InSpecificPointDropTargetRelativeLocation(x, y), dropParameters);
        }

        /// <summary>
        /// Reports the location class this handler accepts, matching the cast in Handle.
        /// </summary>
        public override Type DropTargetRelativeLocationType {
            get {
                return typeof(InSpecificPointDropTargetRelativeLocation);
            }
        }
    }

    public sealed class InSpecificPointDropTargetRelativeLocation: DropTargetRelativeLocation {
        public readonly int X;
        public readonly int Y;

        public InSpecificPointDropTargetRelativeLocation(int x, int y) {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// The display form uses a pipe, unlike the colon used by the recorder encoding below.
        /// </summary>
        public override string ToString() {
            return this.X + "|" + this.Y;
        }

        [DoNotObfuscate]
        private class RecordableSerializer: AutoRegistryRecordableSerializer<RecordableSerializer, InSpecificPointDropTargetRelativeLocation> {
            protected override string Encode(InSpecificPointDropTargetRelativeLocation recordable) {
                return recordable.X + ":" + recordable.Y;
            }

            protected override InSpecificPointDropTargetRelativeLocation Decode(Model.AbstractObject owner, Presenter.IPresenter forPresenter, string recorded) {
                // Splits at the first colon, so "12:-5" decodes to X 12 and Y -5. With no colon,
                // IndexOf returns -1 and Substring throws, and non-numeric parts make int.Parse
                // throw.
                string xStr = recorded.Substring(0, recorded.IndexOf(':'));
                string yStr = recorded.Substring(xStr.Length + 1);
                return new InSpecificPointDropTargetRelativeLocation(int.Parse(xStr), int.Parse(yStr));
            }
        }
    }

}
