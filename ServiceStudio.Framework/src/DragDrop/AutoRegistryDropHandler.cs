/*
 * Base class for drop handlers that register themselves with DropHandler when they are
 * constructed. Each concrete handler names its target type and relative-location type and
 * implements Handle. The protected helpers either forward a drop to another handler, chosen by a
 * base type or by the target's runtime type, or try to build a link through
 * ModelExtensions.TryCreateReference. The link helpers receive testOnly along with the setter, so
 * one code path serves both drop feedback and the actual drop. Every helper returns null when the
 * drop does not apply, so callers can chain them.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using System;

namespace ServiceStudio.DragDrop
{
	public abstract partial class AutoRegistryDropHandler<ConcreteDropHandler> : AutoRegistryType<ConcreteDropHandler>, IDropHandler where ConcreteDropHandler : AutoRegistryDropHandler<ConcreteDropHandler>, new()
	{
		/// <summary>
		/// The overlay that marks drop feedback icons of drops that generate new elements; handlers also
		/// compare feedback icons' overlay files against it.
		/// </summary>
		protected const string StarsOverlayIcon = "ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico";

		public abstract Type DropTargetType { get; }
		public abstract Type DropTargetRelativeLocationType { get; }
		public abstract DropResult Handle(IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters);

		protected AutoRegistryDropHandler()
		{
			// Registration happens in the base constructor, so each instance of a concrete handler
			// is handed to DropHandler as soon as it is built.
			DropHandler.Register(this);
		}

		protected DropResult BaseHandle(IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters)
		{
			// Uses the base type of this handler's target type, so a handler for a derived target
			// can fall back to whatever is registered for its parent class.
			return DropHandler.HandleForType(DropTargetType.BaseType, dropTarget, dropTargetRelativeLocation, dropParameters);
		}

		protected DropResult HandleInDifferentTarget(IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters)
		{
			// Looks up the handler by the runtime type of the given target, which lets a handler
			// pass the drop on to a different target object than the one it received.
			return DropHandler.HandleForType(dropTarget.GetType(), dropTarget, dropTargetRelativeLocation, dropParameters);
		}

		protected DropResult TryUpdateReference<SourceType, DropTargetType>(DropTargetType dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, Action<DropTargetType, SourceType> setter) where SourceType : class, IObject where DropTargetType : AbstractObject
		{
			// Same as the full overload, with a validity check that accepts every source.
			return TryUpdateReference(dropTarget, objectBeingDragged, allowedDropTypes, testOnly, setter, (refr, src) => true);
		}

		protected DropResult TryUpdateReference<SourceType, DropTargetType>(DropTargetType dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, Action<DropTargetType, SourceType> setter,
			Func<DropTargetType, SourceType, bool> isValid) where SourceType : class, IObject where DropTargetType : IObject
		{
			// All three conditions must hold: the link flags overlap the allowed types, the
			// dragged object is a SourceType, and isValid accepts the pair; otherwise the method
			// returns null.
			if (AllowedDropTypes.LinkCreateOrLinkUpdate.IsSetIn(allowedDropTypes) && objectBeingDragged is SourceType src && isValid(dropTarget, src))
			{
				// The setter only runs inside the callback given to TryCreateReference together
				// with testOnly; a result is built only when that call returns true.
				if (ModelExtensions.TryCreateReference(dropTarget.AsAbstractObject.OwnerESpace, s =>
				   {
					   setter(dropTarget, s);
				   }, src, testOnly))
				{
					var validLocation = dropTarget.AsAbstractObject;
					// When the target is an intermediate object, the reported valid location is
					// its parent instead of the target itself.
					if (validLocation is IIntermediateObject)
						validLocation = validLocation.GetParent();

					// LinkUpdate feedback shows the source's icon and display name, and the
					// existing target is returned as the affected object.
					return new DropResult(new DropFeedback(DropType.LinkUpdate, src.AsAbstractObject.Icon, src.AsAbstractObject.DisplayName), validLocation.AbstractObjectKind, dropTarget.AsAbstractObject, false);
				}
			}
			return null;
		}

		protected static DropResult TryCreateReference<SourceType, ResultType>(AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IDraggableKind resultKind, Action<ResultType, SourceType> setter)
			where SourceType : class, IObject where ResultType : class, IObject
		{
			return TryCreateReference(dropTarget, objectBeingDragged, allowedDropTypes, testOnly, resultKind, setter, src => true);
		}

		protected static DropResult TryCreateReference<SourceType, ResultType>(AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IDraggableKind resultKind,
			Action<ResultType, SourceType> setter, Func<SourceType, bool> isValid)
			where SourceType : class, IObject where ResultType : class, IObject
		{
			// Besides the link flags and source type, the result kind must be non-null and allowed
			// in the target, the source's kind must be allowed in the target's runtime kind, and
			// isValid must accept the source.
			if (resultKind != null && AllowedDropTypes.LinkCreateOrLinkUpdate.IsSetIn(allowedDropTypes) && objectBeingDragged is SourceType src && resultKind.AsAbstractObjectKind.IsAllowedIn(dropTarget) &&
				src.AsAbstractObject.AbstractObjectKind.IsAllowedInRuntimeKind(dropTarget) && isValid(src))
			{
				// Remains null unless the callback actually runs, which is why the returned
				// DropResult reads it through a null-conditional.
				ResultType result = null;
				if (ModelExtensions.TryCreateReference(dropTarget.OwnerESpace, s =>
				{
					// The instance is created in the target's parent position and then cast
					// through object, because ResultType is an unconstrained generic class type.
					result = (ResultType)(object)resultKind.CreateInstanceInParent(dropTarget);
					setter(result, s);
				}, src, testOnly))
				{
					// LinkCreate feedback takes its icon from the result kind for this source
					// object.
					return new DropResult(new DropFeedback(DropType.LinkCreate, resultKind.AsAbstractObjectKind.GetIconForObject(src.AsAbstractObject, false), src.AsAbstractObject.DisplayName), resultKind.AsAbstractObjectKind, result?.AsAbstractObject, true);
				}
			}
			return null;
		}
	}
}
