/*
 * Handles a drop onto a record when creating is allowed and the dragged object is an entity, or an
 * entity's identifier attribute. It adds to the target entity or structure a reference attribute
 * named after the source. Reference creation goes through ModelExtensions.TryCreateReference,
 * which also receives the test-only flag. Every other case falls back to the base handling.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio {
namespace DragDrop {

public sealed class AbstractSimpleRecordDropHandler : OverDropTargetAbstractDropHandler<AbstractSimpleRecordDropHandler, AbstractNamedRecord> {
	protected override DropResult Handle(AbstractNamedRecord dropTarget, DropParameters dropParameters) {
		if (AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes)) {
			AbstractEntity identifierSource = dropParameters.ObjectBeingDragged as AbstractEntity;
			// A dragged identifier attribute stands in for its parent entity, so dropping an
			// entity's identifier behaves like dropping the entity itself.
			if ((identifierSource == null) &&
				(dropParameters.ObjectBeingDragged is AbstractEntityAttribute attributeBeingDragged) &&
				attributeBeingDragged.IsIdentifierAttribute) {
				identifierSource = attributeBeingDragged.GetParent();
			}
			// A source without an identifier type cannot be referenced, so it skips to the base
			// handling.
			if ((identifierSource != null) && (identifierSource.IdentifierType != null)) {
				// For example, a pretty name of "Customer" yields the attribute name "CustomerId".
				string attributeName = identifierSource.GetPrettyName() + "Id";
				// Case 1: Create a reference attribute in an entity
				if ((dropTarget is Entity entity) &&
					(identifierSource != entity) &&
					(!entity.IsStaticEntity || identifierSource.IsStaticEntity)) {
					// An entity never references itself, and a static entity may only reference
					// another static entity. newAttribute stays null unless the callback runs, and
					// whatever it holds goes into the result.
					EntityAttribute newAttribute = null;
					if (!ModelExtensions.TryCreateReference<AbstractEntity>(
						entity.OwnerESpace,
						ent => {
							newAttribute = new EntityAttribute(entity, attributeName);
							newAttribute.SetTypeToForeignKey(ent);
						},
						identifierSource,
						dropParameters.TestOnly)) {
						// A refused reference rejects the drop outright instead of falling back to
						// the base handling.
						return null;
					}
					return new DropResult(
						new DropFeedback(DropType.Move, AbstractEntityAttribute.EntityRefAttributeIcon, attributeName),
						AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance,
						newAttribute,
						true);
				}
				// Case 2: Create a reference attribute in a structure
				if (dropTarget is Structure structure) {
					StructureAttribute newAttribute = null;
					if (!ModelExtensions.TryCreateReference<AbstractEntity>(
						structure.OwnerESpace,
						str => newAttribute = new StructureAttribute(structure, attributeName) {
							Type = str.IdentifierType
						},
						identifierSource,
						dropParameters.TestOnly)) {
						return null;
					}
					return new DropResult(
						new DropFeedback(DropType.Move, AbstractStructureAttribute.StructureRefAttributeIcon, attributeName),
						AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance,
						newAttribute,
						true);
				}
			}
		}
		// Also reached for a static entity target with a non-static source, and for targets that
		// are neither entities nor structures.
		return BaseHandle(dropTarget, dropParameters);
	}
}
}
}
