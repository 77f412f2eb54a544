/*
 * Defines the Validate script node's own data: a text Label, a Boolean Condition expression and a
 * sequence of metadata children, along with the static metadata and descriptors the framework uses
 * to read, write, undo, serialize and merge them. The static constructor builds the field getters
 * and setters for undo first, then the property and collection metadata, then the descriptors that
 * depend on them. Metadata children arrive through the explicit IParent members or through
 * collection load. The condition is set as an expression through AbstractExpression.SetExpression
 * and the Add/RemoveExpression overrides. The label, condition and metadata are persisted as
 * binary data for undo, as XML attributes and as XML child elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using Action = System.Action;
using AbstractExpression = ServiceStudio.Expressions.AbstractExpression;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		public sealed partial class Validate : AbstractNode, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
		{
			/// <summary>
			/// Starts as the shared empty sequence and is replaced by an owned sequence when
			/// children are loaded or added; every constructor resets it to the same placeholder.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			private AbstractExpression _condition;
			/// <summary>
			/// These direct field accessors skip the public properties and are handed to undo
			/// operations so that a recorded change can read and restore the raw field.
			/// </summary>
			private static readonly Func<Validate, string> _labelGetter;
			private static readonly Func<Validate, ISSSequence<AbstractMetadata>> _metadataGetter;
			private static readonly Func<Validate, AbstractExpression> _conditionGetter;
			private static readonly Action<Validate, string> _labelSetter;
			private static readonly Action<Validate, ISSSequence<AbstractMetadata>> _metadataSetter;
			private static readonly Action<Validate, AbstractExpression> _conditionSetter;
			public static readonly PropertyMetadata LabelPropertyMetadata;
			public static readonly PropertyMetadata ConditionPropertyMetadata;
			public static readonly Model.CollectionMetadata MetadataCollectionMetadata;
			public static readonly Model.CollectionMetadata ConditionCollectionMetadata;
			public static readonly StringPropertyDescriptor<Validate> LabelPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<Validate> ConditionPropertyDescriptor;
			/// <summary>
			/// These are lazily built and shared by all Validate instances; PropertyCollection
			/// fills them under a lock on the type.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// As an iterator, none of these type checks run until the result is enumerated; an
			/// unmatched type yields nothing after CheckIfTypeIsInTypesForESpaceElementSelector has
			/// been called.
			/// </summary>
			[DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
				}
				else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			}
			/// <summary>
			/// Metadata
			/// </summary>
			public ISSSequence<AbstractMetadata> Metadata
			{
				get
				{
					return _metadata;
				}
				private set
				{
					// A reference check, so assigning the same sequence instance records no undo
					// step, while assigning a different but equal sequence does.
					if (!ReferenceEquals(_metadata, value))
					{
						// The undo record is created before the field changes, so it can capture
						// the old sequence through _metadataGetter.
						Undo.Operations.CreateChangeField((Validate)this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}
			/// <summary>
			/// Reorders the local metadata to follow the matched foreign node's order unless the
			/// merge skips that collection or there is no sequence; a ChildMoved update is raised
			/// only when MergeOrderWith returns true.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				var match = (Validate)Match.ForeignObject;
				if (Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex))
				{
					return;
				}
				if (Metadata == null)
				{
					return;
				}
				if (Metadata.MergeOrderWith(match.Metadata))
				{
					base.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
				}
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// Yields the text resources, metadata, links and condition collections in that
					// order to anyone walking the children.
					yield return TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return ConditionCollectionMetadata;
				}
			}
			/// <summary>
			/// Metadata kinds and expression kinds are accepted only in their own collections, and
			/// only if the kind also allows this node as its parent; other indices fall back to the
			/// base rules.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
				{
					return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
				}
				else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
				{
					return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
				{
					return _metadata;
				}
				else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
				{
					// The condition has no stored collection, so it is presented through
					// Collections.ToSSSequence, unlike metadata, whose stored field is returned as
					// is.
					return Collections.ToSSSequence(Condition);
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
				{
					// With the feature off, the field must still be read-only (the empty
					// placeholder); with it on, a writable sequence is also allowed when the
					// collection may hold system objects.
					if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
					}
					else
					{
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					// An empty collection simply gets a fresh sequence sized for the incoming
					// children.
					if (Collections.IsEmpty<AbstractMetadata>(_metadata))
					{
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					}
					else
					{
						// Any entries already present must be system-structure objects; they are
						// copied to the front of a larger sequence, for example 2 existing entries
						// plus a load capacity of 5 give capacity 7, and loaded children follow
						// them.
						DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
						var metadataTemp = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + metadataTemp.Count);
						_metadata.AddAll(metadataTemp);
					}
					// Returning stops the base from also initializing this index.
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
				{
					return Collections.IsEmpty<AbstractMetadata>(Metadata);
				}
				else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
				{
					// The condition counts as an empty collection exactly when no expression is
					// set.
					return Condition == null;
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				// The add runs inside DoModelChangeAffectingScopeCaches, and the isLazyLoading
				// flag is forwarded.
				OwnerESpace.DoModelChangeAffectingScopeCaches(
					isLazyLoading,
					() =>
					{
						// Initialize turns the placeholder into an owned sequence; because the
						// result goes through the private setter, an undo step is recorded only if
						// a different instance comes back.
						Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
						Metadata.Add(child).AndCheckResult();
					});
				// The after-added hook runs before the collection update is raised, the reverse of
				// RemoveChild's order.
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
			}

			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is taken before removal so that OnAfterChildRemoved can still be told
				// where the child sat.
				var indexInParent = Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(
					isLazyLoading: false,
					() => Metadata.RemoveAt(indexInParent));
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Forwards the child's change as a ChildUpdated collection update, passing on the
			/// original change metadata and tracking flag unchanged.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}

			/// <summary>
			/// Maps any metadata kind to the Metadata collection; other kinds are resolved by the
			/// base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind is AbstractMetadataKind)
				{
					return MetadataCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			/// <summary>
			/// Condition
			/// </summary>
			public AbstractExpression Condition
			{
				get
				{
					return _condition;
				}
			}
			public void SetCondition(string value)
			{
				// Goes through AbstractExpression.SetExpression with the string form, so the
				// expression object is built and attached by that helper rather than by assigning
				// _condition here.
				AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
			}
			/// <summary>
			/// Only the condition is exposed as an expression collection on this node.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					yield return ConditionCollectionMetadata;
				}
			}
			public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
			{
				if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex)
				{
					return Condition;
				}
				return base.GetExpression(expressionIndex);
			}

			protected sealed override void AddExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
				{
					// Adding asserts that no condition exists yet; a second condition must follow
					// a removal.
					Condition.MustNotBeSet();
					SetCondition(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}
			protected sealed override void RemoveExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
				{
					// Removal asserts that a condition exists, then clears it with PropertyChanged
					// as the reason.
					Condition.MustBeSet();
					SetCondition(null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}
			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
				{
					return ConditionCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}
			public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				RequiredTypes result;
				if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
				{
					// The condition is required to evaluate to a Boolean in the owning eSpace.
					result = new RequiredTypes(OwnerESpace, new BridaNia.RuntimeCommon.TypeKind[] { BridaNia.RuntimeCommon.TypeKind.Boolean });
				}
				else
				{
					result = base.GetRequiredExpressionTypes(exprProperty);
				}
				return result;
			}
			public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
				{
					// Mandatory checks for the condition are delegated to its descriptor, which
					// reports through addMessage.
					ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				else
				{
					base.ValidateMandatoryOfExpression(exprProperty, addMessage);
				}
			}

			/// <summary>
			/// Order matters: the descriptors at the end read ConditionCollectionMetadata and
			/// ConditionPropertyMetadata, which would still be null if they were built first.
			/// </summary>
			static Validate()
			{
				_labelGetter = obj => obj._label;
				_labelSetter = (obj, val) => obj._label = val;
				LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				ConditionPropertyMetadata = new PropertyMetadata("Condition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_metadataGetter = obj => obj._metadata;
				_metadataSetter = (obj, val) => obj._metadata = val;
				MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
				_conditionGetter = obj => obj._condition;
				_conditionSetter = (obj, val) => obj._condition = val;
				ConditionCollectionMetadata = new CollectionMetadata(CollectionIndex.Condition, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				// Unlike _labelGetter and _labelSetter, these go through the public Label and
				// Condition properties and are what the descriptors use.
				Func<Validate, string> labelGetter = obj => obj.Label;
				Action<Validate, string> labelSetter = (obj, val) => obj.Label = val;
				Func<Validate, AbstractExpression> conditionGetter = obj => obj.Condition;
				LabelPropertyDescriptor = new StringPropertyDescriptor<Validate>(
					new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null),
					o => LabelPropertyMetadata,
					labelGetter,
					labelSetter,
					false);
				// Both setter slots are null, so the descriptor only reads through
				// conditionGetter; writes go through SetCondition or SetExpression.
				ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<Validate>(
					new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", "ServiceStudio.Framework/Images/Expression.ico", null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null),
					o => ConditionPropertyMetadata,
					conditionGetter,
					null,
					null,
					ConditionCollectionMetadata.CollectionIndex,
					ConditionPropertyMetadata,
					false);
			}

			/// <summary>
			/// These typed constructors all forward through the IParent&lt;AbstractNode&gt;
			/// constructor.
			/// </summary>
			public Validate(AbstractEntity parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) { }
			public Validate(AbstractFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) { }
			public Validate(NRNodes.AbstractWebInteractiveContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) { }

			public Validate(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				// OnAfterInit runs under the write lock, and the finally block releases the lock
				// even if it throws.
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
			/// The key-only constructor skips OnAfterInit and takes no lock.
			/// </summary>
			private Validate(ObjectKey key) : base (key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			[ModelAPIConstructor]
			internal Validate(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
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

			public Validate(IUndoDeserializer reader) : base(reader)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				// Values are read in the order Serialize writes them: label, condition, metadata.
				reader.Read(out _label);
				reader.Read(out _condition);
				reader.Read(out _metadata);
				// A null sequence read back from the stream is replaced with the empty
				// placeholder.
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
			}

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Each value is written only when ShouldSerialize allows that property or
				// collection.
				if (writer.ShouldSerialize(LabelPropertyMetadata)) { writer.Write(_label); }
				if (writer.ShouldSerialize(ConditionPropertyMetadata)) { writer.Write(_condition); }
				if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write(Metadata); }
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_label = loader.GetString(LabelPropertyMetadata);
				// When the condition is stored as an element, InnerLoadChildren loads it instead;
				// otherwise the attribute string is parsed through SetCondition, deferred by
				// ExecuteDuringLoadOrImport.
				if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) == false)
				{
					ExecuteDuringLoadOrImport(() => SetCondition(loader.GetString(ConditionPropertyMetadata)));
				}
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, LabelPropertyMetadata)) { saver.AddAttribute(LabelPropertyMetadata, _label); }
				// Mirrors the load path: the condition is written as an attribute only when it is
				// not being saved as an element.
				if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) == false && saver.ShouldSave(this, ConditionPropertyMetadata)) { saver.AddAttribute(ConditionPropertyMetadata, _condition); }
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				// Only the element form of the condition is loaded here, so each condition is read
				// through exactly one of the two paths.
				if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
				{
					loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex); }
			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// The element form is saved only when the element mode is on and ShouldSave allows
				// it, complementing SavePropertyAttributes.
				if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata)) { saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition); }
				if (saver.ShouldSave(this, MetadataCollectionMetadata)) { saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count); }
			}

			/// <summary>
			/// Raises a property update for each merged property that wasSet reports as changed.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(ScriptNodes.Validate.LabelPropertyMetadata)) { OnPropertyUpdate(ScriptNodes.Validate.LabelPropertyMetadata); }
				if (wasSet(ScriptNodes.Validate.ConditionPropertyMetadata)) { OnPropertyUpdate(ScriptNodes.Validate.ConditionPropertyMetadata); }
			}
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				var match = (Validate)this.Match.ForeignObject;
				// A skipped label is collected in skippedProperties instead of copying the foreign
				// value.
				if (Match.SkipProperty(LabelPropertyMetadata))
				{
					skippedProperties.Add(LabelPropertyMetadata);
				}
				else
				{
					SetLabel(match.Label, SetReason.Merge);
				}
				// Regular Properties are merged here
			}

			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var match = (Validate)Match.ForeignObject;
				// The skip decision also sees the foreign condition, which is null if the foreign
				// node has none.
				if (Match.SkipProperty(ConditionPropertyMetadata, match?.Condition))
				{
					skippedProperties.Add(ConditionPropertyMetadata);
				}
				else
				{
					// ForeignObjectToLocal rewrites references inside the copied expression to the
					// matching local objects.
					AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, match.Condition, ForeignObjectToLocal);
					if (match.Condition != null)
					{
						// The new local condition takes the foreign condition's match record, and
						// that record's LocalObject is pointed back at it, linking the pair for
						// later merge steps.
						Condition!.Match = match.Condition.Match;
						Condition.Match.LocalObject = Condition;
					}
				}
			}

			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				// The condition's text resources are visited only when a condition exists and its
				// kind reports translation resources for the Condition property.
				if (Condition != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Condition", Condition))
				{
					Condition.ApplyToTextResources(action);
				}
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// Each call creates a new scope entry tied to the given parent and context.
				return new ValidateScopeEntry(parent, context, this);
			}
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ValidateScopeCache(this);
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// Labels
				if (wasSet(LabelPropertyMetadata))
				{
					((ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)this).CleanDefaultLabel();
				}
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}

			void Interfaces.IObjectWithWritableLabel.CleanDefaultLabel()
			{
				// A label equal to DisplayName is dropped to null; for example, with DisplayName X
				// and Label X, Label becomes null and the display name is shown instead.
				if (Label == DisplayName)
				{
					Label = null;
				}
			}
			PropertyDescriptor Interfaces.IObjectWithWritableLabel.LabelPropertyDescriptor => LabelPropertyDescriptor;
			/// <summary>
			/// A collection that contains the descriptors of all the properties of this specific object
			/// </summary>
			protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Create the "Specific" list
					if (specificProperties == null)
					{
						// A static list built on first use, holding Label, Condition and a wrapper
						// for the Metadata children.
						specificProperties = new List<IPropertyDescriptor>
						{
							LabelPropertyDescriptor,
							ConditionPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, "Metadata"),
						};
					}
					return specificProperties;
				}
			}
			/// <summary>
			/// A collection that contains the descriptors of all the properties of this object
			/// </summary>
			protected sealed override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on the type keeps concurrent first calls from building the shared
					// lists twice.
					lock (typeof(Validate))
					{
						// inheritedProperties is created empty if not yet set, and is placed
						// before the specific descriptors.
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// The combined list is reordered once, when first built, and then
							// reused by every instance.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);
				// The ElementsMetadata feature is recorded when at least one metadata child's kind
				// has no model feature or a different one; an empty collection, or one whose
				// children all map to ElementsMetadata, adds nothing.
				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}

			/// <summary>
			/// Used as the resolver when copying the foreign condition during a merge.
			/// </summary>
			private AbstractObject ForeignObjectToLocal(AbstractObject obj) { return MatchTree.ForeignToLocal(obj); }
		}
	}
}
