/*
 * Models an assert test node: an abstract base holds a free-text label and an ordered collection
 * of metadata children, and a sealed subclass adds one Boolean condition expression. Label and
 * condition changes take the write lock, record an undo field change through getter and setter
 * delegates built once in static constructors, then raise a property update. The metadata sequence
 * starts as a shared empty sequence and is replaced by a sequence owned by the node when children
 * are first added or loaded. The same metadata objects drive binary undo serialization, XML save
 * and load, merge and property descriptors.
 */
#pragma warning disable 618

namespace ServiceStudio.Model
{
	using ServiceStudio;
	using ServiceStudio.Commands;
	using ServiceStudio.Common;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model;
	using ServiceStudio.Verify;
	using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Merge;
	using ServiceStudio.CopyPaste;
	using ServiceStudio.Import;
    using ServiceStudio.DragDrop;
    using ServiceStudio.UserSettings;
    using ServiceStudio.Expressions;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using C5;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
	
	public static partial class TestNodes {

		public abstract partial class AbstractAssert : AbstractNode, IBreakpointable, IParent<AbstractMetadata>, IObjectWithWritableLabel {
			/// <summary>
			/// Per-instance cache, filled on the first read of Properties; later reads return the
			/// same array.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// These three lists are static, so one copy serves every AbstractAssert-derived
			/// instance once it has been built.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			private string _label;
			/// <summary>
			/// The initial empty sequence is read-only; InitializeCollectionDuringLoad and AddChild
			/// swap in an owned sequence before any child is stored.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			/// <summary>
			/// Raw field accessors given to Operations.CreateChangeField, so the undo record reads
			/// and restores the field directly, without SetLabel's normalization, locking or update
			/// events.
			/// </summary>
			private static readonly Func<AbstractAssert, string> _labelGetter;
			private static readonly Func<AbstractAssert, ISSSequence<AbstractMetadata>> _metadataGetter;
			private static readonly Action<AbstractAssert, string> _labelSetter;
			private static readonly Action<AbstractAssert, ISSSequence<AbstractMetadata>> _metadataSetter;
			public static readonly PropertyMetadata LabelPropertyMetadata;
			public static readonly CollectionMetadata MetadataCollectionMetadata;
			public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractAssert> LabelPropertyDescriptor;

			/// <summary>
			/// Each concrete subclass returns its own kind; AbstractNodeKind forwards to it, so
			/// base node code sees the assert kind.
			/// </summary>
			public abstract AbstractAssertKind AbstractAssertKind { get; }

			public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractAssertKind; } }

			private void SetLabel(string value, SetReason reason) {
                // The value is normalized before the comparison, so the stored value and the
                // equality check both use the normalized form.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_label != value) {
					// The lock, undo record and event happen only when the normalized value
					// differs from the stored one.
					EnterWriteLock();
					try {
						// Recorded before the field is overwritten, so the undo entry captures the
						// old label through _labelGetter.
						Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
						_label = value;
						// Raised after the new value is stored and while the lock is still held,
						// so listeners read the updated label.
						OnPropertyUpdate(LabelPropertyMetadata);
					} finally {
						// Released in finally, so an exception from recording or from a listener
						// does not leave the node locked.
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Every write goes through SetLabel; the getter returns the stored normalized value,
			/// which can be null.
			/// </summary>
			public string Label {
				get { return _label; }
				set { SetLabel(value, SetReason.PropertyChanged); }
			}

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                            LabelPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Matches the label name first and defers every other name to the base lookup.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if (name == LabelPropertyDescriptor.Name) return LabelPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

			/// <summary>
			/// Swapped only when the reference changes, with an undo field change recorded first;
			/// no event is raised here, so callers such as AddChild raise the collection update
			/// themselves.
			/// </summary>
			public ISSSequence<AbstractMetadata> Metadata { get { return _metadata; } private set { if(!Object.ReferenceEquals(_metadata, value)) { Operations.CreateChangeField(this, _metadataGetter, _metadataSetter); _metadata = value; } } }

            /// <summary>
            /// Runs after the base sequences are reordered and aligns metadata child order with the
            /// merge match's foreign object; ChildMoved is raised only when MergeOrderWith reports
            /// that the order changed.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                AbstractAssert foreignMatch = (AbstractAssert) Match.ForeignObject;
                if (!Match.SkipProperty(CollectionIndex.Metadata)) {
                    if (this.Metadata != null && this.Metadata.MergeOrderWith(foreignMatch.Metadata)) OnCollectionUpdate(TestNodes.AbstractAssert.MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// The metadata index accepts only metadata kinds that also allow this node as a
            /// parent; other indexes go to the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == CollectionIndex.Metadata) return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the field itself, which may still be the shared empty sequence;
            /// skipUnloadedObjects plays no part for metadata.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.Metadata) return _metadata; else return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

			/// <summary>
			/// Called during load with capacity as the expected child count. The debug checks
			/// require the sequence to be read-only, or, when the feature flag makes collections
			/// with system objects writable, an index that may contain system objects.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
				if (collectionIndex == CollectionIndex.Metadata) {
					if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
					} else {
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
					}
					if (_metadata.IsEmpty()) {
						// Nothing to keep, so a fresh owned sequence sized to the loaded count is
						// enough.
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					} else {
						// Existing items must all come from the system structure; they are copied
						// first into a larger sequence, e.g. 2 system items and capacity 5 give
						// capacity 7, and loaded children follow them.
						DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
						ISSSequence<AbstractMetadata> sysMetadata = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + sysMetadata.Count);
                        _metadata.AddAll(sysMetadata);
					}
					// Returning here keeps the base from also handling the metadata index.
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				if (collectionIndex == CollectionIndex.Metadata) return this.Metadata.IsEmpty();
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Collections.Initialize makes the sequence owned before the append, and both run
			/// inside DoModelChangeAffectingScopeCaches so scope caches see the change;
			/// AndCheckResult asserts the add succeeded. The child-added hook runs before the
			/// collection update event.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata, null);
					this.Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
				// The index is taken before removal because OnAfterChildRemoved needs the child's
				// former position; AndCheckResult asserts the child was found.
				int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					this.Metadata.RemoveAt(indexInParent);
				});
				// On removal the collection event fires before the hook, the reverse of AddChild's
				// order.
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// A change inside a metadata child is reported as an update of the Metadata
			/// collection, passing on the original metadata and owner so listeners can trace where
			/// it began.
			/// </summary>
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// All metadata children live in one collection, so the child argument is not
			/// consulted.
			/// </summary>
			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
				return this.Metadata;
			}

			/// <summary>
			/// Maps any metadata kind to the Metadata collection; other kinds go to the base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}

			// ** Static Constructor
			static AbstractAssert() {
				// Runs once per type, before any instance exists. The descriptor's get and set
				// delegates go through the Label property, so property-grid edits are normalized,
				// locked and recorded, unlike the raw _labelGetter and _labelSetter.
				_labelGetter = (obj) => obj._label;
				_labelSetter = (obj, val) => { obj._label = val; };
				LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_metadataGetter = (obj) => obj._metadata;
				_metadataSetter = (obj, val) => { obj._metadata = val; };
				// Declares the Metadata collection with AbstractMetadataKind as its child kind;
				// AcceptsKindInCollection uses the same kind test.
				MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
				Func<AbstractAssert, string> labelGet = (obj) => obj.Label;
				Action<AbstractAssert, string> labelSet = (obj, val) => { obj.Label = val; };
                LabelPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractAssert>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, (obj_) => { return null; }),
                    (_) => LabelPropertyMetadata, 
                    labelGet, labelSet, false);
			}

            // ** Constructors **

            protected AbstractAssert(AbstractEntity parent) : this((IParent<AbstractNode>) parent) {}
            /// <summary>
            /// The typed parent overloads cast to IParent&lt;AbstractNode&gt;, so all parent-based
            /// construction runs through one constructor.
            /// </summary>
            protected AbstractAssert(AbstractFlow parent) : this((IParent<AbstractNode>) parent) {}
            protected AbstractAssert(global::ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>) parent) {}
            /// <summary>
            /// Starts with the empty metadata sequence; the label stays null until set.
            /// </summary>
            protected AbstractAssert(IParent<AbstractNode> parent) : base(parent) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                } finally {
                    ExitWriteLock();
                }
            }

			/// <summary>
			/// Key-only construction sets the empty metadata sequence and takes no lock.
			/// </summary>
			protected AbstractAssert(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Same initialization as the parent-only constructor, with an explicit object key
			/// passed to the base.
			/// </summary>
			protected internal AbstractAssert(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                } finally {
                    ExitWriteLock();
                }
			}

            /// <summary>
            /// Undo deserialization reads the label and then the metadata, the order Serialize
            /// writes them after the base data.
            /// </summary>
            protected AbstractAssert(IUndoDeserializer reader) : base(reader) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _label);
                reader.Read(out _metadata);
                // A null read is replaced with the empty sequence, so later IsEmpty and Count
                // calls need no null check.
                if(_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

			/// <summary>
			/// Each field is written only when the writer's ShouldSerialize accepts its metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(LabelPropertyMetadata)) writer.Write(_label);
				if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				// XML load writes the field directly, bypassing SetLabel, so loading records no
				// undo change and raises no update.
				_label = loader.GetString(LabelPropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				// The attribute is emitted only when the saver accepts the label for this object.
				if(saver.ShouldSave(this, LabelPropertyMetadata)) saver.AddAttribute(LabelPropertyMetadata, _label);
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				// Metadata children are loaded into the Metadata index only when the loader
				// accepts that collection.
				if(loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
			}

			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				// The current count goes with the sequence when metadata children are saved.
				if(saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
			}

			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				// After a merge, raises the label update only when the merge actually set the
				// label.
				if(wasSet(LabelPropertyMetadata)) OnPropertyUpdate(LabelPropertyMetadata);
			}

			/// <summary>
			/// Unless the match skips the label, the foreign label is copied through SetLabel,
			/// which records undo and raises the update; a skipped label goes into
			/// skippedProperties for the caller.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
                AbstractAssert foreignMatch = (AbstractAssert) Match.ForeignObject;
				if (Match.SkipProperty(LabelPropertyMetadata)) {
					skippedProperties.Add(LabelPropertyMetadata);
				} else {
					SetLabel(foreignMatch.Label, SetReason.Merge);
				}
			}

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                // Runs before the base refresh: a label that was set and only repeats the default
                // name is cleared.
                if(wasSet(LabelPropertyMetadata)) ((IObjectWithWritableLabel) this).CleanDefaultLabel();
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            void IObjectWithWritableLabel.CleanDefaultLabel() {
                // Compares with base.DisplayName, the non-overridden name, not Assert's
                // condition-based one. Example: label "Assert1" and base name "Assert1" set the
                // label to null.
                if(Label == base.DisplayName) Label = null;
            }

            PropertyDescriptors.PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor {
                get { return LabelPropertyDescriptor; }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    // Built once and shared; Metadata shows in the property list through a
                    // ChildrenWrapperPropertyDescriptor.
                    if (specificProperties == null) specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                        LabelPropertyDescriptor,
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                    return specificProperties;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    // Locking on the type makes concurrent first reads build a single list:
                    // inherited entries, then specific ones, then reordered by
                    // CustomizePropertiesOrder.
                    lock(typeof(AbstractAssert)) {
                        if (inheritedProperties == null) inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                        if (propertyCollection == null) {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Reports ElementsMetadata usage, with no descriptor, when any metadata child's
                // kind has no model feature or a feature other than ElementsMetadata; children
                // whose kind feature is ElementsMetadata do not trigger it.
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

		public sealed partial class Assert : AbstractAssert {
			/// <summary>
			/// Assert's own descriptor cache, separate from the base class field of the same name.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// Null until a condition expression is added through AddExpression.
			/// </summary>
			private AbstractExpression _condition;
			private static readonly Func<Assert, AbstractExpression> _conditionGetter;
			private static readonly Action<Assert, AbstractExpression> _conditionSetter;
			public static readonly PropertyMetadata ConditionPropertyMetadata;
			public static readonly CollectionMetadata ConditionCollectionMetadata;
			public static readonly ExpressionPropertyDescriptor<Assert> ConditionPropertyDescriptor;

			public sealed override AbstractAssertKind AbstractAssertKind { get { return AbstractAssertKind<Kind>.Instance; } }

			/// <summary>
			/// Compares by reference; SkipPropertyUpdate can suppress the update event for some
			/// values, while the undo change is always recorded.
			/// </summary>
			private void SetCondition(AbstractExpression value, SetReason reason) {
				if (!Object.ReferenceEquals(_condition, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
						_condition = value;
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(ConditionPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Chooses a non-empty label with newlines removed, else "Assert " plus the condition
            /// text, else the base name. Example: no label and condition text "x &gt; 0" give
            /// "Assert x &gt; 0"; empty condition text gives "Assert ".
            /// </summary>
            public sealed override string DisplayName {
                get {
                    if (!StringUtils.IsEmpty(this.Label)) {
                        return (!StringUtils.IsEmpty(this.Label)) ? this.Label.RemoveNewLines() : null;
                    } else if (this.Condition != null) {
                        return "Assert " + ((!StringUtils.IsEmpty(this.Condition.GetText())) ? this.Condition.GetText().RemoveNewLines() : null);
                    } else {
                        return base.DisplayName;
                    }
                }
            }
            /// <summary>
            /// Double dispatch: each visitor call goes to the overload for the concrete Assert
            /// type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Lists the condition and the label because DisplayName reads both.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName {
                get {
                    yield return ConditionPropertyDescriptor;
                    yield return AbstractAssert.LabelPropertyDescriptor;
                }
            }

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                            ConditionPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if(name == ConditionPropertyDescriptor.Name) return ConditionPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                // The condition descriptor adds its own messages after the base validation.
                ConditionPropertyDescriptor.Validate(this, addMessage);
            }

            [System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// IIntermediateObject children may sit in the metadata or links collections;
				// IObjectWithMetadata only in links. Any other type goes to
				// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
				if(typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractAssert.MetadataCollectionMetadata;
                    yield return Assert.LinksCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return Assert.LinksCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

            [System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// Direct children only, so IIntermediateObject yields just the metadata collection
				// here.
				if(typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractAssert.MetadataCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return Assert.LinksCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

            /// <summary>
            /// Text resources, metadata, links and condition, in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return TextResourcesCollectionMetadata;
                    yield return AbstractAssert.MetadataCollectionMetadata;
                    yield return Assert.LinksCollectionMetadata;
					yield return ConditionCollectionMetadata;
				}
			}

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                // The condition slot accepts only expression kinds that allow this node as a
                // parent.
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex) return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                // The single condition is wrapped as a sequence so collection-based callers can
                // treat it like the other child collections.
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(Condition);
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				// Empty means no condition expression is attached.
				if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex) return Condition == null;
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Read-only; the value changes only through SetCondition or expression add and remove.
			/// </summary>
			public AbstractExpression Condition { get { return _condition; } }

			/// <summary>
			/// Sets the condition from text through AbstractExpression.SetExpression with the
			/// condition descriptor.
			/// </summary>
			public void SetCondition(string value) { AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value); }

			public sealed override IEnumerable<CollectionMetadata> Expressions {
				get {
					yield return ConditionCollectionMetadata;
				}
			}

			public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
				if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex) return Condition;
				return base.GetExpression(expressionIndex);
			}

			/// <summary>
			/// The condition slot holds at most one expression: the debug check requires it to be
			/// empty before the child is stored and the child-added hook runs.
			/// </summary>
			protected sealed override void AddExpression(AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(Condition);
					SetCondition(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
				} else {
					base.AddExpression(child);
				}
			}

			/// <summary>
			/// Clears the slot after a debug check that it was set; other expressions go to the
			/// base.
			/// </summary>
			protected sealed override void RemoveExpression(AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) {
					DebugExtensions.MustBeSet(Condition);
					SetCondition(null, SetReason.PropertyChanged);
				} else {
					base.RemoveExpression(child);
				}
			}

			/// <summary>
			/// Maps the condition expression to its collection metadata; others go to the base.
			/// </summary>
			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) return ConditionCollectionMetadata;
				return base.GetExpressionCollectionId(child);
			}

			public sealed override RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
				// The condition must evaluate to a Boolean in the owning eSpace.
				if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) return new RequiredTypes(OwnerESpace, TypeKind.Boolean);
				return base.GetRequiredExpressionTypes(exprProperty);
			}

			public sealed override void ValidateMandatoryOfExpression(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
				// Mandatory-value messages for the condition come from its descriptor; other
				// expressions go to the base.
				if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}

			// ** Static Constructor
			static Assert() {
				// Runs once per type. The condition descriptor has no setter delegate, so
				// condition edits go through expression add and remove rather than direct
				// assignment.
				ConditionPropertyMetadata = new PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_conditionGetter = (obj) => obj._condition;
				_conditionSetter = (obj, val) => { obj._condition = val; };
				ConditionCollectionMetadata = new CollectionMetadata(CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				Func<Assert, AbstractExpression> conditionGet = (obj) => obj.Condition;
				ConditionPropertyDescriptor = new global::ServiceStudio.Model.ExpressionPropertyDescriptor<Assert>(
					new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", "ServiceStudio.Framework/Images/Expression.ico", null, false, false, false, true, true, false, false, (obj_) => { return null; }),
					(_) => ConditionPropertyMetadata, 
					conditionGet, null, null, CollectionIndex.Condition, ConditionPropertyMetadata, false);
			}

			/// <summary>
			/// Public entry points for each supported parent kind, each reaching the shared base
			/// parent constructor.
			/// </summary>
			public Assert(AbstractEntity parent) : this((IParent<AbstractNode>) parent) {}
			public Assert(AbstractFlow parent) : this((IParent<AbstractNode>) parent) {}
			public Assert(global::ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>) parent) {}
		}
	}
}

#pragma warning restore 618
