/*
 * Defines the Boolean basic type as a constant database type, together with a kind object that
 * gives fixed metadata. That metadata covers the tag and display names, the boxing structure name,
 * the software unit class, two property descriptors, no runtime properties and one child
 * collection. The kind builds Boolean instances from an object key both when loading and when
 * merging, and allows them only directly under the ESpace kind. Two private nested classes extend
 * the constant-DB-type scope cache and scope entry, adding only a typed Owner accessor over the
 * base's owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class  BasicTypes
	{
		public sealed partial class Boolean : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
		{
			public sealed partial class Kind : AbstractConstantDBTypeKind< BasicTypes.Boolean.Kind >
			{
				public override string TagName { get { return "BasicTypes.Boolean"; } }
				public override string DisplayName { get { return "Boolean"; } }
				public override bool ExcludeFromAutoDoc { get { return true; } }

				/// <summary>
				/// The loader and merge paths both just wrap the key in a new Boolean, so an
				/// instance made either way starts out the same.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new BasicTypes.Boolean( key );
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new BasicTypes.Boolean( key );
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Both conditions must hold: a parent that the base check accepts is still
					// rejected unless it is the ESpace kind's Instance object itself.
					return base.BaseIsAllowedInKind(parentKind)
					&& parentKind == ServiceStudio.Model.ESpace.Kind.Instance;
				}
				public override string BoxingStructureName
				{
					get
					{
						return "Boolean";
					}
				}
				public override bool IsBasicType { get { return true; } }

				public override bool IsSystemObject { get { return true; } }

				public override bool DocSummary { get { return true; } }


				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.CSpace_BooleanBasicType; } }
				/// <summary>
				/// Iterator that yields exactly two pairs, unique id first and then the disabled
				/// flag, both reusing AbstractType's shared descriptors and metadata; each
				/// enumeration runs it again from the start.
				/// </summary>
				public override IEnumerable< BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata> > Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
					}
				}

				public override IEnumerable< BridaNia.RuntimeCommon.Triplet<string,bool,string> > RuntimeProperties {
					get {
						// An empty sequence rather than null, so callers can loop over it without
						// a null check.
						return Enumerable.Empty < BridaNia.RuntimeCommon.Triplet<string,bool,string> >();
					}
				}


				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// The only child collection is the metadata collection shared from
						// AbstractDatabaseType.
						yield return AbstractDatabaseType.MetadataCollectionMetadata;
					}
				}
			}

			private class BooleanScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache
			{
				/// <summary>
				/// Typed view of the base owner field; the cast throws InvalidCastException if that
				/// field holds anything other than a Boolean.
				/// </summary>
				private BasicTypes.Boolean Owner { get { return (BasicTypes.Boolean) owner; } }

				public BooleanScopeCache(BasicTypes.Boolean owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					// Adds no entries of its own, so the cache holds exactly what the base cache
					// adds.
					base.AddEntries();
				}
			}

			private class BooleanScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry
			{
				/// <summary>
				/// Same typed view over OwnerObject, with the same cast failure on any non-Boolean
				/// owner.
				/// </summary>
				private BasicTypes.Boolean Owner { get { return (BasicTypes.Boolean) OwnerObject; } }

				public BooleanScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, BasicTypes.Boolean owner) : base(parent, context, owner)
				{
				}
			}
		}
	}
}
