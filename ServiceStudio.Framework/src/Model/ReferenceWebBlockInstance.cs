/*
 * Implements a model object that places an instance of a web block inside a screen or block. It
 * holds a reference to the source block, a design mode, an unordered collection of argument values
 * and an ordered sequence of placeholder contents. Each property setter takes the write lock,
 * records the old value through Operations.CreateChangeField before assigning, and then raises
 * OnPropertyUpdate. Reference bookkeeping keeps the source block's referer list and the eSpace's
 * named-reference registry in step with the fields. Collection plumbing (load-time initialization,
 * add/remove through IParent, merge ordering and kind checks) routes every child kind to the
 * matching collection metadata.
 */
using static BridaNia.Model.Enumerations.CultureExtensions;
namespace ServiceStudio.Model
{	
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.Diagnostics;
	using global::System.Linq;

	using C5;
	using global::ServiceStudio.Serialization;
	using global::ServiceStudio.Model.PropertyDescriptors;
	using global::ServiceStudio.PluginAPI;
	using global::ServiceStudio.Common.FeatureManagement;
	
	using global::ServiceStudio.Undo;
	using global::ServiceStudio.Merge;
	using global::ServiceStudio.Model.Interfaces;
	using global::ServiceStudio.ExpressionParser;
	using global::ServiceStudio.DragDrop;
	using global::BridaNia.Model;
	using global::BridaNia.Model.Internal;
	using global::BridaNia.Model.Implementation;
	using global::BridaNia.Model.Implementation.Enumerations;
	using global::BridaNia.RuntimeCommon;
	using global::ServiceStudio.Verify;
	
	public static partial class NRWebWidgets
	{	
		public sealed partial class ReferenceWebBlockInstance :
			AbstractReferenceTopLevelWidget,
			global::BridaNia.Model.UI.IWidgetSignature,
			global::BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature,
			global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance,
			global::ServiceStudio.Model.Interfaces.IClientWebBlockInstanceWidget,
			global::ServiceStudio.Model.Interfaces.IPlaceholdersConsumer,
			global::ServiceStudio.Model.Interfaces.IClientPlaceholdersConsumer,
			global::ServiceStudio.Model.Interfaces.IReferenceWebBlockInstance, IParent<ReferenceArgument>, IParent<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>
		{
			/// <summary>
			/// Current target block; every non-null value assigned through SetSourceWebBlock has
			/// this instance registered as one of its referers.
			/// </summary>
			private IClientWebBlock _sourceWebBlock;
			/// <summary>
			/// Keeps the block that was referenced before a reference-replaced clear, so
			/// DisplayName can still show its old name while SourceWebBlock is null.
			/// </summary>
			private PreviousValue _previousSourceWebBlockValue;
			private DesignMode _designMode;
			/// <summary>
			/// Starts as a shared empty collection; AddChild or InitializeCollectionDuringLoad
			/// replaces it with a real collection owned by this instance.
			/// </summary>
			private ISSCollection<ReferenceArgument> _arguments = Collections.EmptyCollection<ReferenceArgument>();
			private ISSSequence<ReferencePlaceholderArgument> _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
			/// <summary>
			/// Lazily built cache of property descriptors, filled on the first read of Properties
			/// and reused afterwards.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;		
	
			#region IWidgetSignature

			/// <summary>
			/// Returns an empty sequence when there is no text resource container, so callers never
			/// receive null.
			/// </summary>
			IEnumerable<global::BridaNia.Model.ITextResource> global::BridaNia.Model.UI.IWidgetSignature.TextResources
			{
				get { return TextResources?.Resources ?? Enumerable.Empty<global::BridaNia.Model.ITextResource>(); }
			}

			/// <summary>
			/// Converts the signature-level culture enum to a CultureInfo through the statically
			/// imported extension before delegating to the model's own translation method.
			/// </summary>
			void global::BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void global::BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(
				string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion
			
			
			#region IMobileBlockInstanceWidgetSignature
			
			/// <summary>
			/// Casts between the two DesignMode enums by underlying numeric value, so the members
			/// of both enums must keep matching numbers.
			/// </summary>
			global::BridaNia.Model.Enumerations.DesignMode global::BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.DesignMode
			{
				get { return (BridaNia.Model.Enumerations.DesignMode)this.DesignMode; }
			}

			/// <summary>
			/// Direct cast: a null source block yields null, but a source block that does not
			/// implement the mobile signature throws InvalidCastException.
			/// </summary>
			global::BridaNia.Model.UI.Mobile.IMobileBlockSignature global::BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.SourceBlock
			{
				get { return (global::BridaNia.Model.UI.Mobile.IMobileBlockSignature)this.SourceWebBlock; }
			}

			/// <summary>
			/// OfType filters instead of casting, so arguments that do not implement the signature
			/// interface are silently skipped.
			/// </summary>
			IEnumerable<global::BridaNia.Model.IArgumentSignature> global::BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.Arguments
			{
				get { return this.Arguments.OfType<global::BridaNia.Model.IArgumentSignature>(); }
			}

			IEnumerable<global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature> global::BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.PlaceholdersContent
			{
				get { return this.PlaceholderArguments.OfType<global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature>(); }
			}

			#endregion
	
		
			/// <summary>
			/// Returns the shared singleton kind object for this class, so callers can compare
			/// kinds by reference.
			/// </summary>
			public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
			{
				get { return AbstractReferenceTopLevelWidgetKind<Kind>.Instance; }
			}

		#region Properties

		#region SourceWebBlock
		
		/// <summary>
		/// Runs only when the reference actually changes; assigning the same block again takes no
		/// lock, records no undo step and raises no event.
		/// </summary>
		void SetSourceWebBlock(IClientWebBlock value, SetReason reason)
		{
			if (!ReferenceEquals(_sourceWebBlock, value))
			{
				this.EnterWriteLock();
				try
				{
					IClientWebBlock oldValue = _sourceWebBlock;

					// Records the field change before the assignment so the undo/merge machinery
					// can capture the old value.
					Operations.CreateChangeField(
						this,
						_sourceWebBlockGetter,
						_sourceWebBlockSetter,
						SourceWebBlockPropertyDescriptor.PropertyCSharpType );

					_sourceWebBlock = value;

					// The new target gains this instance as a referer before the old target loses
					// it.
					if (_sourceWebBlock != null)
						_sourceWebBlock.AsAbstractObject.AddReferer( this );

					if (oldValue != null)
						oldValue.AsAbstractObject.RemoveReferer( this );

					// Clearing to null remembers the old block only when the reason is
					// ReferenceReplaced and the instance is not a zombie; a plain user clear
					// leaves any previous value in place.
					if (value == null)
					{
						if (reason != SetReason.ReferenceReplaced || IsZombie) { /* do nothing */ }
						else
							PreviousSourceWebBlockValue = new PreviousValue( this, oldValue );
					}
					else
					{
						// Setting any real block discards the remembered previous value, which
						// also unregisters it from the eSpace.
						PreviousSourceWebBlockValue = null;
					}

					// The update event fires while the write lock is still held, after the field
					// and both referer lists are updated.
					this.OnPropertyUpdate( SourceWebBlockPropertyMetadata );
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
		}
		
		/// <summary>
		/// The value of the reference.
		/// </summary>
		public IClientWebBlock SourceWebBlock
		{
			get { return _sourceWebBlock; }
			set { SetSourceWebBlock(value, SetReason.PropertyChanged); }
		}
		
		#endregion
		
		
		#region PreviousSourceWebBlockValue
		
		/// <summary>
		/// Keeps the eSpace's named-reference registry matched to the field: the old previous value
		/// is unregistered before the swap and the new one registered after it.
		/// </summary>
		void SetPreviousSourceWebBlockValue(PreviousValue value, SetReason reason)
		{
			if (!ReferenceEquals(_previousSourceWebBlockValue, value))
			{
				this.EnterWriteLock();
				try
				{
					if (_previousSourceWebBlockValue != null)
					{
						// the old value will no longer be the previous value
						this.OwnerESpace.UnregisterNamedReference(this, _previousSourceWebBlockValue);
					}
					
					Operations.CreateChangeField(
						this,
						_previousSourceWebBlockValueGetter,
						_previousSourceWebBlockValueSetter,
						PreviousSourceWebBlockValuePropertyDescriptor.PropertyCSharpType );

					_previousSourceWebBlockValue = value;
					
					// A null value is not registered, so clearing the previous value only removes
					// the old registration.
					if (_previousSourceWebBlockValue != null)
						this.OwnerESpace.RegisterNamedReference(this, _previousSourceWebBlockValue);

					this.OnPropertyUpdate( PreviousSourceWebBlockValuePropertyMetadata );
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
		}
		
		/// <summary>
		/// Needed to support the restoration of previous values. Normally it should be read only.
		/// </summary>
		public PreviousValue PreviousSourceWebBlockValue
		{
			get { return _previousSourceWebBlockValue; }
			private set { SetPreviousSourceWebBlockValue(value, SetReason.PropertyChanged); }
		}
		
		#endregion
		
		
		#region DesignMode
		
		/// <summary>
		/// Follows the same lock, undo-record, assign, notify sequence as the other setters; equal
		/// values are ignored.
		/// </summary>
		void SetDesignMode(global::BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
		{
			if (_designMode != value)
			{
				this.EnterWriteLock();
				try
				{
					Operations.CreateChangeField(
						this,
						_designModeGetter,
						_designModeSetter,
						DesignModePropertyDescriptor.PropertyCSharpType );

					_designMode = value;

					this.OnPropertyUpdate( DesignModePropertyMetadata );
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// The block instance design mode
		/// </summary>
		public global::BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
		{
			get { return _designMode; }
			set { SetDesignMode(value, SetReason.PropertyChanged); }
		}
		
		#endregion

		/// <summary>
		/// Picks a name by priority. For example, with an empty Name and a null SourceWebBlock but
		/// a stored previous value, it returns the previous value's stored name. It falls back to
		/// the base name only when all three sources are missing.
		/// </summary>
		public sealed override string DisplayName
		{
			get
			{
				// An explicit name wins, with line breaks removed so it fits on a single display
				// line.
				if (!Name.IsEmpty())
					return Name.RemoveNewLines();

				if (SourceWebBlock != null)
					return SourceWebBlock.AsAbstractObject.GetDisplayNameUsedInReference(this);
				
				if (PreviousSourceWebBlockValue != null)
					return PreviousSourceWebBlockValue.PreviousNameUsedInReference;

				return base.DisplayName;
			}
		}

		#endregion
		
		/// <summary>
		/// Double dispatch: calling Visit(this) from the sealed type selects the visitor overload
		/// for ReferenceWebBlockInstance.
		/// </summary>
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

		#region Property Descriptors.

		/// <summary>
		/// Appends the three descriptors of this class to the base list once; ToArray materializes
		/// the result so later reads return the same array without concatenating again.
		/// </summary>
		public override IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
				properties = base.Properties.Concat( new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
					SourceWebBlockPropertyDescriptor,
					PreviousSourceWebBlockValuePropertyDescriptor, 
					DesignModePropertyDescriptor
				}).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// Checks the three local descriptors by exact, case-sensitive name before delegating
		/// unknown names to the base class.
		/// </summary>
		public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == SourceWebBlockPropertyDescriptor.Name)
				return SourceWebBlockPropertyDescriptor;

			if (name == PreviousSourceWebBlockValuePropertyDescriptor.Name)
				return PreviousSourceWebBlockValuePropertyDescriptor;

			if (name == DesignModePropertyDescriptor.Name)
				return DesignModePropertyDescriptor;

			return base.GetPropertyByName(name);
		}
		
		/// <summary>
		/// Runs the base checks first, then adds a message when the mandatory SourceWebBlock
		/// reference is not set.
		/// </summary>
		protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			SourceWebBlockPropertyDescriptor.ValidateMandatory(this, addMessage);
		}

		#endregion Property Descriptors.

		/// <summary>
		/// Answers which child collections can hold, at any depth, an object of the requested type.
		/// For most types only placeholder contents qualify, while IObjectWithDefaultValue and
		/// IReferenceElement also match arguments. As an iterator, none of this runs until the
		/// result is enumerated.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if ( typeof(Type) == typeof(AbstractWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IClientPlaceholderWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue) ) { yield return ArgumentsCollectionMetadata; yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement) ) { yield return ArgumentsCollectionMetadata; yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }

			// Reached only for types not listed above; after this check the enumeration yields
			// nothing.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		
		/// <summary>
		/// Narrower variant that only considers direct children, so fewer types are listed and
		/// IObjectWithDefaultValue maps to arguments alone.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if ( typeof(Type) == typeof(AbstractWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue) ) { yield return ArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement) ) { yield return ArgumentsCollectionMetadata; yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			if ( typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget) ) { yield return PlaceholderArgumentsCollectionMetadata; yield break; }
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));		
		}

		#region Collections
		
		#region Arguments
		
		/// <summary>
		/// Private setter used only to swap in a new collection object; it records an undo step but
		/// raises no property event.
		/// </summary>
		public ISSCollection<ReferenceArgument> Arguments
		{
			get { return _arguments; }
			private set
			{
				if (!ReferenceEquals(_arguments, value))
				{
					Operations.CreateChangeField(
						this,
						_argumentsGetter,
						_argumentsSetter );
		
					_arguments = value;
				}
			}
		}
		
		#endregion

		#region PlaceholderArguments
		
		/// <summary>
		/// Placeholder contents are a sequence rather than a plain collection, so their order is
		/// kept and can be merged.
		/// </summary>
		public ISSSequence<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument> PlaceholderArguments
		{
			get { return _placeholderArguments; }
			private set
			{
				if (!ReferenceEquals(_placeholderArguments, value))
				{
					Operations.CreateChangeField(
						this,
						_placeholderArgumentsGetter,
						_placeholderArgumentsSetter );
		
					_placeholderArguments = value;
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Only the placeholder sequence has an order to merge; arguments are an unordered
		/// collection and are left to the base class.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			ReferenceWebBlockInstance foreignObject = (ReferenceWebBlockInstance)Match.ForeignObject;
						
			// MergeOrderWith returns true when it reordered items, and only then is a ChildMoved
			// notification raised.
			if (!Match.SkipProperty(CollectionIndex.PlaceholderArguments) && PlaceholderArguments != null)
			{
				if (PlaceholderArguments.MergeOrderWith(foreignObject.PlaceholderArguments))
				{
					OnCollectionUpdate(
						PlaceholderArgumentsCollectionMetadata,
						UpdateReason.ChildMoved );
				}
			}
		}

		/// <summary>
		/// Yields text resources, arguments and placeholder contents in a fixed order for any code
		/// that walks child collections.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return TextResourcesCollectionMetadata;
			yield return ArgumentsCollectionMetadata; 
			yield return PlaceholderArgumentsCollectionMetadata; 

			}
		}
		
		/// <summary>
		/// Kinds are compared by reference against singleton instances, so only the exact kind is
		/// accepted, and even then the kind must agree that it is allowed under this parent.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{		
			switch(collectionIndex)
			{
			case CollectionIndex.Arguments: return ReferenceEquals( childKind, AbstractObjectKind<ReferenceArgument.Kind>.Instance ) && childKind.IsAllowedIn( this );
			case CollectionIndex.PlaceholderArguments: return ReferenceEquals( childKind, AbstractReferenceNRWebWidgetKind<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument.Kind>.Instance ) && childKind.IsAllowedIn( this );			
			default: return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		/// <summary>
		/// Returns the stored fields directly, which may still be the shared empty placeholders
		/// when nothing was added yet.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			switch(collectionIndex)
			{
				case CollectionIndex.Arguments: return _arguments;
			case CollectionIndex.PlaceholderArguments: return _placeholderArguments;
				default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		/// <summary>
		/// Called while loading to allocate a collection of the expected size. If it already holds
		/// system-structure objects, they are carried over into a larger collection. Example:
		/// capacity 3 with 2 existing system arguments creates a collection of capacity 5 and
		/// copies the 2 into it.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
			switch(collectionIndex)
			{
			case CollectionIndex.Arguments:
				// Without the feature flag the existing collection must still be read-only; with
				// it, a writable collection is tolerated when this collection index may contain
				// system objects.
				if( !FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly )
					DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
				else
					DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());

				if (_arguments.IsEmpty())
				{
					_arguments = Collections.CreateSSCollection<ReferenceArgument>(
						this,
						ArgumentsCollectionMetadata,
						capacity );
				}
				else
				{
				// Asserts that any items present before loading all came from the system
				// structure.
				DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
					ISSCollection<ReferenceArgument> previousCollection = _arguments;
					_arguments = Collections.CreateSSCollection<ReferenceArgument>(
						this,
						ArgumentsCollectionMetadata,
						capacity + previousCollection.Count );
					_arguments.AddAll(previousCollection);
				}
				break;
			// Same allocation rules as arguments, but builds an ordered sequence so placeholder
			// order is preserved.
			case CollectionIndex.PlaceholderArguments:
				if( !FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly )
					DebugExtensions.MustBeTrue(_placeholderArguments.IsReadOnly);
				else
					DebugExtensions.MustBeTrue(_placeholderArguments.IsReadOnly || collectionIndex.MayContainSystemObjects());

				if (_placeholderArguments.IsEmpty())
				{
					_placeholderArguments = Collections.CreateSSSequence<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>(
						this,
						PlaceholderArgumentsCollectionMetadata,
						capacity );
				}
				else
				{
				DebugExtensions.MustBeTrue(_placeholderArguments.All(x => x.FromSystemStructure));
					ISSSequence<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument> previousCollection = _placeholderArguments;
					_placeholderArguments = Collections.CreateSSSequence<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>(
						this,
						PlaceholderArgumentsCollectionMetadata,
						capacity + previousCollection.Count );
					_placeholderArguments.AddAll(previousCollection);
				}
				break;
			default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
			}
		}

		/// <summary>
		/// Reads through the public properties, so an untouched shared empty collection also
		/// reports as empty.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			switch(collectionIndex)
			{
			case CollectionIndex.Arguments:return Arguments.IsEmpty();
			case CollectionIndex.PlaceholderArguments:return PlaceholderArguments.IsEmpty();
			default: return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}
		
		#region Adding/removing children
		
		/// <summary>
		/// Initialize runs inside the scope-cache change, and its result is assigned back through
		/// the private setter so a newly created collection is also recorded for undo. The Add
		/// result is asserted. Notifications run only after the cache-affecting change finishes.
		/// </summary>
		void IParent<ReferenceArgument>.AddChild(ReferenceArgument child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
				bool ok = Arguments.Add(child);
				DebugExtensions.AndCheckResult(ok);
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
		}
	
		/// <summary>
		/// Removes by value from the unordered collection and passes -1 as the index, unlike the
		/// placeholder version below, which reports the removed position.
		/// </summary>
		void IParent<ReferenceArgument>.RemoveChild(ReferenceArgument child)
		{
			int indexInParent = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				bool ok = Arguments.Remove(child);
				DebugExtensions.AndCheckResult(ok);
			});
		
		
			OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved( child, indexInParent );
		}

		/// <summary>
		/// Forwards a child's change upward as an update of the arguments collection, carrying the
		/// original change source and tracking flag.
		/// </summary>
		void IParent<ReferenceArgument>.OnChildUpdate(
			ReferenceArgument child,
			Metadata originalChangeMetadata,
			AbstractObject originalChangeMetadataOwner,
			bool ignoreChangeTracking)
		{
			OnCollectionUpdate(
				ArgumentsCollectionMetadata,
				UpdateReason.ChildUpdated,
				originalChangeMetadata,
				originalChangeMetadataOwner,
				ignoreChangeTracking);
			
			OnAfterChildUpdated(child);
		}
	
		CollectionMetadata IParent<ReferenceArgument>.GetChildCollectionMetadata(ReferenceArgument child)
		{
			return ArgumentsCollectionMetadata;
		}
		
		ISSCollection<ReferenceArgument> IParent<ReferenceArgument>.GetChildCollection(ReferenceArgument child)
		{
			return Arguments;
		}
		/// <summary>
		/// Same sequence as adding an argument: initialize and assign the sequence, add, assert
		/// success, then notify after the scope-cache change.
		/// </summary>
		void IParent<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>.AddChild(ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				PlaceholderArguments = PlaceholderArguments.Initialize(this, PlaceholderArgumentsCollectionMetadata);
				bool ok = PlaceholderArguments.Add(child);
				DebugExtensions.AndCheckResult(ok);
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildCreated);
		}
	
		/// <summary>
		/// The index is looked up and checked before removal so the same position can be removed
		/// and then reported to OnAfterChildRemoved.
		/// </summary>
		void IParent<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>.RemoveChild(ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument child)
		{
			int indexInParent = PlaceholderArguments.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, ()=> PlaceholderArguments.RemoveAt( indexInParent ));
		
			OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved( child, indexInParent );
		}

		void IParent<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>.OnChildUpdate(
			ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument child,
			Metadata originalChangeMetadata,
			AbstractObject originalChangeMetadataOwner,
			bool ignoreChangeTracking)
		{
			OnCollectionUpdate(
				PlaceholderArgumentsCollectionMetadata,
				UpdateReason.ChildUpdated,
				originalChangeMetadata,
				originalChangeMetadataOwner,
				ignoreChangeTracking);
			
			OnAfterChildUpdated(child);
		}
	
		CollectionMetadata IParent<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>.GetChildCollectionMetadata(ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument child)
		{
			return PlaceholderArgumentsCollectionMetadata;
		}
		
		ISSCollection<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument> IParent<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument>.GetChildCollection(ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument child)
		{
			return PlaceholderArguments;
		}
		#endregion
		
		#endregion

		/// <summary>
		/// Maps a child kind to its collection by reference equality with the singleton kinds,
		/// deferring all other kinds to the base class.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			if ( ReferenceEquals( kind, AbstractObjectKind<ReferenceArgument.Kind>.Instance ) ) return ArgumentsCollectionMetadata;
			if ( ReferenceEquals( kind, AbstractReferenceNRWebWidgetKind<ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument.Kind>.Instance ) ) return PlaceholderArgumentsCollectionMetadata;
			return base.GetChildCollectionMetadataForKind(kind);
		}

		/// <summary>
		/// The default of an enum is the member with numeric value 0, the same value a new
		/// instance's _designMode holds before any assignment.
		/// </summary>
		public global::BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue
		{
			get { return default(global::BridaNia.Model.Implementation.Enumerations.DesignMode); }
		} // DesignModeDefaultValue
			
	}
	}
}
