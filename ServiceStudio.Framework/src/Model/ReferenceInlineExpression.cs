/*
 * Models an inline-expression web widget that owns one expression (Value), two text properties
 * (Example and Style) and a sequence of extended-property children, and plugs them into the shared
 * model machinery. The static constructor builds field accessors, metadata and property
 * descriptors once, and the instance members route every CollectionIndex request either to the
 * extended-properties sequence or to the Value expression, falling back to the base widget
 * otherwise. Every constructor leaves the extended-properties field as a non-null sequence, and
 * the two parent-taking ones then run OnAfterInit under the write lock. State travels three ways:
 * the binary undo stream, XML attributes and XML child elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	partial class WebWidgets
	{
		#region Compile-Time Instances

		#region InlineExpression

		public sealed partial class ReferenceInlineExpression : AbstractReferenceTopLevelWidget, Interfaces.WebWidgetInterfaces.IInlineExpression, ILegacyWidgetWithFormatting, IObjectWithExtendedProperties, IInlineExpressionWidget, IParent<ReferenceExtendedProperty>
		{
            /// <summary>
            /// Field accessor delegates are filled in by the static constructor; the
            /// ExtendedProperties setter hands its pair to Operations.CreateChangeField so an undo
            /// record can read and restore the raw field without going through the property setter.
            /// </summary>
            private static readonly Func<ReferenceInlineExpression, string> _exampleGetter;
            private static readonly Func<ReferenceInlineExpression, string> _styleGetter;
            private static readonly Func<ReferenceInlineExpression, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            private static readonly Func<ReferenceInlineExpression, AbstractExpression> _valueGetter;
            private static readonly Action<ReferenceInlineExpression, string> _exampleSetter;
            private static readonly Action<ReferenceInlineExpression, string> _styleSetter;
            private static readonly Action<ReferenceInlineExpression, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            private static readonly Action<ReferenceInlineExpression, AbstractExpression> _valueSetter;
            /// <summary>
            /// Treats the single Value expression as a one-slot child collection; its
            /// CollectionIndex is what ValuePropertyDescriptor carries, so the two are used
            /// interchangeably below.
            /// </summary>
            public static readonly CollectionMetadata ValueCollectionMetadata;
            public static readonly ExpressionPropertyDescriptor<ReferenceInlineExpression> ValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<ReferenceInlineExpression> ExamplePropertyDescriptor;
            public static readonly StylePropertyDescriptor<ReferenceInlineExpression> StylePropertyDescriptor;
            /// <summary>
            /// Per-instance cache for the Properties getter; it stays null until the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
			#region Custom code

            
            /// <summary>
            /// The child argument is ignored because every extended property lives in the same
            /// collection.
            /// </summary>
            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child) {
                return ExtendedProperties;
            }

			#endregion

			#region Static members

			/// <summary>
			/// Order matters here: ValuePropertyMetadata and ValueCollectionMetadata are passed as
			/// values, not lambdas, into the ValuePropertyDescriptor constructor, so both must
			/// exist before it is built or the descriptor would capture null.
			/// </summary>
			static ReferenceInlineExpression()
			{
				_exampleGetter = obj => obj._example;
				_exampleSetter = (obj, val) => obj._example = val;
				_styleGetter = obj => obj._style;
				_styleSetter = (obj, val) => obj._style = val;
				ValuePropertyMetadata = new PropertyMetadata("Value", "Expression", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				ExamplePropertyMetadata = new PropertyMetadata("Example", "Example", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_extendedPropertiesGetter = obj => obj._extendedProperties;
				_extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;
				// The metadata's CollectionIndex is the key that TryGetChildCollection,
				// AcceptsKindInCollection and InitializeCollectionDuringLoad compare against to
				// select the extended-properties branch.
				ExtendedPropertiesCollectionMetadata = new CollectionMetadata((CollectionIndex)(ushort)108, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
				_valueGetter = obj => obj._value;
				_valueSetter = (obj, val) => obj._value = val;
				ValueCollectionMetadata = new CollectionMetadata((CollectionIndex)(ushort)198, "Expression", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				// The setter slot is null, so the descriptor can only read Value; writes go
				// through SetValue and AbstractExpression.SetExpression instead.
				ValuePropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceInlineExpression>(
					new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, false, false, false, obj => null, null),
					o => ValuePropertyMetadata,
					obj => obj.Value,
					null,
					null,
					ValueCollectionMetadata.CollectionIndex,
					ValuePropertyMetadata,
					false);
				// Reads and writes go through the Example property rather than the raw field, so
				// edits made through the descriptor follow that property's own change handling.
				ExamplePropertyDescriptor = new StringPropertyDescriptor<ReferenceInlineExpression>(
					new PropertyDescriptorInfo(PropertyType.Text, "Example", "Example", null, null, false, false, false, true, false, true, false, obj => null, null),
					o => ExamplePropertyMetadata,
					obj => obj.Example,
					(obj, val) => obj.Example = val,
					false);
				// The style descriptor is also used in ValidateProperties to check this widget's
				// Style.
				StylePropertyDescriptor = new StylePropertyDescriptor<ReferenceInlineExpression>(
					new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null),
					o => StylePropertyMetadata,
					obj => obj.Style,
					(obj, val) => obj.Style = val);
			}
			#endregion

			#region Constructors

			/// <summary>
			/// Each typed overload only narrows the accepted parent kinds; all of them cast to
			/// IParent&lt;AbstractReferenceTopLevelWidget&gt; and share the constructor that runs
			/// OnAfterInit.
			/// </summary>
			public ReferenceInlineExpression(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceInlineExpression(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

			/// <summary>
			/// Only sets the empty sequence: it neither takes the write lock nor runs OnAfterInit,
			/// unlike the parent-taking constructors.
			/// </summary>
			private ReferenceInlineExpression(ObjectKey key): base(key)
			{
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
			}

			/// <summary>
			/// The sequence is assigned before OnAfterInit so initialization hooks never see a null
			/// collection; the finally block releases the write lock even when OnAfterInit throws.
			/// </summary>
			public ReferenceInlineExpression(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
			{
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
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

			/// <summary>Used by user commands</summary>
			[ModelAPIConstructor]
			internal ReferenceInlineExpression(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
			{
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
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
			/// Fields are read in the same order Serialize writes them: value, example, style, then
			/// extended properties. A null sequence from the stream is replaced with an empty one
			/// to keep the non-null invariant.
			/// </summary>
			public ReferenceInlineExpression(IUndoDeserializer reader) : base(reader)
			{
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
				reader.Read(out _value);
				reader.Read(out _example);
				reader.Read(out _style);
                reader.Read(out _extendedProperties);
                if(_extendedProperties == null)
                {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
			}
			#endregion

			#region Properties

			/// <summary>
			/// Built once per instance: for example, if the base yields N descriptors, the cached
			/// array holds N + 3, with Value, Example and Style last.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { ValuePropertyDescriptor, ExamplePropertyDescriptor, StylePropertyDescriptor }).ToArray();
					}
					return properties;
				}
			}

			/// <summary>
			/// Plain string equality on the descriptor names; any other name is resolved by the
			/// base class.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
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
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// The setter records an undo change only when a different sequence object is assigned;
			/// Add or RemoveAt on the current instance are not recorded by this setter.
			/// </summary>
			public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
            {
                get { return _extendedProperties; }
                private set
                {
                    if (!ReferenceEquals(_extendedProperties, value))
                    {
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }

			/// <summary>
			/// After the base merge, reorders the extended properties to match the foreign object's
			/// order unless the match skips that collection, and raises ChildMoved only when
			/// MergeOrderWith reports an actual reordering.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				ReferenceInlineExpression foreignObject = (ReferenceInlineExpression)Match.ForeignObject;
				if (!Match.SkipProperty(ExtendedPropertiesCollectionMetadata.CollectionIndex) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(foreignObject.ExtendedProperties))
				{
					OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
				}
			}

			#region Own collections metadata

			/// <summary>
			/// Returns the metadata of all child collections (except property side collections and same kind casts).
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				// Yields, in order, text resources, extended properties and the Value expression
				// slot.
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ValueCollectionMetadata;
				}
			}

			#endregion

			#region Merged collections metadata

			/// <summary>
			/// The extended-properties slot accepts only the single extended-property kind
			/// instance, and only if that kind allows this parent; the Value slot accepts any
			/// expression kind with the same IsAllowedIn check.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == ExtendedPropertiesCollectionMetadata.CollectionIndex)
				{
					return (childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance &&
					        childKind.IsAllowedIn(this));
				}
				if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
				{
					return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// The Value slot is exposed as a sequence wrapping the one expression;
			/// skipUnloadedObjects is only passed on to the base for other indexes.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
                if (collectionIndex == ExtendedPropertiesCollectionMetadata.CollectionIndex)
                {
                    return _extendedProperties;
                }
                if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                {
                    return Value.ToSSSequence();
                }
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Asserts the current sequence is the read-only placeholder, or, when the feature flag
			/// is on, that the collection may contain system objects. An empty sequence is replaced
			/// by one sized to capacity; otherwise the existing children, which must all come from
			/// the system structure, are copied first into a larger sequence: 2 existing and
			/// capacity 5 gives 7.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == ExtendedPropertiesCollectionMetadata.CollectionIndex)
				{
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_extendedProperties.IsEmpty())
                    {
                        _extendedProperties = this.CreateSSSequence<ReferenceExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<ReferenceExtendedProperty> existingChildren = _extendedProperties;
                        _extendedProperties = this.CreateSSSequence<ReferenceExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity + existingChildren.Count);
                        _extendedProperties.AddAll(existingChildren);
                    }
					// Returning here keeps the base class from initializing a collection it does
					// not own.
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			/// <summary>
			/// The Value slot counts as empty exactly when no expression is set.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
                if (collectionIndex == ExtendedPropertiesCollectionMetadata.CollectionIndex)
                {
                    return ExtendedProperties.IsEmpty();
                }
                if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                {
                    return Value == null;
                }
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

            /// <summary>
            /// Inside the scope-cache wrapper, the sequence is initialized and assigned through the
            /// ExtendedProperties setter so a replacement is undo-tracked, then the child is added
            /// and the result checked; notifications fire after the wrapper finishes.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata); ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is captured before removal because OnAfterChildRemoved needs the child's
            /// old position; here the collection update is raised before the after-removed hook,
            /// the reverse of AddChild's order.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
            {
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    ExtendedProperties.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

			/// <summary>
			/// A change inside any extended property is reported as a ChildUpdated event on the
			/// extended-properties collection, carrying the original change metadata and owner
			/// unchanged.
			/// </summary>
			void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

			/// <summary>
			/// Maps the extended-property kind to its collection; any other kind is resolved by the
			/// base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)
				{
					return ExtendedPropertiesCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion

			#region ESpace Elements

			/// <summary>
			/// Intermediate objects and reference elements can only be found under extended
			/// properties; any other type is passed to CheckIfTypeIsInTypesForESpaceElementSelector
			/// and yields nothing.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Same routing as the method above, since extended properties are direct children of
			/// this widget.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion

			#endregion

			#region Own properties

			/// <summary>
			/// Read-only accessor; the expression changes only through SetValue, AddExpression or
			/// RemoveExpression.
			/// </summary>
			public AbstractExpression Value { get { return _value; } }

			/// <summary>
			/// Sets the expression from text through AbstractExpression.SetExpression using the
			/// Value descriptor; AddExpression and RemoveExpression call a different two-argument
			/// SetValue.
			/// </summary>
			public void SetValue(string value)
			{
				AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
			}

			#endregion

			#region Merged properties

			/// <summary>
			/// Value is the only expression slot this widget declares.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					yield return ValueCollectionMetadata;
				}
			}

			public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
			{
				if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
				{
					return Value;
				}
				return base.GetExpression(expressionIndex);
			}

			/// <summary>
			/// A Value expression may be attached only while the slot is empty; it is set with
			/// PropertyChanged and followed by OnAfterChildAdded. Expressions for other properties
			/// go to the base class.
			/// </summary>
			protected sealed override void AddExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
				{
					Value.MustNotBeSet();
					SetValue(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}

			/// <summary>
			/// Removal requires a set Value and clears it to null; unlike AddExpression, no
			/// after-child hook is called here.
			/// </summary>
			protected sealed override void RemoveExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
				{
					Value.MustBeSet();
					SetValue(null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}

			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
				{
					return ValueCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}

			/// <summary>
			/// No type restriction is placed on the Value expression.
			/// </summary>
			public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
				{
					return RequiredTypes.Any;
				}
				return base.GetRequiredExpressionTypes(exprProperty);
			}

			/// <summary>
			/// Mandatory checks for Value are delegated to its descriptor; other expression
			/// properties are checked by the base class.
			/// </summary>
			public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
				{
					ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else
				{
					base.ValidateMandatoryOfExpression(exprProperty, addMessage);
				}
			}
			#endregion

			/// <summary>
			/// Inline expressions contribute no CSS properties of their own, as in InlineExpression.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
			}

			/// <summary>
			/// Left empty as well, so nothing is added to the dictionary for inherited CSS
			/// properties.
			/// </summary>
			public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
			}

            #region Merged properties from ILegacyWidgetWithFormatting

            /// <summary>
            /// Base checks run first, then the Value and Style descriptors add their own messages;
            /// Example is not validated here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                ValuePropertyDescriptor.Validate(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
            }

            #endregion
			#region Merged basic extended properties

			/// <summary>
			/// No predefined values are offered for basic extended properties.
			/// </summary>
			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return Enumerable.Empty<string>();
			}

			/// <summary>
			/// Exposes the typed sequence through the interface as a lazily cast view.
			/// </summary>
			IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();
			CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;

			#endregion

			#region Serialization

			/// <param name="writer">The writer where the object will be persisted</param>
			public override void Serialize(IBinarySerializer writer)
			{
				// Each field is written only if the writer asks for its metadata, in the same
				// order the undo constructor reads them back.
				base.Serialize(writer);
				if (writer.ShouldSerialize(ValuePropertyMetadata))
				{
					writer.Write(_value);
				}
				if (writer.ShouldSerialize(ExamplePropertyMetadata))
				{
					writer.Write(_example);
				}
				if (writer.ShouldSerialize(StylePropertyMetadata))
				{
					writer.Write(_style);
				}
                
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(ExtendedProperties);
                }
			}

			/// <summary>
			/// Example and Style always come from attributes; Value is read from an attribute only
			/// when the loader does not store expressions as elements, otherwise InnerLoadChildren
			/// loads it.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_example = loader.GetString(ExamplePropertyMetadata);
				_style = loader.GetString(StylePropertyMetadata);
				if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
				{
					ExecuteDuringLoadOrImport(() => {
						SetValue(loader.GetString(ValuePropertyMetadata));
					});
				}
			}

			/// <summary>
			/// Mirrors LoadPropertyAttributes: Value is written as an attribute only when
			/// expressions are not saved as child elements.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, ExamplePropertyMetadata))
				{
					saver.AddAttribute(ExamplePropertyMetadata, _example);
				}
				if (saver.ShouldSave(this, StylePropertyMetadata))
				{
					saver.AddAttribute(StylePropertyMetadata, _style);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
				{
					if (saver.ShouldSave(this, ValuePropertyMetadata))
					{
						saver.AddAttribute(ValuePropertyMetadata, _value);
					}
				}
			}
			#endregion

			#region Children serialization

			/// <summary>
			/// Loads Value as a child element only in element mode, the counterpart of the
			/// attribute path in LoadPropertyAttributes.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
				{
					loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
				}
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, ExtendedPropertiesCollectionMetadata.CollectionIndex);
                }
			}

			/// <summary>
			/// In element mode the Value expression is saved as a child in its own slot, followed
			/// by all extended properties with their count.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
				{
					if (saver.ShouldSave(this, ValuePropertyMetadata))
					{
						saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
					}
				}
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
			}
			#endregion
			/// <summary>
			/// Double dispatch so the visitor's overload for this widget type is the one chosen.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				visitor.Visit(this);
			}

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}
		#endregion
		#endregion
	}
}
