/*
 * Typed bases that let a drop handler be written against a concrete target class and, for
 * child-relative drops, against a reference child and a before-or-after flag. DropHandler casts
 * the incoming IDropTarget to its generic target type and calls the typed Handle.
 * BeforeOrAfterChildAbstractDropHandler narrows the location further and unpacks it into those two
 * values. BeforeOrAfterChildDropTargetRelativeLocation is that location, sealed and a direct
 * subclass as registration demands. Its nested serializer records it as text and rebuilds it from
 * a model path.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop
{
	/// <summary>
	/// Typed base: the incoming target is cast to DropTarget, so it must be registered only for
	/// that type.
	/// </summary>
	public abstract class DropHandler<ConcreteDropHandler, DropTarget> : AutoRegistryDropHandler<ConcreteDropHandler> where ConcreteDropHandler : DropHandler<ConcreteDropHandler, DropTarget>, new()
	{
		protected abstract DropResult Handle(DropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters);
		/// <summary>
		/// The registered target type is the generic argument, so the type looked up at drop time
		/// and the type cast to in Handle agree.
		/// </summary>
		public sealed override Type DropTargetType => typeof(DropTarget);
		[DebuggerNonUserCode]
		public override sealed DropResult Handle(IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters)
		{
			// A target that is not a DropTarget makes this cast throw InvalidCastException instead
			// of returning null.
			return Handle((DropTarget)dropTarget, dropTargetRelativeLocation, dropParameters);
		}
	}

	public abstract class BeforeOrAfterChildAbstractDropHandler<ConcreteDropHandler, DropTargetType> : DropHandler<ConcreteDropHandler, DropTargetType> where ConcreteDropHandler : BeforeOrAfterChildAbstractDropHandler<ConcreteDropHandler, DropTargetType>, new()
	{
		/// <summary>
		/// Receives the unpacked location, with after set to true to place the drop after
		/// referenceChild and false to place it before.
		/// </summary>
		protected abstract DropResult Handle(DropTargetType dropTarget, object referenceChild, bool after, DropParameters dropParameters);
		[DebuggerNonUserCode]
		protected sealed override DropResult Handle(DropTargetType dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters)
		{
			// Other location kinds are not handled and yield null.
			if (!(dropTargetRelativeLocation is BeforeOrAfterChildDropTargetRelativeLocation beforeOrAfterChildDropTargetRelativeLocation))
				return null;
			return Handle(dropTarget, beforeOrAfterChildDropTargetRelativeLocation.ReferenceChild, beforeOrAfterChildDropTargetRelativeLocation.After, dropParameters);
		}

		[DebuggerNonUserCode]
		protected DropResult BaseHandle(DropTargetType dropTarget, object referenceChild, bool after, DropParameters dropParameters)
		{
			// Rebuilds a location from the two values, so the constructor again swaps an unloaded
			// child for its replacement before the untyped handling runs.
			return BaseHandle((IDropTarget)dropTarget, new BeforeOrAfterChildDropTargetRelativeLocation(referenceChild, after), dropParameters);
		}

		[DebuggerNonUserCode]
		protected DropResult HandleInDifferentTarget(IDropTarget dropTarget, object referenceChild, bool after, DropParameters dropParameters)
		{
			return HandleInDifferentTarget(dropTarget, new BeforeOrAfterChildDropTargetRelativeLocation(referenceChild, after), dropParameters);
		}

		/// <summary>
		/// Fixed here, so every subclass registers only for child-relative drops on its target
		/// type.
		/// </summary>
		public override Type DropTargetRelativeLocationType => typeof(BeforeOrAfterChildDropTargetRelativeLocation);
	}

	public sealed class BeforeOrAfterChildDropTargetRelativeLocation : DropTargetRelativeLocation
	{
		public readonly object ReferenceChild;
		public readonly bool After;

		public BeforeOrAfterChildDropTargetRelativeLocation(object referenceChild, bool after)
		{
			var referenceObject = referenceChild as AbstractObject;
			// An unloaded child is swapped for its loaded replacement, which must exist;
			// afterwards any object child must be loaded.
			if (referenceObject != null && referenceObject.IsLoaded == false)
			{
				referenceObject = referenceObject.TryGetReplacement().AndCheckNotNull();
				referenceChild = referenceObject;
			}

			// Runs for a child that was loaded from the start and for a replacement just fetched.
			if (referenceObject != null)
			{
				referenceObject.IsLoaded.MustBeTrue();
			}

			After = after;
			ReferenceChild = referenceChild;
		}

		public override string ToString()
		{
			// For example, After set to true gives "After " followed by the child's own ToString
			// text.
			return (After ? "After " : "Before ") + ReferenceChild;
		}

		[DoNotObfuscate]
		private class RecordableSerializer : AutoRegistryRecordableSerializer<RecordableSerializer, BeforeOrAfterChildDropTargetRelativeLocation>
		{
			protected override string Encode(BeforeOrAfterChildDropTargetRelativeLocation recordable)
			{
				// The cast assumes the reference child is a model object, so a child of any other
				// type throws while encoding.
				var childPath = AutoRegistryRecordableSerializer.GetPathWithParent((AbstractObject)recordable.ReferenceChild);
				// Encoded as the After flag, a colon, then the child path; for example "True:"
				// followed by the path.
				return recordable.After + ":" + childPath;
			}

			protected override BeforeOrAfterChildDropTargetRelativeLocation Decode(AbstractObject owner, global::ServiceStudio.Presenter.IPresenter forPresenter, string recorded)
			{
				// The split is at the first colon, so the path itself may contain colons.
				string after = recorded.Substring(0, recorded.IndexOf(':'));
				// For example, "True:a:b" gives after as "True" and the child path as "a:b".
				string childPath = recorded.Substring(after.Length + 1);
				object referenceChild = AutoRegistryRecordableSerializer.GetObject(owner, childPath);

				// bool.Parse reads back the "True" or "False" text that Encode wrote from the
				// bool, and throws on any other text.
				return new BeforeOrAfterChildDropTargetRelativeLocation(referenceChild,bool.Parse(after));
			}
		}
	}
}
