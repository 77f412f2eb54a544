/*
 * Describes the SimpleQuery node type to the model framework. The nested kind supplies its tag and
 * display names, icon, help ids and documentation name. It also decides under which parent kinds a
 * query may be placed, builds instances on load, merge or insertion into a parent, and lists the
 * node's properties, child collections and runtime values. The static constructor loads the icon a
 * single time for the type, and the property getters then hand back that shared value. A nested
 * scope cache subclass adds nothing to the entries filled by the base query scope cache.
 */
using System.Collections.Generic;
using ServiceStudio.CrashAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;

using ServiceStudio.WeakReferences;
using BridaNia.Model;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class SimpleQuery : AbstractQuery, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName
		{
			public sealed partial class Kind : AbstractQueryKind<Kind>
			{
				/// <summary>
				/// Shared by every instance of this kind and assigned only in the static
				/// constructor, so it is set before any getter can read it.
				/// </summary>
				private static readonly Icon _icon;

				static Kind()
				{
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SimpleQuery.ico");
				}

				public override string TagName
				{
					get { return "Nodes.SimpleQuery"; }
				}

				public override string DisplayName
				{
					get { return "Query"; }
				}

				public override Icon Icon
				{
					get { return _icon; }
				}

				public override bool ExcludeFromAutoDoc
				{
					get { return true; }
				}

				/// <summary>
				/// Loading and merging both rebuild the node around an existing key, while
				/// insertion into a parent below creates it from the parent with a null second
				/// argument.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new SimpleQuery(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new SimpleQuery(key);
				}

				public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
				{
					return new SimpleQuery(parent, null);
				}

				/// <summary>
				/// The base check must pass, and the parent must be an action flow kind with none
				/// of the four client-side flow kinds. For example, a parent kind that is both an
				/// action flow kind and a client action flow kind is rejected by the second test
				/// and returns false.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					if (!BaseIsAllowedInKind(parentKind) || !(parentKind is Flows.AbstractActionFlowKind))
					{
						return false;
					}
					return !(parentKind is NRFlows.AbstractClientScreenActionFlowKind)
						&& !(parentKind is NRFlows.AbstractClientActionFlowKind)
						&& !(parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind)
						&& !(parentKind is NRFlows.AbstractSystemClientActionKind);
				}

				public override int PropertyHelpId
				{
					get { return 9001; }
				}

				public override int HelpId
				{
					get { return 17096; }
				}

				public override bool IsSoftwareUnit
				{
					get { return true; }
				}

				public override string DocName
				{
					get { return "Query"; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.SimpleQuery; }
				}

				/// <summary>
				/// Each entry pairs a descriptor with the metadata from the same declaring class.
				/// The X, Y and disabled entries come from AbstractNode, and the rest come from
				/// AbstractQuery.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.NamePropertyDescriptor, AbstractQuery.NamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.DescriptionPropertyDescriptor, AbstractQuery.DescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TimeoutPropertyDescriptor, AbstractQuery.TimeoutPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.CachePropertyDescriptor, AbstractQuery.CachePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.MaxRecordsPropertyDescriptor, AbstractQuery.MaxRecordsPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TestMaxRecordsPropertyDescriptor, AbstractQuery.TestMaxRecordsPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TypePropertyDescriptor, AbstractQuery.TypePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.CreatedByPropertyDescriptor, AbstractQuery.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedByPropertyDescriptor, AbstractQuery.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedDatePropertyDescriptor, AbstractQuery.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedByPropertyDescriptor, AbstractQuery.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedDatePropertyDescriptor, AbstractQuery.LastMergedDatePropertyMetadata);
					}
				}

				/// <summary>
				/// Each triplet holds a name, a flag and a type name. Here the two values are List
				/// of type RecordList and Count of type LongInteger, and both carry false.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Triplet.Create("List", false, "RecordList");
						yield return BridaNia.RuntimeCommon.Triplet.Create("Count", false, "LongInteger");
					}
				}

				/// <summary>
				/// Links comes from AbstractNode, Metadata from AbstractQuery, and the remaining
				/// five collections are declared on SimpleQuery itself.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNode.LinksCollectionMetadata;
						yield return AbstractQuery.MetadataCollectionMetadata;
						yield return SimpleQuery.QueryParametersCollectionMetadata;
						yield return SimpleQuery.QueryRecordsCollectionMetadata;
						yield return SimpleQuery.QueryConditionsCollectionMetadata;
						yield return SimpleQuery.QueryOrderItemsCollectionMetadata;
						yield return SimpleQuery.ArgumentsCollectionMetadata;
					}
				}

				/// <summary>
				/// Together with ExcludeFromAutoDoc returning true, this keeps the kind out of the
				/// tools listing as well as out of generated documentation.
				/// </summary>
				public override bool KindIsShownInTools
				{
					get { return false; }
				}
			}

			private class SimpleQueryScopeCache : AbstractQuery.AbstractQueryScopeCache
			{
				private Nodes.SimpleQuery Owner { get { return (Nodes.SimpleQuery)owner; } }

				public SimpleQueryScopeCache(Nodes.SimpleQuery owner)
					: base(owner)
				{

				}

				/// <summary>
				/// The override only calls the base, so this scope holds the same entries as any
				/// query scope. Any entries for SimpleQuery alone would go after this call.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
		}
	}
}
