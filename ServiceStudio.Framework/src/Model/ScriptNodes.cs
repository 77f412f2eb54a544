/*
 * Defines two script-node model types nested in ScriptNodes. ClearPointers holds a metadata
 * collection and moves it through binary serialization, XML load/save and lazily built, type-wide
 * property-descriptor lists. DragDropPointer is a pointer with two PointerLocation values and nine
 * expression-valued slots. Each private setter records an undo entry, assigns the value and raises
 * a property update, all under the write lock. The expression slots are read-only from outside and
 * change through string setters that go via AbstractExpression.SetExpression. Its reflective
 * members (Properties, GetPropertyByName, child collections, validation) each dispatch over the
 * same set of descriptors, so adding a slot means updating every one of them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using BridaNia.Model.Implementation;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using System.Diagnostics;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public sealed partial class ClearPointers: AbstractNode, ServiceStudio.Model.Interfaces.IObject
        {
			/// <summary>
			/// Static, so it is shared by every ClearPointers instance. PropertyCollection creates
			/// it empty if it is still null, then copies its entries ahead of the specific
			/// descriptors.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
#region Constructors

			/// <summary>
			/// Creates a node under the given parent. Metadata is set to an empty sequence before
			/// OnAfterInit runs, so that hook never sees a null collection. The write lock is held
			/// around the hook, and the finally block releases it even if the hook throws.
			/// </summary>
			public ClearPointers(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();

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
			/// Key-only constructor: unlike the other two, it neither takes the write lock nor
			/// calls OnAfterInit; it only makes Metadata non-null.
			/// </summary>
			private ClearPointers(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Same steps as the public constructor, but the node gets the supplied key instead of
			/// one chosen by the base class.
			/// </summary>
			[ModelAPIConstructorAttribute]
			internal ClearPointers(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();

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

#endregion Constructors


#region DeserializationConstructor
			/// <summary>
			/// Rebuilds a node from an undo stream. The base constructor reads its own fields
			/// first, and the metadata read follows, matching the order in which Serialize writes
			/// Metadata after base.Serialize. The cast fails with InvalidCastException if the
			/// reader does not also implement IBinaryDeserializer.
			/// </summary>
			public ClearPointers(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
#region [Persistent Classes] initialization
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read(out _metadata);
				// The out parameter overwrites the earlier empty value, so a null read is mapped
				// back to an empty sequence; later code such as Metadata.Count and Metadata.Any
				// relies on it never being null.
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
#endregion
			}
#endregion DeserializationConstructor




#region Serialization/Deserialization

            /// <summary>
            /// Base fields are written before Metadata; this order must match the deserialization
            /// constructor, or the reader will misalign.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

#region Inline properties serialization.
				// The writer decides per collection whether Metadata is included.
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
				{
					writer.Write(Metadata);
				}
#endregion


            }

#endregion Serialization/Deserialization




#region Load/Save

		/// <summary>
		/// Loads the base class's children first, then loads the metadata children into the
		/// Metadata collection index, but only when the loader accepts that collection.
		/// </summary>
		protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);

			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}

		}

		/// <summary>
		/// Mirror of InnerLoadChildren. The count is passed along with the collection, so the saver
		/// gets the number of elements alongside the sequence.
		/// </summary>
		public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
		{
			base.SaveChildren(saver);

			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}

		}
#endregion Load/Save


		/// <summary>
		/// Wraps this node in a scope entry bound to the given parent entry and context. It is
		/// sealed, so subclasses cannot change the entry type.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ClearPointersScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Top-level scope lookups for this node go through a cache built around this instance.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new ClearPointersScopeCache(this);
		}

        /// <summary>
        /// Built once per type on first access and then reused. It holds a single descriptor
        /// exposing the Metadata child collection under the name "Metadata".
        /// </summary>
        static List<IPropertyDescriptor> specificProperties;
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor> {
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata,"Metadata")
                        };
                }
                return specificProperties;
            }
        }

		static List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// The lock on the type object makes the one-time build run once even when threads race.
		/// The result is inherited descriptors first, then the specific ones, then reordered by
		/// CustomizePropertiesOrder. The same list instance is returned to every caller for every
		/// instance, so mutating it changes it for all of them.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock (typeof(ClearPointers))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>();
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
        /// After the base usages, this reports ElementsMetadata at most once, with a null
        /// descriptor. It fires when any metadata child's kind has no model feature or a feature
        /// other than ElementsMetadata. Example: children with features {ElementsMetadata, null}
        /// report once; an empty Metadata or all-ElementsMetadata children report nothing.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(System.Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
			{
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}
        }

        public sealed partial class DragDropPointer: AbstractPointer
        {
            /// <summary>
            /// The two location fields are compared with != in their setters, while the expression
            /// fields below are compared by reference.
            /// </summary>
            private PointerLocation _dragSourceLocation;
            private PointerLocation _dropTargetLocation;
            /// <summary>
            /// Each expression field is the sole member of a one-element child collection; null
            /// means the slot is empty (see ChildCollectionIsEmpty).
            /// </summary>
            private AbstractExpression _dragSourceTarget;
            private AbstractExpression _dragSourceTextPosition;
            private AbstractExpression _dragSourceCustomObjectKindName;
            private AbstractExpression _dragSourceFolderName;
            private AbstractExpression _dropTargetTarget;
            private AbstractExpression _dropTargetTextPosition;
            private AbstractExpression _dropTargetFolderName;
            private AbstractExpression _dropTargetX;
            private AbstractExpression _dropTargetY;
            /// <summary>
            /// Per-instance cache for Properties; it stays null until first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
#region Properties

            /// <summary>
            /// Every DragDropPointer reports the shared singleton kind for its nested Kind type.
            /// </summary>
            public sealed override AbstractPointerKind AbstractPointerKind
            {
                get
                {
                    return AbstractPointerKind<Kind>.Instance;
                }
            }

#region Pointer members


#region DragSourceTarget

			/// <summary>
			/// Assigning the same reference is a no-op: no lock, no undo, no notification.
			/// Otherwise the undo change is created before the field is overwritten, so the
			/// getter/setter pair can still capture the old value. OnPropertyUpdate is raised
			/// unless SkipPropertyUpdate says this value should not notify.
			/// </summary>
			private void SetDragSourceTarget(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dragSourceTarget, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dragSourceTargetGetter, _dragSourceTargetSetter,
							DragSourceTargetPropertyDescriptor.PropertyCSharpType);
						_dragSourceTarget = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DragSourceTargetPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DragSourceLocation

			/// <summary>
			/// Location values use value inequality. Unlike the expression setters, a real change
			/// here always raises OnPropertyUpdate, with no SkipPropertyUpdate check.
			/// </summary>
			private void SetDragSourceLocation(PointerLocation value, SetReason reason)
			{
				if (_dragSourceLocation != value)
				{
					EnterWriteLock();
					try
					{
						// Created before the assignment so the undo entry can read the previous
						// location through the getter.
						Undo.Operations.CreateChangeField<DragDropPointer, PointerLocation>(this, _dragSourceLocationGetter, _dragSourceLocationSetter, DragSourceLocationPropertyDescriptor.PropertyCSharpType);
						_dragSourceLocation = value;
						OnPropertyUpdate(DragSourceLocationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}


			/// <summary>
			/// Indicates where the drag was initiated.
			/// 
			///                 </summary>
			public PointerLocation DragSourceLocation
			{
				get
				{
					return _dragSourceLocation;
				}
				set
				{
					// A public assignment goes through the same undo-recording path, tagged as a
					// property change.
					SetDragSourceLocation(value, SetReason.PropertyChanged);
				}
			}
#endregion


#region DragSourceTextPosition

			/// <summary>
			/// Same reference check, undo-before-assign order and conditional notification as
			/// SetDragSourceTarget, applied to the drag source text position.
			/// </summary>
			private void SetDragSourceTextPosition(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dragSourceTextPosition, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dragSourceTextPositionGetter, _dragSourceTextPositionSetter,
							DragSourceTextPositionPropertyDescriptor.PropertyCSharpType);
						_dragSourceTextPosition = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DragSourceTextPositionPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DragSourceCustomObjectKindName

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the custom object kind name of the drag
			/// source.
			/// </summary>
			private void SetDragSourceCustomObjectKindName(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dragSourceCustomObjectKindName, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dragSourceCustomObjectKindNameGetter, _dragSourceCustomObjectKindNameSetter,
							DragSourceCustomObjectKindNamePropertyDescriptor.PropertyCSharpType);
						_dragSourceCustomObjectKindName = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DragSourceCustomObjectKindNamePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DragSourceFolderName

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the drag source folder name.
			/// </summary>
			private void SetDragSourceFolderName(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dragSourceFolderName, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dragSourceFolderNameGetter, _dragSourceFolderNameSetter,
							DragSourceFolderNamePropertyDescriptor.PropertyCSharpType);
						_dragSourceFolderName = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DragSourceFolderNamePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DropTargetTarget

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the drop target expression.
			/// </summary>
			private void SetDropTargetTarget(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dropTargetTarget, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dropTargetTargetGetter, _dropTargetTargetSetter,
							DropTargetTargetPropertyDescriptor.PropertyCSharpType);
						_dropTargetTarget = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DropTargetTargetPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DropTargetLocation

			/// <summary>
			/// Same as SetDragSourceLocation: value comparison and an unconditional notification on
			/// change.
			/// </summary>
			private void SetDropTargetLocation(PointerLocation value, SetReason reason)
			{
				if (_dropTargetLocation != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, PointerLocation>(this, _dropTargetLocationGetter, _dropTargetLocationSetter, DropTargetLocationPropertyDescriptor.PropertyCSharpType);
						_dropTargetLocation = value;
						OnPropertyUpdate(DropTargetLocationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}


			/// <summary>
			/// Indicates where to drop in relation to the target object.
			/// 
			///                 </summary>
			public PointerLocation DropTargetLocation
			{
				get
				{
					return _dropTargetLocation;
				}
				set
				{
					// Routed through SetDropTargetLocation so the change can be undone.
					SetDropTargetLocation(value, SetReason.PropertyChanged);
				}
			}
#endregion


#region DropTargetTextPosition

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the drop target text position.
			/// </summary>
			private void SetDropTargetTextPosition(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dropTargetTextPosition, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dropTargetTextPositionGetter, _dropTargetTextPositionSetter,
							DropTargetTextPositionPropertyDescriptor.PropertyCSharpType);
						_dropTargetTextPosition = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DropTargetTextPositionPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DropTargetFolderName

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the drop target folder name.
			/// </summary>
			private void SetDropTargetFolderName(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dropTargetFolderName, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dropTargetFolderNameGetter, _dropTargetFolderNameSetter,
							DropTargetFolderNamePropertyDescriptor.PropertyCSharpType);
						_dropTargetFolderName = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DropTargetFolderNamePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DropTargetX

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the horizontal drop coordinate.
			/// </summary>
			private void SetDropTargetX(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dropTargetX, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dropTargetXGetter, _dropTargetXSetter,
							DropTargetXPropertyDescriptor.PropertyCSharpType);
						_dropTargetX = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DropTargetXPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#region DropTargetY

			/// <summary>
			/// Same pattern as SetDragSourceTarget, for the vertical drop coordinate.
			/// </summary>
			private void SetDropTargetY(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_dropTargetY, value))
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<DragDropPointer, AbstractExpression>(
                            this,
                            _dropTargetYGetter, _dropTargetYSetter,
							DropTargetYPropertyDescriptor.PropertyCSharpType);
						_dropTargetY = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DropTargetYPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

#endregion


#endregion

#endregion Properties

#region Accept

            /// <summary>
            /// Double dispatch: the visitor's DragDropPointer overload is chosen at compile time
            /// from the static type of this.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hands the visitor's result for this node back to the recursive walk on entry.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit counterpart of CallOnEnterOfVisitor, called for this node on the way back out.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

#endregion Accept

#region IObject Interface

            /// <summary>
            /// Built on the first read as base descriptors followed by the eleven pointer
            /// descriptors. ToArray materializes it, so later enumerations do not re-run Concat.
            /// The snapshot is per instance and does not reflect later changes in base.Properties.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(
                                new PropertyDescriptor[] {
                                    DragSourceTargetPropertyDescriptor,
									DragSourceLocationPropertyDescriptor,
									DragSourceTextPositionPropertyDescriptor,
									DragSourceCustomObjectKindNamePropertyDescriptor,
									DragSourceFolderNamePropertyDescriptor,
									DropTargetTargetPropertyDescriptor,
									DropTargetLocationPropertyDescriptor,
									DropTargetTextPositionPropertyDescriptor,
									DropTargetFolderNamePropertyDescriptor,
									DropTargetXPropertyDescriptor,
									DropTargetYPropertyDescriptor
                                }
                        ).ToArray();
                    }

                    return properties;
                }
            }

			/// <summary>
			/// Checks the eleven descriptor names in order before falling back to the base class. A
			/// name also used by a base descriptor therefore resolves to this class's descriptor.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == DragSourceTargetPropertyDescriptor.Name)
				{
					return DragSourceTargetPropertyDescriptor;
				}
				if (name == DragSourceLocationPropertyDescriptor.Name)
				{
					return DragSourceLocationPropertyDescriptor;
				}
				if (name == DragSourceTextPositionPropertyDescriptor.Name)
				{
					return DragSourceTextPositionPropertyDescriptor;
				}
				if (name == DragSourceCustomObjectKindNamePropertyDescriptor.Name)
				{
					return DragSourceCustomObjectKindNamePropertyDescriptor;
				}
				if (name == DragSourceFolderNamePropertyDescriptor.Name)
				{
					return DragSourceFolderNamePropertyDescriptor;
				}
				if (name == DropTargetTargetPropertyDescriptor.Name)
				{
					return DropTargetTargetPropertyDescriptor;
				}
				if (name == DropTargetLocationPropertyDescriptor.Name)
				{
					return DropTargetLocationPropertyDescriptor;
				}
				if (name == DropTargetTextPositionPropertyDescriptor.Name)
				{
					return DropTargetTextPositionPropertyDescriptor;
				}
				if (name == DropTargetFolderNamePropertyDescriptor.Name)
				{
					return DropTargetFolderNamePropertyDescriptor;
				}
				if (name == DropTargetXPropertyDescriptor.Name)
				{
					return DropTargetXPropertyDescriptor;
				}
				if (name == DropTargetYPropertyDescriptor.Name)
				{
					return DropTargetYPropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

		/// <summary>
		/// Runs the base checks first, then validates the nine expression descriptors. The two
		/// PointerLocation descriptors are not validated here.
		/// </summary>
		protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			DragSourceTargetPropertyDescriptor.Validate(this, addMessage);
			DragSourceTextPositionPropertyDescriptor.Validate(this, addMessage);
			DragSourceCustomObjectKindNamePropertyDescriptor.Validate(this, addMessage);
			DragSourceFolderNamePropertyDescriptor.Validate(this, addMessage);
			DropTargetTargetPropertyDescriptor.Validate(this, addMessage);
			DropTargetTextPositionPropertyDescriptor.Validate(this, addMessage);
			DropTargetFolderNamePropertyDescriptor.Validate(this, addMessage);
			DropTargetXPropertyDescriptor.Validate(this, addMessage);
			DropTargetYPropertyDescriptor.Validate(this, addMessage);
		}

			/// <summary>
			/// Because this is an iterator, nothing runs until it is enumerated.
			/// IIntermediateObject yields the metadata and links collections, and
			/// IObjectWithMetadata yields only links. Any other type ends in the
			/// CheckIfTypeIsInTypesForESpaceElementSelector call and yields nothing.
			/// </summary>
			[DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
					if (typeof(Type) == typeof(IIntermediateObject))
					{
						yield return ScriptNodes.AbstractPointer.MetadataCollectionMetadata;
						yield return AbstractNode.LinksCollectionMetadata;
						yield break;
					}

					if (typeof(Type) == typeof(IObjectWithMetadata))
					{
						yield return AbstractNode.LinksCollectionMetadata;
						yield break;
					}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

			/// <summary>
			/// Direct-children variant: for IIntermediateObject only the metadata collection is
			/// yielded, without links, unlike GetCollectionsThatMayHaveChildrenOfType.
			/// </summary>
			[DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
					if (typeof(Type) == typeof(IIntermediateObject))
					{
						yield return ScriptNodes.AbstractPointer.MetadataCollectionMetadata;
						yield break;
					}

					if (typeof(Type) == typeof(IObjectWithMetadata))
					{
						yield return AbstractNode.LinksCollectionMetadata;
						yield break;
					}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields text resources, metadata and links first, then the nine expression slots in
            /// the same order used by Properties and GetPropertyByName.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ScriptNodes.AbstractPointer.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return DragSourceTargetCollectionMetadata;
                    yield return DragSourceTextPositionCollectionMetadata;
                    yield return DragSourceCustomObjectKindNameCollectionMetadata;
                    yield return DragSourceFolderNameCollectionMetadata;
                    yield return DropTargetTargetCollectionMetadata;
                    yield return DropTargetTextPositionCollectionMetadata;
                    yield return DropTargetFolderNameCollectionMetadata;
                    yield return DropTargetXCollectionMetadata;
                    yield return DropTargetYCollectionMetadata;
                }
            }

            /// <summary>
            /// Each of the nine expression slots accepts a child only if it is an expression kind
            /// that also allows itself inside this node. Collection indexes not listed go to the
            /// base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
				if (collectionIndex == DragSourceTargetPropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DragSourceTextPositionPropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DragSourceCustomObjectKindNamePropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DragSourceFolderNamePropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DropTargetTargetPropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DropTargetTextPositionPropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DropTargetFolderNamePropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DropTargetXPropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
				if (collectionIndex == DropTargetYPropertyDescriptor.CollectionIndex)
				{
					return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
				}
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Each expression slot is returned as a sequence built from its single expression.
            /// skipUnloadedObjects matters only for collections handled by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
				if (collectionIndex == DragSourceTargetPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DragSourceTarget);
				}
				if (collectionIndex == DragSourceTextPositionPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DragSourceTextPosition);
				}
				if (collectionIndex == DragSourceCustomObjectKindNamePropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DragSourceCustomObjectKindName);
				}
				if (collectionIndex == DragSourceFolderNamePropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DragSourceFolderName);
				}
				if (collectionIndex == DropTargetTargetPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DropTargetTarget);
				}
				if (collectionIndex == DropTargetTextPositionPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DropTargetTextPosition);
				}
				if (collectionIndex == DropTargetFolderNamePropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DropTargetFolderName);
				}
				if (collectionIndex == DropTargetXPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DropTargetX);
				}
				if (collectionIndex == DropTargetYPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence(DropTargetY);
				}
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

		/// <summary>
		/// An expression slot counts as empty exactly when its field is null, matching the
		/// one-element sequences from TryGetChildCollection.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			if (collectionIndex == DragSourceTargetPropertyDescriptor.CollectionIndex)
			{
				return DragSourceTarget == null;
			}
			if (collectionIndex == DragSourceTextPositionPropertyDescriptor.CollectionIndex)
			{
				return DragSourceTextPosition == null;
			}
			if (collectionIndex == DragSourceCustomObjectKindNamePropertyDescriptor.CollectionIndex)
			{
				return DragSourceCustomObjectKindName == null;
			}
			if (collectionIndex == DragSourceFolderNamePropertyDescriptor.CollectionIndex)
			{
				return DragSourceFolderName == null;
			}
			if (collectionIndex == DropTargetTargetPropertyDescriptor.CollectionIndex)
			{
				return DropTargetTarget == null;
			}
			if (collectionIndex == DropTargetTextPositionPropertyDescriptor.CollectionIndex)
			{
				return DropTargetTextPosition == null;
			}
			if (collectionIndex == DropTargetFolderNamePropertyDescriptor.CollectionIndex)
			{
				return DropTargetFolderName == null;
			}
			if (collectionIndex == DropTargetXPropertyDescriptor.CollectionIndex)
			{
				return DropTargetX == null;
			}
			if (collectionIndex == DropTargetYPropertyDescriptor.CollectionIndex)
			{
				return DropTargetY == null;
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

			/// <summary>
			/// Identifies where the drag was initiated or, if there are multiple dragged objects supported by the application, the drag target should be the first object that was dragged.
			/// </summary>
			public AbstractExpression DragSourceTarget
			{
				get
				{
				    return _dragSourceTarget;
				}
			}

			/// <summary>
			/// Public way to set this slot from text. AbstractExpression.SetExpression builds the
			/// expression for the given descriptor; it is not assigned directly here.
			/// </summary>
			public void SetDragSourceTarget(string value)
			{
				AbstractExpression.SetExpression(this, DragSourceTargetPropertyDescriptor, value);
			}

			/// <summary>
			/// Indicates the location where the drag was initiated.
			/// </summary>
			public AbstractExpression DragSourceTextPosition
			{
				get
				{
				    return _dragSourceTextPosition;
				}
			}

			/// <summary>
			/// Text setter for the drag source text position, through the same SetExpression route.
			/// </summary>
			public void SetDragSourceTextPosition(string value)
			{
				AbstractExpression.SetExpression(this, DragSourceTextPositionPropertyDescriptor, value);
			}

			/// <summary>
			/// Indicates the kind name of the widget or tag from which the dragging has occurred. Will be non-empty only when Kind = Custom.
			/// </summary>
			public AbstractExpression DragSourceCustomObjectKindName
			{
				get
				{
				    return _dragSourceCustomObjectKindName;
				}
			}

			/// <summary>
			/// Text setter for the custom object kind name of the drag source.
			/// </summary>
			public void SetDragSourceCustomObjectKindName(string value)
			{
				AbstractExpression.SetExpression(this, DragSourceCustomObjectKindNamePropertyDescriptor, value);
			}

			/// <summary>
			/// Identifies the full name of the source folder; applies only with Kind = Folder, ignored otherwise.
			/// </summary>
			public AbstractExpression DragSourceFolderName
			{
				get
				{
				    return _dragSourceFolderName;
				}
			}

			/// <summary>
			/// Text setter for the drag source folder name.
			/// </summary>
			public void SetDragSourceFolderName(string value)
			{
				AbstractExpression.SetExpression(this, DragSourceFolderNamePropertyDescriptor, value);
			}

			/// <summary>
			/// Identifies the target of drop or, if there are multiple dragged objects supported by the application, the drag target should be the first object that dropped.
			/// </summary>
			public AbstractExpression DropTargetTarget
			{
				get
				{
				    return _dropTargetTarget;
				}
			}

			/// <summary>
			/// Text setter for the drop target expression.
			/// </summary>
			public void SetDropTargetTarget(string value)
			{
				AbstractExpression.SetExpression(this, DropTargetTargetPropertyDescriptor, value);
			}

			/// <summary>
			/// Indicates the location where to drop in relation to the target.
			/// </summary>
			public AbstractExpression DropTargetTextPosition
			{
				get
				{
				    return _dropTargetTextPosition;
				}
			}

			/// <summary>
			/// Text setter for the drop target text position.
			/// </summary>
			public void SetDropTargetTextPosition(string value)
			{
				AbstractExpression.SetExpression(this, DropTargetTextPositionPropertyDescriptor, value);
			}

			/// <summary>
			/// Identifies the full name of the target folder; applies only with Target = Folder, ignored otherwise.
			/// </summary>
			public AbstractExpression DropTargetFolderName
			{
				get
				{
				    return _dropTargetFolderName;
				}
			}

			/// <summary>
			/// Text setter for the drop target folder name.
			/// </summary>
			public void SetDropTargetFolderName(string value)
			{
				AbstractExpression.SetExpression(this, DropTargetFolderNamePropertyDescriptor, value);
			}

			/// <summary>
			/// Identifies the horizontal coordinate of the drop; applies to Container targets only / Ignored otherwise.
			/// </summary>
			public AbstractExpression DropTargetX
			{
				get
				{
				    return _dropTargetX;
				}
			}

			/// <summary>
			/// Text setter for the horizontal drop coordinate.
			/// </summary>
			public void SetDropTargetX(string value)
			{
				AbstractExpression.SetExpression(this, DropTargetXPropertyDescriptor, value);
			}

			/// <summary>
			/// Identifies the vertical coordinate of the drop; applies to Container targets only / Ignored otherwise.
			/// </summary>
			public AbstractExpression DropTargetY
			{
				get
				{
				    return _dropTargetY;
				}
			}

			/// <summary>
			/// Text setter for the vertical drop coordinate; like the others, it hands the text and
			/// this slot's descriptor to AbstractExpression.SetExpression.
			/// </summary>
			public void SetDropTargetY(string value)
			{
				AbstractExpression.SetExpression(this, DropTargetYPropertyDescriptor, value);
			}
#endregion IObject Interface

        }
    }
}
