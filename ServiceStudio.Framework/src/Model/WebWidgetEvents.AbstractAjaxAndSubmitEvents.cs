/*
 * Defines the model behaviour of AJAX and submit-style web widget events. AbstractAjaxEvent
 * repairs its destination after an import or merge, using a saved previous value, and builds a
 * shared list of property descriptors. AbstractBuiltinAjaxEvent and
 * AbstractSubmitWidgetOnClickEvent expose IBuiltinEvent members by forwarding to their own model
 * members. AbstractSubmitWidgetOnClickEvent stores a destination, a previous destination value and
 * an Arguments child collection. Its setters record undo field changes, keep referer links and the
 * eSpace's named-reference registrations in step, and raise update notifications. The
 * undo-deserializing constructor reads destination, previous value and arguments in the same order
 * that Serialize writes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using GuiCommands = ServiceStudio.PluginAPI.Commands;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
		public abstract partial class AbstractAjaxEvent : AbstractBuiltinWebWidgetEvent {
			/// <summary>
			/// Static caches shared by every instance of every subclass. specificProperties is
			/// filled on first access, inheritedProperties stays empty, and propertyCollection is
			/// built once from both.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				// The base refresh runs first. Arguments are then re-synchronized only when the
				// destination property was set during this refresh.
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(DestinationPropertyMetadata))
					this.SynchronizeArguments();
				// Only imported or merged objects try to re-resolve their destination from the
				// saved PreviousDestinationValue.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					// Nothing is repaired when no previous value was saved or the object is a
					// zombie.
					if (PreviousDestinationValue != null && !IsZombie)
					{
						if (Destination != null)
						{
							// A destination that still validates makes the saved previous value
							// unnecessary, so it is cleared.
							if (DestinationPropertyDescriptor.IsValid(this, Destination))
								PreviousDestinationValue = null;
							else
							{
								// An invalid destination is replaced by a lookup on the previous
								// value. If the lookup finds nothing, the previous value is kept
								// and registered as a named reference on the owning eSpace;
								// otherwise it is cleared.
								Destination = (IExecutableWebDestination)DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
								if(Destination == null)
									OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
								else
									PreviousDestinationValue = null;
							}
						}
						else
						{
							// With no destination at all, the same lookup-then-register-or-clear
							// steps apply.
							Destination = (IExecutableWebDestination)DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
							if (Destination == null)
								OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
							else
								PreviousDestinationValue = null;
						}
					}
				}
				// For imports and merges this runs whatever the outcome above, including for
				// zombies and objects with no saved previous value.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
					DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built on first access and shared statically. The Arguments entry wraps the
					// child collection under CollectionIndex.Arguments so it appears as a
					// property.
					specificProperties ??= new List<IPropertyDescriptor> {
						DestinationPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, nameof(Arguments))
					};
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object makes concurrent first callers agree on one
					// shared list. Without the lock, two lists could be built and ordered.
					lock (typeof(AbstractAjaxEvent))
					{
						// inheritedProperties is always empty here, so the combined list holds
						// just the specific properties, reordered once by
						// CustomizePropertiesOrder.
						inheritedProperties ??= new List<IPropertyDescriptor>();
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

			protected override IWebDestination DestinationValue
			{
				get { return Destination; }
			}

			public override bool IsValidDestination(IDestination destination)
			{
				// Valid only when the candidate is an IExecutableWebDestination whose parent is
				// the very object that owns the event's widget, and that owner implements
				// INodeWithScreenActions. The cast of GetParent() throws InvalidCastException if
				// the parent is not an AbstractWebWidget.
				IExecutableWebDestination executableDestination = destination as IExecutableWebDestination;
				INodeWithScreenActions screenActionsOwner = ((AbstractWebWidget)GetParent()).Owner as INodeWithScreenActions;
				return executableDestination != null && screenActionsOwner != null && ReferenceEquals(executableDestination.AsAbstractObject.GetParent(), screenActionsOwner);
			}

			public override IDestinationPropertyDescriptor DestinationProperty
			{
				get { return DestinationPropertyDescriptor; }
			}

			public override bool IsAjax
			{
				get { return true; }
			}
		}

		public abstract partial class AbstractBuiltinAjaxEvent : AbstractAjaxEvent, IBuiltinEvent
		{
        /// <summary>
        /// Supplied by each concrete built-in AJAX event. The sealed AbstractAjaxEventKind override
        /// below simply returns it.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgetEvents.AbstractBuiltinAjaxEventKind AbstractBuiltinAjaxEventKind { get; }
			IEnumerable<IArgument> IBuiltinEvent.Arguments
			{
				get
				{
					// OfType drops any argument that does not implement IArgument.
					return Arguments.OfType<IArgument>();
				}
			}

			ISequence<IMetadata> IBuiltinEvent.Metadata
			{
				// Every access builds a new sequence that reads Metadata through a delegate and
				// maps each element unchanged.
				get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
			}

			IEnumerable<ITextResource> IBuiltinEvent.TextResources
			{
				// A missing TextResources object yields an empty sequence instead of null.
				get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
			}

			T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
			{
				// The new metadata is created with this event as parent and null as the second
				// argument.
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

			void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				// The platform Culture is converted to a CultureInfo before delegating.
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			public sealed override AbstractAjaxEventKind AbstractAjaxEventKind
			{
				get { return this.AbstractBuiltinAjaxEventKind; }
			}

			/// <summary>
			/// Acquires and releases the write lock around an empty body. The key-only and
			/// undo-reader constructors below take no lock.
			/// </summary>
			protected AbstractBuiltinAjaxEvent(AbstractObject parent) : base(parent)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractBuiltinAjaxEvent(ObjectKey key) : base(key)
			{
			}

			protected internal AbstractBuiltinAjaxEvent(AbstractObject parent, ObjectKey key) : base(parent, key)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractBuiltinAjaxEvent(IUndoDeserializer reader) : base(reader)
			{
			}
		}

		public abstract partial class AbstractSubmitWidgetOnClickEvent
		{
        /// <summary>
        /// Concrete submit-on-click events supply these. The sealed
        /// AbstractBuiltinWebWidgetEventKind override returns the kind given here.
        /// </summary>
        public abstract global::BridaNia.Model.Implementation.Enumerations.Method GetMethod();
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetMethodPropertyDescriptor();
        public abstract global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind AbstractSubmitWidgetOnClickEventKind { get; }
			IObjectSignature IBuiltinEvent.Destination
			{
				get { return this.Destination; }
				// Incoming values go through TryCast to IWebDestination, with the property name
				// passed along for its handling of a mismatch.
				set { Destination = this.TryCast<IWebDestination>(value, nameof(IBuiltinEvent.Destination)); }
			}

			IEnumerable<IArgument> IBuiltinEvent.Arguments
			{
				get
				{
					return Arguments.OfType<IArgument>();
				}
			}

			ISequence<IMetadata> IBuiltinEvent.Metadata
			{
				get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
			}

			IEnumerable<ITextResource> IBuiltinEvent.TextResources
			{
				get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
			}

			T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
			{
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

			void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			public sealed override AbstractBuiltinWebWidgetEventKind AbstractBuiltinWebWidgetEventKind
			{
				get { return this.AbstractSubmitWidgetOnClickEventKind; }
			}
		}

		public abstract partial class AbstractSubmitWidgetOnClickEvent : AbstractBuiltinWebWidgetEvent, IBuiltinEvent, IParent<Argument>
		{
			/// <summary>
			/// Holds what remains of a destination after its reference was replaced. While set, it
			/// is registered as a named reference on the owning eSpace.
			/// </summary>
			private PreviousValue _previousDestinationValue;
			/// <summary>
			/// Starts as a shared empty placeholder. It is swapped for a real collection on the
			/// first AddChild or during load.
			/// </summary>
			private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
			private IWebDestination _destination;
			/// <summary>
			/// These delegates read and write the raw fields, skipping the Set methods. Undo field
			/// changes therefore restore values without re-running referer or named-reference
			/// bookkeeping.
			/// </summary>
			private static readonly Func<AbstractSubmitWidgetOnClickEvent, IWebDestination> _destinationGetter;
			private static readonly Func<AbstractSubmitWidgetOnClickEvent, PreviousValue> _previousDestinationValueGetter;
			private static readonly Func<AbstractSubmitWidgetOnClickEvent, ISSCollection<Argument>> _argumentsGetter;
			private static readonly Action<AbstractSubmitWidgetOnClickEvent, IWebDestination> _destinationSetter;
			private static readonly Action<AbstractSubmitWidgetOnClickEvent, PreviousValue> _previousDestinationValueSetter;
			private static readonly Action<AbstractSubmitWidgetOnClickEvent, ISSCollection<Argument>> _argumentsSetter;
			public static readonly PropertyMetadata DestinationPropertyMetadata;
			public static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata;
			public static readonly CollectionMetadata ArgumentsCollectionMetadata;
			public static readonly DestinationPropertyDescriptor<AbstractSubmitWidgetOnClickEvent, IWebDestination> DestinationPropertyDescriptor;
			public static readonly PreviousValuePropertyDescriptor<AbstractSubmitWidgetOnClickEvent> PreviousDestinationValuePropertyDescriptor;
			/// <summary>
			/// Per-instance cache of the property list, filled on first access.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			private void SetDestination(IWebDestination value, SetReason reason)
			{
				// Assigning the same reference does nothing: no undo entry, referer change or
				// notification.
				if (!ReferenceEquals(_destination,  value))
				{
					EnterWriteLock();
					try
					{
						IWebDestination oldDestination = this._destination;
						// The field change is recorded before the assignment, while the old value
						// is still in the field.
						Operations.CreateChangeField(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);
						this._destination = value;
						if (this._destination != null) 
							this._destination.AsAbstractObject.AddReferer(this);
						if (oldDestination != null)
							oldDestination.AsAbstractObject.RemoveReferer(this);
						// Clearing with ReferenceReplaced on a live object saves the old
						// destination as a PreviousValue. Clearing with PropertyChanged leaves any
						// saved value as it is, and any non-null destination clears it.
						if(value == null)
						{
							if(reason == SetReason.ReferenceReplaced && !IsZombie)	
								PreviousDestinationValue = new PreviousValue(this, oldDestination);
						}
						else
							PreviousDestinationValue = null;
						OnPropertyUpdate(DestinationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetPreviousDestinationValue(PreviousValue value, SetReason reason)
			{
				// The old previous value is unregistered from the eSpace before the swap and the
				// new one registered after it, so exactly the current value stays registered.
				if (!ReferenceEquals(_previousDestinationValue,  value))
				{
					EnterWriteLock();
					try
					{
						if (_previousDestinationValue != null)
							OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue);
						Operations.CreateChangeField(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);
						this._previousDestinationValue = value;
						if (_previousDestinationValue != null)
							OwnerESpace.RegisterNamedReference(this, _previousDestinationValue);
						OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public IWebDestination Destination
			{
				get { return this._destination; }
				set { SetDestination(value, SetReason.PropertyChanged); }
			}

			public PreviousValue PreviousDestinationValue
			{
				get { return this._previousDestinationValue; }
				// Only subclasses may set this, and they go through the same register/unregister
				// path.
				protected set { SetPreviousDestinationValue(value, SetReason.PropertyChanged); }
			}

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Base properties come first, then destination and previous value. ToArray
					// fixes the list after the first call.
					if (properties == null)
						properties = base.Properties.Concat(new PropertyDescriptor[] {
							DestinationPropertyDescriptor, 
							PreviousDestinationValuePropertyDescriptor
						}).ToArray();
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == DestinationPropertyDescriptor.Name)
					return DestinationPropertyDescriptor;
				if (name == PreviousDestinationValuePropertyDescriptor.Name)
					return PreviousDestinationValuePropertyDescriptor;
				// Names other than the two declared here fall back to the base lookup.
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Adds a message when the mandatory destination is missing, after all base checks.
				DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
			}

			public ISSCollection<Argument> Arguments
			{
				get { return this._arguments; }
				private set
				{
					// Records an undo change only when a different collection instance is
					// assigned, and raises no notification.
					if (!ReferenceEquals(this._arguments, value))
					{
						Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
						this._arguments = value;
					}
				}
			}

			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				// Accepts only the exact Argument kind singleton, and only if that kind allows
				// itself in this event.
				if (collectionIndex == CollectionIndex.Arguments)
					return ReferenceEquals(childKind, AbstractObjectKind<Argument.Kind>.Instance) && childKind.IsAllowedIn(this);

				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				return collectionIndex switch {
					CollectionIndex.Arguments => this._arguments,
					_ => base.TryGetChildCollection(collectionIndex, skipUnloadedObjects)
				};
			}

			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Arguments)
				{
					// A debug check that the collection is still the read-only placeholder. When
					// the feature flag is on, it may instead be a collection allowed to hold
					// system objects.
					if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
#pragma warning disable CS0618
						DebugExtensions.MustBeTrue(this._arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
#pragma warning restore CS0618
					else
						DebugExtensions.MustBeTrue(this._arguments.IsReadOnly);
					// An empty collection is simply replaced by a real one sized to the expected
					// count.
					if (this._arguments.IsEmpty())
						this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
					else
					{
						// Items already present must all come from the system structure. They are
						// carried over into a collection sized for both. Example: 2 existing items
						// and capacity 3 give capacity 5, with the 2 items added first.
						DebugExtensions.MustBeTrue(this._arguments.All(x => x.FromSystemStructure));
						ISSCollection<Argument> existing = this._arguments;
						this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + existing.Count);
						this._arguments.AddAll(existing);
					}
				} else
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Arguments)
					return Arguments.IsEmpty();
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					// Initialize runs on every add. Its result goes through the private setter,
					// which records undo only when a different instance comes back.
					this.Arguments = this._arguments.Initialize(this, ArgumentsCollectionMetadata);
					this.Arguments.Add(child).AndCheckResult();
				});

				// Add-side hooks run before the collection notification, both outside the
				// scope-cache change block.
				OnAfterChildAdded(child);

				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
			}

			void IParent<Argument>.RemoveChild(Argument child)
			{
				// Stays -1: this collection has no sub-child index to report.
				int originalSubChildIndex = -1;

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					this.Arguments.Remove(child).AndCheckResult();
				});

				// Unlike AddChild, the collection notification here fires before the after-removed
				// hook.
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);

				OnAfterChildRemoved(child, originalSubChildIndex);
			}

			void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				// A child's change is reported as a ChildUpdated change of the Arguments
				// collection, passing along the original change details.
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
			{
				return ArgumentsCollectionMetadata;
			}

			ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
			{
				return Arguments;
			}

			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Argument kinds map to the Arguments collection metadata; any other kind is
				// resolved by the base class.
				if (kind == AbstractObjectKind<Argument.Kind>.Instance)
					return ArgumentsCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}

			static AbstractSubmitWidgetOnClickEvent()
			{
				// Field-level delegates, used for undo field changes.
				_destinationGetter = obj => obj._destination;
				_destinationSetter = (obj, val) => obj._destination = val;
				_previousDestinationValueGetter = obj => obj._previousDestinationValue;
				_previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;
				DestinationPropertyMetadata = new PropertyMetadata("Destination", "Destination", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false,
					obj => AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance);
				PreviousDestinationValuePropertyMetadata = new PropertyMetadata("PreviousDestinationValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
				_argumentsGetter = obj => obj._arguments;
				_argumentsSetter = (obj, val) => obj._arguments = val;
				ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, true, false, false);

				// Property-level delegates go through Destination and PreviousDestinationValue.
				// Descriptor writes therefore run the full setters with their bookkeeping.
				Func<AbstractSubmitWidgetOnClickEvent, IWebDestination> destinationGetter = obj => obj.Destination;
				Action<AbstractSubmitWidgetOnClickEvent, IWebDestination> destinationSetter = (obj, val) => obj.Destination = val;
				Func<AbstractSubmitWidgetOnClickEvent, PreviousValue> previousDestinationValueGetter = obj => obj.PreviousDestinationValue;
				Action<AbstractSubmitWidgetOnClickEvent, PreviousValue> previousDestinationValueSetter = (obj, val) => obj.PreviousDestinationValue = val;

				DestinationPropertyDescriptor = new PropertyDescriptors.DestinationPropertyDescriptor<AbstractSubmitWidgetOnClickEvent, IWebDestination>(
					new PropertyDescriptorInfo(PropertyType.WebDestination, "Destination", "Destination", "ServiceStudio.Framework/Images/WebLink.ico", null, false, false, false, true, true, false, false, obj => null, null),
					o => DestinationPropertyMetadata,
					destinationGetter, destinationSetter, previousDestinationValueGetter, previousDestinationValueSetter);
				// Must come after DestinationPropertyDescriptor, which is passed in and would
				// still be null otherwise.
				PreviousDestinationValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractSubmitWidgetOnClickEvent>(
					new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousDestinationValue", "PreviousDestinationValue", null, null, true, false, false, false, false, false, false, obj => null, null),
					o => PreviousDestinationValuePropertyMetadata,
					previousDestinationValueGetter, DestinationPropertyDescriptor);
			}

			protected AbstractSubmitWidgetOnClickEvent(AbstractObject parent) : base(parent)
			{
				// Every constructor starts Arguments as the empty placeholder so it is never null.
				_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractSubmitWidgetOnClickEvent(ObjectKey key) : base(key)
			{
				_arguments = Collections.EmptyCollection<Argument>();
			}

			protected internal AbstractSubmitWidgetOnClickEvent(AbstractObject parent, ObjectKey key) : base(parent, key)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractSubmitWidgetOnClickEvent(IUndoDeserializer reader) : base(reader)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				// Reads destination, previous value and arguments in the order Serialize writes
				// them.
				reader.Read(out _destination);
				reader.Read(out _previousDestinationValue);
				reader.Read(out _arguments);
				// A null collection from the reader is replaced by the placeholder, keeping
				// Arguments non-null.
				if (_arguments == null)
					_arguments = Collections.EmptyCollection<Argument>();				
			}

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Each member is written only when the writer asks for its metadata.
				if(writer.ShouldSerialize(DestinationPropertyMetadata))
					writer.Write(_destination);
				if(writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata))
					writer.Write(_previousDestinationValue);
				if(writer.ShouldSerialize(ArgumentsCollectionMetadata))
					writer.Write(Arguments);
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// Fields are assigned directly, so loading records no undo, adds no referers,
				// registers no named references and raises no notifications.
				_destination = loader.LoadReference<IWebDestination>(this, DestinationPropertyMetadata);
				_previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
			}
		}
	}
}
