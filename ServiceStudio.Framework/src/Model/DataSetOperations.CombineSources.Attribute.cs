/*
 * Represents one ordering entry of a CombineSources dataset operation: an expression to sort on
 * (OriginalAttribute), a sort direction, an IsDynamic flag and a child collection of metadata
 * objects. Each property setter follows the same pattern: skip equal values, take the write lock,
 * register the field change through a static getter/setter pair, assign, then raise a property
 * update. Verification rejects sorts on constant calculated attributes, sorts whose expanded text
 * repeats an earlier sort in the parent, dynamic sorts that are not Text, and repeated display
 * names. The remaining members load, save, binary-serialize and merge these same fields and
 * collections, keyed by the static PropertyMetadata and CollectionMetadata objects near the end.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.ObjectKeys;

using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Verify;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Hashes;

using BridaNiaModel=BridaNia.Model.Implementation;
using BridaNiaModelEnums=BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static System.Linq.Enumerable;
using BridaNiaExpressions=BridaNia.Model.Expressions;

namespace ServiceStudio.Model
{
    public sealed partial class AttributeSort : AbstractObject, ISort, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Per-instance cache for the Properties getter. It is null until the first read, then
        /// holds the base descriptors followed by this type's three descriptors as an array.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every AttributeSort instance. They are filled lazily by
        /// SpecificPropertyCollection and PropertyCollection and are never reset in this class.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region IAttributeSort

        /// <summary>
        /// Returns the expression object itself, not its text. It can be null when no attribute
        /// expression has been set.
        /// </summary>
        IExpression ISort.Attribute
        {
            get { return this.OriginalAttribute; }
        }

        /// <summary>
        /// Routes the text through the public SetOriginalAttribute(string) overload, which hands it
        /// to AbstractExpression.SetExpression instead of assigning the field directly.
        /// </summary>
        void ISort.SetAttribute(string value)
        {
            this.SetOriginalAttribute(value);
        }

        bool ISort.IsDynamic
        {
            get { return this.IsDynamic; }
            set { this.IsDynamic = value; }
        }

        /// <summary>
        /// The two Sort enums are converted with plain numeric casts, so members are matched by
        /// their underlying values, not by their names.
        /// </summary>
        BridaNia.Model.Enumerations.Sort ISort.SortDirection
        {
            get { return (BridaNia.Model.Enumerations.Sort)this.Sort; }
            set { this.Sort = (BridaNia.Model.Implementation.Enumerations.Sort)value; }
        }

        IEnumerable<string> ISort.TextResourcesIds
        {
            get { return this.GetTextResourcesIds(); }
        }

        
        /// <summary>
        /// A getter delegate for Metadata is passed instead of the current sequence, together with
        /// an identity conversion, because AbstractMetadata objects are used directly as IMetadata.
        /// </summary>
        ISequence<IMetadata> ISort.Metadata
        {
            get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
        }

        IEnumerable<ITextResource> ISort.TextResources
        {
            // Yields an empty sequence when there is no TextResources container or when it has no
            // Resources, so callers never receive null.
            get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }
            

        T ISort.CreateMetadata<T>(string name, string managedBy)
        {
            // The new metadata is created with this sort as its parent, so it is expected to end
            // up in the Metadata collection through IParent<AbstractMetadata>.AddChild.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void ISort.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the model culture enum to a CultureInfo before delegating, because the
            // inner CreateOrUpdateTranslation takes the .NET culture type.
            this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        } 

        void ISort.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region AbstractAttributeSort

        /// <summary>
        /// Selects the parent's preview attributes whose FullNameInScope equals the expression text
        /// exactly. For example, an expression reading "Orders.Total" keeps only references named
        /// exactly "Orders.Total". A missing or unparsed expression yields an empty sequence.
        /// </summary>
        private IEnumerable<AttributeReference> PreviewAttributes
        {
            get
            {
                // An expression without a root element has not been parsed into a tree. In that
                // case GetText would not describe a real attribute, so nothing is matched.
                if (this.OriginalAttribute == null || this.OriginalAttribute.RootExpressionElement == null)
                {
                    return Enumerable.Empty<AttributeReference>();
                }

                string attrExp = this.OriginalAttribute.GetText();
                return Parent.PreviewAttributes.Where(attrRef => attrRef.FullNameInScope == attrExp);
            }
        }

        #endregion

        /// <summary>
        /// Display name is the Expression of the attribute.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The expression text is used only when a parsed root exists. Otherwise the base
                // display name is used, so an empty sort still shows something.
                if (this.OriginalAttribute != null && this.OriginalAttribute.RootExpressionElement != null)
                {
                    return this.OriginalAttribute.GetText();
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }

        /// <summary>
        /// Recomputes dynamic-ness from the expression shape instead of reading the stored
        /// IsDynamic field.
        /// </summary>
        [Obsolete("Kept for Upgrader use")]
        public bool Old_IsDynamic
        {
            get
            {
                // A sort without a parsed expression is reported as not dynamic.
                if (this.OriginalAttribute == null || this.OriginalAttribute.RootExpressionElement == null)
                {
                    return false;
                }

                // implicit parameters are dynamic
                // any other expression that is not a simple attr expression is also dynamic
                ReferenceExpressionElement refExpEle = this.OriginalAttribute.RootExpressionElement as ReferenceExpressionElement;
                // The third clause marks as dynamic any reference whose target sits under a
                // different AbstractDataSet than this sort. A reference with a null ReferedObject
                // falls through to false.
                return refExpEle == null ||
                       refExpEle.ReferedObject is DataSetImplicitParameter ||
                       (refExpEle.ReferedObject != null && refExpEle.ReferedObject.FindParent<AbstractDataSet>() != this.FindParent<AbstractDataSet>());
            }
        }

        #region AbstractObject

        /// <summary>
        /// Adds sort-specific checks for the OriginalAttribute expression only. The checks run in a
        /// fixed order and the first failure returns false at once, so later checks and the base
        /// validation are then skipped for this call.
        /// </summary>
        public override bool ValidateExpressionExtra(IExpressionPropertyDescriptor exprProperty, ExpressionTypeReference expressionType,
                                                    ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage)
        {
            if (exprProperty == OriginalAttributePropertyDescriptor)
            {
                // validate Attribute Sort rules: no duplicated expressions when referring to the same Original Attribute
                // get the Original Attribute
                AbstractObject originalObject = this.GetOriginalObject();
                // When the expression does not resolve to an identifier's object, the
                // attribute-based checks are skipped and only the type check below applies.
                if (originalObject != null)
                {
                    CalculatedAttribute originalAttribute = originalObject as CalculatedAttribute;
                    if (originalAttribute != null)
                    {
                        // The constant-expression error is attached to the calculated attribute's
                        // Value property, not to this sort, so the message points the user at the
                        // attribute definition.
                        if (IsConstantExpression(originalAttribute.Value))
                        {
                            addMessage(new VerifyMessage(originalAttribute, CalculatedAttribute.ValuePropertyDescriptor, VerifyMessageId.InvalidAttribute_SortConstantExpression, originalAttribute.DisplayName));
                            return false;
                        }
                        if (!this.VerifyNoDuplicateSortExpressions(originalAttribute, CalculatedAttribute.ValuePropertyDescriptor, addMessage))
                        {
                            return false;
                        }
                    }

                    // GroupBy and Aggregate attributes get only the duplicate check. The constant
                    // check above applies to calculated attributes alone.
                    GroupByAttribute groupByAttribute = originalObject as GroupByAttribute;
                    if (groupByAttribute != null && !this.VerifyNoDuplicateSortExpressions(groupByAttribute, GroupByAttribute.OriginalAttributePropertyDescriptor, addMessage))
                    {
                        return false;
                    }

                    AggregateAttribute aggregateAttribute = originalObject as AggregateAttribute;
                    if (aggregateAttribute != null && !this.VerifyNoDuplicateSortExpressions(aggregateAttribute, AggregateAttribute.OriginalAttributePropertyDescriptor, addMessage))
                    {
                        return false;
                    }
                }

                // When the expression type could not be determined, the Text requirement for
                // dynamic sorts is not enforced.
                if (expressionType != null)
                {
                    // A dynamic sort must evaluate to Text. The message carries
                    // "{Entity}.[Attribute]" as an argument to show the expected form of such a
                    // value.
                    if ((expressionType.Type as BasicTypes.Text) == null && this.IsDynamic)
                    {
                        addMessage(new VerifyMessage(this, AggregateAttribute.OriginalAttributePropertyDescriptor,
                                                                VerifyMessageId.InvalidOrderBy_OrderByParam, this.DisplayName,
                                                                "{Entity}.[Attribute]"));
                        return false;
                    }
                }
            }
            // Base validation is reached only when every sort-specific check above passed, or when
            // the property is not OriginalAttribute.
            return base.ValidateExpressionExtra(exprProperty, expressionType, rootExpressionElement, addMessage);
        }
        /// <summary>
        /// Compares this sort only with the sorts that come before it in Parent.Sorts, because
        /// TakeWhile stops at this instance. For Sorts [A, B, A2] where A2 expands like A, checking
        /// A2 finds A and reports, while checking A compares against nothing. Sorts without a
        /// parsed expression are ignored. The message goes to sortedObj and its definition
        /// property.
        /// </summary>
        private bool VerifyNoDuplicateSortExpressions<T>(T sortedObj, ExpressionPropertyDescriptor<T> definitionProp, Action<VerifyMessage> addMessage) where T : ServiceStudio.Model.Interfaces.IObject
        {
            if (this.OriginalAttribute == null || this.OriginalAttribute.RootExpressionElement == null)
            {
                return true;
            }

            // Both sides are normalized by GetTrimmedExpandedText before the exact string
            // comparison, so matching does not rely on the raw GetText form.
            string tstToCompare = GetTrimmedExpandedText(this.OriginalAttribute.RootExpressionElement);

            foreach (AttributeSort attrSort in this.Parent.Sorts.TakeWhile(attrSort => attrSort != this))
            {
                if(attrSort.OriginalAttribute != null && attrSort.OriginalAttribute.RootExpressionElement != null)
                {
                    string tstToTest = GetTrimmedExpandedText(attrSort.OriginalAttribute.RootExpressionElement);
                    if (tstToTest == tstToCompare)
                    {
                        addMessage(new VerifyMessage(sortedObj, definitionProp, VerifyMessageId.InvalidAttribute_SortDuplicatedExpression,
                                                        sortedObj.AsAbstractObject.DisplayName, attrSort.OriginalAttribute.GetText()));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Expands the element inside the scope of its owning expression, then removes unbalanced
        /// brackets with AbstractExpression.TrimUnbalancedBrackets. Both sides of the duplicate
        /// check use this function, so they are normalized identically.
        /// </summary>
        private static string GetTrimmedExpandedText(ExpressionElement elem)
        {
            GenerateExpandedTextVisitor visitor = new GenerateExpandedTextVisitor(elem.OwnerExpression.Scope, true);
            elem.Accept(visitor);
            return AbstractExpression.TrimUnbalancedBrackets(visitor.Text);
        }

        public AbstractObject GetOriginalObject()
        {
            // Requires OriginalAttribute to be set. The result is null when the expression does
            // not refer to an object through an identifier.
            return OriginalAttribute.TryGetIdentifierReferredObject();
        }

        private bool IsConstantExpression(Expressions.AbstractExpression exp)
        {
            // A null expression counts as not constant, so a calculated attribute with no Value is
            // never flagged by the constant-sort rule.
            return exp != null &&
                   IsConstantExpressionVisitor.IsConstantExpression(exp.RootExpressionElement, this.Scope);

        }

        protected override MergeId InnerGetMergeId()
        {
            // The merge identity is the sort's position in the parent's Sorts. The third sort gets
            // index 2, so reordering sorts changes which local and foreign sorts are paired.
            int index = Parent.Sorts.IndexOf(this);
            return new MergeId(this, index);
        }

        internal override string GetPropertyDisplayNameOverride(PropertyDescriptor prop)
        {
            // While the sort is dynamic, the OriginalAttribute property is labelled "Expression",
            // because it then holds an arbitrary expression rather than a plain attribute
            // reference.
            if (IsDynamic && prop == OriginalAttributePropertyDescriptor)
            {
                return "Expression";
            }
            return base.GetPropertyDisplayNameOverride(prop);
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Counts the sorts in the parent that share this display name, this one included.
            // Unlike the duplicate-expression check, each member of a repeated pair sees a count
            // of 2 and reports its own message. The message names the object three levels up the
            // parent chain.
            if (Parent.Sorts.Count(s => s.DisplayName == DisplayName) > 1)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidAggregateError, DisplayName, Parent.Parent.Parent.DisplayName));
            }
        }

        /// <summary>
        /// Walks an expression tree starting from the assumption that it is constant. Operators
        /// pass through, calculated attributes are checked recursively through their Value, and
        /// compound identifiers and other elements must be valid constants. CurrDate, CurrDateTime
        /// and CurrTime abort the walk with a non-constant result.
        /// </summary>
        private sealed class IsConstantExpressionVisitor : ExpressionElementVisitor
        {
            private readonly ScopeEntryRoot scope;
            private bool isConstantExpression;

            private IsConstantExpressionVisitor(ScopeEntryRoot scope)
            {
                this.scope = scope;
                this.isConstantExpression = true;
            }

            /// <summary>
            /// The flag only ever goes from true to false. Once any node aborts, the whole
            /// expression is reported as not constant.
            /// </summary>
            private VisitorResult AbortWithPossiblyNonConstantExpression()
            {
                isConstantExpression = false;
                return VisitorResult.Abort;
            }

            /// <summary>
            /// An identifier that refers to a calculated attribute is judged by a fresh visitor run
            /// over that attribute's Value. A constant definition lets the walk continue, and any
            /// other result aborts. All other identifiers use the base visitor behavior.
            /// </summary>
            public override VisitorResult OnEnter(Identifier element)
            {
                CalculatedAttribute calcAttr = element.ReferedObject as CalculatedAttribute;
                if (calcAttr != null && calcAttr.Value != null)
                {
                    if (IsConstantExpression(calcAttr.Value.RootExpressionElement, scope))
                    {
                        return VisitorResult.Continue;
                    }
                    else
                    {
                        return AbortWithPossiblyNonConstantExpression();
                    }
                }
                return base.OnEnter(element);
            }

            /// <summary>
            /// A compound identifier that is a valid constant is accepted without visiting its
            /// parts. Otherwise its children are visited and judged one by one.
            /// </summary>
            public override VisitorResult OnEnter(CompoundIdentifier element)
            {
                if (element.IsValidConstant(scope))
                {
                    return VisitorResult.SkipChildren;
                }
                return VisitorResult.Continue;
            }

            /// <summary>
            /// Operators decide nothing on their own: "x + 1" is constant only if both operands
            /// pass when they are visited.
            /// </summary>
            public override VisitorResult OnEnter(BinaryOperation element)
            {
                return VisitorResult.Continue;
            }

            public override VisitorResult OnEnter(UnaryOperation element)
            {
                return VisitorResult.Continue;
            }

            /// <summary>
            /// For built-in functions other than the three date and time functions, the walk
            /// continues into the arguments. A built-in applied only to constant arguments
            /// therefore counts as constant.
            /// </summary>
            public override VisitorResult OnEnter(CallFunction element)
            {
                BuiltinFunction builtinFunc = element.GetReferedScope(scope) as BuiltinFunction;

                // if builtinFunc is null it is a user defined function. we assume sort + user defiend function is ok
                if (builtinFunc == null)
                {
                    return base.OnEnter(element);
                }

                // These three built-ins are listed as not constant, so an expression that uses any
                // of them is not reported as a constant sort.
                if (builtinFunc.Name.IsOneOf("CurrDate", "CurrDateTime", "CurrTime"))
                {
                    return AbortWithPossiblyNonConstantExpression();
                }

                return VisitorResult.Continue;
            }

            /// <summary>
            /// Fallback for element types without a dedicated OnEnter. A valid constant is accepted
            /// without visiting its children, and anything else aborts as not constant.
            /// </summary>
            public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
            {
                if (element.IsValidConstant(scope))
                {
                    return VisitorResult.SkipChildren;
                }
                else
                {
                    return AbortWithPossiblyNonConstantExpression();
                }
            }

            public static bool IsConstantExpression(ExpressionElement element, ScopeEntryRoot scope)
            {
                // A missing root element is reported as not constant, which also keeps the
                // callers' null cases out of the error path.
                if (element == null)
                {
                    return false;
                }

                // A new visitor is created for each call, because the flag is instance state and a
                // nested call for a calculated attribute must not reset the outer walk.
                IsConstantExpressionVisitor visitor = new IsConstantExpressionVisitor(scope);
                element.Accept(visitor);
                return visitor.isConstantExpression;
            }
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            // Returns the shared kind singleton, so kind comparisons elsewhere can use reference
            // equality.
            get { return AbstractObjectKind<AttributeSort.Kind>.Instance; }
        }

        #endregion

        #region Scope

        /// <summary>
        /// Chooses where names in this sort's expressions are resolved. A dynamic sort takes its
        /// parent scope from the top-level scope cache of the object three levels up, and a static
        /// sort uses the default parent. Toggling IsDynamic therefore changes which names its
        /// expression can see.
        /// </summary>
        private class AttributeSortScopeCache : AbstractObjectScopeCache
        {
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
            {
                if (Owner.IsDynamic)
                {
                    return Owner.Parent.Parent.Parent.GetTopLevelScopeEntriesCache(context, property);
                }
                else
                {
                    return base.GetParent(context, property);
                }
            }

            private AttributeSort Owner
            {
                // The owner is the AttributeSort handed to the constructor, so this cast cannot
                // fail for caches created by CreateTopLevelScopeEntriesCache.
                get { return (AttributeSort)this.owner; }
            }

            public AttributeSortScopeCache(AttributeSort owner) : base(owner) { }

            /// <summary>
            /// Adds no entries beyond the base. The class differs from its base only in GetParent.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Plugs the dynamic-aware scope cache into this object's scope resolution.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new AttributeSortScopeCache(this);
        }
        
        /// <summary>
        /// Scope entry for this object with a typed Owner accessor. It adds no behavior to
        /// AbstractObjectScopeEntry.
        /// </summary>
        private class AttributeSortScopeEntry : AbstractObjectScopeEntry
        {
            private AttributeSort Owner
            {
                get { return (AttributeSort)OwnerObject; }
            }

            public AttributeSortScopeEntry(ScopeEntry parent, AbstractObject context, AttributeSort owner)
                : base(parent, context, owner)
            {
            }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new AttributeSortScopeEntry(parent, context, this);
        }
        #endregion

        #region Regenerable code

        #region Kind
        
        public sealed class Kind : AbstractObjectKind<AttributeSort.Kind>
        {
            /// <summary>
            /// The icon is loaded once per process and shared by every use of this kind.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SortAscending.ico");

            #region Interceptor_Kind
            /// <summary>
            /// Translation resources apply only when the base kind allows them and the owning
            /// eSpace has IsNewRuntime set to false.
            /// </summary>
            public override bool HasTranslationResources(AbstractObject obj, TextResourceType resType, string propertyName, object propertyValue)
            {
                return base.HasTranslationResources(obj, resType, propertyName, propertyValue) &&
                       !obj.OwnerESpace.IsNewRuntime;
            }
            #endregion
            #region Regenerable code for AttributeSort Kind
            public override string TagName
            {
                get { return "AttributeSort"; }
            }

            public override string DisplayName
            {
                get { return "Order By Attribute";  }
            }

            public override Icon Icon
            {
                get { return _icon;  }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }
            
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new AttributeSort(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new AttributeSort(key);
            }
            
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // An AttributeSort may be placed only under the CombineSources kind, and only if
                // the base rules also allow it.
                return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableOperationKind<DataSetOperations.CombineSources.Kind>.Instance;
            }

            /// <summary>
            /// If the root node is an AttributeSort then it does not allow to import
            /// </summary>
            protected override bool DisallowImportFromIfRoot
            {
                get
                {
                    return true;
                }
            }
            public override string DocName
            {
                get { return "AttributeSort"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.AttributeSort;
                }
            }

            /// <summary>
            /// Lists the kind's properties in a fixed order: attribute expression, sort direction,
            /// dynamic flag.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor) OriginalAttributePropertyDescriptor, OriginalAttributePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor) SortPropertyDescriptor, SortPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor) IsDynamicPropertyDescriptor, IsDynamicPropertyMetadata);
                }
            }

            public override System.Collections.Generic.IEnumerable<Triplet<string /* type */, bool /* is mandatory? */, String /* default value */ >> RuntimeProperties
            {
                get
                {
                    // This kind declares no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, String>>();
                }
            }
            
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // The only child collection listed at kind level is Metadata.
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion
        }
        #endregion

        #region Priviledged methods
        /// <summary>
        /// SortDefaultValue and IsDynamicDefaultValue are both the type defaults, the zero enum
        /// value and false. For a fresh object these assignments therefore keep the current values,
        /// and because the setters return on equal values, no change is recorded.
        /// </summary>
        private void InitializeDefaultValues()
        {
            if (this.Sort == 0)
            {
                this.Sort = this.SortDefaultValue;
            }

            if (!this.IsDynamic)
            {
                this.IsDynamic = this.IsDynamicDefaultValue;
            }
        }
        #endregion

        #region Sort
        private BridaNiaModelEnums.Sort _sort;

        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise the field change is registered
        /// through the static getter/setter pair before assignment, so the old value is captured,
        /// and the update event is raised afterwards.
        /// </summary>
        private void SetSort(BridaNiaModelEnums.Sort value, SetReason reason)
        {
            if (_sort != value)
            {
                // The write lock is released in finally, so a failure in change registration or in
                // a listener cannot leave the object locked.
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _sortGetter, _sortSetter, SortPropertyDescriptor.PropertyCSharpType);
                    _sort = value;
                    OnPropertyUpdate(SortPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public BridaNiaModelEnums.Sort Sort
        {
            get { return _sort; }
            // Public writes always go through SetSort with the PropertyChanged reason. Merges call
            // SetSort directly with the Merge reason.
            set { SetSort(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region IsDynamic
        private bool _isDynamic;

        /// <summary>
        /// Same pattern as SetSort. Changing this flag also changes the scope parent chosen by
        /// AttributeSortScopeCache and the Text check in ValidateExpressionExtra.
        /// </summary>
        private void SetIsDynamic(bool value, SetReason reason)
        {
            if (_isDynamic != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _isDynamicGetter, _isDynamicSetter, IsDynamicPropertyDescriptor.PropertyCSharpType);
                    _isDynamic = value;
                    OnPropertyUpdate(IsDynamicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public bool IsDynamic
        {
            get { return _isDynamic; }
            set { SetIsDynamic(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region Parent
        public new Model.DataSetOperations.CombineSources Parent 
        {
            get
            {
                // Explicit cast of the generic parent. A parent of another type throws
                // InvalidCastException, and an unattached sort returns null.
                return (Model.DataSetOperations.CombineSources)GetParent();
            }
        }
        #endregion

        #region Execute
        public sealed override void Execute(ParentDependentAction action)
        {
            // Lets the action work on this sort together with its CombineSources parent.
            action.Execute(Parent, this);
        }
        #endregion

        #region Accept
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion

        #region CallOnEnter(ExitOf)
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties
        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Built on the first read and reused afterwards. The three own descriptors
                    // always come after the base descriptors.
                    properties = base.Properties.Concat(new PropertyDescriptor[] { OriginalAttributePropertyDescriptor, SortPropertyDescriptor, IsDynamicPropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }
        #endregion

        #region GetPropertyByName
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Matches the three own descriptor names exactly. Any other name is resolved by the
            // base class.
            if (name == OriginalAttributePropertyDescriptor.Name)
            {
                return OriginalAttributePropertyDescriptor;
            }
            if (name == SortPropertyDescriptor.Name)
            {
                return SortPropertyDescriptor;
            }
            if (name == IsDynamicPropertyDescriptor.Name)
            {
                return IsDynamicPropertyDescriptor;
            }
            else
            {
                return base.GetPropertyByName(name);
            }
        }
        #endregion

        #region ValidateProperties
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Only the OriginalAttribute descriptor is validated on top of the base properties.
            // Sort and IsDynamic have no extra checks here.
            OriginalAttributePropertyDescriptor.Validate(this, addMessage);
        }
        #endregion

        #region GetCollectionsThat(Direct)MayHave
        /// <summary>
        /// For IIntermediateObject the Metadata collection is the answer. For any other type, the
        /// type is passed to CheckIfTypeIsInTypesForESpaceElementSelector and nothing is yielded.
        /// As an iterator method, that call runs only when the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same answers as the non-direct variant, because Metadata is the only child collection
        /// that can hold such objects directly.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        #region Metadata
        /// <summary>
        /// Starts as an empty placeholder sequence. It is replaced by a real sequence when the
        /// first child is added or when the collection is initialized during load.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                // The swap is registered as a field change before assignment, so replacing the
                // placeholder is tracked like any other field change.
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion

        #region MergeSequencesOrder
        /// <summary>
        /// Aligns the order of Metadata with the matched foreign sort. A ChildMoved event is raised
        /// only when MergeOrderWith reports that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // Assumes the match partner is an AttributeSort. A foreign object of another type
            // would throw here.
            AttributeSort match = (AttributeSort) Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata) &&
                Metadata != null &&
                Metadata.MergeOrderWith(match.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
            }
        }
        #endregion

        #region ChildCollections
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // The order of this sequence is the order in which child collections are exposed:
                // text resources, metadata, then the attribute expression.
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return OriginalAttributeCollectionMetadata;
            }
        }
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Besides the collection match, the child kind must also allow this sort as its
                // parent.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            
            if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex)
            {
                return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
            }
            
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }
            
            if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex)
            {
                // The single expression is wrapped in a new sequence on each call.
                return Collections.ToSSSequence(this.OriginalAttribute);
            }
            
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Before loading, Metadata must still be the read-only placeholder, or, when the
            // feature flag is on, a collection that may contain system objects.
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                // With no existing entries, a sequence sized for the loaded children is created.
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Existing entries must all come from the system structure. They are copied
                    // first into a larger sequence, so with capacity 3 and 2 system entries the
                    // new sequence is sized 5.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    ISSSequence<AbstractMetadata> originalCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + originalCollection.Count);
                    this._metadata.AddAll(originalCollection);
                }
                // Returns here so the base class never initializes the Metadata collection a
                // second time.
                return;
            }
            
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return this.Metadata.IsEmpty();
            }

            if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex)
            {
                // The expression collection counts as empty exactly when no expression is set.
                return OriginalAttribute == null;
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion

        #region Metadata (Parent)
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Every metadata kind is routed to the single Metadata collection.
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            else
            {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
        /// <summary>
        /// The placeholder is swapped for a real sequence inside DoModelChangeAffectingScopeCaches,
        /// together with the add. The add result is asserted, and the child-added hook and
        /// ChildCreated event run only after the change is in place.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading,
                () => {
                    Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
                    DebugExtensions.AndCheckResult(Metadata.Add(child));
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal, because OnAfterChildRemoved needs the child's
            // former position. Unlike AddChild, the collection event is raised before the
            // after-removal hook.
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false,
                () => Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null);
            OnAfterChildRemoved(child, indexInParent);
        }
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards a child's change as a ChildUpdated event on Metadata, passing the original
            // change source and tracking flag unchanged.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion
        #region Expressions
        /// <summary>
        /// Backing field for the sort expression. It is null when no expression is attached.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _originalAttribute;

        public ServiceStudio.Expressions.AbstractExpression OriginalAttribute
        {
            get {return this._originalAttribute;}
        }

        private void SetOriginalAttribute(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
        {
            // Same lock-and-register pattern as SetSort, except that the update event is
            // suppressed when SkipPropertyUpdate(value) returns true.
            if (_originalAttribute != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalAttributeGetter, _originalAttributeSetter, OriginalAttributePropertyDescriptor.PropertyCSharpType);
                    _originalAttribute = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(OriginalAttributePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public void SetOriginalAttribute(string value)
        {
            // The text is given to AbstractExpression.SetExpression for this property instead of
            // being parsed here.
            ServiceStudio.Expressions.AbstractExpression.SetExpression(this, OriginalAttributePropertyDescriptor, value);
        }
        public sealed override IEnumerable<CollectionMetadata> Expressions 
        { 
            get
            {
                yield return OriginalAttributeCollectionMetadata;
            } 
        }

        public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if(expressionIndex == OriginalAttributePropertyDescriptor.CollectionIndex)
            {
                // Only the OriginalAttribute collection index maps to a local expression. Other
                // indexes are answered by the base class.
                return this.OriginalAttribute;
            }
            return base.GetExpression(expressionIndex);
        }

        protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
        {
            // Attaching an expression asserts that none is set yet, then stores it and runs the
            // child-added hook. A second expression for this property is not expected.
            if(child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor)
            {
                DebugExtensions.MustNotBeSet(this.OriginalAttribute);
                this.SetOriginalAttribute(child, SetReason.PropertyChanged);
                this.OnAfterChildAdded(child);
            }
            else
            {
                base.AddExpression(child);
            }
        }

        protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
        {
            if(child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor)
            {
                // Asserts that an expression is present, then clears it through the setter so the
                // change is registered and announced.
                DebugExtensions.MustBeSet(this.OriginalAttribute);
                this.SetOriginalAttribute(null, SetReason.PropertyChanged);
            }
            else
            {
                base.RemoveExpression(child);
            }
        }

        protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
        {
            if(child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor)
            {
                return OriginalAttributeCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            ServiceStudio.Expressions.RequiredTypes requiredExpressionTypes;
            if(exprProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor)
            {
                // The sort expression may have any type. The Text requirement for dynamic sorts is
                // enforced later in ValidateExpressionExtra.
                requiredExpressionTypes = ServiceStudio.Expressions.RequiredTypes.Any;
            }
            else
            {
                requiredExpressionTypes = base.GetRequiredExpressionTypes(exprProperty);
            }
            return requiredExpressionTypes;
        }

        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            if(exprProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor)
            {
                // The mandatory check for the sort expression is delegated to its descriptor.
                OriginalAttributePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
            }
            else
            {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }
        #endregion

        public BridaNiaModelEnums.Sort SortDefaultValue
        {
            get
            {
                // The zero value of the Sort enum. The default direction is whatever member has
                // underlying value 0.
                return default(BridaNiaModelEnums.Sort);
            }
        }
        public bool IsDynamicDefaultValue
        {
            get
            {
                return default(bool);
            }
        }
        #region Automatically generated

        #region Private
        
        /// <summary>
        /// These getter/setter pairs let change registration read and write the fields directly,
        /// without the lock or events of the public setters.
        /// </summary>
        private static readonly Func<AttributeSort , BridaNiaModelEnums.Sort> _sortGetter = obj => obj._sort;

        private static readonly Action<AttributeSort , BridaNiaModelEnums.Sort> _sortSetter = (obj, val) => obj._sort = val;

        private static readonly Func<AttributeSort , bool> _isDynamicGetter = obj => obj._isDynamic;

        private static readonly Action<AttributeSort , bool> _isDynamicSetter = (obj, val) => obj._isDynamic = val;

        /// <summary>
        /// These metadata objects are the keys passed to ShouldSerialize, ShouldSave, SkipProperty,
        /// wasSet and OnPropertyUpdate. Serialization, merge and notification for a property all go
        /// through the same instance.
        /// </summary>
        private static readonly PropertyMetadata OriginalAttributePropertyMetadata = new PropertyMetadata("OriginalAttribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        private static readonly PropertyMetadata SortPropertyMetadata = new PropertyMetadata("Sort", "SortDirection", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Unlike the other two property metadata objects, this one carries the text default
        /// "false".
        /// </summary>
        private static readonly PropertyMetadata IsDynamicPropertyMetadata = new PropertyMetadata("IsDynamic", "IsDynamic", false, "false", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Describes the Metadata child collection. It is the key used for loading, saving,
        /// serializing and collection events of metadata children.
        /// </summary>
        private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        private static readonly Func<AttributeSort, ServiceStudio.Expressions.AbstractExpression> _originalAttributeGetter = obj => obj._originalAttribute;

        private static readonly Action<AttributeSort, ServiceStudio.Expressions.AbstractExpression> _originalAttributeSetter = (obj, val) => obj._originalAttribute = val;

        private static readonly CollectionMetadata OriginalAttributeCollectionMetadata = new CollectionMetadata(CollectionIndex.OriginalAttribute, "Attribute", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
        #endregion

        #region OriginalAttribute

        /// <summary>
        /// Descriptor for the sort expression. Its default-value function returns null, and
        /// CollectionIndex.OriginalAttribute ties the expression to the child collection exposed by
        /// TryGetChildCollection.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<AttributeSort> OriginalAttributePropertyDescriptor = new ExpressionPropertyDescriptor<AttributeSort>(
                          new PropertyDescriptorInfo(
                                  BridaNia.MetaModel.Enumerations.PropertyType.Expression,
                                  "OriginalAttribute",
                                  "Attribute",
                                  null,
                                  null,
                                  false, false, false, true, true, false, false,
                                  (obj) => { return null; },
                                  null),
                          (o) => { return OriginalAttributePropertyMetadata; },
                          (obj) => obj.OriginalAttribute,
                          null,
                          null,
                          CollectionIndex.OriginalAttribute,
                          OriginalAttributePropertyMetadata,
                          false);
        #endregion

        #region Sort Direction

        /// <summary>
        /// Descriptor for the sort direction. Its getter and setter go through the public Sort
        /// property, so writes made through the descriptor take the lock and raise events.
        /// </summary>
        public static readonly EnumPropertyDescriptor<AttributeSort, BridaNiaModelEnums.Sort> SortPropertyDescriptor = new EnumPropertyDescriptor<AttributeSort, BridaNiaModelEnums.Sort>(
                          new PropertyDescriptorInfo(
                                  BridaNia.MetaModel.Enumerations.PropertyType.Enum,
                                  "Sort",
                                  "Sort Direction",
                                  null,
                                  null,
                                  false, false, false, true, true, false, false,
                                  (obj) => { return ((AttributeSort)obj).SortDefaultValue; },
                                  null),
                          (o) => { return SortPropertyMetadata; },
                          (obj) => obj.Sort,
                          (obj, val) => obj.Sort = val);
        #endregion

        #region IsDynamic

        /// <summary>
        /// Private descriptor for the dynamic flag. Outside code reaches it through Properties and
        /// GetPropertyByName rather than by name.
        /// </summary>
        private static readonly BooleanPropertyDescriptor<AttributeSort> IsDynamicPropertyDescriptor = new BooleanPropertyDescriptor<AttributeSort>(
                          new PropertyDescriptorInfo(
                                  BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
                                  "IsDynamic",
                                  "IsDynamic",
                                  null,
                                  null,
                                  false, false, false, false, false, false, false,
                                  (obj) => { return ((AttributeSort)obj).IsDynamicDefaultValue; },
                                  null),
                          (o) => { return IsDynamicPropertyMetadata; },
                          (obj) => obj.IsDynamic,
                          (obj, val) => obj.IsDynamic = val);
        #endregion
        #region Metadata
        /// <summary>
        /// Passed to CreateChangeField by the Metadata setter to read and restore the collection
        /// field directly.
        /// </summary>
        private static readonly Func<AttributeSort , ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;

        private static readonly Action<AttributeSort , ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        #endregion

        #region Constructors
        /// <summary>
        /// Convenience overload that views the CombineSources parent through its
        /// IParent&lt;AttributeSort&gt; interface.
        /// </summary>
        public AttributeSort(DataSetOperations.CombineSources parent)
            : this((IParent<AttributeSort>)parent)
        {
        }

        /// <summary>
        /// Main creation path. It installs the empty Metadata placeholder, then applies defaults
        /// and runs OnAfterInit under the write lock.
        /// </summary>
        public AttributeSort(IParent<AttributeSort> parent) : base(parent.AsAbstractObject)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the kind's loader and merge factories. It sets only the placeholder, because the
        /// fields are filled afterwards by loading or merging.
        /// </summary>
        private AttributeSort(ObjectKey key)
            : base(key)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public AttributeSort(IUndoDeserializer reader)
            : base(reader)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            // Fields are read in the same order Serialize writes them (expression, sort, dynamic
            // flag, metadata), so changing one order requires changing the other.
            reader.Read(out this._originalAttribute);
            reader.Read(out this._sort);
            reader.Read(out this._isDynamic);
            reader.Read(out this._metadata);
            // A null collection from the reader is replaced by the placeholder, so Metadata is
            // never null after construction.
            if(this._metadata == null) 
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        #endregion

        #region IBinarySerializable Members
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only when the writer asks for it. The order is the one the
            // IUndoDeserializer constructor reads.
            if (writer.ShouldSerialize(OriginalAttributePropertyMetadata))
            {
                writer.Write(this._originalAttribute);
            }
            if (writer.ShouldSerialize(SortPropertyMetadata))
            {
                writer.Write(this._sort);
            }
            if (writer.ShouldSerialize(IsDynamicPropertyMetadata))
            {
                writer.Write(this._isDynamic);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this.Metadata);
            }
        }
        #endregion

        #region ISSSerializable Members
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Sort and IsDynamic are written straight into their fields, skipping the setters'
            // change registration and events during load.
            this._sort = loader.GetEnum<BridaNiaModelEnums.Sort>(SortPropertyMetadata);
            this._isDynamic = loader.GetBoolean(IsDynamicPropertyMetadata);
            // When the expression is stored as an element, it is loaded later by
            // InnerLoadChildren. Otherwise its text attribute is parsed through
            // ExecuteDuringLoadOrImport.
            if(!loader.LoadExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() => this.SetOriginalAttribute(loader.GetString(OriginalAttributePropertyMetadata)));
            }
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, SortPropertyMetadata))
            {
                saver.AddAttribute(SortPropertyMetadata, this._sort);
            }
            if (saver.ShouldSave(this, IsDynamicPropertyMetadata))
            {
                saver.AddAttribute(IsDynamicPropertyMetadata, this._isDynamic);
            }
            // The expression is saved as an attribute only when it is not saved as an element.
            // SaveChildren covers the element case, so exactly one of the two paths writes it.
            if(!saver.SaveExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata))
            {
                if(saver.ShouldSave(this, OriginalAttributePropertyMetadata))
                {
                    saver.AddAttribute(OriginalAttributePropertyMetadata, this._originalAttribute);
                }
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Mirrors LoadPropertyAttributes: the expression child is read here only when it was
            // stored as an element.
            if(loader.LoadExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata))
            {
                loader.LoadChildren(this, OriginalAttributePropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Saves the expression as a child element only in the element mode, the counterpart of
            // the attribute path in SavePropertyAttributes.
            if(saver.SaveExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata))
            {
                if(saver.ShouldSave(this, OriginalAttributePropertyMetadata))
                {
                    saver.SaveChild(OriginalAttributePropertyMetadata, OriginalAttributePropertyDescriptor.CollectionIndex, (AbstractObject)this.OriginalAttribute);
                }
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        #endregion

        #region ISSMergeable Members
        /// <summary>
        /// After a merge, update events are raised only for the properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(OriginalAttributePropertyMetadata))
            {
                OnPropertyUpdate(OriginalAttributePropertyMetadata);
            }
            if (wasSet(SortPropertyMetadata))
            {
                OnPropertyUpdate(SortPropertyMetadata);
            }
            if (wasSet(IsDynamicPropertyMetadata))
            {
                OnPropertyUpdate(IsDynamicPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Each property is either recorded as skipped or copied from the foreign sort through
            // its private setter with the Merge reason, so the change is still registered and
            // announced.
            base.MergeRegularProperties(skippedProperties);
            AttributeSort match = (AttributeSort) Match.ForeignObject;
            if (Match.SkipProperty(SortPropertyMetadata))
            {
                skippedProperties.Add(SortPropertyMetadata);
            }
            else
            {
                this.SetSort(match.Sort, Model.SetReason.Merge);
            }
            if (Match.SkipProperty(IsDynamicPropertyMetadata))
            {
                skippedProperties.Add(IsDynamicPropertyMetadata);
            }
            else
            {
                this.SetIsDynamic(match.IsDynamic, Model.SetReason.Merge);
            }
        }

        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            AttributeSort match = (AttributeSort) Match.ForeignObject;
            // The expression is copied from the foreign sort, with objects it refers to mapped to
            // their local counterparts through MatchTree.ForeignToLocal.
            if (Match.SkipProperty(OriginalAttributePropertyMetadata, match?.OriginalAttribute))
            {
                skippedProperties.Add(OriginalAttributePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, OriginalAttributePropertyDescriptor, match.OriginalAttribute, (obj) => MatchTree.ForeignToLocal(obj));
                // The new local expression takes over the foreign expression's Match object, and
                // that Match is repointed at it, so later merge steps find the local copy.
                if(match.OriginalAttribute != null)
                {
                    this.OriginalAttribute.Match = match.OriginalAttribute.Match;
                    this.OriginalAttribute.Match.LocalObject = this.OriginalAttribute;
                }
            }
        }
        
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            // Expression text resources are visited only when an expression exists and the kind
            // says this property has translation resources, which excludes eSpaces with
            // IsNewRuntime set.
            if(this.OriginalAttribute != null &&
               this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "OriginalAttribute", this.OriginalAttribute))
            {
                this.OriginalAttribute.ApplyToTextResources(action);
            }
        }
        #endregion

        #region Scopes
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // Static list built once, holding the three own descriptors plus a wrapper
                    // that exposes the Metadata children as a property.
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        OriginalAttributePropertyDescriptor,
                        SortPropertyDescriptor,
                        IsDynamicPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, nameof(Metadata)),
                    };
                }
                return specificProperties;
            }
        }
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type object guards the shared static lists. inheritedProperties
                // is left empty here, so the combined list holds the specific descriptors in the
                // order set by CustomizePropertiesOrder.
                lock (typeof(AttributeSort))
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
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // ElementsMetadata is reported once, with no property, when at least one metadata
            // child has a kind whose feature is null or different from ElementsMetadata. With no
            // metadata children, or only ElementsMetadata kinds, nothing is reported here.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
#endregion

        #endregion
        #endregion
    }
}
