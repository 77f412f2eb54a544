/*
 * Defines the metadata kind and the scope helpers for the aggregate node that lives inside a web
 * interactive content node. The Kind class answers fixed questions about the node type: its tag,
 * display and doc names, where it may be placed, which editable properties, runtime properties and
 * child collections it has, and how many links it accepts. It builds instances from a key when
 * loading or merging, and refuses generic creation in a parent. The scope cache adds no entries
 * beyond its base. The scope entry files the aggregate under the Screen Data folder and appends
 * its runtime properties after the children the base entry produces.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Serialization;

using System.Collections.Generic;
using C5;
namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
        /// <summary>
		/// <h3>Aggregate</h3><p>An Aggregate is used to fetch data from the database and present it in the user interface. It can be connected to a Database table or created for a custom query using one or more entities. The data returned by the Aggregate can be assigned to widgets which will then display it in the interface.</p>
		/// </summary>
		public sealed partial class WebScreenDataSet : Nodes.AbstractDataSet,
			BridaNia.Model.IFlowNode,
			BridaNia.Model.IFlowNodeSignature,
			BridaNia.Model.IObjectSignature,
			BridaNia.Model.IObject,
			BridaNia.Model.Logic.Aggregates.IAggregate,
			BridaNia.Model.UI.Mobile.IScreenAggregate,
			ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus,
			ServiceStudio.Model.Interfaces.IViewDataSource,
			ServiceStudio.Model.Interfaces.IObjectWithWritableName,
			ServiceStudio.Model.Interfaces.IObject,
			ServiceStudio.Undo.ITrackableObject,
			ServiceStudio.Serialization.ISSSerializable,
			ServiceStudio.WeakReferences.IObjectWithIdentifier,
			ServiceStudio.Serialization.IXmlSerializable,
			ServiceStudio.Commands.ICommandTarget,
			ServiceStudio.Import.IImportTarget,
			ServiceStudio.CopyPaste.IPasteTarget,
			ServiceStudio.DragDrop.IDropTarget,
			ServiceStudio.DragDrop.IDraggableObject,
			ServiceStudio.PluginAPI.DragDrop.IDraggableType,
			ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
			ServiceStudio.Model.Interfaces.IServerAPIWithSignature,
			ServiceStudio.Model.Interfaces.IObjectWithOnAfterFetch
        {
			public sealed partial class Kind : Nodes.AbstractDataSetKind<NRNodes.WebScreenDataSet.Kind>
			{
				public override string TagName
				{
					// Carries the outer class prefix, so it is not the same text as DisplayName or
					// DocName.
					get { return "NRNodes.WebScreenDataSet"; }
				}

				public override string DisplayName
				{
					get { return "Aggregate"; }
				}

				/// <summary>
				/// Builds the node from the key alone; the loader path and the merge path below
				/// construct it identically and differ only in which base hook calls them.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new NRNodes.WebScreenDataSet(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new NRNodes.WebScreenDataSet(key);
				}

				/// <summary>
				/// Both tests must pass; with &amp;&amp; the kind test only runs when the base rule
				/// accepts the parent, and any parent whose kind is not an
				/// AbstractWebInteractiveContentNodeKind is rejected.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) && parentKind is NRNodes.AbstractWebInteractiveContentNodeKind;
				}

				/// <summary>
				/// Returns true while KindIsShownInTools below returns false, so the two flags
				/// deliberately disagree for this kind.
				/// </summary>
				public override bool IsShownInESpaceTree
				{
					get
					{
						return true;
					}
				}

				public override bool KindIsShownInTools
				{
					get
					{
						return false;
					}
				}

				/// <summary>
				/// A third name, distinct from both TagName and DisplayName.
				/// </summary>
				public override string DocName
				{
					get { return "ScreenDataSet"; }
				}

				public override bool DocSummary
				{
					get { return true; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return BridaNia.Model.Implementation.SoftwareUnitClass.WebScreenDataSet;
					}
				}

				/// <summary>
				/// Pairs each property descriptor with its metadata, cast to the base
				/// PropertyDescriptor type so all pairs share one generic type. Entries come from
				/// AbstractNode (position and disabled flag), then AbstractQuery (name,
				/// description, timeout, cache, record limits, type and change-tracking fields),
				/// then AbstractDataSet (client-side flag and start index), and finally this node's
				/// own Fetch property. As an override without a base call, this list is the whole
				/// set.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.NamePropertyDescriptor, Nodes.AbstractQuery.NamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.DescriptionPropertyDescriptor, Nodes.AbstractQuery.DescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.TimeoutPropertyDescriptor, Nodes.AbstractQuery.TimeoutPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.CachePropertyDescriptor, Nodes.AbstractQuery.CachePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.MaxRecordsPropertyDescriptor, Nodes.AbstractQuery.MaxRecordsPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.TestMaxRecordsPropertyDescriptor, Nodes.AbstractQuery.TestMaxRecordsPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.TypePropertyDescriptor, Nodes.AbstractQuery.TypePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.CreatedByPropertyDescriptor, Nodes.AbstractQuery.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.LastModifiedByPropertyDescriptor, Nodes.AbstractQuery.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.LastModifiedDatePropertyDescriptor, Nodes.AbstractQuery.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.LastMergedByPropertyDescriptor, Nodes.AbstractQuery.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractQuery.LastMergedDatePropertyDescriptor, Nodes.AbstractQuery.LastMergedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractDataSet.IsClientSidePropertyDescriptor, Nodes.AbstractDataSet.IsClientSidePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Nodes.AbstractDataSet.StartIndexPropertyDescriptor, Nodes.AbstractDataSet.StartIndexPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)FetchPropertyDescriptor, FetchPropertyMetadata);
					}
				}

				/// <summary>
				/// Each triplet holds a name, a flag and a type name; the flag is true only for the
				/// two Boolean status entries and false for List and Count.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("IsDataFetched", true, "Boolean");
						yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("HasFetchError", true, "Boolean");
						yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("List", false, "RecordList");
						yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("Count", false, "LongInteger");
					}
				}

				/// <summary>
				/// Links and query metadata come first, then the table and implicit parameters from
				/// the data set base, then the after-fetch handler and the view data dependencies.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNode.LinksCollectionMetadata;
						yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
						yield return Nodes.AbstractDataSet.TableCollectionMetadata;
						yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
						yield return OnAfterFetchCollectionMetadata;
						yield return ViewDataDependenciesCollectionMetadata;
					}
				}

				/// <summary>
				/// With this limit at 0 and AllowedOutLinks at 0 too, the node takes no non-comment
				/// links in and sends none out.
				/// </summary>
				public override int AllowedNonCommentInLinks
				{
					get { return 0; }
				}

				public override int AllowedOutLinks
				{
					get { return 0; }
				}

				/// <summary>
				/// Always throws, so callers that go through this generic entry point fail;
				/// instances must come from another path that states whether the aggregate is
				/// client side, or from the loader and merge hooks above.
				/// </summary>
				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
				{
					throw new System.InvalidOperationException("This method cannot be used because we need to specify if the data set is client side");
				}
			}

			/// <summary>
			/// Scope cache tied to one aggregate; Owner casts the base class's owner back to the
			/// aggregate type.
			/// </summary>
			private class WebScreenDataSetScopeCache : Nodes.AbstractDataSet.AbstractDataSetScopeCache
			{
				private NRNodes.WebScreenDataSet Owner
				{
					get { return (NRNodes.WebScreenDataSet)owner; }
				}

				public WebScreenDataSetScopeCache(NRNodes.WebScreenDataSet owner) : base(owner) {}

				protected override void AddEntries()
				{
					// Delegates entirely to the base, so this cache holds exactly the entries the
					// base data set cache adds.
					base.AddEntries();
				}
			}
			/// <summary>
			/// Scope entry for one aggregate, also exposed through IViewDataSourceScopeEntry.
			/// </summary>
			private class WebScreenDataSetScopeEntry : Nodes.AbstractDataSet.AbstractDataSetScopeEntry, IViewDataSourceScopeEntry
			{
				private NRNodes.WebScreenDataSet Owner
				{
					get { return (NRNodes.WebScreenDataSet)OwnerObject; }
				}
				
				public WebScreenDataSetScopeEntry(ScopeEntry parent, AbstractObject context, NRNodes.WebScreenDataSet owner)
				: base(parent, context, owner) {}
				
				/// <summary>
				/// Every aggregate entry reports the same folder name regardless of the owner's
				/// state.
				/// </summary>
				public override string ScopeTreeFolder
				{
					get { return "Screen Data"; }
				}

				/// <summary>
				/// Base children first, then runtime properties. GetRuntimeProperties is called at
				/// once to obtain its sequence, but Concat is deferred, so neither sequence is
				/// walked until the result is enumerated.
				/// </summary>
				protected override IEnumerable<ScopeEntry> GetChildren()
				{
					return base.GetChildren().Concat(GetRuntimeProperties());
				}

				private IEnumerable<ScopeEntry> GetRuntimeProperties()
				{
					// Passes the owning aggregate, this entry as the parent argument, and the
					// entry's context on to ScopeUtils.
					return ScopeUtils.GetViewDataSourceRuntimeProperties(Owner, this, context);
				}

				/// <summary>
				/// Returns this instance, letting code that holds the interface reach the
				/// ScopeEntry without a cast.
				/// </summary>
				public ScopeEntry AsScopeEntry { get { return this; } }
			}
		}
	}
}
