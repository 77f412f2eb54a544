/*
 * Manages the input-parameter collection of an SMS screen action and ties it into the shared model
 * machinery. The InputParameters sequence starts empty in every constructor and is swapped for a
 * real sequence only when a child is added or loading begins. Children enter through the IParent
 * members or through XML and binary loading, and they leave through RemoveChild. Each change runs
 * inside the owning eSpace's scope-cache guard and is then reported through OnCollectionUpdate.
 * The same sequence is exposed to merging, serialization, scope lookup and the parameter-provider
 * interfaces, and property descriptors are built once per type.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

	public static partial class Flows
    {
		public sealed partial class SMSScreenAction : AbstractScreenActionFlow, ISMSDestination, IParent<Variables.URLSerializableInputParameter>
		{
			/// <summary>
			/// Built on first read of SpecificPropertyCollection and then shared by every
			/// SMSScreenAction; it holds one descriptor that wraps the InputParameters children.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Combined list of inherited and specific descriptors, reordered by
			/// CustomizePropertiesOrder, built once under a lock on the type and then handed out as
			/// the same instance to every caller.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Matches the type argument by exact type equality against a fixed list and yields the
			/// collections of this action that may hold that type directly; for example
			/// AbstractVariable yields LocalVariables and then InputParameters. A subtype that is
			/// not listed gets no entry of its base type. Because this is an iterator, nothing runs
			/// until it is enumerated, and an unmatched type reaches the selector check at the end
			/// and yields nothing.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Only the metadata collection can hold intermediate objects; no node or variable
				// collection is returned here.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithLicensedCache))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IRefreshQueryTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITestableObject))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITypeSuggestionsProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// Content node types are only ever placed in the collection of nodes shown in the
				// eSpace tree.
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The two SMS queue node types differ: bulk is found among tree-shown nodes,
				// interactive among nodes not shown in the tree.
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.SMSDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Of the variable types, only input parameters map to InputParameters alone; the
				// generic variable cases above also include local variables.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// Reached only when no case above matched, so an unknown type gets checked here
				// instead of silently yielding an empty result.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			#region InputParameters

			/// <summary>
			/// The setter is private and records an undoable change through the static getter and
			/// setter delegates before assigning; setting the same instance records nothing.
			/// </summary>
			public ISSSequence<Variables.URLSerializableInputParameter> InputParameters
			{
				get => _inputParameters;
				private set
				{
					if (!ReferenceEquals(_inputParameters, value))
					{
						Operations.CreateChangeField(
							this,
							_inputParametersGetter, _inputParametersSetter);
						_inputParameters = value;
					}
				}
			}

			/// <summary>
			/// Holds the shared empty sequence until AddChild or InitializeCollectionDuringLoad
			/// swaps in a real sequence owned by this action.
			/// </summary>
			private ISSSequence<Variables.URLSerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
			/// <summary>
			/// Static accessors let the change record made by the setter read and restore
			/// _inputParameters on a given instance.
			/// </summary>
			private static readonly Func<SMSScreenAction, ISSSequence<Variables.URLSerializableInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
			private static readonly Action<SMSScreenAction, ISSSequence<Variables.URLSerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
			/// <summary>
			/// The one metadata object for this collection; InnerOnAfterCollectionUpdate compares
			/// it by reference, and every parameter child maps to it.
			/// </summary>
			public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
				CollectionIndex.InputParameters,
				"InputParameters",
				false,
				false,
				true,
				false,
				true,
				true,
				false,
				null,
				"All",
				false,
				typeof(Variables.URLSerializableInputParameter.Kind),
				false,
				false,
				false,
				true,
				false,
				true,
				false,
				false,
				false,
				false);
			#endregion
			/// <summary>
			/// Runs after the base merge. The matched foreign object is cast to SMSScreenAction, so
			/// it must be of that type. When MergeOrderWith reports a changed order, a ChildMoved
			/// update is raised, which is the case InnerOnAfterCollectionUpdate reacts to.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				SMSScreenAction ourHalf = (SMSScreenAction)Match.ForeignObject;
				if (!Match.SkipProperty(CollectionIndex.InputParameters) &&
					InputParameters != null)
				{
					if (InputParameters.MergeOrderWith(ourHalf.InputParameters))
					{
						OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}

			/// <summary>
			/// The yield order is the order in which the six child collections are visited;
			/// InputParameters comes right after text resources.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// The InputParameters collection accepts only the URL-serializable input parameter
			/// kind, and only when that kind allows being placed in this action.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.InputParameters)
				{
					return childKind == Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance &&
						childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// Returns the field itself, which may still be the shared empty sequence;
			/// skipUnloadedObjects has no effect for this collection.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex,
				bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.InputParameters)
					return _inputParameters;
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Before loading, the field must still be read-only, or under the feature flag it may
			/// instead be a collection that can hold system objects. When it is empty, a fresh
			/// sequence of the given capacity replaces it. Otherwise the existing items must all
			/// come from a system structure and are copied to the front of a larger sequence; for
			/// example, 2 system parameters with capacity 5 give a sequence of capacity 7 that
			/// starts with those 2.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.InputParameters)
				{
					if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_inputParameters.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_inputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
					}

					if (_inputParameters.IsEmpty())
					{
						_inputParameters = Collections.CreateSSSequence<Variables.URLSerializableInputParameter>(
							this, InputParametersCollectionMetadata, capacity);
					}
					else
					{
						_inputParameters.All(x => x.FromSystemStructure).MustBeTrue();
						var oldCollection = _inputParameters; 
						_inputParameters = Collections.CreateSSSequence<Variables.URLSerializableInputParameter>(
							this, InputParametersCollectionMetadata, capacity + oldCollection.Count);
						_inputParameters.AddAll(oldCollection);
					}
				}
				else
				{
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
				}
			}

			/// <summary>
			/// Reads through the property, so the still-empty placeholder counts as empty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.InputParameters)
					return InputParameters.IsEmpty();
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Inside the scope-cache guard, Initialize gives back the sequence owned by this
			/// action, which replaces the placeholder through the change-recording setter, and the
			/// Add result is checked. The after-add hook and the ChildCreated notice run only after
			/// the guarded change is done.
			/// </summary>
			void IParent<Variables.URLSerializableInputParameter>.AddChild(Variables.URLSerializableInputParameter child,
				bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
					{
						InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
						InputParameters.Add(child).AndCheckResult();
					}
				);
				OnAfterChildAdded(child);
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			/// <summary>
			/// The index is taken and checked before removal, because it is needed afterwards by
			/// OnAfterChildRemoved once the child is gone. Removal always runs with lazy loading
			/// off, and the ChildDeleted notice comes before the hook, the reverse of the order in
			/// AddChild.
			/// </summary>
			void IParent<Variables.URLSerializableInputParameter>.RemoveChild(Variables.URLSerializableInputParameter child)
			{
				int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => InputParameters.RemoveAt(indexInParent));
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Passes the child's original change metadata and owner on unchanged, so change
			/// tracking sees where the update started.
			/// </summary>
			void IParent<Variables.URLSerializableInputParameter>.OnChildUpdate(Variables.URLSerializableInputParameter child,
				Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// Every parameter child belongs to the single InputParameters collection, so the child
			/// argument is not inspected.
			/// </summary>
			CollectionMetadata IParent<Variables.URLSerializableInputParameter>.GetChildCollectionMetadata(Variables.URLSerializableInputParameter child)
			{
				return InputParametersCollectionMetadata;
			}

			ISSCollection<Variables.URLSerializableInputParameter> IParent<Variables.URLSerializableInputParameter>.GetChildCollection(
				Variables.URLSerializableInputParameter child)
			{
				return InputParameters;
			}

			/// <summary>
			/// Only the URL-serializable input parameter kind maps here; any other kind is resolved
			/// by the base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind == Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance)
				{
					return InputParametersCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}

			/// <summary>
			/// The typed constructors limit which parents can be passed at compile time, then cast
			/// to the generic parent and share the main constructor.
			/// </summary>
			public SMSScreenAction(Nodes.AbstractNonQueueSMSContentNode parent, string name)
				: this((IParent<SMSScreenAction>)parent, name)
			{
			}

			public SMSScreenAction(Nodes.WaitForMessage parent, string name)
				: this((IParent<SMSScreenAction>)parent, name)
			{
			}
			
			/// <summary>
			/// OnAfterInit runs while the write lock is held, and the finally block releases the
			/// lock even if initialization throws.
			/// </summary>
			public SMSScreenAction(IParent<SMSScreenAction> parent, string name) : base(parent.AsAbstractObject, name)
			{
			    _inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
			    EnterWriteLock();
			    try
			    {
			        OnAfterInit();
			    }
			    finally
			    {
			        ExitWriteLock();
			    }
			}

			/// <summary>
			/// Key-only construction leaves the collection as the empty placeholder and does not
			/// run OnAfterInit.
			/// </summary>
			private SMSScreenAction(ObjectKey key) : base(key)
			{
				_inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
			}

			/// <summary>
			/// Reads base state first and then the sequence, the same order Serialize writes them.
			/// A null read is replaced by the empty sequence, so later code never sees null.
			/// </summary>
			public SMSScreenAction(IUndoDeserializer reader)
				: base(reader)
			{
				_inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
				reader.Read(out _inputParameters);
				if (_inputParameters == null)
				{
					_inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
				}
			}

			/// <summary>
			/// The sequence is written only when the writer asks for this collection's metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(InputParametersCollectionMetadata))
				{
					writer.Write(InputParameters);
				}
			}

			/// <summary>
			/// Base children load first; the input parameters are loaded into this action by
			/// collection index only when the loader selects this collection.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(InputParametersCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.InputParameters);
				}
			}

			/// <summary>
			/// The current count is passed together with the sequence when the saver accepts this
			/// collection.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, InputParametersCollectionMetadata))
				{
					saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
				}
			}

			/// <summary>
			/// Exposes the stored parameters through the generic provider interface by casting each
			/// element.
			/// </summary>
			IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
			{
				get
				{
					return InputParameters.Cast<IInputParameter>();
				}
			}

			/// <summary>
			/// True only when this action is writable and its kind allows importing the
			/// URL-serializable input parameter kind; the tag-name lookup passed in always answers
			/// null.
			/// </summary>
			bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
			{
				get
				{
					return !IsReadOnly &&
					this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance, tagName => null);
				}
			}

			AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
			{
				get
				{
					return Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance;
				}
			}

			/// <summary>
			/// Throws InvalidOperationException when adding is not allowed. The new parameter is
			/// created with this action as its parent, and a type that is not URL-serializable is
			/// set as a null Type.
			/// </summary>
			IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
			{
				if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
				{
					throw new InvalidOperationException("Cannot add parameters because the object is readonly");
				}
				return new Variables.URLSerializableInputParameter(this, name)
				{
					Type = type as AbstractURLSerializableType
				};
			}

			/// <summary>
			/// After a reorder of the input parameters, every parsed expression that refers to this
			/// action is rebound with a null argument; other collections and reasons only run the
			/// base handling.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);

				if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
				{
					ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
				}
			}

			/// <summary>
			/// Scope entries and the top-level scope cache both use SMS-screen-action-specific
			/// types bound to this instance.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new SMSScreenActionScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new SMSScreenActionScopeCache(this);
			}

			/// <summary>
			/// Built lazily on first read; PropertyCollection calls it while holding its lock.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>
						{
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters")
						};
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// The lock on the type object serializes the one-time build of both shared lists. Name
			/// and Description come first, then the specific descriptors, before
			/// CustomizePropertiesOrder runs on the combined list.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(SMSScreenAction))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>
							{
								NamePropertyDescriptor,
								DescriptionPropertyDescriptor,
							};
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			/// <summary>
			/// In addition to the base invalidation, clears the self-verify cache of each custom
			/// event handler that refers to this action and has it as its Handler.
			/// </summary>
			protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
			{
				base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

				this.ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
			}
		}
	}
}
