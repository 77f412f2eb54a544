/*
 * Models an implicit parameter of a data set: an object that owns a Value expression, an optional
 * TestValue expression checked against the parameter's Type, a list of metadata children and a
 * cached InferredName. Type is copied from the Value expression's type during RefreshState.
 * Editing the Value text invalidates the inferred name, and the InferredName getter recomputes it
 * lazily through RefreshCacheProperties by scanning the equality comparisons in expressions that
 * refer to the parameter. When a Value update leaves another parameter of the same data set with
 * the same text, ignoring case, the updated one moves its references to that parameter and deletes
 * itself. The Set* methods record a field change through Operations.CreateChangeField under the
 * write lock before assigning, and the remaining members load, save, serialize and merge these
 * properties and the metadata collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Diagnostics;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Hashes;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model {
	public sealed partial class DataSetImplicitParameter : AbstractObject, IQueryParameter, IBinding, IObjectWithTestValue, IObjectWithPropertiesReferedByName, IReferer, IParent<AbstractMetadata> {
		/// <summary>
		/// A query parameter is what identifiers in the query bind to, so as an identifier it is
		/// bound to itself.
		/// </summary>
		IBinding IIdentifier.Binding => this;

		/// <summary>
		/// Property and collection metadata, descriptors and the field accessor delegates below are
		/// all static and are assigned once in the static constructor, so every instance shares
		/// them.
		/// </summary>
		public static readonly PropertyMetadata ValuePropertyMetadata;
		public static readonly PropertyMetadata InferredNamePropertyMetadata;
		/// <summary>
		/// Only used in XML persistence: SavePropertyAttributes writes it as true when InferredName
		/// itself is not saved, and LoadPropertyAttributes sets _inferredNameValueIsValid to its
		/// negation.
		/// </summary>
		public static readonly PropertyMetadata InferredNameWasSkippedPropertyMetadata;
		public static readonly PropertyMetadata TypePropertyMetadata;
		public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
		public static readonly PropertyMetadata TestValuePropertyMetadata;

		public static readonly CollectionMetadata MetadataCollectionMetadata;
		public static readonly CollectionMetadata ValueCollectionMetadata;
		public static readonly CollectionMetadata TestValueCollectionMetadata;

		public static readonly ExpressionPropertyDescriptor<DataSetImplicitParameter> ValuePropertyDescriptor;
		public static readonly StringPropertyDescriptor<DataSetImplicitParameter> InferredNamePropertyDescriptor;
		public static readonly TypePropertyDescriptor<DataSetImplicitParameter, AbstractType> TypePropertyDescriptor;
		public static readonly PreviousValuePropertyDescriptor<DataSetImplicitParameter> PreviousTypeValuePropertyDescriptor;
		public static readonly TestValuePropertyDescriptor<DataSetImplicitParameter> TestValuePropertyDescriptor;

		/// <summary>
		/// Getter/setter pairs that reach the private backing fields directly;
		/// Operations.CreateChangeField receives them so it can read and write a field without
		/// going through the Set* methods and their notifications.
		/// </summary>
		static readonly Func<DataSetImplicitParameter, string> _inferredNameGetter;
		static readonly Action<DataSetImplicitParameter, string> _inferredNameSetter;
		static readonly Func<DataSetImplicitParameter, AbstractType> _typeGetter;
		static readonly Action<DataSetImplicitParameter, AbstractType> _typeSetter;
		static readonly Func<DataSetImplicitParameter, PreviousValue> _previousTypeValueGetter;
		static readonly Action<DataSetImplicitParameter, PreviousValue> _previousTypeValueSetter;
		static readonly Func<DataSetImplicitParameter, ISSSequence<AbstractMetadata>> _metadataGetter;
		static readonly Action<DataSetImplicitParameter, ISSSequence<AbstractMetadata>> _metadataSetter;
		static readonly Func<DataSetImplicitParameter, AbstractExpression> _valueGetter;
		static readonly Action<DataSetImplicitParameter, AbstractExpression> _valueSetter;
		static readonly Func<DataSetImplicitParameter, AbstractExpression> _testValueGetter;
		static readonly Action<DataSetImplicitParameter, AbstractExpression> _testValueSetter;
		static readonly Func<DataSetImplicitParameter, bool> _inferredNameValueIsValidGetter;
		static readonly Action<DataSetImplicitParameter, bool> _inferredNameValueIsValidSetter;

		/// <summary>
		/// Lazily built caches shared by all instances; Properties fills properties,
		/// SpecificPropertyCollection fills specificProperties, and PropertyCollection fills the
		/// other two under a lock.
		/// </summary>
		static PropertyDescriptor[] properties;
		static List<IPropertyDescriptor> specificProperties;
		static List<IPropertyDescriptor> inheritedProperties;
		static List<IPropertyDescriptor> propertyCollection;

		AbstractExpression _value;
		string _inferredName;
		/// <summary>
		/// False means _inferredName is stale: InvalidateInferredName clears it, and
		/// RefreshCacheProperties and OnAfterLoad set it back to true.
		/// </summary>
		bool _inferredNameValueIsValid;
		AbstractType _type;
		/// <summary>
		/// Holds the name of a type that could no longer be referenced, set when Type becomes null
		/// through reference replacement or merge, so Rebind or InnerRefreshState can restore Type
		/// later.
		/// </summary>
		PreviousValue _previousTypeValue;
		AbstractExpression _testValue;
		/// <summary>
		/// Starts as an empty placeholder sequence; a real sequence owned by this object replaces
		/// it on the first AddChild or during load.
		/// </summary>
		ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

		/// <summary>
		/// Type follows Value's type unless any link of Value.Type.Type is missing or the type is a
		/// zombie, in which case Type becomes null. Going through the Type property uses
		/// SetReason.PropertyChanged, so a null here does not record a PreviousTypeValue.
		/// </summary>
		void RefreshType() {
			if (Value == null || Value.Type == null || Value.Type.Type == null || Value.Type.Type.IsZombie) {
				Type = null;
			}
			else {
				Type = Value.Type.Type;
			}
		}

		/// <summary>
		/// Type is recomputed only when Value was among the properties set, and before the base
		/// refresh runs.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			if (wasSet(ValuePropertyMetadata)) RefreshType();
			base.RefreshState(reason, wasSet, additionalDataGetter);
		}

		protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
			base.InnerOnPropertyUpdate(metadata);

			// Only Value updates trigger the duplicate check; a parameter whose Value is null, a
			// zombie or has no root element is never merged.
			if (metadata == ValuePropertyMetadata) {
				if (Value != null && !Value.IsZombie && Value.RootExpressionElement != null) {
					// The comparison lowercases both texts, so "Customer.Id" and "customer.ID"
					// count as the same value; only other live parameters that have a Value
					// qualify.
					var exprText = Value.GetText();
					DataSetImplicitParameter similarParam = Parent.ImplicitParameters.FirstOrDefault(param =>
						param != this && param.Value != null && !param.IsZombie &&
						param.Value.GetText().ToLower() == exprText.ToLower());
					if (similarParam != null) {
						// The replacement is handed to the parent's delayed refresh rather than
						// done inline. Inside it, every reference to this parameter is redirected
						// to similarParam before this one is deleted, so referring expressions end
						// up on the surviving parameter.
						Parent.DelayRefreshImplicitParametersIn(() => {
							ModelExtensions.ReplaceAllReferences(this, similarParam);
							Delete();
						});
					}
				}
			}
		}

		/// <summary>
		/// Falls back to base.ToString() when there is no Value, so ToString and InferMergeId still
		/// return text for an empty parameter.
		/// </summary>
		public override string DisplayName {
			get {
				return Value != null ? Value.GetText() : base.ToString();
			}
		}

		public override string ToString() {
			return DisplayName;
		}

		/// <summary>
		/// Uses Type.UnderlyingType, so Type must be set before calling.
		/// </summary>
		public string FixLiteral(string value) {
			return global::ServiceStudio.Expressions.ExpressionElements.Literal.FixLiteral(Type.UnderlyingType, value);
		}
		
		/// <summary>
		/// When Value is a parsed bare identifier that resolves to an object, the parameter takes
		/// that object's merge id, so parameters bound to the same object match each other.
		/// Otherwise the id is keyed by the display text.
		/// </summary>
		protected override MergeId InnerGetMergeId() {
			if (Value is ParsedExpression) {
				var identifier = Value.RootExpressionElement as global::ServiceStudio.Expressions.ExpressionElements.Identifier;
				if (identifier != null && identifier.ReferedObject != null) {
					return identifier.ReferedObject.GetMergeId();
				}
			}
			return new MergeId(this, DisplayName);
		}

		internal override void OnAfterExpressionTextChange(IExpressionPropertyDescriptor expressionProp) {
			base.OnAfterExpressionTextChange(expressionProp);
			// Only edits to the Value text make the inferred name stale; TestValue edits leave it
			// alone.
			if (expressionProp == ValuePropertyDescriptor) {
				InvalidateInferredName();
			}
		}

		string CalculateInferredName() {
			return InferNameFromExpression(Value);
		}

		/// <summary>
		/// Tries three sources in order: the suffix of an old simple query parameter's local
		/// variable, then a single data set attribute this parameter is compared to with "=" in
		/// referring expressions, then the shape of Value itself. A null, unparsed or empty
		/// expression yields null.
		/// </summary>
		string InferNameFromExpression(AbstractExpression exp) {
			var parsedExp = exp as ParsedExpression;
			if (parsedExp != null && parsedExp.RootExpressionElement != null) {
				var asId = parsedExp.RootExpressionElement as global::ServiceStudio.Expressions.ExpressionElements.Identifier;
				// we need to handle this case specially because we don't define previous names for Local Variables (old simple query parameters)
				if (asId != null && IsOldSimpleQueryParameter(asId.ReferedObject)) {
					return GetOldSimpleQueryParameterName(asId.ReferedObject);
				}
				
				// if there's a single object we can infer a name considering it and its referers
				var getCompVisitor = new GetElementsComparedToParameterVisitor(this);
				// Distinct makes each referring expression visited once; the one visitor
				// accumulates compared elements across all of them.
				foreach (var referer in GetRefererExpressions().Distinct()) {
					referer.RootExpressionElement.Accept(getCompVisitor);
				}

				// Elements that do not map to a data set attribute are dropped before the single
				// check. Two filters that both compare the parameter to Orders.CustomerId give one
				// distinct attribute and that name wins; comparisons to two different attributes
				// give two and fall through.
				var elemsCompared = getCompVisitor.ComparedToElements.Select(elem => TryGetDataSetAttribute(elem)).Where(obj => obj != null).Distinct();
				// if they are all the same object
				if (elemsCompared.IsSingle()) {
					var elem = elemsCompared.Single();
					// if datasource has a single data set let's not add the data source name to the parameter name
					if (Parent.Table.TableOperations.OfType<DataSetOperations.AddSource>().IsSingle()) return elem.Name;
					return elem.GetNameUsedInReference(this).FixName();
				}

				// No single compared attribute, so the name comes from the Value expression's root
				// element.
				return InferNameFromExpression(parsedExp.RootExpressionElement);
			}
			return null;
		}

		/// <summary>
		/// Identifier gives the referred object's name; CompoundIdentifier recurses into Rest; an
		/// identity-preserving call recurses into its first argument, so ToUpper(Name) yields the
		/// name of Name; any other call yields the function's name; literals, operators and other
		/// elements yield null.
		/// </summary>
		static string InferNameFromExpression(global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement elem) {
			var id = elem as global::ServiceStudio.Expressions.ExpressionElements.Identifier;
			if (id != null) {
				return InferNameFromReferenceExpression(id);
			}
			var compId = elem as global::ServiceStudio.Expressions.ExpressionElements.CompoundIdentifier;
			if (compId != null) {
				return InferNameFromExpression(compId.Rest);
			}
			var callFun = elem as global::ServiceStudio.Expressions.ExpressionElements.CallFunction;
			if (callFun != null) {
				global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement argWithIdentity;
				if (IsFunctionThatPreservesIdentity(callFun, out argWithIdentity)) {
					return InferNameFromExpression(argWithIdentity);
				}
				return InferNameFromReferenceExpression(callFun);
			}
			return null;
		}

		/// <summary>
		/// A resolved object's name wins over the reference's display text; with neither present
		/// the result is null.
		/// </summary>
		static string InferNameFromReferenceExpression(global::ServiceStudio.Expressions.ExpressionElements.ReferenceExpressionElement refExpElem) {
			if (refExpElem.ReferedObject != null) {
				return refExpElem.ReferedObject.Name;
			}
			if (refExpElem.Reference != null) {
				return refExpElem.Reference.DisplayValue;
			}
			return null;
		}

		static bool IsOldSimpleQueryParameter(AbstractObject obj) {
			var loc = obj as Variables.LocalVariable;
			// Recognised by the description prefix plus an underscore in the name; the underscore
			// check guarantees that the split in GetOldSimpleQueryParameterName yields two parts.
			return loc != null && loc.Description != null && loc.Description.StartsWith("Created by the upgrade of '") && loc.Name.Contains('_');
		}

		// in old simple query parameters the name of the LocalVariable is <queryName>_<param name>
		static string GetOldSimpleQueryParameterName(AbstractObject obj) {
			// Splits only at the first underscore: a local variable named "GetOrders_Customer_Id"
			// gives "Customer_Id".
			return obj.Name.Split(new[] { '_' }, 2)[1];
		}

		/// <summary>
		/// True when the parameter is compared to obj in the expressions that use it, so that its
		/// inferred name comes from obj (see InferNameFromExpression).
		/// </summary>
		internal bool Implements(Interfaces.IReferedInScope obj) {
			// Gathers compared elements exactly as InferNameFromExpression does, but succeeds when
			// any of them maps to obj rather than requiring a single distinct one.
			var getCompVisitor = new GetElementsComparedToParameterVisitor(this);
			foreach (var referer in GetRefererExpressions().Distinct()) {
				referer.RootExpressionElement.Accept(getCompVisitor);
			}
			return getCompVisitor.ComparedToElements.Any(elem => TryGetDataSetAttribute(elem) == obj.AsAbstractObject);
		}

		/// <summary>
		/// Maps a compared element to an attribute: an Identifier counts only if it refers to a
		/// calculated, aggregate or group-by attribute; a CompoundIdentifier whose head is a
		/// DataSource gives the object referred by its Rest, as in Source.Attribute; an
		/// identity-preserving call is unwrapped to its first argument; anything else gives null.
		/// </summary>
		static AbstractObject TryGetDataSetAttribute(global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement elem) {
			var id = elem as global::ServiceStudio.Expressions.ExpressionElements.Identifier;
			if (id != null) {
				if (id.ReferedObject is CalculatedAttribute || id.ReferedObject is AggregateAttribute || id.ReferedObject is GroupByAttribute) {
					return id.ReferedObject;
				}
				return null;
			}
			var compId = elem as global::ServiceStudio.Expressions.ExpressionElements.CompoundIdentifier;
			if (compId != null) {
				if (compId.ReferedObject is DataSource) {
					return compId.Rest.ReferedObject;
				}
				return null;
			}

			var callFun = elem as global::ServiceStudio.Expressions.ExpressionElements.CallFunction;
			if (callFun != null) {
				global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement argWithIdentity;
				if (IsFunctionThatPreservesIdentity(callFun, out argWithIdentity)) {
					return TryGetDataSetAttribute(argWithIdentity);
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Whether the operation is an equality comparison (=), the one that ties a parameter to
		/// the value it must match.
		/// </summary>
		static bool IsEqualityOperator(global::ServiceStudio.Expressions.ExpressionElements.BinaryOperation binOp) {
			return binOp.Operator == global::BridaNia.Model.Implementation.Expressions.BinaryOperator.Eq;
		}

		static bool IsFunctionThatPreservesIdentity(global::ServiceStudio.Expressions.ExpressionElements.CallFunction callFun, out global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement argWithIdentity) {
			// Requires a reference, a result type and at least one argument; otherwise
			// argWithIdentity is null and the answer is false.
			if (callFun.Reference == null || callFun.Type == null || !callFun.Arguments.Any()) {
				argWithIdentity = null;
				return false;
			}
			var funRef = callFun.Reference as ExpressionElementReferenceByName;
			if (funRef == null) {
				argWithIdentity = null;
				return false;
			}
			// From here argWithIdentity holds the first argument even when the method goes on to
			// return false, so callers must check the return value.
			argWithIdentity = callFun.Arguments.First().ArgumentExpressionElement;
			var func = callFun.Reference.DisplayValue;
			// The test is ordinal and case-sensitive: any function name containing "To" counts
			// unless it ends in "Validate", so "ToLower" passes here before the text list is
			// reached.
			if (func.Contains("To") && !func.EndsWith("Validate")) {
				return true;
			}
			// The remaining rules depend on the call's result type: for example Round(x) returning
			// Decimal preserves x, and Year(d) returning DateTime preserves d, while Round with
			// any other result type does not.
			if (callFun.Type.UnderlyingType == TypeKind.Text) {
				return func.StartsWith("Format") || func.IsOneOf("ToUpper", "ToLower", "Trim", "TrimEnd", "TrimStart");
			}
			if (callFun.Type.UnderlyingType == TypeKind.Decimal) {
				return func.IsOneOf("Trunc", "Round", "Abs");
			}
			if (callFun.Type.UnderlyingType == TypeKind.DateTime) {
				return func.IsOneOf("Year", "Second", "Month", "Minute", "Hour", "Day", "DayOfWeek");
			}
			return false;
		}

		public sealed override AbstractObjectKind AbstractObjectKind {
			get {
				return AbstractObjectKind<Kind>.Instance;
			}
		}

		/// <summary>
		/// Same-reference assignments are ignored. The change is recorded before the field is
		/// written, and the notification, which runs the duplicate check in InnerOnPropertyUpdate,
		/// is skipped when SkipPropertyUpdate says so for this value.
		/// </summary>
		void SetValue(AbstractExpression value, SetReason reason) {
			if (_value != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
					_value = value;
					if (!SkipPropertyUpdate(value)) {
						OnPropertyUpdate(ValuePropertyMetadata);
					}
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		void SetInferredName(string value, SetReason reason) {
			// The value is normalized before comparison, so an input that differs from the current
			// name only in what StringUtils.FixEmptyStringAndRemoveNewLines changes causes no
			// update.
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_inferredName != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _inferredNameGetter, _inferredNameSetter, InferredNamePropertyDescriptor.PropertyCSharpType);
					_inferredName = value;
					OnPropertyUpdate(InferredNamePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Keeps referer bookkeeping in step: the new type gets this object as referer and the old
		/// one loses it. A null set through ReferenceReplaced on a live object stores the old
		/// type's name in PreviousTypeValue, and any non-null type clears it, all before the Type
		/// notification fires.
		/// </summary>
		void SetType(AbstractType value, SetReason reason) {
			if (_type != value) {
				EnterWriteLock();
				try {
					AbstractType oldType = _type;
					Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
					_type = value;
					if (_type != null) {
						_type.AddReferer(this);
					}
					if (oldType != null) {
						oldType.RemoveReferer(this);
					}
					if (value == null) {
						if (reason == SetReason.ReferenceReplaced && !IsZombie) {
							PreviousTypeValue = new PreviousValue((IReferer)this, (IReferedByName)oldType);
						}
					}
					else {
						PreviousTypeValue = null;
					}
					OnPropertyUpdate(TypePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// The old previous value is unregistered from the eSpace before the change and the new one
		/// registered after, so the eSpace holds at most the current previous value for this
		/// object.
		/// </summary>
		void SetPreviousTypeValue(PreviousValue value, SetReason reason) {
			if (_previousTypeValue != value) {
				EnterWriteLock();
				try {
					if (_previousTypeValue != null) {
						OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousTypeValue);
					}
					Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
					_previousTypeValue = value;
					if (_previousTypeValue != null) {
						OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousTypeValue);
					}
					OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		void SetTestValue(AbstractExpression value, SetReason reason) {
			if (_testValue != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _testValueGetter, _testValueSetter, TestValuePropertyDescriptor.PropertyCSharpType);
					_testValue = value;
					if (!SkipPropertyUpdate(value)) {
						OnPropertyUpdate(TestValuePropertyMetadata);
					}
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		public string InferredName {
			get {
				// The cache is refreshed only when the eSpace allows it and the Commands.Command
				// type lock can be taken without waiting; otherwise the stored, possibly stale,
				// name is returned.
				if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Commands.Command))) {
					try {
						RefreshCacheProperties();
					}
					finally {
						Monitor.Exit(typeof(Commands.Command));
					}
				}
				return _inferredName;
			}
			private set {
				SetInferredName(value, SetReason.PropertyChanged);
			}
		}

		public AbstractType Type {
			get {
				return _type;
			}
			private set {
				SetType(value, SetReason.PropertyChanged);
			}
		}

		public PreviousValue PreviousTypeValue {
			get {
				return _previousTypeValue;
			}
			private set {
				SetPreviousTypeValue(value, SetReason.PropertyChanged);
			}
		}

		/// <summary>
		/// The parent is cast to AbstractDataSet; Kind.IsAllowedInKind restricts parents to data
		/// set kinds, so the cast holds for objects created through the kind.
		/// </summary>
		public Nodes.AbstractDataSet Parent {
			get {
				return (Nodes.AbstractDataSet)GetParent();
			}
		}

		public sealed override void Execute(ParentDependentAction action) {
			action.Execute<DataSetImplicitParameter>(Parent, this);
		}

		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) {
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			return visitor.OnEnter(this);
		}

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}

		public override IEnumerable<PropertyDescriptor> Properties {
			get {
				// Built on first use as the base properties followed by the five descriptors of
				// this class, then reused for all instances.
				if (properties == null) {
					properties = base.Properties.Concat(new PropertyDescriptor[] { ValuePropertyDescriptor, InferredNamePropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor, TestValuePropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}

		public override PropertyDescriptor GetPropertyByName(string name) {
			// Matches by exact descriptor name; anything not one of the five goes to the base
			// class.
			if (name == ValuePropertyDescriptor.Name) {
				return ValuePropertyDescriptor;
			}
			if (name == InferredNamePropertyDescriptor.Name) {
				return InferredNamePropertyDescriptor;
			}
			if (name == TypePropertyDescriptor.Name) {
				return TypePropertyDescriptor;
			}
			if (name == PreviousTypeValuePropertyDescriptor.Name) {
				return PreviousTypeValuePropertyDescriptor;
			}
			if (name == TestValuePropertyDescriptor.Name) {
				return TestValuePropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			// Value and TestValue run their descriptors' validation, while Type only has to be
			// present.
			base.ValidateProperties(addMessage);
			ValuePropertyDescriptor.Validate(this, addMessage);
			TypePropertyDescriptor.ValidateMandatory(this, addMessage);
			TestValuePropertyDescriptor.Validate(this, addMessage);
		}

		PropertyDescriptor IObjectWithTestValue.TestValuePropertyDescriptor {
			get {
				return TestValuePropertyDescriptor;
			}
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			// Only a request for IIntermediateObject children yields the metadata collection; any
			// other type is passed to the selector check and yields nothing.
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		public ISSSequence<AbstractMetadata> Metadata {
			get {
				return _metadata;
			}
			// Unlike the Set* methods, this setter takes no write lock and sends no notification;
			// callers such as AddChild wrap it themselves.
			private set {
				if (_metadata != value) {
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			var foreign = (DataSetImplicitParameter)Match.ForeignObject;
			// Reorders the metadata to follow the foreign object's order unless the merge skips
			// that collection, and notifies only when MergeOrderWith reports that something moved.
			if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreign.Metadata)) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
		}

		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return ValueCollectionMetadata;
				yield return TestValueCollectionMetadata;
			}
		}

		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			if (collectionIndex == CollectionIndex.Metadata) {
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			}
			if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) {
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// Value and TestValue are exposed as collections of zero or one expression through
		/// Collections.ToSSSequence.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			if (collectionIndex == CollectionIndex.Metadata) {
				return _metadata;
			}
			if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
				return Collections.ToSSSequence(Value);
			}
			if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) {
				return Collections.ToSSSequence(TestValue);
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			// Before load, the metadata must still be read-only: the empty placeholder or, when
			// the feature allows, system items.
			if (collectionIndex == CollectionIndex.Metadata) {
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
				}
				else {
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
				}
				// An empty placeholder is replaced by a fresh sequence sized for the items about
				// to load.
				if (Collections.IsEmpty<AbstractMetadata>(_metadata)) {
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					return;
				}
				// Existing items must all come from the system structure; they are copied first
				// into a sequence sized for both, so 2 system items plus a capacity of 3 give room
				// for 5, with the system items ahead of loaded ones.
				DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
				var systemMetadata = _metadata;
				_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
				((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == CollectionIndex.Metadata) {
				return Collections.IsEmpty<AbstractMetadata>(Metadata);
			}
			if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
				return Value == null;
			}
			if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) {
				return TestValue == null;
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
			// Collections.Initialize swaps the empty placeholder for a real sequence when needed;
			// both that and the add run inside DoModelChangeAffectingScopeCaches, and the
			// notifications follow once the child is in place.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);
				DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
			// The index is taken before removal so OnAfterChildRemoved gets the child's former
			// position; the collection update fires before that callback.
			int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
			});
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
			return Metadata;
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind is AbstractMetadataKind) {
				return MetadataCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		/// <summary>
		/// There is no public setter; Value changes through SetValue(string), AddExpression,
		/// RemoveExpression or merge.
		/// </summary>
		public AbstractExpression Value {
			get {
				return _value;
			}
		}

		/// <summary>
		/// Accepts expression text and hands it to AbstractExpression.SetExpression with the Value
		/// descriptor.
		/// </summary>
		public void SetValue(string value) {
			AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
		}

		public AbstractExpression TestValue {
			get {
				// The runtime user state for this property is queried before the stored expression
				// is returned.
				Runtime.Instance.GetUserState(this, TestValuePropertyMetadata.Name);
				return _testValue;
			}
		}

		public void SetTestValue(string value) {
			AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, value);
		}

		public sealed override IEnumerable<CollectionMetadata> Expressions {
			get {
				yield return ValueCollectionMetadata;
				yield return TestValueCollectionMetadata;
			}
		}

		public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
			if (expressionIndex == ValuePropertyDescriptor.CollectionIndex) {
				return Value;
			}
			if (expressionIndex == TestValuePropertyDescriptor.CollectionIndex) {
				return TestValue;
			}
			return base.GetExpression(expressionIndex);
		}

		protected sealed override void AddExpression(AbstractExpression child) {
			// Routes the child by its associated property into the single slot for Value or
			// TestValue; the slot must be empty, and OnAfterChildAdded runs only after the field
			// is set.
			var property = child.AssociatedProperty.AsPropertyDescriptor;
			if (property == ValuePropertyDescriptor) {
				DebugExtensions.MustNotBeSet(Value);
				SetValue(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				return;
			}
			if (property == TestValuePropertyDescriptor) {
				DebugExtensions.MustNotBeSet(TestValue);
				SetTestValue(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				return;
			}
			base.AddExpression(child);
		}

		protected sealed override void RemoveExpression(AbstractExpression child) {
			// The matching slot must be occupied and is cleared through the setter, so Value
			// notifications and change records still happen; unlike AddExpression, no after-child
			// callback runs here.
			var property = child.AssociatedProperty.AsPropertyDescriptor;
			if (property == ValuePropertyDescriptor) {
				DebugExtensions.MustBeSet(Value);
				SetValue((AbstractExpression)null, SetReason.PropertyChanged);
				return;
			}
			if (property == TestValuePropertyDescriptor) {
				DebugExtensions.MustBeSet(TestValue);
				SetTestValue((AbstractExpression)null, SetReason.PropertyChanged);
				return;
			}
			base.RemoveExpression(child);
		}

		protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
			var property = child.AssociatedProperty.AsPropertyDescriptor;
			if (property == ValuePropertyDescriptor) {
				return ValueCollectionMetadata;
			}
			if (property == TestValuePropertyDescriptor) {
				return TestValueCollectionMetadata;
			}
			return base.GetExpressionCollectionId(child);
		}

		public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
			// Value accepts an expression of any type, while TestValue must match this parameter's
			// Type, which is null until RefreshType has found one.
			var property = exprProperty.AsPropertyDescriptor;
			if (property == ValuePropertyDescriptor) {
				return RequiredTypes.Any;
			}
			if (property == TestValuePropertyDescriptor) {
				return new RequiredTypes(new AbstractType[] { Type });
			}
			return base.GetRequiredExpressionTypes(exprProperty);
		}

		/// <summary>
		/// Order matters: the metadata objects are created before the descriptors that take them as
		/// arguments, and TypePropertyDescriptor is created before
		/// PreviousTypeValuePropertyDescriptor, which receives it.
		/// </summary>
		static DataSetImplicitParameter() {
			_inferredNameGetter = obj => obj._inferredName;
			_inferredNameSetter = (obj, val) => obj._inferredName = val;
			_typeGetter = obj => obj._type;
			_typeSetter = (obj, val) => obj._type = val;
			_previousTypeValueGetter = obj => obj._previousTypeValue;
			_previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
			ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			InferredNamePropertyMetadata = new PropertyMetadata("InferredName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
			InferredNameWasSkippedPropertyMetadata = new PropertyMetadata("InferredNameWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
			TypePropertyMetadata = new PropertyMetadata("Type", "DataType", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
			PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
			TestValuePropertyMetadata = new PropertyMetadata("TestValue", null, false, string.Empty, true, false, false, false, true, false, true, false, true, false, true, false, false, false, null);
			_metadataGetter = obj => obj._metadata;
			_metadataSetter = (obj, val) => obj._metadata = val;
			MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
			_valueGetter = obj => obj._value;
			_valueSetter = (obj, val) => obj._value = val;
			_testValueGetter = obj => obj._testValue;
			_testValueSetter = (obj, val) => obj._testValue = val;
			ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			TestValueCollectionMetadata = new CollectionMetadata(CollectionIndex.TestValue, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, true, true, false, true, false, true, false, false, false);
			_inferredNameValueIsValidGetter = obj => obj._inferredNameValueIsValid;
			_inferredNameValueIsValidSetter = (obj, val) => obj._inferredNameValueIsValid = val;

			// These accessors go through the public properties; setType and setPreviousTypeValue
			// therefore run SetType and SetPreviousTypeValue with their notifications, unlike the
			// raw field setters above.
			Func<DataSetImplicitParameter, AbstractExpression> getValue = obj => obj.Value;
			Func<DataSetImplicitParameter, string> getInferredName = obj => obj.InferredName;
			Func<DataSetImplicitParameter, AbstractType> getType = obj => obj.Type;
			Action<DataSetImplicitParameter, AbstractType> setType = (obj, val) => obj.Type = val;
			Func<DataSetImplicitParameter, PreviousValue> getPreviousTypeValue = obj => obj.PreviousTypeValue;
			Action<DataSetImplicitParameter, PreviousValue> setPreviousTypeValue = (obj, val) => obj.PreviousTypeValue = val;
			Func<DataSetImplicitParameter, AbstractExpression> getTestValue = obj => obj.TestValue;

			ValuePropertyDescriptor = new ExpressionPropertyDescriptor<DataSetImplicitParameter>(
				new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, true, false, obj => null, null),
				o => ValuePropertyMetadata, getValue, null, null, CollectionIndex.Value, ValuePropertyMetadata, false);
			InferredNamePropertyDescriptor = new StringPropertyDescriptor<DataSetImplicitParameter>(
				new PropertyDescriptorInfo(PropertyType.Text, "InferredName", "InferredName", null, null, true, false, true, false, false, true, false, obj => null, null),
				o => InferredNamePropertyMetadata, getInferredName, null, false);
			TypePropertyDescriptor = new TypePropertyDescriptor<DataSetImplicitParameter, AbstractType>(
				new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Type", null, null, true, false, true, false, false, false, false, obj => null, null),
				o => TypePropertyMetadata, getType, setType, getPreviousTypeValue, setPreviousTypeValue);
			PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<DataSetImplicitParameter>(
				new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
				o => PreviousTypeValuePropertyMetadata, getPreviousTypeValue, TypePropertyDescriptor);
			TestValuePropertyDescriptor = new TestValuePropertyDescriptor<DataSetImplicitParameter>(
				new PropertyDescriptorInfo(PropertyType.TestValue, "TestValue", "Test Value", null, null, false, true, false, true, true, true, false, obj => null, null),
				o => TestValuePropertyMetadata, getTestValue, null, null, CollectionIndex.TestValue, TestValuePropertyMetadata);
		}

		protected override void InitializeUserState() {
			base.InitializeUserState();
			// A parsed TestValue is rebound with no renamed object whenever user state is
			// initialized.
			var parsedTestValue = TestValue as ParsedExpression;
			if (parsedTestValue != null) {
				parsedTestValue.Rebind(null);
			}
		}

		public DataSetImplicitParameter(Nodes.AbstractDataSet parent) : this((IParent<DataSetImplicitParameter>)parent) {
		}

		public override void OnAfterInit() {
			base.OnAfterInit();
			InvalidateAllCacheProperties();
		}

		/// <summary>
		/// A newly created object runs OnAfterInit under the write lock, which invalidates every
		/// cache property so InferredName is computed on its first read.
		/// </summary>
		public DataSetImplicitParameter(IParent<DataSetImplicitParameter> parent) : base(parent.AsAbstractObject) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
				OnAfterInit();
			} finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Used by Kind for loading and merging; it skips OnAfterInit, so cache validity comes from
		/// the loaded data and OnAfterLoad.
		/// </summary>
		DataSetImplicitParameter(ObjectKey key) : base(key) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		/// <summary>
		/// Reads the fields in the order Serialize writes them when every property is written for
		/// undo, including the validity flag that only undo output contains; a null metadata result
		/// falls back to the empty placeholder.
		/// </summary>
		public DataSetImplicitParameter(IUndoDeserializer reader) : base(reader) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			var deserializer = (IBinaryDeserializer)reader;
			deserializer.Read<AbstractExpression>(out _value);
			deserializer.Read(out _inferredName);
			deserializer.Read(out _inferredNameValueIsValid);
			deserializer.Read<AbstractType>(out _type);
			deserializer.Read(out _previousTypeValue);
			deserializer.Read<AbstractExpression>(out _testValue);
			deserializer.Read<ISSSequence<AbstractMetadata>>(out _metadata);
			if (_metadata == null) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}

		/// <summary>
		/// Each property is written only when the writer asks for it, and the inferred-name
		/// validity flag goes right after the name only for undo output.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(ValuePropertyMetadata)) {
				writer.Write((ISSSerializable)_value);
			}
			if (writer.ShouldSerialize(InferredNamePropertyMetadata)) {
				writer.Write(_inferredName);
				if (writer.ForUndo) {
					writer.Write(_inferredNameValueIsValid);
				}
			}
			if (writer.ShouldSerialize(TypePropertyMetadata)) {
				writer.Write((ISSSerializable)_type);
			}
			if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
				writer.Write(_previousTypeValue);
			}
			if (writer.ShouldSerialize(TestValuePropertyMetadata)) {
				writer.Write((ISSSerializable)_testValue);
			}
			if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
				writer.Write<AbstractMetadata>(Metadata);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			// The stored name counts as valid unless the file marks it as skipped; Type is loaded
			// as a reference alongside its previous value.
			_inferredName = loader.GetString(InferredNamePropertyMetadata);
			_inferredNameValueIsValid = !loader.GetBoolean(InferredNameWasSkippedPropertyMetadata);
			_type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
			_previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
			// When Value or TestValue is not stored as a child element, its attribute text is
			// parsed later through ExecuteDuringLoadOrImport rather than immediately.
			if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
				ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
			}
			if (!loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata)) {
				ExecuteDuringLoadOrImport(() => SetTestValue(loader.GetString(TestValuePropertyMetadata)));
			}
		}

		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			// When the name is not saved, the skipped flag is written instead so that loading
			// marks the name stale and it is recomputed.
			if (saver.ShouldSave(this, InferredNamePropertyMetadata)) {
				saver.AddAttribute(InferredNamePropertyMetadata, _inferredName);
			}
			else {
				saver.AddAttribute(InferredNameWasSkippedPropertyMetadata, true);
			}
			if (saver.ShouldSave(this, TypePropertyMetadata)) {
				saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
			}
			// A previous type value is written only when no type is set, since the type reference
			// itself is saved above.
			if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null) {
				saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
			}
			// Value and TestValue go out as attributes only when they are not saved as child
			// elements; SaveChildren handles the element case.
			if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata)) {
				saver.AddAttribute(ValuePropertyMetadata, _value);
			}
			if (!saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata)) {
				saver.AddAttribute(TestValuePropertyMetadata, _testValue);
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			// Element counterpart of LoadPropertyAttributes: expressions are read as children only
			// when they were saved as elements, followed by the metadata collection.
			if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
				loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
			}
			if (loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata)) {
				loader.LoadChildren(this, TestValuePropertyDescriptor.CollectionIndex);
			}
			if (loader.ShouldLoad(MetadataCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			// Mirrors SavePropertyAttributes: expressions go out as child elements only in element
			// mode, then the metadata children.
			if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata)) {
				saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
			}
			if (saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata)) {
				saver.SaveChild(TestValuePropertyMetadata, TestValuePropertyDescriptor.CollectionIndex, TestValue);
			}
			if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
				saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}
		}

		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			base.ReplaceReferences(previousObject, newObject);
			// Using ReferenceReplaced means a replacement that is not a type sets Type to null and
			// records the old type's name as PreviousTypeValue.
			if (_type != null && previousObject == _type) {
				SetType(newObject as AbstractType, SetReason.ReferenceReplaced);
			}
		}

		public override void CleanupReferences(AbstractObject previousObject) {
			base.CleanupReferences(previousObject);
			// Clears the field directly, with no referer removal, change record or notification,
			// and requires change tracking to be off.
			DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			if (_type != null && previousObject == _type) {
				_type = null;
			}
		}

		public override IEnumerable<AbstractObject> ReferedObjects {
			get {
				// Base references come first, then the type when one is set.
				foreach (var referedObject in base.ReferedObjects) {
					yield return referedObject;
				}
				if (_type != null) {
					yield return _type;
				}
			}
		}

		bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
			bool rebound = true;
			string nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
			string name = ((IObject)renamedObj).AsAbstractObject.Name;
			// Acts only when the renamed object's name matches the previous name, ignoring case; a
			// name that does not match leaves everything as is and still reports success.
			if (PreviousTypeValue != null && name.EqualsIgnoreCase(PreviousTypeValue.PreviousName)) {
				var renamedType = renamedObj as AbstractType;
				if (renamedType == null) {
					rebound = false;
				}
				else if (nameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj)) {
					Type = renamedType;
					PreviousTypeValue = null;
				}
				else {
					rebound = false;
				}
			}
			return rebound;
		}

		IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
			get {
				// Yields at most one name, the unresolved previous type name.
				if (PreviousTypeValue != null) {
					yield return PreviousTypeValue.PreviousName;
				}
			}
		}

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			// After a merge, notifications fire only for the properties the merge actually set.
			if (wasSet(ValuePropertyMetadata)) {
				OnPropertyUpdate(ValuePropertyMetadata);
			}
			if (wasSet(InferredNamePropertyMetadata)) {
				OnPropertyUpdate(InferredNamePropertyMetadata);
			}
			if (wasSet(TypePropertyMetadata)) {
				OnPropertyUpdate(TypePropertyMetadata);
			}
			if (wasSet(PreviousTypeValuePropertyMetadata)) {
				OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
			}
			if (wasSet(TestValuePropertyMetadata)) {
				OnPropertyUpdate(TestValuePropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			var foreign = (DataSetImplicitParameter)Match.ForeignObject;
			// The merge order is PreviousTypeValue, then InferredName, then Type; skipped
			// properties are reported back through skippedProperties.
			if (Match.SkipProperty(PreviousTypeValuePropertyMetadata)) {
				skippedProperties.Add(PreviousTypeValuePropertyMetadata);
			}
			else {
				SetPreviousTypeValue(foreign.PreviousTypeValue, SetReason.Merge);
			}
			if (Match.SkipProperty(InferredNamePropertyMetadata)) {
				skippedProperties.Add(InferredNamePropertyMetadata);
			}
			else {
				SetInferredName(foreign.InferredName, SetReason.Merge);
			}
			if (Match.SkipProperty(TypePropertyMetadata)) {
				skippedProperties.Add(TypePropertyMetadata);
				return;
			}
			AbstractType foreignType = foreign.Type;
			// The foreign type is mapped to its local counterpart, and a zombie counterpart counts
			// as missing.
			AbstractType localType = foreignType == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignType);
			if (localType != null && localType.IsZombie) {
				localType = null;
			}
			// A foreign type with no live local counterpart leaves its name in PreviousTypeValue;
			// SetType with a null value and the Merge reason then keeps it, while a non-null local
			// type clears it.
			if (localType == null && foreignType != null) {
				PreviousTypeValue = new PreviousValue((IReferer)this, (IReferedByName)foreignType);
			}
			SetType(localType, SetReason.Merge);
		}

		internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeExpressionsAndSQLExpressions(skippedProperties);
			var foreign = (DataSetImplicitParameter)Match.ForeignObject;
			if (Match.SkipProperty(ValuePropertyMetadata, foreign?.Value)) {
				skippedProperties.Add(ValuePropertyMetadata);
			}
			else {
				// The foreign expression is copied with its references mapped to local objects,
				// then the foreign match record is moved onto the local copy so later merge steps
				// find it.
				AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreign.Value, obj => MatchTree.ForeignToLocal(obj));
				if (foreign.Value != null) {
					Value.Match = foreign.Value.Match;
					Value.Match.LocalObject = Value;
				}
			}
			if (Match.SkipProperty(TestValuePropertyMetadata, foreign?.TestValue)) {
				skippedProperties.Add(TestValuePropertyMetadata);
				return;
			}
			// TestValue is merged the same way as Value, after it.
			AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, foreign.TestValue, obj => MatchTree.ForeignToLocal(obj));
			if (foreign.TestValue != null) {
				TestValue.Match = foreign.TestValue.Match;
				TestValue.Match.LocalObject = TestValue;
			}
		}

		internal override void ApplyToTextResources(VisitTextResource action) {
			base.ApplyToTextResources(action);
			// Only Value contributes text resources, and only when the kind reports it has them;
			// Kind.HasTranslationResources returns false for new-runtime eSpaces.
			if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Value", Value)) {
				Value.ApplyToTextResources(action);
			}
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new DataSetImplicitParameterScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new DataSetImplicitParameterScopeCache(this);
		}

		bool InferredNameValueIsValid {
			get {
				return _inferredNameValueIsValid;
			}
			// Setting false always notifies the eSpace of an invalidation, even when already
			// false; a change is recorded only when the flag actually changes.
			set {
				if (!value) {
					OwnerESpace.OnCachePropertyInvalidation(this);
				}
				if (value != _inferredNameValueIsValid) {
					Operations.CreateChangeField(this, _inferredNameValueIsValidGetter, _inferredNameValueIsValidSetter, typeof(bool));
					_inferredNameValueIsValid = value;
				}
			}
		}

		internal void InvalidateInferredName() {
			InferredNameValueIsValid = false;
		}

		internal override void InvalidateAllCacheProperties() {
			base.InvalidateAllCacheProperties();
			InvalidateInferredName();
		}

		internal override bool HasInvalidCacheProperties {
			get {
				return base.HasInvalidCacheProperties || !InferredNameValueIsValid;
			}
		}

		internal override void RefreshCacheProperties() {
			base.RefreshCacheProperties();
			// The flag is set before the name is computed; the result is assigned through
			// SetInferredName, which records a change only if the normalized name differs.
			if (!InferredNameValueIsValid) {
				InferredNameValueIsValid = true;
				InferredName = CalculateInferredName();
			}
		}

		internal override void OnAfterLoad() {
			base.OnAfterLoad();
			_inferredNameValueIsValid = true;
		}

		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			// Imported or merged objects invalidate their cache properties first, so InferredName
			// is recomputed.
			bool importedOrMerged = reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject;
			if (importedOrMerged) {
				InvalidateAllCacheProperties();
			}
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			// After the base refresh, a pending previous type is resolved: a valid current Type
			// makes it unnecessary; otherwise a type is looked up by the previous value, and if
			// none is found the name is registered so a later rename can rebind it.
			if (importedOrMerged && PreviousTypeValue != null && !IsZombie) {
				if (Type != null && TypePropertyDescriptor.IsValid(this, Type)) {
					PreviousTypeValue = null;
				}
				else {
					Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
					if (Type == null) {
						OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousTypeValue);
					}
					else {
						PreviousTypeValue = null;
					}
				}
			}
			// Imported or merged objects finally have their type coerced by the descriptor,
			// keeping the previous value.
			if (importedOrMerged) {
				TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}

		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					// Lists the editable properties; PreviousTypeValue is absent, and the metadata
					// children appear through a wrapper descriptor.
					specificProperties = new List<IPropertyDescriptor> {
						ValuePropertyDescriptor,
						InferredNamePropertyDescriptor,
						TypePropertyDescriptor,
						TestValuePropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
					};
				}
				return specificProperties;
			}
		}

		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				// Built once under a lock on the type; when inheritedProperties is first created
				// here it is empty, so the collection holds the specific properties in the order
				// CustomizePropertiesOrder gives.
				lock (typeof(DataSetImplicitParameter)) {
					if (inheritedProperties == null) {
						inheritedProperties = new List<IPropertyDescriptor>();
					}
					if (propertyCollection == null) {
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);
			// Reports the ElementsMetadata feature as used when any metadata child's kind has no
			// feature or one other than ElementsMetadata.
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
				addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}

		/// <summary>
		/// Describes this object kind to the model: its tag and display names, creation from an
		/// object key for loading and merging, placement only under data set kinds, its properties
		/// and its child collections.
		/// </summary>
		public sealed class Kind : AbstractObjectKind<Kind> {
			public override bool HasTranslationResources(AbstractObject obj, TextResourceType resType, string propertyName, object propertyValue) {
				return base.HasTranslationResources(obj, resType, propertyName, propertyValue) && !obj.OwnerESpace.IsNewRuntime;
			}

			public override string TagName {
				get {
					return "DataSetImplicitParameter";
				}
			}

			public override string DisplayName {
				get {
					return "Implicit Parameter";
				}
			}

			public override bool ExcludeFromAutoDoc {
				get {
					return true;
				}
			}

			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new DataSetImplicitParameter(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new DataSetImplicitParameter(key);
			}

			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				return BaseIsAllowedInKind(parentKind) && parentKind is Nodes.AbstractDataSetKind;
			}

			public override string DocName {
				get {
					return "ImplicitParameter";
				}
			}

			public override SoftwareUnitClass SoftwareUnitClass {
				get {
					return SoftwareUnitClass.DataSetImplicitParameter;
				}
			}

			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InferredNamePropertyDescriptor, InferredNamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TestValuePropertyDescriptor, TestValuePropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get {
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}

			public override IEnumerable<CollectionMetadata> Children {
				get {
					yield return MetadataCollectionMetadata;
				}
			}
		}

		/// <summary>
		/// Finds what the parameter is compared to: for each "=" whose one side is this parameter,
		/// directly or inside identity-preserving calls, it records the other side and skips that
		/// subtree; e.g. "Orders.Status = ToUpper(p)" records Orders.Status. Other operations are
		/// descended into normally.
		/// </summary>
		class GetElementsComparedToParameterVisitor : ExpressionElementVisitor {
			readonly DataSetImplicitParameter param;
			readonly List<global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement> comparedToElems;

			public GetElementsComparedToParameterVisitor(DataSetImplicitParameter param) {
				this.param = param;
				comparedToElems = new List<global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement>();
			}

			public IEnumerable<global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement> ComparedToElements {
				get {
					return comparedToElems;
				}
			}

			public override VisitorResult OnEnter(global::ServiceStudio.Expressions.ExpressionElements.BinaryOperation element) {
				if (IsEqualityOperator(element)) {
					if (UsesParamDirectly(element.LeftSide, param)) {
						comparedToElems.Add(element.RightSide);
						return VisitorResult.SkipChildren;
					}
					if (UsesParamDirectly(element.RightSide, param)) {
						comparedToElems.Add(element.LeftSide);
						return VisitorResult.SkipChildren;
					}
				}
				return base.OnEnter(element);
			}

			static bool UsesParamDirectly(global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement elem, DataSetImplicitParameter param) {
				// An element that carries an implicit parameter is decided by identity alone;
				// otherwise identity-preserving calls are unwrapped recursively, so
				// Trim(ToLower(p)) still counts as using p directly.
				if (elem.ImplicitParameter != null) {
					return elem.ImplicitParameter.Parameter == param;
				}
				var callFun = elem as global::ServiceStudio.Expressions.ExpressionElements.CallFunction;
				global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement argWithIdentity;
				return callFun != null && IsFunctionThatPreservesIdentity(callFun, out argWithIdentity) && UsesParamDirectly(argWithIdentity, param);
			}
		}

		/// <summary>
		/// Adds no entries of its own beyond those of the base cache.
		/// </summary>
		class DataSetImplicitParameterScopeCache : AbstractObjectScopeCache {
			DataSetImplicitParameter Owner {
				get {
					return (DataSetImplicitParameter)owner;
				}
			}

			public DataSetImplicitParameterScopeCache(DataSetImplicitParameter owner) : base(owner) {
			}

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		/// <summary>
		/// Adds nothing to the base scope entry beyond a typed Owner accessor.
		/// </summary>
		class DataSetImplicitParameterScopeEntry : AbstractObjectScopeEntry {
			DataSetImplicitParameter Owner {
				get {
					return (DataSetImplicitParameter)OwnerObject;
				}
			}

			public DataSetImplicitParameterScopeEntry(ScopeEntry parent, AbstractObject context, DataSetImplicitParameter owner) : base(parent, context, owner) {
			}
		}
	}
}
