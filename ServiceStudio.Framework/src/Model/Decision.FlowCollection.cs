/*
 * Holds the Decision node's one Flows.Decision child and exposes it to the model as the Flow
 * collection. The child lives in _flow, and null means the collection is empty. Adding, removing
 * and updating the child go through the explicit IParent<Flows.Decision> members. These wrap the
 * field change in OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection events.
 * The private Flow setter records the change with the _flowGetter/_flowSetter delegates before
 * writing the field. The type-query methods tell callers which of this node's collections can hold
 * descendants of a given model type, either at any depth or as direct children.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using NRNodes = ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.CodeDom;
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.Import;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using NRProcessNodes = BridaNia.Model.Processes.Nodes;
using BridaNia.Internal.Db;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{
		public sealed partial class Decision : AbstractNamedProcessActivity, IFlowNode, IDecisionNode, INodeWithFlow, IParent<Flows.Decision>, IObjectWithWritableName
		{
			/// <summary>
			/// The single child flow, written only through the private Flow setter;
			/// ChildCollectionIsEmpty treats null as an empty Flow collection.
			/// </summary>
			private Flows.Decision _flow;
			/// <summary>
			/// Per-instance cache for Properties; stays null until the first read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			/// <summary>
			/// Identifies the <see cref="Name" /> property.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata;
			/// <summary>
			/// Identifies the <see cref="Flow" /> collection.
			/// </summary>
			public static readonly CollectionMetadata FlowCollectionMetadata;
			/// <summary>
			/// Gets the descriptor of the property that <see cref="Name" /> exposes.
			/// </summary>
			public static readonly PropertyDescriptor NamePropertyDescriptor;


			/// <inheritdoc />
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if(properties == null)
					{
						// Appends the Name descriptor after the base descriptors and snapshots the
						// result with ToArray, so later reads return the same array and
						// base.Properties is queried only once per instance.
						properties = base.Properties.Concat(new PropertyDescriptor[]{ NamePropertyDescriptor }).ToArray();
					}
					return properties;
				}
			}

			/// <inheritdoc />
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// Name is matched here first, by the descriptor's own Name string; every other
				// name goes to the base lookup.
				if(name == NamePropertyDescriptor.Name)
				{
					return NamePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			/// <inheritdoc />
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// The type parameter is named Type, so typeof(Type) is the requested model type,
				// and each test is exact type identity, not assignability: a subclass of a listed
				// type falls to the final else. Each branch yields the collections of this node
				// under which an object of that type may appear at any depth, which is why most
				// branches yield only the Flow collection.
				if(typeof(Type) == typeof(AbstractNode))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(AbstractVariable))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(AbstractWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Argument))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Assignment))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(AttributeReference))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(AttributeSort))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(DataSource))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Filter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Flows.AbstractActivityAction))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IAction))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(ICompositeWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IDestination))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IIfWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IInputParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IIntermediateObject))
				{
					// For IIntermediateObject three collections are yielded, in this order:
					// Metadata, Flow, then Links.
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return FlowCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithLicensedCache))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithMetadata))
				{
					// Here Links is yielded before Flow, the reverse of the IIntermediateObject
					// branch.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IRecordCompositeWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IRecordListCompositeWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IReferedByName))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IReferenceableElement))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IRefreshQueryTarget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(ITableOperation))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(ITestableObject))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(ITypeSuggestionsProvider))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IWatchable))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IWidget))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(JoinCondition))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Links.Condition))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Links.Named))
				{
					// Named links can only be under the Links collection, so Flow is not yielded
					// for this type.
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.Assign))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.Comment))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.End))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.If))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.Outcome))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.Start))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Nodes.Switch))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Variables.AdvancedQueryParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return FlowCollectionMetadata;
				}
				else
				{
					// For any type not listed, nothing is yielded; the type is only passed to
					// CheckIfTypeIsInTypesForESpaceElementSelector.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			/// <inheritdoc />
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
				// Unlike GetCollectionsThatMayHaveChildrenOfType, this lists only types that can
				// sit directly in one of this node's collections. For example,
				// IObjectWithWritableName maps only to Links here, while the at-any-depth version
				// also yields Flow.
				if(typeof(Type) == typeof(Flows.AbstractActivityAction))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IAction))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IIntermediateObject))
				{
					// Links is not yielded here for IIntermediateObject, although the at-any-depth
					// version yields it.
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return FlowCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if(typeof(Type) == typeof(IReferedByName))
				{
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if(typeof(Type) == typeof(Links.Named))
				{
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else
				{
					// Unlisted types yield nothing, as in the at-any-depth version.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}


			/// <summary>
			/// Gets and sets the value of the <see cref="Flow" /> .
			/// </summary>
			/// <remarks>
			/// This collection has an instance of '<see cref="ServiceStudio.Model.Flows.Decision.Kind" />' as its kind.
			/// It may have children of type '<see cref="ServiceStudio.Model.Flows.Decision" />'.
			/// </remarks>
			public Flows.Decision Flow
			{
				get
				{
					return _flow;
				}
				private set
				{
					// Assigning the current value does nothing, so no change entry is recorded.
					if(_flow != value)
					{
						// Called before the field is written, while _flowGetter still returns the
						// previous flow.
						Operations.CreateChangeField(this, _flowGetter, _flowSetter);
						_flow = value;
					}
				}
			}

			/// <inheritdoc />
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// The order in which this node reports its child collections: text resources,
					// flow, metadata, links.
					yield return TextResourcesCollectionMetadata;
					yield return FlowCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
				}
			}

			/// <inheritdoc />
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{

				if(collectionIndex == CollectionIndex.Flow)
				{
					// The Flow collection accepts only the exact action-kind instance for
					// Flows.Decision.Kind, and only if that kind also reports itself allowed in
					// this node; any other collection index is left to the base class.
					return childKind == Flows.AbstractActivityNodeActionKind<Flows.Decision.Kind>.Instance && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <inheritdoc />
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{

				if(collectionIndex == CollectionIndex.Flow)
				{
					// Wraps the single _flow field as a sequence, so callers can treat the
					// one-slot field like any child collection.
					return _flow.ToSSSequence<Flows.Decision>();
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <inheritdoc />
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{

				if(collectionIndex == CollectionIndex.Flow)
				{
					// The Flow collection is empty exactly when no flow is assigned.
					return Flow == null;
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// The slot holds at most one flow. MustNotBeSet is checked on the current value before
			/// the assignment, inside the scope-cache-affecting change, and isLazyLoading is passed
			/// through to that call. The events fire afterwards: OnAfterChildAdded first, then the
			/// ChildCreated collection update.
			/// </summary>
			void IParent<Flows.Decision>.AddChild(Flows.Decision child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					
					Flow.MustNotBeSet();
				Flow = child;
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(FlowCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<Flows.Decision>.RemoveChild(Flows.Decision child)
			{
				// A single-slot collection has no index, so the position handed to
				// OnAfterChildRemoved stays at -1.
				int position = -1;
				// Removal always passes false for lazy loading. The events fire in the reverse
				// order of AddChild: the ChildDeleted collection update comes before
				// OnAfterChildRemoved.
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					
					Flow.MustBeSet();
				Flow = null;
				});
				OnCollectionUpdate(FlowCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, position);
			}

			/// <summary>
			/// Forwards a change inside the flow as a ChildUpdated update of the Flow collection,
			/// passing on the original change metadata, its owner and the change-tracking flag.
			/// </summary>
			void IParent<Flows.Decision>.OnChildUpdate(Flows.Decision child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(FlowCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// Every Flows.Decision child belongs to the Flow collection, so the argument is not
			/// examined.
			/// </summary>
			CollectionMetadata IParent<Flows.Decision>.GetChildCollectionMetadata(Flows.Decision child)
			{
				return FlowCollectionMetadata;
			}

			ISSCollection<Flows.Decision> IParent<Flows.Decision>.GetChildCollection(Flows.Decision child)
			{
				// Returns the same one-slot sequence as TryGetChildCollection does for the Flow
				// index.
				return _flow.ToSSSequence<Flows.Decision>();
			}

			/// <inheritdoc />
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{

				// Maps the Flows.Decision action kind to the Flow collection; every other kind
				// goes to the base class.
				if(kind == Flows.AbstractActivityNodeActionKind<Flows.Decision.Kind>.Instance)
				{
					return FlowCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}
	}
}
