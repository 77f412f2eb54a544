/*
 * Models a ForEach flow node. It holds a label, three expression slots (record list, start index,
 * maximum iterations) and a sequence of metadata children, and tells the rest of the model how to
 * find, add, remove, validate and merge them. The expression setters take the write lock, record a
 * field-change operation through static getter and setter delegates, assign the field and then
 * raise a property update, so every change runs in that order. Expression children reach their
 * slots through AddExpression and RemoveExpression, which route on the child's associated property
 * descriptor. The metadata field starts as an empty placeholder sequence and is replaced by a real
 * one on the first added child or during load.
 */
using System;
using System.Linq;
using C5;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class Nodes {
    public sealed partial class ForEach : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IForEachNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableLabel, ServiceStudio.Model.Interfaces.IObjectWithProfilerMetrics, IParent<AbstractMetadata> {
        /// <summary>
        /// Start-index expression child, or null when the slot is unset; ChildCollectionIsEmpty and
        /// GetExpression read this null directly.
        /// </summary>
        private AbstractExpression _startIndex;
        private AbstractExpression _maximum;
        private string _label;
        private AbstractExpression _recordList;
        /// <summary>
        /// Begins as the shared empty sequence; AddChild swaps it for a real sequence through
        /// Collections.Initialize, and InitializeCollectionDuringLoad rebuilds it with the
        /// requested capacity.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Cache for the Properties getter, filled on first access and reused afterwards.
        /// </summary>
        private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
		#region Add, Delete, Move, Map Members

		#region SetX (unvalidated property setters returning an undo operation)

        /// <summary>
        /// Does nothing when the same reference is passed again. Otherwise it records the change,
        /// stores the value and notifies listeners, in that order, all under the write lock.
        /// </summary>
        private void SetStartIndex(
            AbstractExpression value,
            SetReason reason) {

            if (_startIndex != value) {

                // The lock covers the record, assign and notify steps together, and the finally
                // block releases it even if a property-update handler throws.
                EnterWriteLock();
                try {
                    // The change operation is created before the field is overwritten, while
                    // _startIndexGetter still returns the previous expression.
                    Operations.CreateChangeField<ForEach, AbstractExpression>(this,
                             _startIndexGetter, _startIndexSetter, StartIndexPropertyDescriptor.PropertyCSharpType);
                    _startIndex = value;

                    // The PropertyChanged notification is raised only when SkipPropertyUpdate
                    // returns false for the new value.
                    if (!SkipPropertyUpdate(value)) {
                        OnPropertyUpdate(StartIndexPropertyMetadata);
                    }
				} finally { ExitWriteLock(); }
			}
		}

        /// <summary>
        /// Same sequence as SetStartIndex: a reference check, then under the write lock the change
        /// record, the assignment and the optional StartIndex-style notification, here for
        /// MaximumPropertyMetadata.
        /// </summary>
        private void SetMaximum(
            AbstractExpression value,
            SetReason reason) {

            if (_maximum != value) {

                EnterWriteLock();
                try {
                    Operations.CreateChangeField<ForEach, AbstractExpression>(this,
                             _maximumGetter, _maximumSetter, MaximumPropertyDescriptor.PropertyCSharpType);
                    _maximum = value;

                    if (!SkipPropertyUpdate(value)) {
                        OnPropertyUpdate(MaximumPropertyMetadata);
                    }
				} finally { ExitWriteLock(); }
			}
		}

		#endregion // SetX

		#region Y (validated properties)

		#region Label (string)
		/// <summary>
		/// Reads return the raw field; writes go through SetLabel with SetReason.PropertyChanged
		/// rather than assigning _label directly.
		/// </summary>
		public string Label {
            get { return _label; }
            set { SetLabel(value, SetReason.PropertyChanged); }
		}
		#endregion //Label

		/// <summary>
		/// Picks a caption by priority: a non-empty Label, then the record list's text, then the
		/// base name. For example, a Label of "Loop\nUsers" yields "LoopUsers" with the newline
		/// removed. With an empty Label and a record list whose text is "GetUsers.List", it yields
		/// "GetUsers.List". If a record list exists but its text is empty, the result is null and
		/// the base name is not consulted.
		/// </summary>
		public sealed override string DisplayName {
			get {
				if (!StringUtils.IsEmpty(this.Label)) {
					return StringUtils.IsEmpty(this.Label) ? null : StringUtils.RemoveNewLines(this.Label);
				}
				if (this.RecordList != null) {
					return StringUtils.IsEmpty(this.RecordList.GetText()) ? null : StringUtils.RemoveNewLines(this.RecordList.GetText());
				}
				return base.DisplayName;
			}
		}
		#endregion // Y

		#region Accept
		/// <summary>
		/// Double dispatch: the visitor's overload for ForEach is selected at compile time here.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
		#endregion // Accept

		#region CallOnEnterOfVisitor
		[System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
		#endregion // CallOnEnterOfVisitor

		#region CallOnExitOfVisitor
		[System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
		#endregion // CallOnExitOfVisitor

		#region PropertiesThatAffectDisplayName
		/// <summary>
		/// The two descriptors DisplayName reads, in the order the getter prefers them when both
		/// are set.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
			get {
				yield return RecordListPropertyDescriptor;
				yield return LabelPropertyDescriptor;
			}
		}
		#endregion // PropertiesThatAffectDisplayName

		#region Properties collection and getter
		/// <summary>
		/// Built once: the base descriptors followed by Label, RecordList, StartIndex and Maximum.
		/// ToArray stops later enumerations from re-running Concat.
		/// </summary>
		override public System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties {
			get {
				if(properties == null) {
					properties = base.Properties.Concat(
						LabelPropertyDescriptor,
						RecordListPropertyDescriptor,
						StartIndexPropertyDescriptor,
						MaximumPropertyDescriptor).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// Matches by each descriptor's Name in the same order as Properties; any unknown name
		/// falls through to the base lookup.
		/// </summary>
		override public PropertyDescriptor GetPropertyByName(string name) {
			if(name == LabelPropertyDescriptor.Name) {
				return LabelPropertyDescriptor;
			} else if(name == RecordListPropertyDescriptor.Name) {
				return RecordListPropertyDescriptor;
			} else if(name == StartIndexPropertyDescriptor.Name) {
				return StartIndexPropertyDescriptor;
			} else if(name == MaximumPropertyDescriptor.Name) {
				return MaximumPropertyDescriptor;
			} else {
				return base.GetPropertyByName(name);
			}
		}

        /// <summary>
        /// Base validation runs first, then the three expression descriptors; Label adds no
        /// messages at this level.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
            RecordListPropertyDescriptor.Validate(this, addMessage);
            StartIndexPropertyDescriptor.Validate(this, addMessage);
            MaximumPropertyDescriptor.Validate(this, addMessage);
		}
		#endregion // Properties collection and getter

		#region Collection methods
		/// <summary>
		/// For IIntermediateObject both Metadata and Links may hold such children; for
		/// IObjectWithMetadata only Links may. Any other type is passed to
		/// CheckIfTypeIsInTypesForESpaceElementSelector and the sequence yields nothing.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield return LinksCollectionMetadata;
			} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
				yield return LinksCollectionMetadata;
			} else {
				ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}			
		}
		
		/// <summary>
		/// Differs from the method above only for IIntermediateObject, where Metadata alone is
		/// yielded because Links is not a direct holder.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
			} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
				yield return LinksCollectionMetadata;
			} else {
				ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}			
		}
		#endregion // Collection methods
		#region Metadata
		/// <summary>
		/// The private setter records a field-change operation before swapping the sequence, so
		/// replacing the whole collection is tracked like any other field write.
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata {
			get => _metadata;
			private set {
				if (_metadata != value) {
					Operations.CreateChangeField<ForEach, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		// Imports ordering from the provided match.
        internal override void MergeSequencesOrder() {
			// The base collections are ordered first. The cast assumes the matched foreign object
			// is also a ForEach and throws otherwise.
			base.MergeSequencesOrder();
			var match = (ForEach)Match.ForeignObject;

			// A ChildMoved update is raised only when Metadata is not skipped for this match, is
			// not null, and MergeOrderWith reports that it changed the order.
			if (!this.Match.SkipProperty(CollectionIndex.Metadata) 
			   && Metadata != null 
			   && this.Metadata.MergeOrderWith(match.Metadata)) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
			}			
		}
		#endregion Metadata

		#region ChildCollections
		/// <summary>
		/// Lists every child slot: text resources, metadata and links, then the three
		/// single-expression slots in the same order as Expressions.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return LinksCollectionMetadata;
				yield return RecordListCollectionMetadata;
				yield return StartIndexCollectionMetadata;
				yield return MaximumCollectionMetadata;
			}
		}

		/// <summary>
		/// Metadata kinds are accepted only in the Metadata collection and expression kinds only in
		/// the three expression slots, and each must also pass IsAllowedIn for this node.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			if (collectionIndex == CollectionIndex.Metadata) {
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			} else if (collectionIndex == RecordListPropertyDescriptor.CollectionIndex) {
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			} else if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			} else if (collectionIndex == MaximumPropertyDescriptor.CollectionIndex) {
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			} else {
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

        /// <summary>
        /// Each expression slot is exposed as a sequence built from its single property;
        /// skipUnloadedObjects matters only for collections handled by the base class.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(
            CollectionIndex collectionIndex, 
            bool skipUnloadedObjects) {

            if (collectionIndex == CollectionIndex.Metadata) {
                return _metadata;
            } else if (collectionIndex == RecordListPropertyDescriptor.CollectionIndex) {
                return RecordList.ToSSSequence();
            } else if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                return StartIndex.ToSSSequence();
            } else if (collectionIndex == MaximumPropertyDescriptor.CollectionIndex) {
                return Maximum.ToSSSequence();
            } else {
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

		/// <summary>
		/// Loading expects the current metadata to be the read-only placeholder. When the feature
		/// flag allows it, the collection may instead be one whose index may contain system
		/// objects.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == CollectionIndex.Metadata) {
				if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					this._metadata.IsReadOnly.MustBeTrue();
				}
				else {
					(this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				// An empty collection is simply replaced by a fresh sequence of the requested
				// capacity.
				if (this._metadata.IsEmpty()) {
					this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				} else {
					// If there are system objects we must have preserved them.
					this._metadata.All(x => x.FromSystemStructure).MustBeTrue();
					var previousSSSequence = this._metadata;
					this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousSSSequence.Count);
					this._metadata.AddAll(previousSSSequence);
				}
			} else {
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
		}

		/// <summary>
		/// Metadata emptiness comes from the sequence; each expression slot counts as empty exactly
		/// when its field is null.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == CollectionIndex.Metadata) {
				return Metadata.IsEmpty();
			} else if (collectionIndex == RecordListPropertyDescriptor.CollectionIndex) {
				return RecordList == null;
			} else if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
				return StartIndex == null;
			} else if (collectionIndex == MaximumPropertyDescriptor.CollectionIndex) {
				return Maximum == null;
			} else {
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

        /// <summary>
        /// The add runs inside DoModelChangeAffectingScopeCaches so scope caches see the change.
        /// Collections.Initialize turns the placeholder into a real sequence first. AndCheckResult
        /// asserts the add succeeded, and the added hook and ChildCreated update are raised only
        /// after the change has run.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
			this.OwnerESpace.DoModelChangeAffectingScopeCaches(
				isLazyLoading,
				() => { 
					Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
					this.Metadata.Add(child).AndCheckResult();
				}
			);
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

        /// <summary>
        /// The index is looked up and checked before removal so it can still be passed to
        /// OnAfterChildRemoved. Here the collection update is raised before the removed hook, the
        /// opposite order to AddChild.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();

			this.OwnerESpace.DoModelChangeAffectingScopeCaches(
				false, 
				() => Metadata.RemoveAt(indexInParent)
			);
			
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

        /// <summary>
        /// Passes a child's change upward as a ChildUpdated event on the Metadata collection,
        /// carrying the original change metadata, owner and tracking flag, then runs the
        /// child-updated hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(
            AbstractMetadata child, 
            Metadata originalChangeMetadata, 
            AbstractObject originalChangeMetadataOwner,
            bool ignoreChangeTracking) {

			OnCollectionUpdate(
				MetadataCollectionMetadata, 
				UpdateReason.ChildUpdated, 
				originalChangeMetadata, 
				originalChangeMetadataOwner, 
				ignoreChangeTracking);

			OnAfterChildUpdated(child);
		}

        /// <summary>
        /// Every metadata child belongs to the single Metadata collection, whatever the child is.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
			return Metadata;
		}

		/// <summary>
		/// Only metadata kinds are mapped here; every other kind is resolved by the base class.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind is AbstractMetadataKind) {
				return MetadataCollectionMetadata;
			} else {
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}
		#endregion ChildCollections

        /// <summary>
        /// Read-only view of the record-list expression; changes arrive through
        /// SetRecordList(string) or AddExpression.
        /// </summary>
        public             AbstractExpression RecordList  => _recordList;

        /// <summary>
        /// The text is handed to AbstractExpression.SetExpression together with the record-list
        /// descriptor, which is how that helper knows which slot to fill.
        /// </summary>
        public void SetRecordList(string value) => AbstractExpression.SetExpression(this, RecordListPropertyDescriptor, value);

        public             AbstractExpression StartIndex  => _startIndex;

        /// <summary>
        /// Same helper as SetRecordList, bound to the start-index descriptor.
        /// </summary>
        public void SetStartIndex(string value) => AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, value);

        public             AbstractExpression Maximum  => _maximum;

        /// <summary>
        /// Same helper again, bound to the maximum-iterations descriptor.
        /// </summary>
        public void SetMaximum(string value) => AbstractExpression.SetExpression(this, MaximumPropertyDescriptor, value);

        #region Expressions

        /// <summary>
        /// The three expression slots, in the same order used by ChildCollections.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
            get {

                yield return RecordListCollectionMetadata;
                yield return StartIndexCollectionMetadata;
                yield return MaximumCollectionMetadata;
            }
        }

        /// <summary>
        /// Maps a collection index to the matching expression field, which may be null; other
        /// indices go to the base class.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {

            if (expressionIndex == RecordListPropertyDescriptor.CollectionIndex) {
                return RecordList;
            } else if (expressionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                return StartIndex;
            } else if (expressionIndex == MaximumPropertyDescriptor.CollectionIndex) {
                return Maximum;
            }
            else {
                return base.GetExpression(expressionIndex);
            }
        }

        /// <summary>
        /// Routes the child by the descriptor of its associated property. MustNotBeSet asserts the
        /// slot is empty, so a second expression cannot silently replace the first. The setter
        /// records the change before the added hook runs.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child) {

            var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;

            if (propertyDescriptor == RecordListPropertyDescriptor) {
                RecordList.MustNotBeSet();
                SetRecordList(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else if (propertyDescriptor == StartIndexPropertyDescriptor) {
                StartIndex.MustNotBeSet();
                SetStartIndex(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else if (propertyDescriptor == MaximumPropertyDescriptor) {
                Maximum.MustNotBeSet();
                SetMaximum(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else {
                base.AddExpression(child);
            }
        }

        /// <summary>
        /// Clears the slot through the tracked setter after asserting it holds an expression; no
        /// child-removed hook is raised on this path.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child) {

            var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;

            if (propertyDescriptor == RecordListPropertyDescriptor) {
                RecordList.MustBeSet();
                SetRecordList(null, SetReason.PropertyChanged);
            }
            else if (propertyDescriptor == StartIndexPropertyDescriptor) {
                StartIndex.MustBeSet();
                SetStartIndex(null, SetReason.PropertyChanged);
            }
            else if (propertyDescriptor == MaximumPropertyDescriptor) {
                Maximum.MustBeSet();
                SetMaximum(null, SetReason.PropertyChanged);
            }
            else {
                base.RemoveExpression(child);
            }
        }

        /// <summary>
        /// Gives the collection metadata that matches the child's associated property, so callers
        /// can report updates on the correct slot.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {

            var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;

            if (propertyDescriptor == RecordListPropertyDescriptor) {
                return RecordListCollectionMetadata;
            }
            else if (propertyDescriptor == StartIndexPropertyDescriptor) {
                return StartIndexCollectionMetadata;
            }
            else if (propertyDescriptor == MaximumPropertyDescriptor) {
                return MaximumCollectionMetadata;
            }
            else {
                return base.GetExpressionCollectionId(child);
            }
        }

        /// <summary>
        /// The record list must evaluate to a list type, and start index and maximum must each
        /// evaluate to an integer.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {

            var propertyDescriptor = exprProperty.AsPropertyDescriptor;

            if (propertyDescriptor == RecordListPropertyDescriptor) {
                return new RequiredTypes(OwnerESpace, TypeKind.List);
            }
            if (propertyDescriptor == StartIndexPropertyDescriptor) {
                return new RequiredTypes(OwnerESpace, TypeKind.Integer);
            }
            if (propertyDescriptor == MaximumPropertyDescriptor) {
                return new RequiredTypes(OwnerESpace, TypeKind.Integer);
            }
            else {
                return base.GetRequiredExpressionTypes(exprProperty);
            }
        }

        /// <summary>
        /// Only the record list gets mandatory-value messages here; start index and maximum are
        /// left to the base rule.
        /// </summary>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {

            if (exprProperty.AsPropertyDescriptor == RecordListPropertyDescriptor) {
                RecordListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
            }
            else {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }

        #endregion //Expressions
        #endregion // Payload

		#region Initializations
		#region Payload Initialization
		#region PropertyMetadata

		#region Label PropertyMetadata
		
		/// <summary>
		/// Static delegates let CreateChangeField read and write the raw field directly, bypassing
		/// the Label property and its notifications.
		/// </summary>
		private static readonly Func<ForEach, string>   _labelGetter  = obj => obj._label;

		private static readonly Action<ForEach, string> _labelSetter  = (obj, val) => obj._label = val;

		/// <summary>
		/// Name and serialized name are both "Label"; the positional flags are interpreted by
		/// PropertyMetadata.
		/// </summary>
		public static  PropertyMetadata LabelPropertyMetadata { get; }
			= new PropertyMetadata("Label", "Label", true, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
		#endregion //Label PropertyMetadata
		#region RecordList PropertyMetadata
        public static PropertyMetadata RecordListPropertyMetadata { get; }
            = new PropertyMetadata("RecordList", "RecordList", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion //RecordList PropertyMetadata
		#region StartIndex PropertyMetadata
        public static PropertyMetadata StartIndexPropertyMetadata { get; }
            = new PropertyMetadata("StartIndex", "StartIndex", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion //StartIndex PropertyMetadata
		#region Maximum PropertyMetadata
        /// <summary>
        /// The second name is "MaximumIterations", matching the name given to
        /// MaximumCollectionMetadata rather than the C# property name.
        /// </summary>
        public static PropertyMetadata MaximumPropertyMetadata { get; }
            = new PropertyMetadata("Maximum", "MaximumIterations", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion //Maximum PropertyMetadata
		#endregion // PropertyMetadata

		#region Metadata Initialization
		#region Sequence
		/// <summary>
		/// Direct field access for the Metadata setter's change record, in the same form as the
		/// expression getters below.
		/// </summary>
		private static readonly Func<ForEach, ISSSequence<AbstractMetadata>>    _metadataGetter  = obj => obj._metadata;

		private static readonly Action<ForEach, ISSSequence<AbstractMetadata>>  _metadataSetter  = (obj, val) => obj._metadata = val;
		#endregion Sequence

		#region Collection Metadata
		/// <summary>
		/// Describes the Metadata collection, whose allowed child kind is AbstractMetadataKind.
		/// </summary>
		public static CollectionMetadata MetadataCollectionMetadata { get; }
			= new CollectionMetadata(CollectionIndex.Metadata, null
				, false, false, true, false, false
				, false, false, null, "All"
				, false, typeof(ServiceStudio.Model.AbstractMetadataKind), false,
				true
				, false
				, false
				, true
				, false
				, false
				, false);

		#endregion // Collection Metadata
		#endregion // Metadata Initialization
		#region Expressions Initialization

		#region Getters and Setters
        /// <summary>
        /// Record-list field accessors. No public setter uses them in this file, but they follow
        /// the same form as the start-index and maximum pairs passed to CreateChangeField.
        /// </summary>
        private static readonly Func<ForEach, AbstractExpression>    _recordListGetter  = obj => obj._recordList;

        private static readonly Action<ForEach, AbstractExpression>  _recordListSetter  = (obj, val) => obj._recordList = val;

        private static readonly Func<ForEach, AbstractExpression>    _startIndexGetter  = obj => obj._startIndex;

        private static readonly Action<ForEach, AbstractExpression>  _startIndexSetter  = (obj, val) => obj._startIndex = val;

        private static readonly Func<ForEach, AbstractExpression>    _maximumGetter  = obj => obj._maximum;

        private static readonly Action<ForEach, AbstractExpression>  _maximumSetter  = (obj, val) => obj._maximum = val;

		#endregion // Getters and Setters

		#region Collection Metadata
        /// <summary>
        /// Slot for the record-list expression, limited to AbstractExpressionKind children; the
        /// same shape repeats for StartIndex and Maximum.
        /// </summary>
        public static CollectionMetadata RecordListCollectionMetadata { get; }
            = new CollectionMetadata(CollectionIndex.RecordList, "RecordList"
            , false, false, false, true, false
            , false, false, null, null
            , false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false,
            false
            , false
            , false
            , false
            , false
            , false
            , false);
        public static CollectionMetadata StartIndexCollectionMetadata { get; }
            = new CollectionMetadata(CollectionIndex.StartIndex, "StartIndex"
            , false, false, false, true, false
            , false, false, null, null
            , false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false,
            false
            , false
            , false
            , false
            , false
            , false
            , false);
        public static CollectionMetadata MaximumCollectionMetadata { get; }
            = new CollectionMetadata(CollectionIndex.Maximum, "MaximumIterations"
            , false, false, false, true, false
            , false, false, null, null
            , false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false,
            false
            , false
            , false
            , false
            , false
            , false
            , false);
		#endregion // Collection Metadata
		#endregion // Expressions Initialization
		#region Payload Descriptors Initialization
		#region Y descriptors
		
		/// <summary>
		/// The descriptor reads and writes through the Label property, so edits made through it
		/// also go through SetLabel.
		/// </summary>
		public static readonly PropertyDescriptor LabelPropertyDescriptor = new StringPropertyDescriptor<ForEach>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Label, "Label", "Label", null, null,
			false, false, false, true, true, true, false, (obj) => null),
			obj => LabelPropertyMetadata, obj => obj.Label, (obj, val) => obj.Label = val, false);

        /// <summary>
        /// The expression descriptors pass null for the two delegate slots after the getter and
        /// carry their collection index and metadata, which AddExpression and the lookups compare
        /// against.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<ForEach> RecordListPropertyDescriptor = new ExpressionPropertyDescriptor<ForEach>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "RecordList", "Record List", null, null,
		false, false, false, true, true, false, false, (obj) => null),
            obj => RecordListPropertyMetadata, obj => obj.RecordList, null, null, CollectionIndex.RecordList, RecordListPropertyMetadata, false);
        public static readonly ExpressionPropertyDescriptor<ForEach> StartIndexPropertyDescriptor = new ExpressionPropertyDescriptor<ForEach>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "StartIndex", "Start Index", null, null,
		false, false, false, true, true, true, false, (obj) => null),
            obj => StartIndexPropertyMetadata, obj => obj.StartIndex, null, null, CollectionIndex.StartIndex, StartIndexPropertyMetadata, false);
        public static readonly ExpressionPropertyDescriptor<ForEach> MaximumPropertyDescriptor = new ExpressionPropertyDescriptor<ForEach>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Maximum", "Maximum Iterations", null, null,
		false, false, false, true, true, true, false, (obj) => null),
            obj => MaximumPropertyMetadata, obj => obj.Maximum, null, null, CollectionIndex.Maximum, MaximumPropertyMetadata, false);
		#endregion // - descriptors
		#endregion // Payload Descriptors Initialization
		#endregion // Payload Initialization
		#region Constructors
		/// <summary>
		/// These typed constructors only cast the parent and delegate to the
		/// IParent&lt;AbstractNode&gt; overload.
		/// </summary>
		public ForEach(AbstractEntity parent) : this((IParent<AbstractNode>) parent) { }
		public ForEach(AbstractFlow parent) : this((IParent<AbstractNode>) parent) { }
		public ForEach(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>) parent) { }
		/// <summary>
		/// Resets metadata to the empty placeholder, then runs OnAfterInit while holding the write
		/// lock.
		/// </summary>
		public ForEach(IParent<AbstractNode> parent) : base(parent) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
				OnAfterInit();
			} finally { ExitWriteLock(); }
		}
		/// <summary>
		/// The key-only path neither takes the lock nor calls OnAfterInit.
		/// </summary>
		private ForEach(ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
		}
		/// <summary>
		/// Same initialization as the parent-only constructor, but with an explicit key passed to
		/// the base.
		/// </summary>
		[ModelAPIConstructor]
		internal ForEach(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
				OnAfterInit();
			} finally { ExitWriteLock(); }
		}
		#endregion // Constructors
		#endregion // Initializations
	}
	}
}
