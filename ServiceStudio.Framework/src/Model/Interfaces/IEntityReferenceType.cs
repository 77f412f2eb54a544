/*
 * Describes a type that refers to an entity, carrying the entity and owner keys, the identifier
 * type and the parent entity.
 */
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model.Interfaces
{
	public interface IEntityReferenceType : IType, IReferedInScope, IReferedByName
	{
		ObjectKey EntityKey { get; }
		ObjectKey EntityOwnerKey { get; }
		AbstractType IdentifierType { get; }
		AbstractEntity Parent { get; }
	}
}
