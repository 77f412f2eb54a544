/*
 * Describes an expression-valued property of a model object type. It turns values of several
 * shapes into stored expressions, renders them back as text, offers suggestions, and checks the
 * expression's type against the types the owner requires. Validation starts in Validate(owner,
 * addMessage), which dispatches on the kind of stored expression. A valid parsed expression goes
 * through the owner's extra validation and then ValidateType, which asks the owner for its
 * required types and calls ValidateAgainstTypes. A single required type takes the detailed path
 * that uses a type conversion or implicit casting, and every failure is reported through the
 * addMessage callback.
 */
namespace ServiceStudio.Model
{
    using System;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.MetaModel.Enumerations;
    using ServiceStudio.Scope;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Verify;
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.Expressions;
    using BridaNia.RuntimeCommon;
    using System.Linq;
    using System.Collections.Generic;
    
    
    public partial class ExpressionPropertyDescriptor<ObjectType> : ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ObjectType, ServiceStudio.Expressions.AbstractExpression>, ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor, ServiceStudio.Model.PropertyDescriptors.IPropertyModelObjectPropertyDescriptor, ServiceStudio.Model.PropertyDescriptors.ITranslatablePropertyDescriptor where ObjectType : ServiceStudio.Model.Interfaces.IObject {
        
        /// <summary>
        /// Index of this property in the owner's property collection; the constructor requires its
        /// string form to equal the descriptor's name.
        /// </summary>
        private readonly BridaNia.Model.Implementation.CollectionIndex collectionIndex;
        private readonly PropertyMetadata propertyMetadata;
        /// <summary>
        /// Optional per-object source of a type conversion; when null, SupportsTypeConversion is
        /// false and GetTypeConversion returns null.
        /// </summary>
        private readonly System.Func<ObjectType, TypeConversion> typeConversionGetter;
        private readonly TranslationBehavior defaultTranslationBehavior;
        
        public ExpressionPropertyDescriptor(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo info, System.Func<ObjectType, PropertyMetadata> metadataGetter, System.Func<ObjectType, ServiceStudio.Expressions.AbstractExpression> propertyGetter, System.Action<ObjectType, ServiceStudio.Expressions.AbstractExpression> propertySetter, System.Func<ObjectType, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata, bool translateByDefault) : 
                base(info, metadataGetter, propertyGetter, propertySetter) {

            // Debug-only check that the descriptor's name matches the collection index it is bound
            // to.
            DebugExtensions.MustBeTrue((info.Name == collectionIndex.ToString()));
            this.collectionIndex = collectionIndex;
            this.propertyMetadata = propertyMetadata;
            this.typeConversionGetter = typeConversionGetter;
            // The translateByDefault flag is stored as a TranslationBehavior value, so callers
            // read an enumeration rather than a bool.
            this.defaultTranslationBehavior = (translateByDefault ? TranslationBehavior.Translate : TranslationBehavior.DontTranslate);
        }
        
        public BridaNia.Model.Implementation.CollectionIndex CollectionIndex {
            get {
                return this.collectionIndex;
            }
        }
        
        public PropertyMetadata PropertyMetadata {
            get {
                return this.propertyMetadata;
            }
        }
        
        /// <summary>
        /// Limits a literal value must respect unless a descriptor works them out per object; null means no limit.
        /// </summary>
        public int? RequiredDefaultMaxLength { get; set; }
        
        public int? RequiredDefaultMinValue { get; set; }
        
        public int? RequiredDefaultMaxValue { get; set; }
        
        /// <summary>
        /// Every value is accepted here because the SetValue overload below can turn any object
        /// into an expression, falling back to its text.
        /// </summary>
        protected override bool CanConvertToModel(ObjectType obj, object propValue) {
            return true;
        }
        
        /// <summary>
        /// Each branch writes an expression and returns null. A null value clears the expression to
        /// empty text. A model object is stored as the name it is referenced by from obj. An
        /// existing AbstractExpression is passed with an identity mapping for objects.
        /// </summary>
        protected override ServiceStudio.Commands.CommandResult SetValue(ObjectType obj, object value) {
            if ((value == null)) {
                AbstractExpression.SetExpression(obj.AsAbstractObject, this, string.Empty);
                return null;
            }
            ScopeEntry entry = (value as ScopeEntry);
            if ((entry != null)) {
                AbstractExpression.SetExpression(obj.AsAbstractObject, this, entry);
                return null;
            }
            ExpressionElement expressionElem = (value as ExpressionElement);
            if ((expressionElem != null)) {
                AbstractExpression.SetExpression(obj.AsAbstractObject, this, expressionElem);
                return null;
            }
            AbstractExpression expr = (value as AbstractExpression);
            if ((expr != null)) {
                AbstractExpression.SetExpression(obj.AsAbstractObject, this, expr, (AbstractObject o) => o, false);
                return null;
            }
            AbstractObject abstractObject = (value as AbstractObject);
            if ((abstractObject != null)) {
                AbstractExpression.SetExpression(obj.AsAbstractObject, this, abstractObject.GetNameUsedInReference(obj.AsAbstractObject));
                return null;
            }
            // Any remaining value is stored as its text; for example, the integer 5 becomes the
            // expression text "5".
            AbstractExpression.SetExpression(obj.AsAbstractObject, this, value.ToString());
            return null;
        }
        
        /// <summary>
        /// Both sealed overloads only forward to the base class, so subclasses cannot change how
        /// values are written.
        /// </summary>
        public sealed override ServiceStudio.Commands.CommandResult SetValue(ServiceStudio.Model.Interfaces.IObject obj, object propValue) {
            return base.SetValue(obj, propValue);
        }
        
        protected sealed override ServiceStudio.Commands.CommandResult SetValue(ObjectType obj, ServiceStudio.Expressions.AbstractExpression propValue) {
            return base.SetValue(obj, propValue);
        }
        
        /// <summary>
        /// Default true; it drives HasPredefinedValuesIgnoringProviders and is a precondition of
        /// GetPredefinedValuesIgnoringProviders.
        /// </summary>
        protected virtual bool ShowSuggestions(ObjectType obj) {
            return true;
        }
        
        /// <summary>
        /// When overridden to true, suggestions come from GetVariableSuggestions instead of
        /// GetExpressionSuggestions.
        /// </summary>
        public virtual bool IsVariableExpression {
            get {
                return false;
            }
        }
        
        public virtual bool IsLiteralExpression {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Passed to AbstractType.ImplicitCasting, so overriding it can change which casts are
        /// allowed during validation.
        /// </summary>
        public virtual bool IsTestValueProperty {
            get {
                return false;
            }
        }
        
        public override bool SupportsTypeConversion {
            get {
                return (this.typeConversionGetter != null);
            }
        }
        
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) {
            return this.ShowSuggestions(obj);
        }
        
        public override bool HasInlineEditing {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Mirrors the dispatch in SetValue so a value is displayed in the same form it would be
        /// stored in. A null value yields null, not an empty string. Only the model-object branch
        /// tolerates a null obj, through the null-conditional access.
        /// </summary>
        protected override string GetStringRepresentation(ServiceStudio.Model.Interfaces.IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
            if ((propValue == null)) {
                return null;
            }
            ScopeEntry entry = (propValue as ScopeEntry);
            if ((entry != null)) {
                return entry.FullName;
            }
            ExpressionElement expressionElem = (propValue as ExpressionElement);
            if ((expressionElem != null)) {
                return AbstractExpression.GetExpressionElementText(obj.AsAbstractObject.Scope, expressionElem);
            }
            AbstractExpression expr = (propValue as AbstractExpression);
            if ((expr != null)) {
                return expr.GetText();
            }
            AbstractObject abstractObject = (propValue as AbstractObject);
            if ((abstractObject != null)) {
                return abstractObject.GetNameUsedInReference(obj?.AsAbstractObject);
            }
            return propValue.ToString();
        }
        
        /// <summary>
        /// Scope entries take the icon of their ancestor; other values use the base icon.
        /// </summary>
        public override Icon GetIconForValue(object propValue) {
            ScopeEntry entry = (propValue as ScopeEntry);
            if ((entry != null)) {
                return ModelExtensions.GetScopeEntryAncestorIcon(entry);
            }
            return base.GetIconForValue(propValue);
        }
        
        /// <summary>
        /// Callers must only ask for suggestions when ShowSuggestions is true. In both branches the
        /// suggestions are filtered by the owner's required expression types for this descriptor.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            DebugExtensions.MustBeTrue(this.ShowSuggestions(obj));
            if (this.IsVariableExpression) {
                return GetVariableSuggestions(obj.AsAbstractObject, obj.AsAbstractObject.GetRequiredExpressionTypes(this));
            }
            return GetExpressionSuggestions(obj.AsAbstractObject, obj.AsAbstractObject.GetRequiredExpressionTypes(this));
        }
        
        /// <summary>
        /// The explicit interface members cast the untyped owner to ObjectType and delegate to the
        /// typed methods.
        /// </summary>
        bool ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor.Validate(ServiceStudio.Model.Interfaces.IObject owner, ServiceStudio.Expressions.ExpressionTypeReference expressionType, ServiceStudio.Expressions.ExpressionElements.ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage) {
            return this.Validate(((ObjectType)(owner)), expressionType, rootExpressionElement, addMessage);
        }
        
        VerifyMessage ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor.ValidateAgainstTypes(ServiceStudio.Model.Interfaces.IObject owner, ServiceStudio.Expressions.ExpressionTypeReference expressionType, ServiceStudio.Expressions.RequiredTypes requiredTypes) {
            return this.ValidateAgainstTypes(((ObjectType)(owner)), expressionType, requiredTypes);
        }
        
        public VerifyMessage ValidateAgainstTypes(ObjectType owner, ExpressionTypeReference expressionType, RequiredTypes requiredTypes) {
            // With exactly one required type, the detailed single-type check runs, except for the
            // combo box special variable descriptor. That descriptor, like any multi-type
            // requirement, only uses RequiredTypes.Matches.
            if (((requiredTypes.SingleType != null) 
                        && (object.ReferenceEquals(this, WebWidgets.ComboBox.SpecialVariablePropertyDescriptor.AsPropertyDescriptor) == false))) {
                return this.InnerValidateAgainstSingleRequiredType(owner, expressionType, requiredTypes);
            }
            if (requiredTypes.Matches(expressionType)) {
                return null;
            }
            return this.GetInvalidTypeMessage(owner, requiredTypes, expressionType);
        }
        
        private VerifyMessage InnerValidateAgainstSingleRequiredType(ObjectType owner, ExpressionTypeReference expressionType, RequiredTypes requiredTypes) {
            ExpressionTypeReference singleType = requiredTypes.SingleType;
            // The message is built lazily, so the override lookup and display-name formatting only
            // happen when a failure is found.
            var getInvalidTypeMessage = new Func<VerifyMessage>(() => this.GetInvalidTypeMessage(owner, requiredTypes, expressionType));
            
            // When the owner has a type conversion, its result is final: the type filter,
            // sort-argument rule and implicit casting below are all skipped.
            if ((this.typeConversionGetter != null)) {
                TypeConversion typeConversion = this.typeConversionGetter(owner);
                if ((typeConversion != null)) {
                    return typeConversion.Validate(owner, this, getInvalidTypeMessage);
                }
            }
            // No type conversion, do a regular type validation
            Func<ExpressionTypeReference, bool> typeFilter = requiredTypes.GetTypeFilter();
            // A null filter means no filtering; otherwise a rejected type fails immediately.
            if ((typeFilter != null)
                        && (typeFilter(expressionType) == false)) {
                return getInvalidTypeMessage();
            }
            IInputArgument inputArgument = (owner as IInputArgument);
            // A list sort "By" argument whose parameter type equals the required type must receive
            // an expression of a scalar type kind; anything else is rejected.
            if (((inputArgument != null) 
                        && (IsListSortByArgument(inputArgument.Parameter) 
                        && requiredTypes.SingleType.Type.Equals(inputArgument.Parameter.Type)))
                        && (AbstractType.ScalarTypeKinds.Contains(ExpressionTypeReference.GetUnderlyingType(expressionType)) == false)) {
                return getInvalidTypeMessage();
            }
            string typeDisplayName = singleType.GetTypeDisplayName(true);
            string sourceTypeText = expressionType.GetTypeDisplayName(false);
            // The cast result picks the outcome. An error gives the invalid-type message. A
            // warning gives a softer unexpected-type message naming both types. Success, and any
            // unhandled result, gives no message.
            switch (AbstractType.ImplicitCasting(singleType, expressionType, this.IsTestValueProperty)) {
                case TypeCastResult.CastError:
                    return getInvalidTypeMessage();
                case TypeCastResult.CastWarning:
                    return new VerifyMessage(owner, this, VerifyMessageId.ExpressionUnexpectedExpresssionType, typeDisplayName, sourceTypeText);
                case TypeCastResult.CastInvalidRecords:
                    // Only list-to-list record mismatches get the specific record message, with
                    // element type names; other record mismatches fall back to the generic
                    // message.
                    if (((singleType.Type is ListType) 
                                && (expressionType.Type is ListType))) {
                        // A missing display name is shown as empty text rather than null.
                        return new VerifyMessage(owner, this, VerifyMessageId.ExpressionInvalidRecordType, GetElementType(singleType.Type).DisplayName ?? string.Empty, GetElementType(expressionType.Type).DisplayName ?? string.Empty);
                    }
                    return getInvalidTypeMessage();
                case TypeCastResult.CastSuccess:
                    return null;    
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// For unknown record or record-list types, returns the unknown record type of the owning
        /// space. For a list with a known element type, returns that element type, so a list of
        /// record R gives R. Otherwise returns the type itself.
        /// </summary>
        private static AbstractType GetElementType(AbstractType recordOrRecordListType) {
            if ((recordOrRecordListType is BasicTypes.UnknownRecord) 
                        || (recordOrRecordListType is BasicTypes.UnknownRecordList)) {
                return BasicTypes.GetUnknownRecordType(recordOrRecordListType.OwnerESpace);
            }
            ListType listType = (recordOrRecordListType as ListType);
            if (((listType != null) 
                        && (listType.ElementType != null))) {
                return listType.ElementType;
            }
            return recordOrRecordListType;
        }
        
        /// <summary>
        /// An override supplied by the owner object wins. Otherwise the message mentions type
        /// conversion only when one is available for obj, and the generic invalid-type message is
        /// used last.
        /// </summary>
        protected virtual VerifyMessage GetInvalidTypeMessage(ObjectType obj, RequiredTypes requiredTypes, ExpressionTypeReference sourceType) {
            VerifyMessage specialMessage = obj.AsAbstractObject.GetInvalidTypeMessageOverride(this);
            if ((specialMessage != null)) {
                return specialMessage;
            }
            if ((this.SupportsTypeConversion && (this.GetTypeConversion(obj) != null))) {
                return new VerifyMessage(obj, this, VerifyMessageId.ExpressionInvalidExpressionTypeWithTypeConversion, obj.AsAbstractObject.DisplayName, requiredTypes.GetTypesDisplayNames(true), sourceType.GetTypeDisplayName(false));
            }
            return new VerifyMessage(obj, this, VerifyMessageId.ExpressionInvalidExpressionType, requiredTypes.GetTypesDisplayNames(true), sourceType.GetTypeDisplayName(false));
        }
        
        /// <summary>
        /// Returns false only after reporting a message. A null owner, or required types that allow
        /// any type, pass without any check.
        /// </summary>
        private bool ValidateType(ObjectType owner, ExpressionTypeReference expressionType, Action<VerifyMessage> addMessage) {
            if ((owner != null)) {
                RequiredTypes requiredTypes = owner.AsAbstractObject.GetRequiredExpressionTypes(this);
                if ((requiredTypes.AllowsAnyType == false)) {
                    VerifyMessage message = this.ValidateAgainstTypes(owner, expressionType, requiredTypes);
                    if ((message != null)) {
                        addMessage(message);
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// A null owner passes without any checks. Because of short-circuiting, the type check is
        /// skipped when the owner's extra validation fails, so at most that failure is reported and
        /// no type message is added.
        /// </summary>
        protected virtual bool Validate(ObjectType owner, ExpressionTypeReference expressionType, ServiceStudio.Expressions.ExpressionElements.ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage) {
            bool isOk = true;
            if ((owner != null)) {
                isOk = owner.AsAbstractObject.ValidateExpressionExtra(this, expressionType, rootExpressionElement, addMessage);
            }
            else {
                return true;
            }
            isOk = (isOk && this.ValidateType(owner, expressionType, addMessage));
            return isOk;
        }
        
        /// <summary>
        /// Picks checks by expression kind. Missing expressions get the mandatory check unless
        /// skipped. References only get a type check. Parsed expressions are checked only when
        /// valid. Not-parsed expressions run their own verification only when they have no verify
        /// errors yet. Any other kind is not checked.
        /// </summary>
        public virtual void Validate(ObjectType owner, Action<VerifyMessage> addMessage) {
            AbstractExpression expr = this.GetValue(owner);
            if ((expr == null)) {
                if ((this.SkipMandatoryValidation(owner) == false)) {
                    owner.AsAbstractObject.ValidateMandatoryOfExpression(this, addMessage);
                }
                return;
            }
            if ((expr is ReferenceExpression)) {
                this.ValidateType(owner, expr.Type, addMessage);
                return;
            }
            if ((expr is ParsedExpression)) {
                if ((expr.IsValid == false)) {
                    return;
                }
                this.Validate(owner, expr.Type, expr.RootExpressionElement, addMessage);
                return;
            }
            if ((expr is NotParsedExpression)) {
                if ((expr.GetVerifyErrors().IsEmpty() == false)) {
                    return;
                }
                expr.InnerVerify(addMessage);
            }
        }
        
        /// <summary>
        /// Returns this same instance; ValidateAgainstTypes relies on that identity when it
        /// compares against the combo box special descriptor.
        /// </summary>
        public ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor AsPropertyDescriptor {
            get {
                return this;
            }
        }
        
        public override bool IsExpressionDescriptor {
            get {
                return true;
            }
        }
        
        public override bool ShowIconsOnPredefinedValues(ServiceStudio.Model.Interfaces.IObject obj) {
            return true;
        }
        
        public TranslationBehavior DefaultTranslationBehavior {
            get {
                return this.defaultTranslationBehavior;
            }
        }
        
        /// <summary>
        /// The cast assumes obj is an ObjectType; without a getter the result is null whatever obj
        /// is.
        /// </summary>
        public TypeConversion GetTypeConversion(ServiceStudio.Model.Interfaces.IObject obj) {
            if ((this.typeConversionGetter == null)) {
                return null;
            }
            return this.typeConversionGetter(((ObjectType)(obj)));
        }
        
        /// <summary>
        /// True when the parameter's own key is one of the two list sort "By" keys, or when it is a
        /// reference generic input parameter whose original key is. A null parameter gives false.
        /// </summary>
        private static bool IsListSortByArgument(ServiceStudio.Model.Interfaces.IInputParameter parameter) {
            if (((parameter != null) 
                        && parameter.AsAbstractObject.Key.IsOneOf(FixedKeys.ListSort_By, FixedKeys.ClientSide_ListSort_By))) {
                return true;
            }
            var portletParameter = parameter as Variables.ReferenceGenericInputParameter;
            if ((portletParameter != null)
                        && portletParameter.OriginalKey.IsOneOf(FixedKeys.ListSort_By, FixedKeys.ClientSide_ListSort_By)) {
                return true;
            }
            return false;
        }
    }
}
