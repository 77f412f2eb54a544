/*
 * Icon is a tutorial widget that owns two optional child expressions, Source and CustomLabel, each
 * held in its own field and exposed as a one-item child collection. The string setters hand
 * parsing to AbstractExpression.SetExpression, while AddExpression and RemoveExpression write the
 * fields through private setters that record an undo change and raise a property update under the
 * write lock. Each property is persisted either as an XML attribute or as a child element, with
 * LoadPropertyAttributes and InnerLoadChildren handling the two cases. Binary serialization writes
 * the two fields in the order the undo constructor reads them. Merge, refresh and text-resource
 * handling all walk Source first and CustomLabel second.
 */
#pragma warning disable 162 // "Unreachable code"
using System;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
	public static partial class TutorialWidgets {

		public sealed partial class Icon : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget {
			/// <summary>
			/// Returns the shared Kind singleton rather than creating a new kind object per widget.
			/// </summary>
			public sealed override ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get {
				return ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidgetKind<Kind>.Instance;
			} }
		}

		public sealed partial class Icon : AbstractTopLevelWidget {
			/// <summary>
			/// Per-instance cache for Properties; it stays null until the getter first runs.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;

			// -----------------------------------------------------------------
			// Inner Setters (encapsulate Undo Operations)
			// -----------------------------------------------------------------

			private void SetSource(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				// Reference comparison. Assigning the same expression again creates no undo record
				// and raises no update.
				if (_source != value) {
					EnterWriteLock();
					try {
						// The undo record is created while _sourceGetter still returns the
						// previous expression, before the field is overwritten.
						ServiceStudio.Undo.Operations.CreateChangeField(this, _sourceGetter, _sourceSetter, SourcePropertyDescriptor.PropertyCSharpType);
						_source = value;
						// Whether the property update is raised is decided by SkipPropertyUpdate
						// for the new value, including null.
						if (!SkipPropertyUpdate(value)) {
							OnPropertyUpdate(SourcePropertyMetadata);
						}
					} finally {
						// The finally block releases the write lock even if the undo call or the
						// update notification throws.
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Same steps as the Source setter, applied to _customLabel with its own undo delegates
			/// and metadata.
			/// </summary>
			private void SetCustomLabel(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (_customLabel != value) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _customLabelGetter, _customLabelSetter, CustomLabelPropertyDescriptor.PropertyCSharpType);
						_customLabel = value;
						if (!SkipPropertyUpdate(value)) {
							OnPropertyUpdate(CustomLabelPropertyMetadata);
						}
					} finally {
						ExitWriteLock();
					}
				}
			}

			// -----------------------------------------------------------------
			// Methods that implements virtual ones in core class
			// -----------------------------------------------------------------

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				// Double dispatch: the overload of Visit chosen is the one for Icon.
				visitor.Visit(this);
			}
		
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
		
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}

			/// <summary>
			/// Base descriptors come first, then Source, then CustomLabel. ToArray fixes the
			/// sequence so later reads reuse the same array.
			/// </summary>
			public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties { get {
				if (properties == null) {
					properties = base.Properties.Concat(SourcePropertyDescriptor, CustomLabelPropertyDescriptor).ToArray();
				}
				return properties;
			} }

			/// <summary>
			/// Matches on the descriptor names, which are Source and CustomLabel; any other name
			/// falls through to the base lookup.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				if (name == SourcePropertyDescriptor.Name) {
					return SourcePropertyDescriptor;
				} else if (name == CustomLabelPropertyDescriptor.Name) {
					return CustomLabelPropertyDescriptor;
				} else {
					return base.GetPropertyByName(name);
				}
			}

			/// <summary>
			/// Inherited properties are validated before the two expression descriptors, so their
			/// messages are added first.
			/// </summary>
			protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				SourcePropertyDescriptor.Validate(this, addMessage);
				CustomLabelPropertyDescriptor.Validate(this, addMessage);
			}

			// -----------------------------------------------------------------
			// Children handling methods
			// -----------------------------------------------------------------

			[System.Diagnostics.DebuggerNonUserCode]
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        // Only IIntermediateObject maps to a collection here, the metadata collection. For any
        // other type the iterator calls the type check and yields nothing. Because this is an
        // iterator, neither branch runs until the result is enumerated.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

			[System.Diagnostics.DebuggerNonUserCode]
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

			/// <summary>
			/// The four child collections are always produced in this fixed order: text resources,
			/// metadata, Source, CustomLabel.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
			 		yield return TextResourcesCollectionMetadata;
			 		yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
			 		yield return SourceCollectionMetadata;
			 		yield return CustomLabelCollectionMetadata;
				}
			}

			/// <summary>
			/// Both expression collections accept a kind only if it is an expression kind and that
			/// kind allows this Icon as its parent. Other indexes are decided by the base class.
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				if (collectionIndex == SourcePropertyDescriptor.CollectionIndex) {
					return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
				} else if (collectionIndex == CustomLabelPropertyDescriptor.CollectionIndex) {
					return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
				} else {
					return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Each expression slot holds one object, so the field is wrapped into a sequence for
			/// callers that expect a collection.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				if (collectionIndex == SourcePropertyDescriptor.CollectionIndex) {
					return Collections.ToSSSequence(this.Source);
				} else if (collectionIndex == CustomLabelPropertyDescriptor.CollectionIndex) {
					return Collections.ToSSSequence(this.CustomLabel);
				} else {
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			/// <summary>
			/// An expression slot counts as empty exactly when its field is null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				if (collectionIndex == SourcePropertyDescriptor.CollectionIndex) {
					return Source == null;
				} else if (collectionIndex == CustomLabelPropertyDescriptor.CollectionIndex) {
					return CustomLabel == null;
				} else {
					return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}

			/// <summary>
			/// Gets the source expression.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression Source {
				get {
					return _source;
				}
			}
		
			/// <summary>
			/// Sets the source property (provided in string format) and parse the result (containing the side-effects).
			/// </summary>
			/// <param name="value">The expression provided as unparsed string.</param>
			public void SetSource(string value) {
				// The string is not stored as-is; SetExpression parses it for the Source
				// descriptor.
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SourcePropertyDescriptor, value);
			}
			/// <summary>
			/// Gets the custom label expression.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression CustomLabel {
				get {
					return _customLabel;
				}
			}
		
			/// <summary>
			/// Sets the custom label property (provided in string format) and parse the result (containing the side-effects).
			/// </summary>
			/// <param name="value">The expression provided as unparsed string.</param>
			public void SetCustomLabel(string value) {
				// Parses the string through SetExpression for the CustomLabel descriptor,
				// mirroring SetSource(string).
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, CustomLabelPropertyDescriptor, value);
			}
			// -----------------------------------------------------------------
			// PropertiesExpressions
			// -----------------------------------------------------------------

			/// <summary>
			/// Gets the sequence of the expression collections that belong directly to this class.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions {
				get {
					// These two collections are the expression slots, matching the last two
					// entries of ChildCollections.
					yield return SourceCollectionMetadata;
					yield return CustomLabelCollectionMetadata;
				}
			}

			/// <summary>
			/// Gets an expression by its index.
			/// </summary>
			/// <param name="expressionIndex">The expression metadata index.</param>
			/// <returns>The expression defined in the provided metadata index if it exists. Otherwise returns null.</returns>
			public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
				// Returns the field behind the matching collection index. Indexes that are not one
				// of these two are resolved by the base class.
				if (expressionIndex == SourcePropertyDescriptor.CollectionIndex) {
					return Source;
				} else if (expressionIndex == CustomLabelPropertyDescriptor.CollectionIndex) {
					return CustomLabel;
				} else {
					return base.GetExpression(expressionIndex);
				}
			}

			/// <summary>
			/// Adds an expression.
			/// </summary>
			/// <param name="child">The expression to be added.</param>
			/// <remarks>Does not execute any side-effects. Only updates the referred data structures.</remarks>
			protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
				// The target slot comes from the child's AssociatedProperty, not from its type.
				// MustNotBeSet expects the slot to be empty first. OnAfterChildAdded runs only
				// after the field already holds the child.
				PropertyDescriptors.PropertyDescriptor prop = child.AssociatedProperty.AsPropertyDescriptor;
				if (prop == SourcePropertyDescriptor) {
					DebugExtensions.MustNotBeSet(Source);
					SetSource(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
				} else if (prop == CustomLabelPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(CustomLabel);
					SetCustomLabel(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
				} else {
					base.AddExpression(child);
				}
			}
		
			/// <summary>
			/// Removes an expression.
			/// </summary>
			/// <param name="child">The expression to be removed.</param>
			/// <remarks>Does not execute any side-effects. Only updates the referred data structures.</remarks>
			protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
				// Removal clears the matching field through the undo-aware setter. MustBeSet
				// expects the slot to hold an expression beforehand.
				PropertyDescriptors.PropertyDescriptor prop = child.AssociatedProperty.AsPropertyDescriptor;
				if (prop == SourcePropertyDescriptor) {
					DebugExtensions.MustBeSet(Source);
					SetSource(null, SetReason.PropertyChanged);
				} else if (prop == CustomLabelPropertyDescriptor) {
					DebugExtensions.MustBeSet(CustomLabel);
					SetCustomLabel(null, SetReason.PropertyChanged);
				} else {
					base.RemoveExpression(child);
				}
			}

			/// <summary>
			/// Gets the collection metadata of an expression.
			/// </summary>
			/// <param name="child">The expression to get info from.</param>
			/// <returns>The collection metadata of the expression.</returns>
			protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
				// Maps an expression to its collection metadata using the same property test as
				// AddExpression.
				PropertyDescriptors.PropertyDescriptor prop = child.AssociatedProperty.AsPropertyDescriptor;
				if (prop == SourcePropertyDescriptor) {
					return SourceCollectionMetadata;
				} else if (prop == CustomLabelPropertyDescriptor) {
					return CustomLabelCollectionMetadata;
				} else {
					return base.GetExpressionCollectionId(child);
				}
			}

			// -----------------------------------------------------------------
			// Specific Expressions methods
			// -----------------------------------------------------------------
		
			private void GetRequiredExpressionTypesOverride(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, ref ServiceStudio.Expressions.RequiredTypes result) {
				// Runs after the default choice in GetRequiredExpressionTypes and replaces it for
				// Source only. Source is then limited to three constant type signatures resolved
				// in the owning eSpace. CustomLabel's result passes through unchanged.
				if (exprProperty == SourcePropertyDescriptor) {
					result = new ServiceStudio.Expressions.RequiredTypes(new global::ServiceStudio.Model.AbstractType[] {
							ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.KindId, this.OwnerESpace),
							ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.ESpaceElementRecord, this.OwnerESpace),
							ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.InteractionItemRecord, this.OwnerESpace)
						});
				}
			}

			/// <summary>
			/// Worked cases: Source first gets Any, which the override hook then narrows to three
			/// types; CustomLabel gets Text in the owning eSpace; any other descriptor uses the
			/// base result, which the hook leaves alone.
			/// </summary>
			public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
				PropertyDescriptors.PropertyDescriptor propDescriptor = exprProperty.AsPropertyDescriptor;
				ServiceStudio.Expressions.RequiredTypes result;
				
				if (propDescriptor == SourcePropertyDescriptor) {
					result = ServiceStudio.Expressions.RequiredTypes.Any;
				} else if (propDescriptor == CustomLabelPropertyDescriptor) {
					result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
				} else {
					result = base.GetRequiredExpressionTypes(exprProperty);
				}
				GetRequiredExpressionTypesOverride(exprProperty, ref result);
       
				return result;
			}
			
			/// <summary>
			/// Only Source adds mandatory messages here, through its own descriptor, and then
			/// returns. CustomLabel and all other expressions go to the base check.
			/// </summary>
			public sealed override void ValidateMandatoryOfExpression(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
				if (exprProperty.AsPropertyDescriptor == SourcePropertyDescriptor) {
					SourcePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget {

			// ------------------------------------------------------------
			// Handling of properties' metadata
			// ------------------------------------------------------------

			public static readonly PropertyMetadata SourcePropertyMetadata =
				new PropertyMetadata("Source", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Metadata keys for the two properties. Serialization, XML save and load, merge and
			/// refresh use them to identify each property.
			/// </summary>
			public static readonly PropertyMetadata CustomLabelPropertyMetadata =
				new PropertyMetadata("CustomLabel", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

			// -----------------------------------------------------------------
			// Members
			// -----------------------------------------------------------------

			private ServiceStudio.Expressions.AbstractExpression _source;
			/// <summary>
			/// Each field holds its child expression directly; null means the property has no
			/// expression.
			/// </summary>
			private ServiceStudio.Expressions.AbstractExpression _customLabel;

			// -----------------------------------------------------------------
			// Delegates for undo operations
			// -----------------------------------------------------------------

			private static readonly System.Func<ServiceStudio.Model.TutorialWidgets.Icon, ServiceStudio.Expressions.AbstractExpression> _sourceGetter = obj => obj._source;
			/// <summary>
			/// Static delegate pairs give CreateChangeField read and write access to the private
			/// fields, so undo can restore the old expression.
			/// </summary>
			private static readonly System.Action<ServiceStudio.Model.TutorialWidgets.Icon, ServiceStudio.Expressions.AbstractExpression> _sourceSetter = (obj, val) => obj._source = val;
			private static readonly System.Func<ServiceStudio.Model.TutorialWidgets.Icon, ServiceStudio.Expressions.AbstractExpression> _customLabelGetter = obj => obj._customLabel;
			private static readonly System.Action<ServiceStudio.Model.TutorialWidgets.Icon, ServiceStudio.Expressions.AbstractExpression> _customLabelSetter = (obj, val) => obj._customLabel = val;

			// -----------------------------------------------------------------
			// Metadata for Children access
			// -----------------------------------------------------------------

			public static readonly CollectionMetadata SourceCollectionMetadata =
				new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Source, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			/// <summary>
			/// CollectionIndex.Source and CollectionIndex.CustomLabel tie these collections to the
			/// descriptors' CollectionIndex values used in the child lookups.
			/// </summary>
			public static readonly CollectionMetadata CustomLabelCollectionMetadata =
				new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomLabel, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

			// -----------------------------------------------------------------
			// Property Descriptors ([0] - SourcePropertyDescriptor, [1] - CustomLabelPropertyDescriptor)
			// -----------------------------------------------------------------

			public static readonly ExpressionPropertyDescriptor<ServiceStudio.Model.TutorialWidgets.Icon> SourcePropertyDescriptor =
				new ExpressionPropertyDescriptor<ServiceStudio.Model.TutorialWidgets.Icon>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(35), "Source", "Source", null, null, false, false, false, true, true, false, false,
								(obj) => { return null; }, null), propertyObj => SourcePropertyMetadata, propertyObj => propertyObj.Source, null, null, BridaNia.Model.Implementation.CollectionIndex.Source, SourcePropertyMetadata, false);

			/// <summary>
			/// Built the same way as SourcePropertyDescriptor, but for CustomLabel with display
			/// name Custom Label. Its getter reads CustomLabel and its collection index is
			/// CollectionIndex.CustomLabel.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<ServiceStudio.Model.TutorialWidgets.Icon> CustomLabelPropertyDescriptor =
				new ExpressionPropertyDescriptor<ServiceStudio.Model.TutorialWidgets.Icon>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(35), "CustomLabel", "Custom Label", null, null, false, false, false, true, true, true, false,
								(obj) => { return null; }, null), propertyObj => CustomLabelPropertyMetadata, propertyObj => propertyObj.CustomLabel, null, null, BridaNia.Model.Implementation.CollectionIndex.CustomLabel, CustomLabelPropertyMetadata, false);

			// -----------------------------------------------------------------
			// Constructors
			// -----------------------------------------------------------------

			public Icon(ScriptNodes.Task parent)
				: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget>)parent) {
			}
		
			/// <summary>
			/// Each typed-parent constructor casts its parent to the widget parent interface and
			/// chains to the general constructor.
			/// </summary>
			public Icon(ServiceStudio.Model.TutorialWidgets.IfBranch parent)
				: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget>)parent) {
			}
		
			public Icon(ServiceStudio.Model.TutorialWidgets.SubTask parent)
				: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget>)parent) {
			}
		
			public Icon(ServiceStudio.Model.TutorialWidgets.ListItem parent)
				: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget>)parent) {
			}
		
			public Icon(ServiceStudio.Model.TutorialWidgets.AbstractContainer parent)
				: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget>)parent) {
			}
		
			/// <summary>
			/// OnAfterInit runs inside the write lock, and the lock is released even if
			/// initialization throws.
			/// </summary>
			public Icon(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget> parent)
				: base(parent) {
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The key-only constructor does not call OnAfterInit, unlike the parent-based
			/// constructors.
			/// </summary>
			private Icon(ObjectKey key)
				: base(key) {}
		
			/// <summary>
			/// Takes both a parent and an explicit key, and runs OnAfterInit under the write lock
			/// like the general constructor.
			/// </summary>
			[ModelAPIConstructor]
			internal Icon(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget> parent, ObjectKey key)
				: base(parent, key)
			{
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Fields are read in the order Serialize writes them, Source then CustomLabel; the two
			/// must be kept in step.
			/// </summary>
			public Icon(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader) {
				reader.Read(out _source);
				reader.Read(out _customLabel);
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget {
			// -----------------------------------------------------------------
			// Saving and Loading object state
			// -----------------------------------------------------------------

			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				// Base state is written first. Each expression is written only when the writer's
				// ShouldSerialize accepts its metadata.
				base.Serialize(writer);
				if (writer.ShouldSerialize(SourcePropertyMetadata)) {
					writer.Write(this._source);
				}
				if (writer.ShouldSerialize(CustomLabelPropertyMetadata)) {
					writer.Write(this._customLabel);
				}
			}

			/// <summary>
			/// When the loader stores an expression as an element, nothing is read here and
			/// InnerLoadChildren loads it. Otherwise the attribute string is parsed through the
			/// string setter, deferred by ExecuteDuringLoadOrImport.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);

				if (!loader.LoadExpressionOrSQLExpressionAsElement(SourcePropertyMetadata)) {
  				ExecuteDuringLoadOrImport(() => SetSource(loader.GetString(SourcePropertyMetadata)));
				}
				
				if (!loader.LoadExpressionOrSQLExpressionAsElement(CustomLabelPropertyMetadata)) {
  				ExecuteDuringLoadOrImport(() => SetCustomLabel(loader.GetString(CustomLabelPropertyMetadata)));
				}
				
			}

			/// <summary>
			/// Mirror of loading: a property goes out as an attribute only when it is not stored as
			/// an element and ShouldSave accepts it.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				
				if (!saver.SaveExpressionOrSQLExpressionAsElement(SourcePropertyMetadata) && saver.ShouldSave(this, SourcePropertyMetadata))
				saver.AddAttribute(SourcePropertyMetadata, _source);
				
				if (!saver.SaveExpressionOrSQLExpressionAsElement(CustomLabelPropertyMetadata) && saver.ShouldSave(this, CustomLabelPropertyMetadata))
				saver.AddAttribute(CustomLabelPropertyMetadata, _customLabel);
			}

			// -----------------------------------------------------------
			// Children loading
			// -----------------------------------------------------------

			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				// Handles the element case skipped by LoadPropertyAttributes, loading children
				// into the property's collection index.
				base.InnerLoadChildren(loader);

				if (loader.LoadExpressionOrSQLExpressionAsElement(SourcePropertyMetadata)) {
					loader.LoadChildren(this, SourcePropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(CustomLabelPropertyMetadata)) {
					loader.LoadChildren(this, CustomLabelPropertyDescriptor.CollectionIndex);
				}
			}

			/// <summary>
			/// Writes a property as a child element only when the element form applies and
			/// ShouldSave accepts it, the opposite of SavePropertyAttributes.
			/// </summary>
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				
				if (saver.SaveExpressionOrSQLExpressionAsElement(SourcePropertyMetadata) && saver.ShouldSave(this, SourcePropertyMetadata))
				saver.SaveChild(SourcePropertyMetadata, SourcePropertyDescriptor.CollectionIndex, this.Source);
				
				if (saver.SaveExpressionOrSQLExpressionAsElement(CustomLabelPropertyMetadata) && saver.ShouldSave(this, CustomLabelPropertyMetadata))
				saver.SaveChild(CustomLabelPropertyMetadata, CustomLabelPropertyDescriptor.CollectionIndex, this.CustomLabel);
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget {

			// -----------------------------------------------------------------
			// Visitor
			// -----------------------------------------------------------------

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) {
				// Widget-visitor dispatch, separate from the model Visitor overloads above.
				visitor.Visit(this);
			}
		
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter(this);
			}
		
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit(this);
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget, ServiceStudio.Model.HtmlModel.IHtmlElement {

			/// <summary>
			/// Renders as a span element with no CSS classes.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public string HtmlTag { [System.Diagnostics.DebuggerNonUserCode] get { return "span"; } }
		
			[System.Diagnostics.DebuggerNonUserCode]
			public string[] CssClasses { [System.Diagnostics.DebuggerNonUserCode] get { return BridaNia.RuntimeCommon.EmptyArray<string>.Instance; } }
		
			/// <summary>
			/// Icon adds no CSS properties of its own, so both CSS methods leave the dictionary
			/// unchanged.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) {
				return;
			}
		
			public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) {
				return;
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget {

			// -----------------------------------------------------------------
			// Merge Actions and Properties
			// -----------------------------------------------------------------

			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				// After a merge, a property update is raised for each of the two properties that
				// the merge set.
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(SourcePropertyMetadata)) {
					OnPropertyUpdate(SourcePropertyMetadata);
				}
				if (wasSet(CustomLabelPropertyMetadata)) {
					OnPropertyUpdate(CustomLabelPropertyMetadata);
				}
			}

			/// <summary>
			/// The foreign object is cast to Icon. A property that SkipProperty rejects is added to
			/// skippedProperties; otherwise the foreign expression is copied in, with references
			/// mapped from foreign to local through MatchTree.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				Icon foreignObject = (Icon)this.Match.ForeignObject;
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, SourcePropertyMetadata, foreignObject?.Source)) {
					skippedProperties.Add(SourcePropertyMetadata);
				} else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SourcePropertyDescriptor, foreignObject.Source, (obj => this.MatchTree.ForeignToLocal(obj)));
					// When something was copied, the local expression takes over the foreign
					// match, and that match's LocalObject is pointed back to the local expression.
					if (foreignObject.Source != null) {
						this.Source.Match = foreignObject.Source.Match;
						this.Source.Match.LocalObject = Source;
					}
				}
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, CustomLabelPropertyMetadata, foreignObject?.CustomLabel)) {
					skippedProperties.Add(CustomLabelPropertyMetadata);
				} else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, CustomLabelPropertyDescriptor, foreignObject.CustomLabel, (obj => this.MatchTree.ForeignToLocal(obj)));
					// Same match linking as for Source, applied to the copied CustomLabel
					// expression.
					if (foreignObject.CustomLabel != null) {
						this.CustomLabel.Match = foreignObject.CustomLabel.Match;
						this.CustomLabel.Match.LocalObject = CustomLabel;
					}
				}
			}

		}

		public sealed partial class Icon : AbstractTopLevelWidget {

			/// <summary>
			/// An expression takes part only when it is non-null and the kind reports translation
			/// resources for that property name.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action) {
				base.ApplyToTextResources(action);
				if ((Source != null) && (this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Source", Source))) {
					Source.ApplyToTextResources(action);
				}
				if ((CustomLabel != null) && (this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "CustomLabel", CustomLabel))) {
					CustomLabel.ApplyToTextResources(action);
				}
			}

			/// <summary>
			/// Wraps this Icon in an IconScopeEntry under the given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new IconScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new IconScopeCache(this);
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget {
			/// <summary>
			/// A change to either expression raises the preview generation for this widget and for
			/// the widgets that refer to it, so their previews refresh.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(SourcePropertyMetadata) || wasSet(CustomLabelPropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}
		}

		public sealed partial class Icon : AbstractTopLevelWidget, ServiceStudio.Model.HtmlModel.IHtmlElement {
			/// <summary>
			/// Static and shared by all Icons, built on first access with the two descriptors in
			/// Source, CustomLabel order.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection { get {
				if (specificProperties == null) {
					specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
						SourcePropertyDescriptor, 
						CustomLabelPropertyDescriptor
					};
				}
				return specificProperties;
			} }
		}
#pragma warning restore 162 // "Unreachable code"
	}} // ServiceStudio.Model
