/*
 * Base class for the nodes of a parsed expression tree. Each element holds identifier data that
 * ties it to its owning ParsedExpression, an optional type reference, an optional
 * implicit-parameter reference, and the formatting text written before and after it. Subclasses
 * expose their children through ChildElements, which drives visitor traversal, the breadth-first
 * parent search, New-flag propagation and the matching of children during XML loading. Type and
 * implicit-parameter changes go through ChangeExpressionElementField, which records an undo
 * operation, moves the owner expression's referer registration from the old target to the new one,
 * and notifies the owner. The model API members delegate to the owner expression or throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using BridaNia.MetaModel;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ExpressionProperties = BridaNia.Model.Implementation.Expressions.ExpressionProperties;
using BridaNia.Model.Types;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Expressions.Visitors;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public abstract partial class ExpressionElement : ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, IExpressionElement
    {
        /// <summary>
        /// Assigned by the constructors or by SetIdentifierData; OwnerExpression and ElementId both
        /// read from it. A null owner passed to the constructor leaves it unassigned until
        /// SetIdentifierData is called.
        /// </summary>
        internal ExpressionElementIdentifierData identifierData;
        #region MoveTo  ParsedExpression

        [DebuggerNonUserCode]
        public ServiceStudio.Model.VisitorResult Accept(ExpressionElementVisitor visitor)
        {
            // Walks this element and its descendants through ChildElements, with the enter
            // callback before an element's children and the exit callback after them. Subclasses
            // that keep the empty ChildElements are leaves.
            return this.RecursivelyAccept<ExpressionElement>(elem => elem.CallOnEnterOfVisitor(visitor), elem => elem.CallOnExitOfVisitor(visitor), elem => elem.ChildElements);
        }

        /// <summary>
        /// Each subclass dispatches to its own visitor overload here, and the traversal uses the
        /// returned result.
        /// </summary>
        internal abstract ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor);

        internal abstract void CallOnExitOfVisitor(ExpressionElementVisitor visitor);

        /// <summary>
        /// May be null: ToString prints "None", and IsDangerousFor returns false for it.
        /// </summary>
        private ExpressionTypeReference type;

        private string formattingBefore = null, formattingAfter = null;

        /// <summary>
        /// Only this element's own flag; the New getter also ORs in the owner expression's flag.
        /// </summary>
        private bool isNew = false;

        private ImplicitParameterReference param;

        /// <summary>
        /// Cache for ParentElement, filled lazily by GetParentExpressionElement.
        /// </summary>
        private ExpressionElement parentElem;

        /// <summary>
        /// Undo deserialization reads in a fixed order (identifier, type, parameter, formatting
        /// before, formatting after). That order must match what Serialize writes when ForUndo is
        /// set.
        /// </summary>
        public ExpressionElement(IUndoDeserializer reader)
        {
            this.identifierData.Read(reader);
            this.type = ExpressionTypeReference.Read(reader);
            this.param = ImplicitParameterReference.Read(reader);

            reader.Read(out this.formattingBefore);
            reader.Read(out this.formattingAfter);

            // Registers the element under its identifier so that the owner expression can resolve
            // it by id after an undo.
            this.OwnerExpression.RegisterElement(this, identifierData.ElementIdentifier);
        }

        bool ITrackableObject.New
        {
            // An element counts as new if its owner expression is new, even when its own flag is
            // false.
            get => ((ITrackableObject)OwnerExpression).New || isNew;
            set
            {
                // Acts only on a real change and pushes the value to every child, so the whole
                // subtree agrees.
                if(value != this.isNew)
                {
                    foreach(var c in ChildElements)
                    {
                        ((ITrackableObject)c).New = value;
                    }
                    isNew = value;
                }
            }
        }

        /// <summary>
        /// CreateElementDuringLoad maps this tag back to a factory through
        /// FrameworkConstants.TagsToExpressionElements.
        /// </summary>
        public abstract string TagName { get; }

        /// <summary>
        /// The mapper translates referenced objects into the new owner's context, as
        /// GetMappedImplicitParameterReference does for the parameter.
        /// </summary>
        public abstract ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper);

        IObjectIdentifier IObjectWithIdentifier.Id { get {
            return identifierData.GetIdentifier();
        } }


        /// <summary>
        /// The identifier goes only into undo data. Type and parameter go into both undo data and
        /// the compilation hash, so changing them changes the hash. Formatting is always written.
        /// Overrides call this first and then append their own fields.
        /// </summary>
        public virtual void Serialize(IBinarySerializer writer)
        {
            if (writer.ForUndo)
            {
                this.identifierData.Serialize(writer);
            }
            if (writer.ForUndo || writer.ForCompilationHash)
            {
                ExpressionTypeReference.Serialize(this.type, writer);
                ImplicitParameterReference.Serialize(this.param, writer);
            }

            writer.Write(this.formattingBefore);
            writer.Write(this.formattingAfter);
        }

        public ParsedExpression OwnerExpression { get { 
            return this.identifierData.Expression;
        }
        }

        public void LoadParent(AbstractObject parent) { }

        /// <summary>
        /// Type and parameter are loaded only when there is an owner whose eSpace does not need an
        /// expression reparse. Otherwise the current values are kept. Formatting is always loaded.
        /// </summary>
        public virtual void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            var expr = this.OwnerExpression;
            if(expr != null && !expr.OwnerESpace.NeedsExpressionsReparse)
            {
                this.type = ExpressionTypeReference.Load(expr, loader, BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type);
                this.param = ImplicitParameterReference.Load(expr, loader, ExpressionProperties.ImplicitParameter);
            }

            this.formattingBefore = loader.GetString(ExpressionProperties.FormattingBefore);
            this.formattingAfter = loader.GetString(ExpressionProperties.FormattingAfter);
        }


        public void LoadPropertyElements(IObjectAttributeReader loader) { }

        protected void SaveChildElement(IXmlSerializer saver, ExpressionElement child)
        {
            saver.SaveChildren(null, child.ToEnumerable());
        }

        /// <summary>
        /// Builds each child XML element through the tag factory, in document order. The resulting
        /// queue goes to LoadElements, where each subclass dequeues the children it owns in the
        /// order it expects.
        /// </summary>
        public void LoadChildren(IXmlDeserializer loader)
        {
            var result = new Queue<ExpressionElement>();
            loader.LoadChildren(null, delegate()
            {
                ExpressionElement child = CreateElementDuringLoad(OwnerExpression, loader);
                result.Enqueue(child);
                return child;
            });

            LoadElements(result);
        }

        /// <summary>
        /// The attribute must be present. Enum.Parse matches names case-insensitively and throws on
        /// a name that is not in the enum.
        /// </summary>
        protected EnumType LoadEnum<EnumType>(IObjectAttributeReader loader, IPropertyMetadata property)
        {
            string val = loader.GetString(property).AndCheckNotNull();
            return (EnumType)Enum.Parse(typeof(EnumType), val, true);
        }

        /// <summary>
        /// Null type or parameter references are omitted. Both formatting attributes are always
        /// passed to AddAttribute.
        /// </summary>
        public virtual void SavePropertyAttributes(IXmlSerializer saver)
        {
            if(this.type != null)
            {
                this.type.Save(this.OwnerExpression, saver, ExpressionProperties.Type);
            }

            if(this.param != null)
            {
                this.param.Save(this.OwnerExpression, saver, ExpressionProperties.ImplicitParameter);
            }

            saver.AddAttribute(ExpressionProperties.FormattingBefore, this.formattingBefore);
            saver.AddAttribute(ExpressionProperties.FormattingAfter, this.formattingAfter);

        }

        public void SavePropertyElements(IXmlSerializer saver) { }

        public virtual void SaveChildren(IXmlSerializer saver) { }

        
        /// <summary>
        /// The base element has no children. Overrides decide the order seen by visitors, by the
        /// parent search and by New propagation.
        /// </summary>
        [DoNotObfuscate]
        internal virtual IEnumerable<ExpressionElement> ChildElements { [DoNotObfuscate]get { return Enumerable.Empty<ExpressionElement>(); } }

        /// <summary>
        /// The base element consumes nothing, so any items left in the queue stay for the caller.
        /// </summary>
        internal virtual void LoadElements(Queue<ExpressionElement> childElements) { }

        internal void SetIdentifierData(ExpressionElementIdentifierData identifierData)
        {
            this.identifierData = identifierData;
        }
        
        internal ElementIdentifier ElementId { get {
            return this.identifierData.ElementIdentifier;
        } }

        /// <summary>
        /// Plain assignment returning this for chaining; it records no undo and sends no
        /// notification, unlike the Type setter.
        /// </summary>
        internal ExpressionElement SetFormatting(string formattingBefore, string formattingAfter)
        {
            this.formattingAfter = formattingAfter;
            this.formattingBefore = formattingBefore;
            return this;
        }

        internal ExpressionElement(ParsedExpression ownerExpression)
            : this(ownerExpression, null)
        { }

        /// <summary>
        /// With a null owner the identifier data stays unassigned. The parameter is stored
        /// directly, so no undo record or referer registration happens here.
        /// </summary>
        protected ExpressionElement(ParsedExpression ownerExpression, ImplicitParameterReference parameter)
        {
            if (ownerExpression != null)
            {
                this.identifierData = ownerExpression.GetIdentifierDataForElement(this, false);
            }
            this.param = parameter;
        }

        /// <summary>
        /// Needs an owner expression, whose eSpace is passed to the undo manager.
        /// </summary>
        public void Delete()
        {
            UndoManager.OnDelete(this, OwnerExpression.OwnerESpace);
        }

        public override string ToString()
        {
            // For an element with no type and empty formatting this gives "[Id: …]\n[Type: None]".
            // Each non-empty formatting string adds its own line.
            return StringUtils.F("[Id: {0}]\n[Type: {1}]{2}{3}", this.identifierData.ToString(), this.type == null ? "None" : this.type.ToString(), StringUtils.IsEmpty(this.formattingBefore) ? string.Empty : StringUtils.F("\n[FormattingBefore '{0}']", this.formattingBefore), StringUtils.IsEmpty(this.formattingAfter) ? string.Empty : StringUtils.F("\n[FormattingAfter '{0}']", this.formattingAfter));
        }

        /// <summary>
        /// The Type that represents the object being dealt at the end of the expression
        /// </summary>
        public ExpressionTypeReference Type
        {
            get { return this.type; }
            // Only the root element asks the owner for callbacks, passing the old and new types
            // before the change. The callbacks run after the field is updated, so they see the new
            // type.
            internal set
            {
                IEnumerable<Action> onExpressionChanged = null;
                if(OwnerExpression != null && (this == OwnerExpression.RootExpressionElement))
                {
                    onExpressionChanged = this.OwnerExpression.OnBeforeTypeChange(this.type, value);
                }

                ChangeExpressionElementField<ExpressionElement, ExpressionTypeReference, AbstractType>(this, ref this.type, value, typeRef => typeRef.Type, typeGetter, typeSetter);
                onExpressionChanged?.Apply(a => a());

            }
        }

        public ImplicitParameterReference ImplicitParameter
        {
            get { return this.param; } 
            internal set
            {
                 // Same change path as Type, with the referenced object being the
                 // DataSetImplicitParameter.
                 ChangeExpressionElementField<ExpressionElement, ImplicitParameterReference, DataSetImplicitParameter>(this, ref this.param, value, p => p.Parameter, paramGetter, paramSetter);
            }
        }

        public virtual bool IsOperation
        {
            get { return false; }
        }

        public virtual bool IsValidConstant(ScopeEntryRoot ownerScope)
        {
            return false;
        }

        public string FormattingBefore
        {
            get { return this.formattingBefore; }
            // Plain assignment with no undo record or change notification.
            set { this.formattingBefore = value; }
        }

        public string FormattingAfter
        {
            get { return this.formattingAfter; }
            set { this.formattingAfter = value; }
        }

        #endregion

        /// <summary>
        /// These static accessors are cached as delegates below and passed to the undo operation so
        /// that it can read and write the field on a given element.
        /// </summary>
        private static ExpressionTypeReference GetType(ExpressionElement expr) { return expr.type; }
        private static void SetType(ExpressionElement expr, ExpressionTypeReference value) { expr.type = value; }

        private static ImplicitParameterReference GetImplicitParameter(ExpressionElement expr) { return expr.param; }
        private static void SetImplicitParameter(ExpressionElement expr, ImplicitParameterReference value) { expr.param = value; }

        private static readonly Func<ExpressionElement, ExpressionTypeReference> typeGetter = GetType;
        private static readonly Action<ExpressionElement, ExpressionTypeReference> typeSetter = SetType;
        private static readonly Func<ExpressionElement, ImplicitParameterReference> paramGetter = GetImplicitParameter;
        private static readonly Action<ExpressionElement, ImplicitParameterReference> paramSetter = SetImplicitParameter;

        /// <summary>
        /// Shorthand for subclass type fields such as IdentifierPart.ElementType, with AbstractType
        /// as the referenced object.
        /// </summary>
        protected static void ChangeTypeField<ExpressionElementType>(ExpressionElementType expressionElement, ref ExpressionTypeReference field, ExpressionTypeReference newValue, Func<ExpressionElementType, ExpressionTypeReference> typeGetter, Action<ExpressionElementType, ExpressionTypeReference> typeSetter)
            where ExpressionElementType : ExpressionElement
        {
            ChangeExpressionElementField<ExpressionElementType, ExpressionTypeReference, AbstractType>(expressionElement, ref field, newValue, exprTypeRef => exprTypeRef.Type, typeGetter, typeSetter);
        }

        /// <summary>
        /// Null-safe comparison using the field type's Equals. Two null values count as equal.
        /// </summary>
        private static bool AreEqual<FieldType>(FieldType obj1, FieldType obj2)
        {
            if(obj1 == null)
            {
                return obj2 == null;
            }

            return obj1.Equals(obj2);
        }

        /// <summary>
        /// When the old and new values are equal, nothing happens. Without an owner expression only
        /// the field is assigned. With an owner, the steps are: record the undo change, assign, add
        /// the owner as a referer of the new target, remove it from the old target, and notify the
        /// owner. Example: switching a type reference from one AbstractType A to another B
        /// registers the expression on B, removes it from A, then calls OnExpressionElementChanged.
        /// </summary>
        protected static void ChangeExpressionElementField<ExpressionElementType, FieldType, FieldValueType>(ExpressionElementType expressionElement, ref FieldType field, FieldType newValue, Func<FieldType, FieldValueType> fieldObjGetter, Func<ExpressionElementType, FieldType> fieldGetter, Action<ExpressionElementType, FieldType> fieldSetter)
            where ExpressionElementType : ExpressionElement
            where FieldValueType : AbstractObject
        {
            if(!AreEqual(field, newValue))
            {
                ParsedExpression ownerExpression = expressionElement.OwnerExpression;
                FieldValueType oldValue = default;
                if(ownerExpression != null)
                {
                    // Created before the assignment, while fieldGetter still returns the old
                    // value.
                    Operations.CreateChangeField<ExpressionElementType, FieldType>(expressionElement, fieldGetter, fieldSetter);

                    if(field != null)
                    {
                        oldValue = fieldObjGetter(field);
                    }
                }

                field = newValue;

                if(ownerExpression != null && newValue != null)
                {
                    FieldValueType fieldObj = fieldObjGetter(newValue);
                    if(fieldObj != null)
                    {
                        fieldObj.AddReferer(ownerExpression);
                    }
                }

                // The old value is captured only when there is an owner, so this removal never
                // runs without one.
                if(oldValue != null)
                {
                    oldValue.RemoveReferer(ownerExpression);
                }

                if(ownerExpression != null)
                {
                    ownerExpression.OnExpressionElementChanged();
                }
            }
        }

        public static ExpressionElement CreateElementDuringLoad(ParsedExpression ownerExpression, IXmlDeserializer loader)
        {
            // The map is keyed by each element's TagName; the factory receives the owner
            // expression.
            return FrameworkConstants.TagsToExpressionElements[loader.CurrentElementTagName](ownerExpression);
        }

        /// <summary>
        /// Null formatting is left null. The method is virtual so that subclasses can also
        /// normalize their own text.
        /// </summary>
        internal virtual void NormalizeNewLines()
        {
            if(this.formattingBefore != null)
            {
                this.formattingBefore = StringUtils.NormalizeNewLines(this.formattingBefore);
            }
            if(this.formattingAfter != null)
            {
                this.formattingAfter = StringUtils.NormalizeNewLines(this.formattingAfter);
            }
        }

        /// <summary>
        /// Returns null when there is no parameter, when it has no target, or when the mapper
        /// yields null. Otherwise it wraps the mapped parameter in a new reference. The cast throws
        /// if the mapper returns some other non-null type.
        /// </summary>
        protected ImplicitParameterReference GetMappedImplicitParameterReference(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            if (this.param == null || this.param.Parameter == null)
            {
                return null;
            }
            else
            {
                DataSetImplicitParameter implicitParameter = (DataSetImplicitParameter)mapper(newOwnerExpression, param.Parameter);
                return implicitParameter == null ? null : new ImplicitParameterReference(implicitParameter);
            }
        }

        public TextualVerifyMessage CreateTextualVerifyMessage(AbstractObject ownerObject, IExpressionPropertyDescriptor ownerProperty, ElementsPositions elementsPositions, VerifyMessageId messageId, params string[] messageParameters)
        {
            // The position is looked up by ElementId, so the element must be present in the given
            // positions map.
            var pos = elementsPositions.GetElementPositions(this.ElementId);
            int line = pos.First;
            int column = pos.Second - line;
            return new TextualVerifyMessage(ownerObject, ownerProperty.AsPropertyDescriptor, line, column, messageId, messageParameters);
        }

        /// <summary> Returns true if the expression behind this element can't be trusted to be considered safe </summary>
        public virtual bool IsDangerousFor(InlineLanguage lang) {
            // Numeric, date/time, boolean, binary and empty kinds return false, and so does an
            // element with no type; any other kind returns true. The base rule ignores lang.
            switch (Type?.UnderlyingType) {
                case TypeKind.Empty:
                case TypeKind.Integer:
                case TypeKind.Decimal:
                case TypeKind.DateTime:
                case TypeKind.Date:
                case TypeKind.Time:
                case TypeKind.Currency:
                case TypeKind.LongInteger:
                case TypeKind.Boolean:
                case TypeKind.Binary:
                    return false;
                case null: return false;
                default: return true;
            }
        }

        /// <summary>
        /// Passed to IsDangerousFor; overrides such as IdentifierPart give different answers per
        /// language.
        /// </summary>
        public enum InlineLanguage {
            SQL, JavaScript, HTML, URL, LDAP
        }

        /// <summary>
        /// Root elements always get null. For other elements the search result is cached in
        /// parentElem after the first call.
        /// </summary>
        protected ExpressionElement ParentElement => parentElem ?? (parentElem = this == OwnerExpression.RootExpressionElement ? null : GetParentExpressionElement(this));

        /// <summary>
        /// Breadth-first search from the root that returns the first element whose ChildElements
        /// contains the child. It returns null if the child is not in the tree, and its cost grows
        /// with the tree size.
        /// </summary>
        private static ExpressionElement GetParentExpressionElement(ExpressionElement childElem) {
            var queue = new Queue<ExpressionElement>();
            queue.Enqueue(childElem.OwnerExpression.RootExpressionElement);

            while (!queue.IsEmpty()) {
                ExpressionElement dequeued = queue.Dequeue();

                if (dequeued.ChildElements.Contains(childElem)) {
                    return dequeued;
                } else {
                    dequeued.ChildElements.Apply(c => queue.Enqueue(c));
                }
            }

            return null;
        }

        /// <summary> Gets the required type of the expression that contains this expression element.
        /// </summary>
        public AbstractType GetRequiredType() {
            // The root asks the owner's parent which types the associated property requires, and
            // uses that type only when exactly one is required. A record-literal field uses its
            // attribute's type. A list item uses the element type of the list's own required type,
            // found recursively. An argument uses the type of a GenericInputParameter. In every
            // other case the result is null.
            if (this == OwnerExpression.RootExpressionElement) {
                return OwnerExpression.GetParent()
                                      .GetRequiredExpressionTypes(OwnerExpression.AssociatedProperty)
                                      .GetRequiredTypes()
                                      .FirstIfSingleOrDefault()?.Type;
            } else if (this.ParentElement is RecordLiteralFieldElement recordLiteralFieldElement && recordLiteralFieldElement.Attribute != null) {
                return recordLiteralFieldElement.Attribute.Type?.Type;
            } else if(this.ParentElement is ListLiteralElement listLiteralElement) {
                return (listLiteralElement.GetRequiredType() as ListType)?.ElementType;
            } else if(this.ParentElement is ArgumentWithValueExpression inputParameter) {
                return (inputParameter.ReferedObject as GenericInputParameter)?.Type;
            } else {
                return null;
            }
        }

        BridaNia.Model.Types.ITypeSignature IExpressionElement.Type => Type?.Type;

        /// <summary>
        /// Children are converted through AsModelAPIExpressionElement, so a subclass can expose a
        /// different API object.
        /// </summary>
        IEnumerable<IExpressionElement> IExpressionElement.Children => ChildElements.Select(e => e.AsModelAPIExpressionElement);

        internal virtual IExpressionElement AsModelAPIExpressionElement => this;

        #region Model API object (through the owner expression)

        IEnumerable<BridaNia.Model.IObjectSignature> BridaNia.Model.IObjectSignature.Children => ((IExpressionElement)this).Children;

        /// <summary>
        /// Yields the direct children of type T first, then the matching descendants of each child
        /// in turn.
        /// </summary>
        IEnumerable<T> BridaNia.Model.IObjectSignature.GetAllDescendantsOfType<T>() =>
            ((IExpressionElement)this).Children.OfType<T>().Concat(((IExpressionElement)this).Children.SelectMany(c => c.GetAllDescendantsOfType<T>()));

        /// <summary>
        /// The root has no ParentElement, so its parent falls back to the owner expression.
        /// </summary>
        BridaNia.Model.IObjectSignature BridaNia.Model.IObjectSignature.Parent =>
            (BridaNia.Model.IObjectSignature)ParentElement?.AsModelAPIExpressionElement ?? OwnerExpression;

        BridaNia.Model.IESpace BridaNia.Model.IObjectSignature.GetESpace() => OwnerExpression.OwnerESpace;

        /// <summary>
        /// Uses the element's runtime type to pick the model API interface.
        /// </summary>
        Type BridaNia.Model.IObjectSignature.GetInterface() => ServiceStudio.Model.API.ModelFactory.GetModelAPIInterface<BridaNia.Model.IObjectSignature>(GetType());

        bool BridaNia.Model.IObjectSignature.IsValid => ((BridaNia.Model.IObjectSignature)OwnerExpression).IsValid;

        IEnumerable<BridaNia.Model.IValidationMessage> BridaNia.Model.IObjectSignature.GetValidationMessages(bool includeMessagesFromDescendants) =>
            ((BridaNia.Model.IObjectSignature)OwnerExpression).GetValidationMessages(includeMessagesFromDescendants);

        /// <summary>
        /// Deletion is tracked per expression, so an element counts as deleted once its owner is a
        /// zombie.
        /// </summary>
        bool BridaNia.Model.IObjectSignature.WasDeleted => OwnerExpression.IsZombie;

        // An element has no key, digest or translations of its own, and is not duplicated apart
        // from its expression: as for AbstractType.PluginNoneType, these are not supported.
        BridaNia.Model.IGlobalKey BridaNia.Model.IObjectSignature.GlobalKey => throw new InvalidOperationException();
        BridaNia.Model.IKey BridaNia.Model.IObjectSignature.ObjectKey => throw new InvalidOperationException();
        string BridaNia.Model.IObjectSignature.Digest => throw new InvalidOperationException();
        void BridaNia.Model.IObject.DeleteTranslations(BridaNia.Model.Data.ILocale locale) => throw new InvalidOperationException();
        BridaNia.Model.IObjectSignature BridaNia.Model.IObject.Duplicate(BridaNia.Model.IObjectSignature obj) => throw new InvalidOperationException();
        IEnumerable<BridaNia.Model.IObjectSignature> BridaNia.Model.IObject.Duplicate(IEnumerable<BridaNia.Model.IObjectSignature> objects) => throw new InvalidOperationException();

        #endregion
    }
}
