/*
 * Defines the Currency basic type as a constant database type, together with a kind object that
 * gives fixed metadata. That metadata covers the tag and display names, the boxing structure name,
 * the Currency software unit class, two property descriptors, no runtime properties and one child
 * collection. The kind creates Currency instances from an object key on both load and merge, and
 * permits them only directly under the ESpace kind. Private nested scope cache and scope entry
 * classes extend the constant-DB-type bases and only add a typed Owner accessor.
 */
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
		public sealed partial class Currency : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
		{
			public sealed partial class Kind : AbstractConstantDBTypeKind< BasicTypes.Currency.Kind >
			{
				public override string TagName { get { return "BasicTypes.Currency"; } }
				public override string DisplayName { get { return "Currency"; } }
				public override bool ExcludeFromAutoDoc { get { return true; } }

				/// <summary>
				/// Loading and merging build the object the same way, directly from the key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new BasicTypes.Currency( key );
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new BasicTypes.Currency( key );
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// The base check alone is not enough; the parent must also be the ESpace
					// kind's Instance object itself, compared by ==.
					return base.BaseIsAllowedInKind(parentKind)
					&& parentKind == ServiceStudio.Model.ESpace.Kind.Instance;
				}
				public override string BoxingStructureName
				{
					get
					{
						return "Currency";
					}
				}
				public override bool IsBasicType { get { return true; } }

				public override bool IsSystemObject { get { return true; } }

				public override bool DocSummary { get { return true; } }


				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.CSpace_CurrencyBasicType; } }
				/// <summary>
				/// Yields two pairs in a fixed order, unique id then disabled flag, taken from the
				/// descriptors shared through AbstractType.
				/// </summary>
				public override IEnumerable< BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata> > Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
					}
				}

				public override IEnumerable< BridaNia.RuntimeCommon.Triplet<string,bool,string> > RuntimeProperties {
					get {
						// No runtime properties; an empty sequence is returned so enumeration
						// needs no null check.
						return Enumerable.Empty < BridaNia.RuntimeCommon.Triplet<string,bool,string> >();
					}
				}


				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// A single child collection, the metadata collection shared from
						// AbstractDatabaseType.
						yield return AbstractDatabaseType.MetadataCollectionMetadata;
					}
				}
			}

			private class CurrencyScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache
			{
				/// <summary>
				/// Casts the base owner field; if it holds something other than a Currency, the
				/// cast throws InvalidCastException.
				/// </summary>
				private BasicTypes.Currency Owner { get { return (BasicTypes.Currency) owner; } }

				public CurrencyScopeCache(BasicTypes.Currency owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					// Only calls the base, so the entries are the same as the base scope cache's.
					base.AddEntries();
				}
			}

			private class CurrencyScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry
			{
				/// <summary>
				/// Typed access through OwnerObject, failing with InvalidCastException on any
				/// non-Currency owner.
				/// </summary>
				private BasicTypes.Currency Owner { get { return (BasicTypes.Currency) OwnerObject; } }

				public CurrencyScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, BasicTypes.Currency owner) : base(parent, context, owner)
				{
				}
			}
		}
	}
}
