/*
 * Base class for expressions that live in one property slot of a parent model object. Each
 * expression records which of the parent's properties holds it and whether the parent is inside a
 * script action flow, and many members resolve that property back through the parent by name. The
 * static SetExpression overloads replace the slot's content under the parent's write lock. They
 * reuse the existing expression when its type fits, or delete it and build a ParsedExpression,
 * NotParsedExpression or ReferenceExpression, then push any user-state value to the runtime. Text
 * helpers and adapters to the plugin and model API interfaces complete the type.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge.LCS;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Scope;
using ServiceStudio.Expressions.ExpressionElements;
using static ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Expressions
{
    /// <summary>
    /// Base class for all expressions.
    /// </summary>
    public abstract partial class AbstractExpression : AbstractObject, ILCSAtomSequence, IExpression, BridaNia.Model.IExpression, IPropertyObject
    {
        /// <summary>
        /// AssociatedProperty turns this index into a property through its ToString and the
        /// parent's GetPropertyByName. It is set in the constructor callback, read back in
        /// ExtraDeserialize, and taken from the key's local part in InnerLoadParent.
        /// </summary>
        protected BridaNia.Model.Implementation.CollectionIndex associatedProperty; // the collection index of the parent's property holding this expression
        /// <summary>
        /// Assigned only in the constructor callback, ExtraDeserialize and InnerLoadParent, so it
        /// reflects the parent chain as it was at those moments, not on every read.
        /// </summary>
        private bool isInsideScript; // whether the parent is inside a script action flow
        #region Expression flows

        /// <summary>
        /// Executes a parent dependent action on this expression.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        public sealed override void Execute(ParentDependentAction action)
        {
            // The parent goes first and this expression second, so the action runs against the
            // object that owns the expression.
            action.Execute(GetParent(), this);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// This constructor is used only when creating an expression while not ready to create a parent.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="associatedProperty"></param>
        protected AbstractExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty)
            : base(parent, delegate(AbstractObject expr)
                {
                    // The delegate handed to the base constructor gets the new object. It first
                    // deletes any expression already held by the same property, so the new one
                    // does not sit beside the old one in that slot.
                    var existingExpr = associatedProperty.AsPropertyDescriptor.GetValue(parent) as AbstractExpression;
                    existingExpr?.Delete();

                    var newExpr = (AbstractExpression)expr;
                    // Slot index and script flag are filled here because this constructor path
                    // never reads them from a key or a stream.
                    newExpr.associatedProperty = associatedProperty.CollectionIndex;
                    newExpr.isInsideScript = parent.IsOrIsInside<AbstractScriptActionFlow>();
                })
        {
        }

        /// <summary>
        /// Sets neither field itself; for key-based objects InnerLoadParent fills both from the key
        /// and the parent once the parent is loaded.
        /// </summary>
        protected AbstractExpression(ObjectKey key)
            : base(key)
        {
        }

        protected AbstractExpression(IUndoDeserializer reader)
            : base(reader)
        {
            // Runs after the base has read its part of the stream, matching the order Serialize
            // writes in: base data first, then the slot index.
            ExtraDeserialize(reader);
        }

        internal override AbstractObject CreateInstanceOnMerge(ESpace targetOwnerESpace, ObjectKey key)
        {
            // If the merge has no local counterpart for this expression, whatever expression the
            // matching local parent holds in the same property is deleted first. That way the
            // instance created by the base does not clash with it.
            var parent = Match.LocalObject;
            if (parent == null)
            {
                var expression = AssociatedProperty.AsPropertyDescriptor.GetValue(Match.Parent.LocalObject) as AbstractExpression;
                expression?.Delete(); //this will make sure that this expression is removed from the parent
            }

            return base.CreateInstanceOnMerge(targetOwnerESpace, key);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the object to a binary serializer.
        /// </summary>
        /// <param name="writer">The serializer to use.</param>
        public override void Serialize(IBinarySerializer writer)
        {
            // Order matters: ExtraDeserialize expects the base payload followed by the collection
            // index.
            base.Serialize(writer);
            writer.Write(associatedProperty);
        }

        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            reader.Read(out associatedProperty);
            // The script flag is not stored; it is recomputed from the restored parent.
            isInsideScript = GetParent().IsOrIsInside<AbstractScriptActionFlow>();
        }

        protected override void InnerLoadParent(AbstractObject parent, bool isLazyLoading)
        {
            // For loaded expressions the key's local part is the parent's property index, so it is
            // cast straight into the slot field before the base loads the parent.
            associatedProperty = (BridaNia.Model.Implementation.CollectionIndex)Key.LocalPart;
            isInsideScript = parent.IsOrIsInside<AbstractScriptActionFlow>();

            base.InnerLoadParent(parent, isLazyLoading);
        }

        #endregion

        #region Get and set

        /// <summary>
        /// Gets the associated property.
        /// </summary>
        public IExpressionPropertyDescriptor AssociatedProperty
        {
            // The cast is direct, so a property found under that name that is not an expression
            // property descriptor raises InvalidCastException. A missing property stays null.
            get { return (IExpressionPropertyDescriptor)GetParent().GetPropertyByName(associatedProperty.ToString()); }
        }

        IPropertyModelObjectPropertyDescriptor IPropertyObject.AssociatedProperty
        {
            get { return (IPropertyModelObjectPropertyDescriptor)GetParent().GetPropertyByName(associatedProperty.ToString()); }
        }

        public abstract AbstractExpressionKind AbstractExpressionKind { get; }

        /// <summary>
        /// The expression's text as written in the model.
        /// </summary>
        public abstract string GetText();

        /// <summary>
        /// The type the expression evaluates to; null when it cannot be known (e.g. not parsed).
        /// </summary>
        public abstract ExpressionTypeReference Type { get; }

        /// <summary>
        /// True when the expression denotes something that can be assigned to.
        /// </summary>
        public abstract bool IsAVariable { get; }

        /// <summary>
        /// The root of the parsed element tree; null for expressions with no element tree.
        /// </summary>
        public abstract ExpressionElement RootExpressionElement { get; }

        public abstract bool ContainsReferenceToObject(AbstractObject obj);

        /// <summary>
        /// Takes the content of another expression of the same kind; mapper maps the foreign
        /// objects it refers to into this module.
        /// </summary>
        protected abstract void MergeWith(AbstractExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper);

        /// <summary>
        /// The hook behind GetAtoms, which the LCS merge uses to compare expressions as atom
        /// sequences.
        /// </summary>
        protected abstract IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel);

        internal abstract void NormalizeNewLines();

        /// <summary>
        /// Sealed so every expression reports its expression kind as its object kind; subclasses
        /// supply only AbstractExpressionKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind => AbstractExpressionKind;

        public override bool IsUserVisible => false;

        /// <summary>
        /// Expressions are hidden in the model tree, and their name is just their text.
        /// </summary>
        public sealed override string DisplayName => GetText();

        /// <summary>
        /// Resolves AssociatedProperty, so it needs a loaded parent that still exposes the
        /// property.
        /// </summary>
        internal bool IsUserStateExpression => AssociatedProperty.PropertyMetadata.IsUserState;

        #endregion

        #region Scope

        /// <summary>
        /// Expressions have no scope of their own. GetScope hands the question to the parent, here
        /// for the property that holds this expression.
        /// </summary>
        public override ScopeEntryRoot Scope => GetScope(AssociatedProperty.AsPropertyDescriptor);

        public override ScopeEntryRoot GetScope(PropertyDescriptor propertyInEdition)
        {
            return GetParent().GetScope(propertyInEdition);
        }

        #endregion

        #region ToString

        protected virtual string GetTextForDebug()
        {
            return GetText();
        }

        public override string ToString()
        {
            // Used for debugging output: the text from GetTextForDebug, then the holding property
            // in brackets. It resolves AssociatedProperty, so it needs the parent.
            return GetTextForDebug() + " [" + AssociatedProperty + "]";
        }

        #endregion

        #region Expression inside script

        /// <summary>
        /// True if the expression is inside any element of a script action.
        /// </summary>
        public bool IsInsideScript
        {
            get { return isInsideScript; }
        }

        #endregion

        /// <summary>
        /// Whether diffing skips this expression comes from the collection metadata, not from the
        /// expression itself.
        /// </summary>
        internal override bool IgnoreForDiff => CollectionMetadata.IgnoreForDiff;

        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);

            // Group-by and aggregate attributes refresh their names after an object this
            // expression refers to is renamed.
            if (GetParent() is GroupByAttribute groupByAttribute)
            {
                groupByAttribute.RefreshName();
            }

            if (GetParent() is AggregateAttribute aggregateAttribute)
            {
                aggregateAttribute.RefreshName();
            }
        }

        /// <summary>
        /// Base version does nothing; callers may invoke it on any expression.
        /// </summary>
        public virtual void UpdateExpressionType(bool typeMayHaveChangedInternally = false)
        {
        }

        internal virtual void Reparse()
        {
            // Feeds the current text back through the text overload of SetExpression. That call
            // can delete this instance and install another. For example, a ParsedExpression whose
            // text no longer parses is replaced by a NotParsedExpression, so callers should not
            // keep using this object afterwards.
            SetExpression(GetParent(), AssociatedProperty, GetText());
        }

        #region External expression code

        private static ParsedExpression GetPropertyInExpressionType(AbstractExpression oldExpressionValue, Func<ParsedExpression> expressionTypeConstructor)
        {
            // The typed overloads wrap the general helper and cast its result. The cast holds
            // because the helper returns either the constructor's result or an old value already
            // assignable to the requested type.
            return (ParsedExpression)GetPropertyInExpressionType(oldExpressionValue, () => expressionTypeConstructor(), typeof(ParsedExpression));
        }

        private static NotParsedExpression GetPropertyInExpressionType(AbstractExpression oldExpressionValue, Func<NotParsedExpression> expressionTypeConstructor)
        {
            return (NotParsedExpression)GetPropertyInExpressionType(oldExpressionValue, () => expressionTypeConstructor(), typeof(NotParsedExpression));
        }

        private static ReferenceExpression GetPropertyInExpressionType(AbstractExpression oldExpressionValue, Func<ReferenceExpression> expressionTypeConstructor)
        {
            return (ReferenceExpression)GetPropertyInExpressionType(oldExpressionValue, () => expressionTypeConstructor(), typeof(ReferenceExpression));
        }

        /// <summary>
        /// Reuse-or-replace rule. With no old value a new one is built. An old value whose runtime
        /// type is the requested type or derives from it is returned as is, to be changed in place.
        /// Otherwise the old value is deleted before the new one is built. Example: old
        /// NotParsedExpression, requested ParsedExpression, so the old one is deleted and a new
        /// ParsedExpression created.
        /// </summary>
        private static AbstractExpression GetPropertyInExpressionType(AbstractExpression oldExpressionValue, Func<AbstractExpression> expressionTypeConstructor, Type expressionType)
        {
            if (oldExpressionValue == null)
            {
                return expressionTypeConstructor();
            }
            if (expressionType.IsAssignableFrom(oldExpressionValue.GetType()))
            {
                return oldExpressionValue;
            }
            oldExpressionValue.Delete();
            return expressionTypeConstructor();
        }

        private static void SetExpressionToValue(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, object value, Action<ParsedExpression> valueSetterOnExpression, Func<AbstractObject, IExpressionPropertyDescriptor, ParsedExpression> expressionTypeConstructor)
        {
            // Adapts ParsedExpression-typed delegates to the general overload, which works on
            // AbstractExpression.
            SetExpressionToValue(parent, associatedProperty, value, expr => valueSetterOnExpression((ParsedExpression)expr), (obj, prop) => expressionTypeConstructor(obj, prop), typeof(ParsedExpression));
        }

        private static void SetExpressionToValue(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, object value, Action<AbstractExpression> valueSetterOnExpression, Func<AbstractObject, IExpressionPropertyDescriptor, AbstractExpression> expressionTypeConstructor, Type expressionType)
        {
            // All reads and writes of the slot happen under the parent's write lock, released in
            // finally even if the setter throws. Outcomes: the value is the very object already
            // held, so nothing happens; a non-null value reuses or creates an expression and
            // applies the setter; a null value deletes the old expression if there is one.
            parent.EnterWriteLock();
            try
            {
                var oldExpressionValue = (AbstractExpression)associatedProperty.AsPropertyDescriptor.GetValue(parent);
                if ((object)oldExpressionValue == value)
                {
                    return;
                }
                if (value != null)
                {
                    var newExpressionValue = GetPropertyInExpressionType(oldExpressionValue, () => expressionTypeConstructor(parent, associatedProperty), expressionType);
                    valueSetterOnExpression(newExpressionValue);
                }
                else if (oldExpressionValue != null)
                {
                    oldExpressionValue.Delete();
                }
            }
            finally
            {
                parent.ExitWriteLock();
            }
        }

        /// <summary>
        /// Create a simple literal text expression
        /// </summary>
        /// <param name="parent">The parent object of the expression</param>
        /// <param name="associatedProperty"></param>
        /// <param name="scopeToRefer">The scope to refer to</param>
        public static void SetExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, ScopeEntry scopeToRefer)
        {
            // A null scope becomes empty text, which the text overload treats as a request to
            // delete the current expression.
            SetExpression(parent, associatedProperty, scopeToRefer == null ? "" : scopeToRefer.FullName);
        }

        /// <summary>
        /// Create a parsed expression
        /// </summary>
        /// <param name="parent">The parent object of the expression</param>
        /// <param name="associatedProperty"></param>
        /// <param name="newRootExpressionElement">The root expression element of the expression</param>
        public static void SetExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, ExpressionElement newRootExpressionElement)
        {
            // A null root takes the delete branch of SetExpressionToValue. Otherwise the root is
            // installed with both loading and merging flags off, and the user state is updated
            // after the lock is released.
            SetExpressionToValue(parent, associatedProperty, newRootExpressionElement, expr => expr.ChangeRootElement(newRootExpressionElement, false, false), (obj, prop) => new ParsedExpression(obj, prop));
            UpdateUserState(parent, associatedProperty);
        }

        /// <summary>
        /// Parses text as an expression
        /// </summary>
        /// <param name="parent">The parent object of the expression</param> 
        /// <param name="associatedProperty"></param>
        /// <param name="newText">The new text to create the expression from. If empty then the existing expression is removed.</param>
        public static void SetExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, string newText)
        {
            // UpdateUserState sits in finally after the unlock, so it runs on every exit: the
            // empty-text return, the reference-expression return, normal parsing, or an exception.
            parent.EnterWriteLock();
            try
            {
                var oldExpressionValue = (AbstractExpression)associatedProperty.AsPropertyDescriptor.GetValue(parent);

                // Empty text clears the slot. The deletion runs inside
                // RebindLiteralTextResourcesIn so that literal text resources are rebound around
                // it.
                if (newText.IsEmpty())
                {
                    if (oldExpressionValue != null)
                    {
                        //Need to rebind the literal text resources in order to capture resources changes made by the expression change.
                        AbstractObject.RebindLiteralTextResourcesIn(parent, delegate
                        {
                            oldExpressionValue.Delete();
                        });
                    }

                    return;
                }

                //Reference Expressions
                if (parent is IReferenceElement)
                {
                    // Parents that are reference elements always get a ReferenceExpression that
                    // keeps the raw text. The parse below only derives its type. A null factory
                    // and no property descriptor are passed, so no ParsedExpression is created
                    // here, and parse errors are dropped.
                    var referenceExpression = GetPropertyInExpressionType(oldExpressionValue, () => new ReferenceExpression(parent, associatedProperty));
                    referenceExpression.Text = newText;
                    ExpressionErrorData _;

                    var parsedExpression = ExpressionParser.TryParse(newText, out _, () => null, null, false);
                    if (parsedExpression != null)
                    {
                        // Refers to a least primitive type Attribute by it's name.
                        // As a static record attribute can not be defined, and we need it's type to present in the wireframe.
                        if (parent is ReferenceStaticRecordAttributeValue record &&
                            parsedExpression is ReferenceExpressionElement expressionElement &&
                            expressionElement.Reference.DisplayValue == "Entities")
                        {
                            // A static record attribute value whose reference displays as
                            // "Entities" takes the attribute's own type instead of binding the
                            // text.
                            referenceExpression.SetType(new ExpressionTypeReference(record.Attribute.Type));
                        }
                        else
                        {
                            // Binds the parsed tree against the parent's module and scope plus the
                            // reference expression's scope. A missing or generic result type is
                            // then stored as a type reference with a null type. When parsing
                            // fails, the type is left as it was.
                            parsedExpression.Accept(new ExpressionBinderVisitor(parent.OwnerESpace, parent.Scope, referenceExpression.Scope));

                            if (parsedExpression.Type == null || parsedExpression.Type.Type is AbstractGenericType)
                            {
                                referenceExpression.SetType(new ExpressionTypeReference(null));
                            }
                            else
                            {
                                referenceExpression.SetType(parsedExpression.Type);
                            }
                        }
                    }

                    return;
                }

                // Every other parent goes through the normal parse path, which picks a parsed or
                // not-parsed expression.
                SetReferenceableExpression(parent, associatedProperty, oldExpressionValue, newText, false, false);
            }
            finally
            {
                parent.ExitWriteLock();
                UpdateUserState(parent, associatedProperty);
            }
        }

        /// <summary>
        /// Sends the property's current string form to the runtime under the metadata name. It
        /// returns early while the parent is loading or importing, when the owner module is
        /// unregistered, or when the property metadata is not marked as user state.
        /// </summary>
        private static void UpdateUserState(AbstractObject parent, IExpressionPropertyDescriptor prop)
        {
            if (parent.IsLoadingOrImporting)
            {
                return;
            }

            if (ESpaceInstances.IsUnregisteredESpace(parent.OwnerESpace))
            {
                return;
            }

            var metadata = prop.AsPropertyDescriptor.MetadataGetter(parent);
            if (!metadata.IsUserState)
                return;

            Runtime.Instance.SetUserState(parent, metadata.Name, prop.AsPropertyDescriptor.GetStringRepresentation(parent, prop.AsPropertyDescriptor.GetValue(parent), false));
        }

        protected static void SetReferenceableExpression(
            AbstractObject parent,
            IExpressionPropertyDescriptor associatedProperty,
            AbstractExpression oldExpressionValue,
            string newText,
            bool isLoadingExpression,
            bool isMerging)
        {
            // The text is normalized first. Then the exact text "{  }" is replaced by the
            // two-character empty string literal before parsing.
            newText = newText.FixEmptyStringAndNormalizeNewLines();
            if (newText == "{  }")
            {
                newText = "\"\"";
            }

            ParsedExpression parsedExpression = null;

            bool parentIsLoadingOrImporting = parent.IsLoadingOrImporting;

            ExpressionErrorData errorData;
            // The parser gets a factory that creates or reuses the ParsedExpression and stores it
            // in parsedExpression. The success branch below dereferences that variable, relying on
            // a non-null root meaning the factory has run.
            var newRoot = ExpressionParser.TryParse(newText,
                                                    out errorData,
                                                    () => parsedExpression = GetPropertyInExpressionType(oldExpressionValue, () => new ParsedExpression(parent, associatedProperty)),
                                                    associatedProperty,
                                                    parentIsLoadingOrImporting);
            if (newRoot != null)
            {
                //Need to rebind the literal text resources in order to capture resources changes made by the expression change.
                AbstractObject.RebindLiteralTextResourcesIn(parent, delegate
                {
                    // Root replacement runs inside RebindLiteralTextResourcesIn, like deletion, so
                    // resource bindings follow the new tree.
                    parsedExpression.ChangeRootElement(newRoot, isLoadingExpression, isMerging);
                });
            }
            else
            {
                // we don't want to clear the contents of the editor in a test case section
                // if there is an intermediate state that is not parseable
                if (!(associatedProperty.IsTestValueProperty && parentIsLoadingOrImporting))
                {
                    // On a failed parse the slot ends up holding a NotParsedExpression with the
                    // raw text and the parser's error data, replacing any parsed expression there.
                    // The one exception is a test value property while the parent is loading or
                    // importing, where the old expression stays untouched.
                    GetPropertyInExpressionType(oldExpressionValue, () => new NotParsedExpression(parent, associatedProperty)).ChangeTextAndError(newText, errorData);
                }
            }
        }

        public static void SetExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, AbstractExpression newExpression, Func<AbstractObject, AbstractObject> mapper)
        {
            // The public overload always passes isForMerge as true, so copied parsed expressions
            // are not rebound afterwards.
            SetExpression(parent, associatedProperty, newExpression, mapper, true);
        }

        /// <summary>
        /// Chooses the constructor and the target type from the runtime type of newExpression,
        /// testing ParsedExpression, NotParsedExpression and ReferenceExpression in that order, so
        /// an existing expression of the same kind is reused and merged into.
        /// </summary>
        internal static void SetExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty, AbstractExpression newExpression, Func<AbstractObject, AbstractObject> mapper, bool isForMerge)
        {
            Func<AbstractObject, IExpressionPropertyDescriptor, AbstractExpression> expressionTypeConstructor;
            Type expressionType;
            //check type of new expression
            if (newExpression is ParsedExpression)
            {
                expressionTypeConstructor = (obj, prop) => new ParsedExpression(obj, prop);
                expressionType = typeof(ParsedExpression);
            }
            else if (newExpression is NotParsedExpression)
            {
                expressionTypeConstructor = (obj, prop) => new NotParsedExpression(obj, prop);
                expressionType = typeof(NotParsedExpression);
            }
            else if (newExpression is ReferenceExpression)
            {
                expressionTypeConstructor = (obj, prop) => new ReferenceExpression(obj, prop);
                expressionType = typeof(ReferenceExpression);
            }
            else if (newExpression is RecordLiteralExpression || newExpression is ListLiteralExpression)
            {
                //check if there is an old expression
                var oldExpressionValue = (AbstractExpression)associatedProperty.AsPropertyDescriptor.GetValue(parent);
                // Record and list literal expressions are never copied here. The slot is expected
                // to hold this very instance already. A different one only produces a warning
                // through silent error handling, and the method returns without changing anything.
                if (oldExpressionValue != newExpression)
                {
                    Safe.Action(() => throw new InvalidOperationException($"Expression should not change on the SetExpression method for the expression type: {newExpression.AbstractExpressionKind.DisplayName}")
                            .AddExtraInfo("oldExpression", oldExpressionValue)
                            .AddExtraInfo("newExpression", newExpression)
                            .AddExtraInfo("parent", parent)
                            .AddExtraInfo("associatedProperty", associatedProperty))
                        .ExecuteWithSilentErrorHandling("SetExpression", ExceptionType.Warning);
                }
                return;
            }
            else
            {
                // A null constructor and type are harmless here. With a null value,
                // SetExpressionToValue either returns, because the old value is also null, or
                // deletes the old expression, and never calls the constructor.
                if (newExpression == null) //probably not an expression then but let it go
                {
                    expressionTypeConstructor = null;
                    expressionType = null;
                }
                else
                {
                    //should not happen
                    throw new InvalidOperationException("Unknown expression type: " + newExpression.AbstractExpressionKind.DisplayName).AddExtraInfo("newExpression", newExpression).AddExtraInfo("parent", parent).AddExtraInfo("associatedProperty", associatedProperty);
                }
            }

            SetExpressionToValue(parent, associatedProperty, newExpression, expr =>
            {
                // Content is merged from newExpression; the supplied mapper ignores the referer
                // and maps only the foreign object. Outside a merge, a resulting ParsedExpression
                // is then rebound with a null argument.
                expr.MergeWith(newExpression, (referer, foreign) => mapper(foreign));

                if (!isForMerge && expr is ParsedExpression expression)
                {
                    expression.Rebind(null);
                }
            }, expressionTypeConstructor, expressionType);
            UpdateUserState(parent, associatedProperty);
        }

        public static AbstractObject GetDirectReferenceObj(ExpressionElement expressionElement)
        {
            // Only a root that is an IdentifierPart whose reference is an ObjectElementReference
            // yields an object. Any other root, including null, gives null.
            if (expressionElement is IdentifierPart elem)
            {
                if (elem.Reference is ObjectElementReference obj)
                {
                    return obj.ReferedObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the textual representation of a {@link ExpressionElement} considering the part until the first
        /// {@link QualifiedName} that has an {@link Indexer}. The first {@link QualifiedName} with an Indexer is also
        /// returned, since it's needed for further stuff
        /// </summary>
        /// <param name="ownerScope"> the current scope for this expression </param>
        /// <param name="element"> the {@link ExpressionElement} to be analyzed </param>
        /// <param name="subExpressionIndexer">This is needed for the caller to know that there will be something more to
        /// be analyzed after this indexer is evaluated </param>
        /// <param name="subExpressionRest"> This is needed for the caller to know that there will be something more to
        /// be analyzed after "text" </param>
        /// <returns> the textual </returns>
        public static string GetExpressionElementTextUntilFirstIndexer(ScopeEntryRoot ownerScope,
                                                                      ExpressionElement element,
                                                                      out Indexer subExpressionIndexer,
                                                                      out ExpressionElement subExpressionRest)
        {
            if (element == null)
            {
                // A null element gives null text and null for both out values.
                subExpressionIndexer = null;
                subExpressionRest = null;
                return null;
            }


            // All three results come from a single visitor pass: the text, the first indexer
            // found, and the expression remaining after it.
            var visitor = new GenerateTextVisitor(ownerScope, false, true, true);
            element.Accept(visitor);

            subExpressionIndexer = visitor.Indexer;
            subExpressionRest = visitor.IndexerRestExpression;
            return visitor.Text;
        }

        public static string GetExpressionElementText(ScopeEntryRoot ownerScope, ExpressionElement element)
        {
            return GetExpressionElementText(ownerScope, element, false);
        }

        /// <summary>
        /// The trim and skip flags go straight to GenerateTextVisitor; the two-argument overload
        /// passes trimFormatting as false. A null element gives null.
        /// </summary>
        public static string GetExpressionElementText(ScopeEntryRoot ownerScope, ExpressionElement element, bool trimFormatting = false, bool skipFormatting = false)
        {

            if (element == null)
            {
                return null;
            }
            var visitor = new GenerateTextVisitor(ownerScope, trimFormatting, false, skipFormatting);
            element.Accept(visitor);

            return visitor.Text;
        }

        public static string TrimUnbalancedBrackets(string str)
        {
            // Only round brackets count. The first pass, left to right, drops each ')' that has no
            // open '(' before it. Example: "a)(b" becomes "a(b".
            var withoutUnmatchedOpeningBrackets = "";
            var balance = 0;

            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                if (c == '(')
                {
                    balance++;
                    withoutUnmatchedOpeningBrackets += c;
                }
                else if (c == ')')
                {
                    if (balance > 0)
                    {
                        balance--;
                        withoutUnmatchedOpeningBrackets += c;
                    }
                }
                else
                {
                    withoutUnmatchedOpeningBrackets += c;
                }
            }

            var withoutUnmatchedClosingBrackets = "";
            balance = 0;
            // The second pass, right to left, drops each '(' that has no ')' after it. Continuing
            // the example, "a(b" becomes "ab", while "(a(b)" becomes "a(b)". Text between brackets
            // is never removed.
            for (var i = withoutUnmatchedOpeningBrackets.Length - 1; i >= 0; i--)
            {
                var c = withoutUnmatchedOpeningBrackets[i];
                if (c == ')')
                {
                    balance++;
                    withoutUnmatchedClosingBrackets = c + withoutUnmatchedClosingBrackets;
                }
                else if (c == '(')
                {
                    if (balance > 0)
                    {
                        balance--;
                        withoutUnmatchedClosingBrackets = c + withoutUnmatchedClosingBrackets;
                    }
                }
                else
                {
                    withoutUnmatchedClosingBrackets = c + withoutUnmatchedClosingBrackets;
                }
            }

            return withoutUnmatchedClosingBrackets;
        }

        #endregion

        public virtual bool HasReferenceTo(AbstractObject obj)
        {
            // Base answer is false, whatever the argument.
            return false;
        }

        void IPropertyObject.MergeWith(IPropertyObject other, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // The direct cast raises InvalidCastException if other is not an AbstractExpression.
            this.MergeWith((AbstractExpression)other, mapper);
        }

        public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            return InnerGetAtoms(detailLevel);
        }

        protected RecordLiteralField CreateRecordLiteralField(RecordLiteralExpression recordLiteralExpression, AbstractAttribute attr)
        {
            // The new field belongs to the given record literal and is bound to the given
            // attribute.
            var field = new RecordLiteralField(recordLiteralExpression);
            field.Attribute = attr;
            return field;
        }

        public virtual IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj)
        {
            // The base versions of these three members throw InvalidOperationException. They may
            // only be called on expression types that override them.
            throw new InvalidOperationException();
        }

        public virtual void ReplaceReferencesForFindAndReplace(AbstractObject previousObject, AbstractObject newObject)
        {
            throw new InvalidOperationException();
        }

        public virtual void ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(AbstractObject previousObject, AbstractObject newObject, string newParentName)
        {
            throw new InvalidOperationException();
        }

        int? IExpression.AsInteger()
        {
            // Non-null only when the expression is an integer or boolean literal, as decided by
            // the AsIntegerLiteral and AsBooleanLiteral extensions.
            return this.AsIntegerLiteral();
        }

        bool? IExpression.AsBoolean()
        {
            return this.AsBooleanLiteral();
        }

        string IExpression.Text => GetText();

        string IExpression.DisplayValue => DisplayName;


        /// <summary>
        /// Null when the expression has no known type.
        /// </summary>
        IType IExpression.Type => (Type == null) ? null : Type.Type;
        /// <summary>
        /// Valid only when the expression is not a zombie, has a root element and passes the base
        /// IsValid check; expressions with no element tree always report false here.
        /// </summary>
        bool IExpression.IsValid => !IsZombie && RootExpressionElement != null && IsValid;

        string IExpression.TryGetPreviewText()
        {
            return this.TryGetPreviewText(true);
        }

        IModelObject IExpression.GetReferencedObject()
        {
            // Only a root that is a plain identifier for an object yields a result; see
            // GetDirectReferenceObj.
            return GetDirectReferenceObj(RootExpressionElement);
        }

        IModelObject IExpression.GetAssociatedObject()
        {
            // Only parsed expressions carry an associated object; every other kind gives null.
            return (this as ParsedExpression)?.AssociatedObject;
        }

        IStructureType IExpression.GetFirstListElementType()
        {
            // GetFirstListElementType() appears to refer to the first element type of a list of records;
            // this is used in events for breaking multi-item copy paste into individual records (e.g for Grids)

            var exp = this as ParsedExpression;

            if (exp != null && exp.Type != null && exp.Type.Type != null)
            {
                // Checked first: when the parsed expression refers to a data set, the answer is
                // the entity behind its table's master source. It is null when the table is
                // missing or the source is not an entity.
                var dataSet = exp.ReferedObjects.OfType<AbstractDataSet>().FirstOrDefault();

                if (dataSet != null)
                {
                    // example: CurrentRowRecordList: RecordList of Entity = Get Some Rows(1; 20)[Index - CurrentRowIndex]
                    return dataSet.Table != null ? dataSet.Table.MasterSource?.Source as AbstractEntity : null;
                }

                var typeKind = exp.Type.Type.UnderlyingTypeForPropertiesPresenter;

                if (typeKind == TypeKind.TEXT_STRUCTURE_LIST)
                {
                    // example: LocalVar: List of Text = Empty List of Text

                    return (exp.Type.Type as IRecordListType).ElementType as IStructureType;
                }

                if (typeKind == TypeKind.STRUCTURE_LIST)
                {
                    // example: SomeVar: List of RecordAttr = Empty List of RecordAttr

                    if (((IRecordListType)exp.Type.Type).ElementType is IRecordType recordType)
                    {
                        // First() expects the record type to have at least one attribute, and only
                        // the first attribute's type is returned.
                        return recordType.GetAttributes().First().AttributeType as IStructureType;
                    }
                }
            }

            return null;
        }

        BridaNia.Model.Types.ITypeSignature BridaNia.Model.IExpression.Type => Type?.Type;

        string BridaNia.Model.IExpression.Text
        {
            get { return GetText(); }
            // The setter goes through the text overload of SetExpression, which may replace this
            // instance in the parent's slot.
            set { SetExpression(GetParent(), AssociatedProperty, value); }
        }

        BridaNia.Model.Expressions.IExpressionElement BridaNia.Model.IExpression.Root => RootExpressionElement?.AsModelAPIExpressionElement;

        void BridaNia.Model.IExpression.SubstituteAndSimplify(Dictionary<BridaNia.Model.IObjectSignature, object> substitutions)
        {
            if (this is ParsedExpression parsedExpression)
            {
                // Only parsed expressions take part; every key is cast to AbstractVariable. Other
                // expression kinds ignore the call.
                parsedExpression.SubstituteAndSimplify(substitutions.ToDictionary(s => (AbstractVariable)s.Key, s => s.Value));
            }
        }

        /// <summary>
        /// Scope cache for expressions. It adds no entries beyond those of the base cache.
        /// </summary>
        protected class AbstractExpressionScopeCache : AbstractObjectScopeCache
        {
            private AbstractExpression Owner => (AbstractExpression)owner;

            public AbstractExpressionScopeCache(AbstractExpression owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry whose owner is typed as an expression; it adds nothing to the base entry
        /// beyond that typed access.
        /// </summary>
        protected class AbstractExpressionScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractExpression Owner => (AbstractExpression)OwnerObject;

            public AbstractExpressionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractExpression owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}
