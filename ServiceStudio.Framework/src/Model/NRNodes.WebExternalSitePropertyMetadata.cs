/*
 * Defines the web-flow node for an external site: a name, a description, a fixed URL, and two
 * child sequences, one of constant input parameters and one of metadata objects. Static
 * getter/setter delegates and metadata objects describe each property and collection to the shared
 * model code, which uses them for editing, undo, XML persistence and merge. Every constructor
 * starts both child sequences as empty placeholders. Adding a child, or loading one, swaps a
 * placeholder for a real sequence. During a merge, properties are copied from the matched foreign
 * node unless skipped, and each sequence is reordered to match it, raising update events. The node
 * also exposes its input parameters through the parameter-provider interfaces, and it rebinds
 * referring expressions when those parameters are reordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using C5;
using ServiceStudio.Properties;
using ServiceStudio.Telemetry;
using Thread = System.Threading.Thread;
using ICustomCommandTarget=ServiceStudio.PluginAPI.Commands.ICustomCommandTarget;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model
{
	/// <summary>
	/// Web External Site node of a Web flow.
	///
	/// This node represents an external widget (the URL will be a "fixed" expression).
	/// </summary>
	public static partial class NRNodes
	{
		#region WebExternalSite
		
		public sealed partial class WebExternalSite : AbstractNode,
			BridaNia.Model.UI.Mobile.IExternalSite,
			ServiceStudio.Model.Interfaces.IWebDestinationWithUrl,
			ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IWebDestination,
			ServiceStudio.Model.Interfaces.IObjectWithDescription,
			PluginAPI.DragDrop.IDraggableModelObject<PluginAPI.Model.UI.IExternalURL>, IParent<AbstractMetadata>, IParent<Variables.ConstantDBInputParameter>
		{
			#region Merge
			
			/// <summary>
			/// Runs after the base merge and aligns the order of each child sequence with the
			/// matched foreign node. The cast assumes Match.ForeignObject is a WebExternalSite, and
			/// any other type throws InvalidCastException. A ChildMoved update is raised only when
			/// MergeOrderWith reports that the order actually changed, so an unchanged sequence
			/// triggers no events.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				
				var foreignObject = (WebExternalSite)Match.ForeignObject;
				if(!Match.SkipProperty(CollectionIndex.InputParameters))
				{
					if(this.InputParameters != null && this.InputParameters.MergeOrderWith(foreignObject.InputParameters))
					{
						OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
				// Metadata is handled the same way as input parameters, with its own skip check
				// and its own ChildMoved notification.
				if(!Match.SkipProperty(CollectionIndex.Metadata))
				{
					if(this.Metadata != null && this.Metadata.MergeOrderWith(foreignObject.Metadata))
					{
						OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}
			
			#endregion

			#region Collections

			/// <summary>
			/// Lists the child collections in a fixed order. Code that enumerates this node's
			/// children visits text resources, input parameters, metadata and links in that
			/// sequence.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
				}
			}

			/// <summary>
			/// The input-parameter collection accepts only the exact singleton kind of
			/// ConstantDBInputParameter, compared by reference. The metadata collection accepts any
			/// AbstractMetadataKind. In both cases the kind must also report IsAllowedIn for this
			/// node. Any other collection index is decided by the base class.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.InputParameters:
						return childKind == Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.Metadata:
						return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
					default:
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Returns the backing fields directly, which may be empty placeholder sequences. The
			/// skipUnloadedObjects flag is only forwarded to the base lookup.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.InputParameters:
						return _inputParameters;
					case CollectionIndex.Metadata:
						return _metadata;
					default:
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			/// <summary>
			/// Replaces a collection's placeholder with a real sequence sized for the number of
			/// children about to be loaded. If the existing sequence already holds items, every
			/// item must be a system-structure object. Those items are kept at the front, and the
			/// capacity grows by their count. Example: capacity 3 with 2 existing system parameters
			/// gives a new sequence of capacity 5 whose first two entries are those parameters.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.InputParameters:
                        #pragma warning disable CS0162 // Unreachable code detected
						// Which assertion applies depends on a feature flag. With the flag off,
						// the existing sequence must be read-only. With it on, it may instead be a
						// collection index that is allowed to contain system objects.
						if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        #pragma warning restore CS0162 // Unreachable code detected
						{
							DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
						}
						else
						{
							DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						if (_inputParameters.IsEmpty())
						{
							_inputParameters = Collections.CreateSSSequence<Variables.ConstantDBInputParameter>(this, InputParametersCollectionMetadata, capacity);
						}
						else
						{
							DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
							// The old sequence is held in a local because the field is overwritten
							// on the next line, and its items are then copied across.
							ISSSequence<Variables.ConstantDBInputParameter> parameters = _inputParameters;
							_inputParameters = Collections.CreateSSSequence<Variables.ConstantDBInputParameter>(this, InputParametersCollectionMetadata, capacity + parameters.Count);
							_inputParameters.AddAll(parameters);
						}	
						break;
					case CollectionIndex.Metadata:
                        #pragma warning disable CS0162 // Unreachable code detected
						if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        #pragma warning restore CS0162 // Unreachable code detected
						{
							DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
						}
						else
						{
							DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						if (_metadata.IsEmpty())
						{
							_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
						}
						else
						{
							DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
							// Same preservation step for the metadata sequence, which keeps
							// existing system-structure entries ahead of the loaded ones.
							ISSSequence<AbstractMetadata> metadata = _metadata;
							_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + metadata.Count);
							_metadata.AddAll(metadata);
						}	
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}

			/// <summary>
			/// Checks the public properties rather than the fields. A placeholder sequence reports
			/// as empty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.InputParameters:
						return InputParameters.IsEmpty();
					case CollectionIndex.Metadata:
						return Metadata.IsEmpty();
					default:
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}

			/// <summary>
			/// The collection is initialized and the child appended inside
			/// DoModelChangeAffectingScopeCaches, and the initialized sequence is assigned back to
			/// InputParameters. AndCheckResult asserts that the add succeeded. OnAfterChildAdded
			/// runs before the ChildCreated collection update is raised.
			/// </summary>
			void IParent<Variables.ConstantDBInputParameter>.AddChild(Variables.ConstantDBInputParameter child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					InputParameters = Collections.Initialize<Variables.ConstantDBInputParameter>(InputParameters, this, InputParametersCollectionMetadata);
					InputParameters.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<Variables.ConstantDBInputParameter>.RemoveChild(Variables.ConstantDBInputParameter child)
			{
				// The index is captured before removal because OnAfterChildRemoved needs the
				// child's former position. AndCheckResult asserts that the child was found.
				int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					InputParameters.RemoveAt(indexInParent);
				});
				// When removing, the ChildDeleted update is raised before OnAfterChildRemoved,
				// which is the reverse of the order used when adding.
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}
			
			/// <summary>
			/// Forwards the original change metadata and its owner, so collection listeners can
			/// tell which property of the child changed. The ignoreChangeTracking flag passes
			/// through unchanged.
			/// </summary>
			void IParent<Variables.ConstantDBInputParameter>.OnChildUpdate(Variables.ConstantDBInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			/// <summary>
			/// Every input parameter belongs to the same collection, so the child argument is not
			/// inspected.
			/// </summary>
			CollectionMetadata IParent<Variables.ConstantDBInputParameter>.GetChildCollectionMetadata(Variables.ConstantDBInputParameter child)
			{
				return InputParametersCollectionMetadata;
			}
			
			ISSCollection<Variables.ConstantDBInputParameter> IParent<Variables.ConstantDBInputParameter>.GetChildCollection(Variables.ConstantDBInputParameter child)
			{
				return InputParameters;
			}

			/// <summary>
			/// Mirrors the input-parameter AddChild for metadata children, with the same order:
			/// change inside the scope-cache wrapper, OnAfterChildAdded, then ChildCreated.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
					Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is captured before removal and passed to OnAfterChildRemoved after the
				// ChildDeleted update.
				int indexInParent = Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					Metadata.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}
			
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}
			
			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}

			/// <summary>
			/// Uses the same kind mapping as AcceptsKindInCollection. The exact
			/// ConstantDBInputParameter kind maps to input parameters, any AbstractMetadataKind
			/// maps to metadata, and everything else goes to the base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind == Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance)
				{
					return InputParametersCollectionMetadata;
				}
				else if (kind is AbstractMetadataKind)
				{
					return MetadataCollectionMetadata;
				}
				else
				{
					return base.GetChildCollectionMetadataForKind(kind);
				}
			}

			#endregion
		
			#region Properties
			
			#region Name
			
			/// <summary>
			/// Static delegates let generic property code read and write this field on any
			/// instance.
			/// </summary>
			private static Func<NRNodes.WebExternalSite, string> _nameGetter = (obj => obj._name);
			private static Action<NRNodes.WebExternalSite, string> _nameSetter = ((obj, val) => obj._name = val);
			/// <summary>
			/// Describes the Name property with the key "Name" and an empty-string default. The
			/// boolean flags are positional, so editing one means matching the constructor's
			/// parameter order exactly.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
			#endregion

			
			#region Description
			
			private static Func<NRNodes.WebExternalSite, string> _descriptionGetter = (obj => obj._description);
			private static Action<NRNodes.WebExternalSite, string> _descriptionSetter = ((obj, val) => obj._description = val);
			public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			#endregion

			
			#region FixedURL
			
			/// <summary>
			/// Backing-field accessors for the fixed URL, which is shown under the display name
			/// "URL".
			/// </summary>
			private static Func<NRNodes.WebExternalSite, string> _fixedURLGetter = (obj => obj._fixedURL);
			private static Action<NRNodes.WebExternalSite, string> _fixedURLSetter = ((obj, val) => obj._fixedURL = val);
			public static readonly PropertyMetadata FixedURLPropertyMetadata = new PropertyMetadata("FixedURL", "URL", true, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
			#endregion

			#region Children
			private static Func<NRNodes.WebExternalSite, ISSSequence<Variables.ConstantDBInputParameter>> _inputParametersGetter = (obj => obj._inputParameters);
			private static Action<NRNodes.WebExternalSite, ISSSequence<Variables.ConstantDBInputParameter>> _inputParametersSetter = ((obj, val) => obj._inputParameters = val);
			/// <summary>
			/// Input parameters are declared as a collection of ConstantDBInputParameter.Kind
			/// children. The metadata collection on the following lines has a null name and uses
			/// AbstractMetadataKind.
			/// </summary>
			public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ConstantDBInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
			
			
			private static Func<NRNodes.WebExternalSite, ISSSequence<AbstractMetadata>> _metadataGetter = (obj => obj._metadata);
			private static Action<NRNodes.WebExternalSite, ISSSequence<AbstractMetadata>> _metadataSetter = ((obj, val) => obj._metadata = val);
			public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
			
			#endregion

			#region Property Descriptors

			/// <summary>
			/// Binds the Name editor to its metadata and accessors. Its setter goes through
			/// SetName, whereas Description and FixedURL assign their properties directly.
			/// </summary>
			public static readonly NamePropertyDescriptor<NRNodes.WebExternalSite> NamePropertyDescriptor =
				new NamePropertyDescriptor<NRNodes.WebExternalSite>(
					new PropertyDescriptorInfo(
						PropertyType.Name,
						"Name",
						"Name",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						false,
						false,
						_ => null,
						null),
					o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

			public static readonly DescriptionPropertyDescriptor<NRNodes.WebExternalSite> DescriptionPropertyDescriptor =
				new DescriptionPropertyDescriptor<NRNodes.WebExternalSite>(
					new PropertyDescriptorInfo(
						PropertyType.Description,
						"Description",
						"Description",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						true,
						false,
						_ => null,
						null),
					o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val);

			/// <summary>
			/// The URL descriptor uses PropertyType.URL and a plain string descriptor. The trailing
			/// false is another positional option.
			/// </summary>
			public static readonly StringPropertyDescriptor<NRNodes.WebExternalSite> FixedURLPropertyDescriptor =
				new StringPropertyDescriptor<NRNodes.WebExternalSite>(
					new PropertyDescriptorInfo(
						PropertyType.URL,
						"FixedURL",
						"URL",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						true,
						false,
						_ => null,
						null),
					o => FixedURLPropertyMetadata, obj => obj.FixedURL, (obj, val) => obj.FixedURL = val, false);

			#endregion // Properties Descriptors

			#endregion

			#region Constructors
			/// <summary>
			/// These typed overloads cast the parent to IParent&lt;AbstractNode&gt; and delegate.
			/// The explicit cast throws at runtime if the parent does not implement that interface.
			/// </summary>
			public WebExternalSite(AbstractEntity parent, string name):this((IParent<AbstractNode>)parent, name)
			{
			}
			
			public WebExternalSite(AbstractFlow parent, string name):this((IParent<AbstractNode>)parent, name)
			{
			}

			public WebExternalSite(AbstractWebInteractiveContentNode parent, string name):this((IParent<AbstractNode>)parent, name)
			{
			}

			/// <summary>
			/// Both sequences are set to empty placeholders before SetName and OnAfterInit run, so
			/// code reached from them never sees null collections. The write lock is released in
			/// finally even if initialization throws.
			/// </summary>
			public WebExternalSite(IParent<AbstractNode> parent, string name):base(parent)
			{
				_inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				EnterWriteLock();
				try
				{
					SetName(name);
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Same initialization as the public constructor, but the object key is supplied by the
			/// caller instead of being assigned by the base.
			/// </summary>
			[ModelAPIConstructor]
			internal WebExternalSite(IParent<AbstractNode> parent, ObjectKey key, string name): base(parent, key)
			{
				_inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				EnterWriteLock();
				try
				{
					SetName(name);
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

 			/// <summary>
 			/// Key-only construction sets the placeholders but does not set a name, take the write
 			/// lock or call OnAfterInit.
 			/// </summary>
 			WebExternalSite(ObjectKey key):base(key)
			{
				_inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

		
			/// <summary>
			/// Restores state from an undo stream by reading name, description, URL, input
			/// parameters and metadata in that order, which is the order Serialize writes them. A
			/// null sequence read from the stream is replaced with an empty placeholder to keep
			/// both collections non-null.
			/// </summary>
			public WebExternalSite(IUndoDeserializer reader)
				: base(reader)
			{
				_inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				reader.Read(out _name);
				reader.Read(out _description);
				reader.Read(out _fixedURL);
				reader.Read(out _inputParameters);
				if (_inputParameters == null)
				{
					_inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();					
				}
				reader.Read(out _metadata);
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();					
				}
			}
			#endregion //Constructors

			#region Serialization
			/// <summary>
			/// Writes after the base data, with each value gated by ShouldSerialize. The write
			/// order must stay aligned with the undo-deserializing constructor.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(DescriptionPropertyMetadata))
				{
					writer.Write(_description);
				}
				if (writer.ShouldSerialize(FixedURLPropertyMetadata))
				{
					writer.Write(_fixedURL);
				}
				if (writer.ShouldSerialize(InputParametersCollectionMetadata))
				{
					writer.Write(InputParameters);
				}
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
				{
					writer.Write(Metadata);
				}
			}
			
			/// <summary>
			/// Reads the three string attributes from XML unconditionally, after the base
			/// attributes.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_description = loader.GetString(DescriptionPropertyMetadata);
				_fixedURL = loader.GetString(FixedURLPropertyMetadata);
			}
			
			/// <summary>
			/// Each attribute is written only when the saver's ShouldSave accepts it for this node.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata))
				{
	                saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, DescriptionPropertyMetadata))
				{
	                saver.AddAttribute(DescriptionPropertyMetadata, _description);
				}
				if (saver.ShouldSave(this, FixedURLPropertyMetadata))
				{
	                saver.AddAttribute(FixedURLPropertyMetadata, _fixedURL);
				}
			}
			
			/// <summary>
			/// Loads each child collection only if the loader accepts its metadata, identifying the
			/// target by collection index.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(InputParametersCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.InputParameters);
				}
				if (loader.ShouldLoad(MetadataCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Metadata);
				}
			}

		    /// <summary>
		    /// Passes each collection together with its current count to the saver, gated by
		    /// ShouldSave.
		    /// </summary>
		    public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, InputParametersCollectionMetadata))
				{
					saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
				}
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
				{
					saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
				}

			}
			#endregion //Serialization
		
			#region Other Language members

			/// <summary>
			/// Exposes input parameters as IInputParameter through a lazy cast. An element that
			/// does not implement the interface throws only when enumeration reaches it.
			/// </summary>
			IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
			{
				get
				{
					return InputParameters.Cast<IInputParameter>();
				}
			}

			/// <summary>
			/// New parameters are allowed only when the node is not read-only and the
			/// ConstantDBInputParameter kind may be imported here. The lambda returns null for any
			/// string it receives.
			/// </summary>
			bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
			{
				get
				{
					return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance,
						s => null);
				}
			}

			AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
			{
				get
				{
					return Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance;
				}
			}

			/// <summary>
			/// Throws InvalidOperationException when MayAddNewParameter is false. Otherwise it
			/// constructs the parameter with this node as parent. The type is assigned with as, so
			/// a type that is not an AbstractConstantDBType leaves Type null.
			/// </summary>
			IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(
				string name, AbstractType type)
			{
				if (!(this as IInputOrReferenceParametersProvider<IInputParameter>).MayAddNewParameter)
				{
					throw new InvalidOperationException("Cannot add parameters because the object is readonly");
				}

				return  new Variables.ConstantDBInputParameter(this, name)
				{
					Type = type as AbstractConstantDBType
				};
			}

			/// <summary>
			/// After the base handling, a ChildMoved update on the input-parameter collection makes
			/// every ParsedExpression that refers to this node rebind against the new order. Other
			/// reasons and collections get only the base behaviour.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if (reason == UpdateReason.ChildMoved)
				{	
					if (collection == InputParametersCollectionMetadata)
					{
						this.ReferersOfType<ParsedExpression>().Apply(
							expr => expr.Rebind());
					}
				}
			}

			/// <summary>
			/// Raises a property update only for the properties that wasSet reports were assigned
			/// during the merge.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(DescriptionPropertyMetadata))
				{
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				if (wasSet(FixedURLPropertyMetadata))
				{
					OnPropertyUpdate(FixedURLPropertyMetadata);
				}
			}

			/// <summary>
			/// For each of the three properties, either records it in the caller's
			/// skippedProperties set or copies the foreign node's value using SetReason.Merge. Like
			/// MergeSequencesOrder, it casts Match.ForeignObject to WebExternalSite.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				var foreignObject = (WebExternalSite)Match.ForeignObject;
				if (Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(foreignObject.Name, SetReason.Merge);
				}
				if (Match.SkipProperty(DescriptionPropertyMetadata))
				{
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else
				{
					SetDescription(foreignObject.Description, SetReason.Merge);
				}
				if(Match.SkipProperty(FixedURLPropertyMetadata))
				{
					skippedProperties.Add(FixedURLPropertyMetadata);
				}
				else
				{
					SetFixedURL(foreignObject.FixedURL, SetReason.Merge);
				}
			}

			/// <summary>
			/// Builds a new scope entry on each call, wrapping this node with the given parent
			/// entry and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new WebExternalSiteScopeEntry(parent, context, this);
			}
			
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new WebExternalSiteScopeCache(this);
			}

			/// <summary>
			/// A name is mandatory for this node: the property always returns false.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional
			{
				get
				{
					return false;
				}
			}

			#endregion //Other Language members
		}//NRN WebExternalSite

		#endregion
		
		
	}
}
