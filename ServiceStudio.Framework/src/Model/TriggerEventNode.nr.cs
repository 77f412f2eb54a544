/*
 * Holds a node that triggers a block's custom event: its name, description, event reference, a
 * remembered previous event reference, custom name settings, and argument and metadata
 * collections, exposed both as its own properties and through the BridaNia flow-node and
 * trigger-node interfaces. The private setters compare against the stored field and, inside a
 * write lock, record an undo entry with Operations.CreateChangeField before writing the field and
 * raising OnPropertyUpdate. SetEvent and SetPreviousEventValue also keep referer links and the
 * ESpace's named-reference registrations in step with the stored values. Property lists, lookup by
 * name, validation, visitor hooks, collection queries and merge ordering describe the node to
 * generic model code.
 */
using BridaNia.RuntimeCommon;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ServiceStudio.Model.PropertyDescriptors;
using SS = BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		/// <summary>
		/// A node that triggers a custom event of a block.
		/// </summary>
		public sealed partial class TriggerEvent : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ITriggerNode, ServiceStudio.Model.Interfaces.IObjectThatTriggersEvent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
		{
			private string _name;
			private string _description;
			private WebBlockCustomEvent _event;
			private PreviousValue _previousEventValue;
			private string _customName;
			private bool _customNameIsSuffix;
			/// <summary>
			/// Both collections start as empty placeholders rather than null, so code such as
			/// ITriggerNode.Arguments can enumerate them before any child is added.
			/// </summary>
			private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			/// <summary>
			/// Cached descriptor array, built on the first read of Properties and reused by this
			/// instance afterwards.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region Interface visibility

			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
			{
				get
				{
					// TextResources may be null, so the null-conditional read plus the empty
					// fallback gives callers a sequence they can always enumerate.
					var resources = TextResources?.Resources;
					return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}
		#region BridaNia.Model.IFlowNode
			T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
			{
				// Creates the metadata through the model factory with this node as the first
				// argument and managedBy as the single extra constructor value.
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}

			void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				// Converts the BridaNia culture enum to a CultureInfo and hands off to the node's
				// own translation method.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}
		#endregion
		#region BridaNia.Model.ITriggerNode
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
			{
				get
				{
					// Passes a getter for Metadata rather than the collection itself, and the
					// identity mapping exposes each AbstractMetadata as an IMetadata unchanged.
					return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
				}
			}

			IEnumerable<IActionConnector> IActionNode.Connectors
			{
				get
				{
					return Links.OfV1Type<IActionConnector>();
				}
			}

			IEnumerable<IActionConnector> IActionNode.IncomingConnectors
			{
				get
				{
					return InLinks.OfV1Type<IActionConnector>();
				}
			}

			string ITriggerNode.Description
			{
				get { return Description; }
				set { Description = value; }
			}

			BridaNia.Model.UI.IBlockEvent ITriggerNode.Event
			{
				get { return Event; }
				// TryCast rejects any block event that is not a WebBlockCustomEvent, naming
				// "Event" in the failure; a valid value goes through SetEvent, so referer
				// bookkeeping still happens.
				set { Event = this.TryCast<WebBlockCustomEvent>(value, "Event"); }
			}

			string ITriggerNode.Name
			{
				get { return Name; }
				// API writes use the PropertyChanged reason, so the NameClash adjustment in
				// SetName, which only runs for dialog edits, is not applied here.
				set { SetName(value); }
			}

			IActionNode ITriggerNode.Target
			{
				get { return (IActionNode)this.GetTarget<Links.Sequence>(); }
				// The lambda builds a Sequence link from this node to the new target; it is handed
				// to SetTarget, which decides whether to call it.
				set { this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); }
			}
			IEnumerable<BridaNia.Model.IArgument> ITriggerNode.Arguments
			{
				get
				{
					return this.Arguments.OfType<BridaNia.Model.IArgument>();
				}
			}
		#endregion
			#endregion
			#region AbstractNode  

			public sealed override AbstractNodeKind AbstractNodeKind
			{
				get
				{
					// Every TriggerEvent reports the same shared kind instance.
					return AbstractNodeKind<Kind>.Instance;
				}
			}

			#endregion
			#region Methods

			private void SetName(string value, SetReason reason)
			{
				// Names are cleaned of new lines first; only dialog edits then pass through
				// NameClash, which may return a different name when the typed one collides with
				// another object.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.DialogSetValue)
				{
					value = AbstractObject.NameClash(this, value);
				}
				if (_name != value)
				{
					EnterWriteLock();
					try
					{
						// Listeners hear about the rename before it happens unless the ESpace is
						// suppressing these notifications.
						if (!this.OwnerESpace.SkipOnBeforeNameChange)
							CallOnBeforeNameChange(Name, value, reason);
						// The undo entry must be recorded before _name is overwritten so it can
						// capture the old value.
						Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						// Cached name-derived properties are refreshed only after the new name is
						// stored, so they derive from it.
						RefreshNameCacheProperties();
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
				else
				{
					// Even an unchanged name refreshes the name caches, so a repeated SetName can
					// be used to resynchronise them.
					RefreshNameCacheProperties();
				}
			}

			private void SetDescription(string value, SetReason reason)
			{
				// Unlike names, descriptions keep their line breaks; they are only normalised,
				// since a description can be multi-line.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				if (_description != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetEvent(WebBlockCustomEvent value, SetReason reason)
			{
				if (_event != value)
				{
					EnterWriteLock();
					try
					{
						// The old event is kept so its referer entry can be removed after the new
						// event has registered this node.
						var previousValue = _event;
						Operations.CreateChangeField(this, _eventGetter, _eventSetter, EventPropertyDescriptor.PropertyCSharpType);
						_event = value;
						if (_event != null)
							_event.AddReferer(this);
						if (previousValue != null)
							previousValue.RemoveReferer(this);
						// When the event is cleared because its reference was replaced, and this
						// node is still live, the old reference is remembered by name in
						// PreviousEventValue; setting any non-null event drops that memory.
						if (value == null)
						{
							if (reason == SetReason.ReferenceReplaced && !this.IsZombie)
							{
								ServiceStudio.Model.Interfaces.IReferedByName reference = previousValue;
								PreviousEventValue = new PreviousValue(this, reference);
							}
						}
						else
						{
							PreviousEventValue = null;
						}
						OnPropertyUpdate(EventPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetPreviousEventValue(PreviousValue value, SetReason reason)
			{
				if (_previousEventValue != value)
				{
					EnterWriteLock();
					try
					{
						// The old previous value is unregistered before the swap and the new one
						// registered after it, so the ESpace's named-reference list follows
						// whatever this field holds.
						if (_previousEventValue != null)
						{
							OwnerESpace.UnregisterNamedReference(this, _previousEventValue);
						}
						Operations.CreateChangeField(this, _previousEventValueGetter, _previousEventValueSetter, PreviousEventValuePropertyDescriptor.PropertyCSharpType);
						_previousEventValue = value;
						if (_previousEventValue != null)
						{
							OwnerESpace.RegisterNamedReference(this, _previousEventValue);
						}
						OnPropertyUpdate(PreviousEventValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetCustomName(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_customName != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
						_customName = value;
						OnPropertyUpdate(CustomNamePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetCustomNameIsSuffix(bool value, SetReason reason)
			{
				if (_customNameIsSuffix != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
						_customNameIsSuffix = value;
						OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region Properties

			/// <summary>
			/// A unique reference to Name.
			/// </summary>
			public sealed override string Name
			{
				get
				{
					// The name is computed lazily: when _name is unset, a load-time calculation is
					// tried first and RefreshName runs only if that does not succeed.
					if (_name == null && !TryCalculateNameWhileLoading())
						RefreshName();
					return _name;
				}
			}

			public void SetName(string value)
			{
				SetName(value, SetReason.PropertyChanged);
			}

			public string Description
			{
				get
				{
					return _description;
				}
				set
				{
					SetDescription(value, SetReason.PropertyChanged);
				}
			}

			public WebBlockCustomEvent Event
			{
				get
				{
					return _event;
				}
				set
				{
					SetEvent(value, SetReason.PropertyChanged);
				}
			}

			public PreviousValue PreviousEventValue
			{
				get
				{
					return _previousEventValue;
				}
				// The setter is private, so outside code cannot write PreviousEventValue; inside
				// the node, SetEvent is what updates it.
				private set
				{
					SetPreviousEventValue(value, SetReason.PropertyChanged);
				}
			}

			public string CustomName
			{
				get
				{
					return _customName;
				}
				set
				{
					SetCustomName(value, SetReason.PropertyChanged);
				}
			}

			public bool CustomNameIsSuffix
			{
				get
				{
					return _customNameIsSuffix;
				}
				set
				{
					SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region Visitor implementation

			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion
			#region Properties

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Base descriptors come first, then this node's six in a fixed order; the
					// result is built once per instance.
					if (properties == null)
						properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, EventPropertyDescriptor, PreviousEventValuePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray();
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
					// This node's descriptors are checked before the base lookup, so a base
					// property with the same name would be shadowed.
					if (name == NamePropertyDescriptor.Name)
					{
						return NamePropertyDescriptor;
					}
					if (name == DescriptionPropertyDescriptor.Name)
					{
						return DescriptionPropertyDescriptor;
					}
					if (name == EventPropertyDescriptor.Name)
					{
						return EventPropertyDescriptor;
					}
					if (name == PreviousEventValuePropertyDescriptor.Name)
					{
						return PreviousEventValuePropertyDescriptor;
					}
					if (name == CustomNamePropertyDescriptor.Name)
					{
						return CustomNamePropertyDescriptor;
					}
					if (name == CustomNameIsSuffixPropertyDescriptor.Name)
					{
						return CustomNameIsSuffixPropertyDescriptor;
					}
				return base.GetPropertyByName(name);
			}
			#endregion
			#region Validation

			/// <summary>
			/// Verifies if all properties of the object are valid and fills messages with a list of error messages.
			/// </summary>
			/// <param name="addMessage">A reference to a function that obtains a list of error messages from the Verify method.</param>
			protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);

				// Descriptions longer than 2000 characters produce a message, as does a missing
				// Event.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				EventPropertyDescriptor.ValidateMandatory(this, addMessage);
			}
			#endregion

			#region Dependency tree

			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Each branch yields the collections that may hold children of the requested type
				// at any depth; for an unlisted type nothing is yielded and the element-selector
				// check runs instead, and since this is an iterator, that happens only when the
				// result is enumerated.
				if (typeof(Type) == typeof(Argument))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else
				{
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// This differs from the recursive version only for IIntermediateObject, where
				// Links is left out because only direct children count.
				if (typeof(Type) == typeof(Argument))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return ArgumentsCollectionMetadata;
				}
				else
				{
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			#endregion

			#region SpecificCollections

			public ServiceStudio.Model.ISSCollection<ServiceStudio.Model.Argument> Arguments
			{
				get
				{
					return _arguments;
				}
				private set
				{
					// Replacing the collection records an undo entry but raises no property
					// update.
					if (_arguments != value)
					{
						Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
						_arguments = value;
					}
				}
			}

			public ServiceStudio.Model.ISSSequence<ServiceStudio.Model.AbstractMetadata> Metadata
			{
				get
				{
					return _metadata;
				}
				private set
				{
					if (_metadata != value)
					{
						Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}
			#endregion
			#region Merge

			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();

				// The matched foreign object is cast straight to TriggerEvent, so a match of
				// another type throws here.
				NRNodes.TriggerEvent match = (NRNodes.TriggerEvent)this.Match.ForeignObject;

				// Metadata is reordered to follow the foreign node unless the merge skips that
				// collection, and ChildMoved is raised only when MergeOrderWith reports that the
				// order changed.
				if (!this.Match.SkipProperty(SS::CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(match.Metadata))
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
			#endregion
		}
	}
}
