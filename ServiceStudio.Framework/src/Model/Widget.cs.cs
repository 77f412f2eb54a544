/*
 * Implements the InlineExpression widget model object. It holds a name, a text-typed Value
 * expression, Example and Style strings and an EscapeContent flag. Every property write goes
 * through a private Set method, which normalizes the value and skips the write if nothing changed.
 * When it does change, the Set method takes the write lock, records an undo step, stores the value
 * and raises a property update. The class also manages two kinds of children, an
 * ExtendedProperties sequence and the single Value expression slot, for adding, removing, merging
 * and loading. It also answers descriptor, visitor and collection-metadata queries for this kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.Properties;
using ServiceStudio.Merge;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		#region InlineExpression
		public sealed partial class InlineExpression: ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>
		{
			/// <summary>
			/// Backing fields; in this class each is assigned only inside its matching Set method,
			/// so undo and change notification are never bypassed.
			/// </summary>
			private string _name;
			private string _example;
			private string _style;
			private bool _escapeContent;
			/// <summary>
			/// Descriptor cache, null until Properties is first read and then reused for every
			/// later read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region Kind
			/// <summary>
			/// Every instance reports the same shared kind singleton for this widget type.
			/// </summary>
			public sealed override WebWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.InlineExpression.Kind>.Instance;
			#endregion

			#region Setters
			/// <summary>
			/// The value is normalized first, and only PropertyChanged writes pass it through
			/// AbstractObject.NameClash, whose result replaces it. Other reasons keep the
			/// normalized text as given. The write is skipped when the final value equals _name.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged)
				{
					value = AbstractObject.NameClash(this, value);
				}
				if (_name != value)
				{
					// The lock is held from the before-change hook through the update
					// notification; finally releases it even if a callback throws.
					EnterWriteLock();
					try
					{
						// The hook receives the old Name and the new value, so it must run before
						// _name is assigned; OwnerESpace can switch it off with
						// SkipOnBeforeNameChange.
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							CallOnBeforeNameChange(Name, value, reason);
						}
						// The undo record is created before assignment so the getter can still
						// read the old value.
						ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.InlineExpression, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Change detection is by reference, so assigning a different but equivalent expression
			/// object still records undo. SkipPropertyUpdate can suppress only the notification,
			/// not the store.
			/// </summary>
			private void SetValue(AbstractExpression value, SetReason reason)
			{
				if (!ReferenceEquals(_value, value))
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.InlineExpression, AbstractExpression>(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
						_value = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(ValuePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Same pattern as SetName but without the name-clash step or before-change hook.
			/// Comparison uses the normalized value, so a write that normalizes to the stored
			/// string does nothing.
			/// </summary>
			private void SetExample(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_example != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.InlineExpression, string>(this, _exampleGetter, _exampleSetter, ExamplePropertyDescriptor.PropertyCSharpType);
						_example = value;
						OnPropertyUpdate(ExamplePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Follows the SetExample pattern for Style, normalizing before comparing so that an
			/// unchanged result records no undo.
			/// </summary>
			private void SetStyle(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_style != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.InlineExpression, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						_style = value;
						OnPropertyUpdate(StylePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Booleans need no normalization; a write of the current value is a no-op with no undo
			/// entry.
			/// </summary>
			private void SetEscapeContent(bool value, SetReason reason)
			{
				if (_escapeContent != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.InlineExpression, bool>(this, _escapeContentGetter, _escapeContentSetter, EscapeContentPropertyDescriptor.PropertyCSharpType);
						_escapeContent = value;
						OnPropertyUpdate(EscapeContentPropertyMetadata);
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
			/// Read-only so that renames go through SetName and its clash check.
			/// </summary>
			public sealed override string Name => _name;

			/// <summary>
			/// Public renames always use PropertyChanged, so NameClash always applies on this path.
			/// </summary>
			public void SetName(string value)
			{
				SetName(value, SetReason.PropertyChanged);
			}

			public string Example
			{
				get
				{
					return _example;
				}
				set
				{
					SetExample(value, SetReason.PropertyChanged);
				}
			}

			public string Style
			{
				get
				{
					return _style;
				}
				set
				{
					SetStyle(value, SetReason.PropertyChanged);
				}
			}

			public bool EscapeContent
			{
				get
				{
					return _escapeContent;
				}
				set
				{
					SetEscapeContent(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// Reports true as the EscapeContent default; it neither reads nor changes
			/// _escapeContent.
			/// </summary>
			public bool EscapeContentDefaultValue => true;
			#endregion

			#region Visitors
			/// <summary>
			/// Double dispatch: the visitor's overload for InlineExpression is chosen from this
			/// call.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion

			#region PropertyDescriptors
			/// <summary>
			/// Built once as the base descriptors followed by this class's five. ToArray
			/// materializes the list so later enumerations do not re-run Concat.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, ValuePropertyDescriptor, ExamplePropertyDescriptor, StylePropertyDescriptor, EscapeContentPropertyDescriptor }).ToArray();
					}
					return properties;
				}
			}

			/// <summary>
			/// Checks this class's five descriptor names in order and falls back to the base for
			/// any other name, including unknown ones.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == NamePropertyDescriptor.Name)
				{
					return NamePropertyDescriptor;
				}
				if (name == ValuePropertyDescriptor.Name)
				{
					return ValuePropertyDescriptor;
				}
				if (name == ExamplePropertyDescriptor.Name)
				{
					return ExamplePropertyDescriptor;
				}
				if (name == StylePropertyDescriptor.Name)
				{
					return StylePropertyDescriptor;
				}
				if (name == EscapeContentPropertyDescriptor.Name)
				{
					return EscapeContentPropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Only Value and Style get their own validation here, after whatever the base
			/// validates.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				ValuePropertyDescriptor.Validate(this, addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
			}
			#endregion

			#region ExtendedProperties
			/// <summary>
			/// Exposes the typed sequence through the interface as the base extended-property type.
			/// </summary>
			IEnumerable<AbstractExtendedProperty> ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties => this.ExtendedProperties.Cast<AbstractExtendedProperty>();

			CollectionMetadata ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;

			public ISSSequence<ExtendedProperty> ExtendedProperties
			{
				get
				{
					return _extendedProperties;
				}
				// Private: records undo when the collection instance is replaced but raises no
				// property update; AddChild uses it after Collections.Initialize.
				private set
				{
					if (!ReferenceEquals(_extendedProperties, value))
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.InlineExpression, ISSSequence<ExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}
			#endregion

			#region Collections
			/// <summary>
			/// Maps a requested child type to the collections that may hold it. For example,
			/// IIntermediateObject yields Metadata then ExtendedProperties. Any other type yields
			/// nothing and goes to CheckIfTypeIsInTypesForESpaceElementSelector. As an iterator,
			/// that check runs only when the result is enumerated.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Same mapping as GetCollectionsThatMayHaveChildrenOfType for this class, and the
			/// fallback check is likewise deferred until enumeration.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// After the base merge, reorders ExtendedProperties to follow the matched foreign
			/// object's order. This is skipped when the match skips that collection or the local
			/// one is null. ChildMoved is raised only if MergeOrderWith reports a change.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				var foreignObject = (WebWidgets.InlineExpression)Match.ForeignObject;
				if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) && this.ExtendedProperties != null && SSCollectionsExtensions.MergeOrderWith(this.ExtendedProperties, foreignObject.ExtendedProperties))
				{
					OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
				}
			}

			/// <summary>
			/// Enumeration order: text resources, extended properties, metadata, then the Value
			/// slot.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ValueCollectionMetadata;
				}
			}

			/// <summary>
			/// ExtendedProperties accepts only the exact ExtendedProperty kind singleton, while the
			/// Value slot accepts any expression kind. Both also require IsAllowedIn(this).
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					return ReferenceEquals(childKind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
				}
				if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
				{
					return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// The Value slot has no stored collection, so it is wrapped on each call from the
			/// current Value.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					return _extendedProperties;
				}
				if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence<AbstractExpression>(Value);
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Before load, the collection must be read-only, or, when the feature flag is on,
			/// either read-only or of a kind that may hold system objects. If it is empty, a fresh
			/// sequence of the requested capacity replaces it. Otherwise every existing item must
			/// come from the system structure and is copied first into a larger sequence. For
			/// example, 2 system items with capacity 3 give capacity 5, with loaded items appended
			/// after them.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
					}
					else
					{
						DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
					}
					if (Collections.IsEmpty<ExtendedProperty>(_extendedProperties))
					{
						_extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
						return;
					}
					DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
					var systemProperties = _extendedProperties;
					_extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + systemProperties.Count);
					((C5.IExtensible<ExtendedProperty>)_extendedProperties).AddAll(systemProperties);
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			/// <summary>
			/// The Value slot counts as empty exactly when Value is null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
			{
				if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					return Collections.IsEmpty<ExtendedProperty>(this.ExtendedProperties);
				}
				if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
				{
					return Value == null;
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Inside the scope-cache change, Initialize ensures a collection exists, and the
			/// private setter records undo if the instance changes. AndCheckResult then checks the
			/// Add result. The child hook and ChildCreated notification run only after the change
			/// completes.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					this.ExtendedProperties = Collections.Initialize<ExtendedProperty>(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
					DebugExtensions.AndCheckResult(((C5.IList<ExtendedProperty>)this.ExtendedProperties).Add(child));
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			/// <summary>
			/// The index is captured before removal because OnAfterChildRemoved needs the child's
			/// former position. Here the collection update is raised before the after-removal hook,
			/// the reverse of AddChild.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
			{
				int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ExtendedProperty>)this.ExtendedProperties).IndexOf(child));
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					((C5.IList<ExtendedProperty>)this.ExtendedProperties).RemoveAt(indexInParent);
				});
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// A change inside one extended property bubbles up as ChildUpdated on the collection,
			/// carrying the original metadata and owner.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
			{
				return ExtendedPropertiesCollectionMetadata;
			}

			ISSCollection<ExtendedProperty> ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
			{
				return this.ExtendedProperties;
			}

			/// <summary>
			/// Only the exact ExtendedProperty kind singleton maps here; other kinds are resolved
			/// by the base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (ReferenceEquals(kind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance))
				{
					return ExtendedPropertiesCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion

			#region Expressions
			/// <summary>
			/// Read-only; the text overload below goes through AbstractExpression.SetExpression,
			/// while the private SetValue is reached from AddExpression and RemoveExpression.
			/// </summary>
			public AbstractExpression Value => _value;

			public void SetValue(string value)
			{
				AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
			}

			/// <summary>
			/// Value is this class's only expression slot.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					yield return ValueCollectionMetadata;
				}
			}

			public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
			{
				if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
				{
					return Value;
				}
				return base.GetExpression(expressionIndex);
			}

			/// <summary>
			/// Matches the child by descriptor reference. It asserts the slot is still empty, then
			/// stores the child with full undo and notification before running the after-added
			/// hook. Expressions for other descriptors go to the base.
			/// </summary>
			protected sealed override void AddExpression(AbstractExpression child)
			{
				if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor))
				{
					DebugExtensions.MustNotBeSet(Value);
					SetValue(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}

			/// <summary>
			/// Asserts the slot is filled and clears it through SetValue, which records undo; no
			/// after-removed hook is called on this path.
			/// </summary>
			protected sealed override void RemoveExpression(AbstractExpression child)
			{
				if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor))
				{
					DebugExtensions.MustBeSet(Value);
					SetValue(null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}

			/// <summary>
			/// Expressions tied to ValuePropertyDescriptor belong to ValueCollectionMetadata;
			/// others are resolved by the base.
			/// </summary>
			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
			{
				if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor))
				{
					return ValueCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}

			/// <summary>
			/// The Value expression must evaluate to Text, resolved against OwnerESpace.
			/// </summary>
			public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				if (ReferenceEquals(exprProperty.AsPropertyDescriptor, ValuePropertyDescriptor))
				{
					return new RequiredTypes(OwnerESpace, new BridaNia.RuntimeCommon.TypeKind[] { BridaNia.RuntimeCommon.TypeKind.Text });
				}
				return base.GetRequiredExpressionTypes(exprProperty);
			}

			/// <summary>
			/// For Value, the mandatory check is delegated to its descriptor and the base is not
			/// consulted.
			/// </summary>
			public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				if (ReferenceEquals(exprProperty.AsPropertyDescriptor, ValuePropertyDescriptor))
				{
					ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
			#endregion
		}
		#endregion
	}
}
