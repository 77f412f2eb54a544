/*
 * Represents an expression as a tree of expression elements attached to a model object's property,
 * and keeps three indexes over that tree: element identifiers to elements, referred object keys to
 * the reference elements that point at them, and unresolved names to the elements that carry them.
 * Loading, merging, editing and undo all replace the root through ChangeRootElement or the undo
 * swap, which clear the old indexes, register the new tree's identifiers, rebuild the reference
 * indexes and then rebind or mark a rebind as pending on the owning eSpace. Reference replacement,
 * renames and find-and-replace walk the reference indexes, rewrite the matching elements and then
 * rebind. RunRebinder batches change notifications per eSpace in a static table so that nested
 * rebinds notify once the outermost one finishes. A second part substitutes variable values into
 * the tree, folds literal operators and If calls, and writes the resulting text back as the
 * expression.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Diagnostics;
using ServiceStudio.Import;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Expressions;
using ServiceStudio.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Expressions
{
    public sealed partial class ParsedExpression : AbstractExpression, IObjectWithPropertiesReferedByName, IReferer, ITrackableObject
    {
        /// <summary>
        /// Index from element identifier to element for the current tree.
        /// GetIdentifierDataForElement fills it with Add, so registering an identifier that is
        /// already present throws; RegisterElement overwrites instead. ClearOldRootData and the
        /// undo swap clear it before a new tree registers itself.
        /// </summary>
        private readonly Dictionary<ElementIdentifier, ExpressionElement> expressionElements;
        /// <summary>
        /// Unresolved names mapped to the elements that display them. SetReference creates it with
        /// OrdinalIgnoreCase, so "Foo" and "FOO" share one entry. It is null whenever no unresolved
        /// name is held, so every reader tests for null first.
        /// </summary>
        private Dictionary<string, HashSet<ReferenceExpressionElement>> invalidReferences;
        /// <summary>
        /// Referred object key mapped to the set of reference elements that resolve to that object.
        /// It stays null until SetReference indexes the first resolved reference, and
        /// SynchronizeReferences and ClearOldRootData reset it to null.
        /// </summary>
        private Dictionary<ObjectKey, HashSet<ReferenceExpressionElement>> references;
        /// <summary>
        /// Root of the element tree; null until a root is loaded or assigned. Serialize writes it
        /// directly and RunRebinder dereferences it, so rebinding needs a root.
        /// </summary>
        internal ExpressionElement expressionElement;
        /// <summary>
        /// Set by SetReference whenever changes are tracked and by RunRebinder after a visit;
        /// RunRebinder turns it into queued notifications and resets it to false.
        /// </summary>
        private bool expressionChanged;
        /// <summary>
        /// Backing field of the write-only RebindIsPending property, which mirrors every change of
        /// it into the owning eSpace.
        /// </summary>
        private bool _rebindIsPending;
        #region Clone

        /// <summary>
        /// Every constructor starts with an empty element index; the tree is attached later by
        /// ChangeRootElement, by deserialization or by the undo swap.
        /// </summary>
        internal ParsedExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty) : base(parent, associatedProperty)
        {
            expressionElements = new Dictionary<ElementIdentifier, ExpressionElement>();
        }

        /// <summary>
        /// Used by Kind when the loader or a merge creates an instance from a key alone.
        /// </summary>
        private ParsedExpression(ObjectKey key) : base(key)
        {
            expressionElements = new Dictionary<ElementIdentifier, ExpressionElement>();
        }

        public ParsedExpression(IUndoDeserializer reader) : base(reader)
        {
            expressionElements = new Dictionary<ElementIdentifier, ExpressionElement>();
            // Runs after the base constructor has read its own data, matching Serialize, which
            // writes the base state before the root element.
            ExtraDeserialize(reader);
        }

        #endregion

        #region Serialization
        /// <summary>
        /// Binary form is the base object's state followed by the root element, read back in the
        /// same order by ExtraDeserialize.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(expressionElement);
        }

        /// <summary>
        /// Reads the root straight into the field; no identifier reindexing, reference
        /// synchronization or rebind happens on this path.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            ((IBinaryDeserializer)reader).Read<ExpressionElement>(out expressionElement);
        }

        /// <summary>
        /// XML form stores the root element as the only child, under a null collection name.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            saver.SaveChild(null, RootExpressionElement);
        }

        /// <summary>
        /// XML load creates elements through CreateElementDuringLoad, and each child overwrites
        /// root, so the last loaded child becomes the root. If no child is present root stays null
        /// and ChangeRootElement deletes this expression. With isLoadingExpression true,
        /// ChangeRootElement skips old-root deletion, identifier reassignment, undo recording,
        /// rebind and change notification; it only sets the root and rebuilds the reference indexes
        /// without tracking.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Loading registers element identifiers as elements are created, so a non-empty index
            // here would mean stale entries mixed with the loaded tree.
            expressionElements.MustBeEmpty();

            ExpressionElement root = null;
            loader.LoadChildren<ExpressionElement>(null, () => root = ExpressionElement.CreateElementDuringLoad(this, loader));

            ChangeRootElement(root, true, false);
        }
        #endregion

        #region Reference Expressions

        /// <summary>
        /// Load a parsed expression instance as a reference expression
        /// The current parsed expression is discarded
        /// </summary>
        public void LoadFromReferenceExpressionData(IObjectAttributeReader reader)
        {
            // Replaces this expression through SetReferenceableExpression, using the text read
            // from the reader under the ReferenceExpression text property metadata.
            SetReferenceableExpression(GetParent(), AssociatedProperty, this, reader.GetString(ReferenceExpression.TextPropertyMetadata), true, false);
        }

        #endregion

        #region IObjectWithPropertiesReferedByName Members

        /// <summary>
        /// Rebinds everything, then answers only for the target's name. It returns true when no
        /// unresolved names exist, when the name has no entry (case-insensitive), or when its set
        /// is empty. For example, if "Total" is still unbound after the rebind and the target is
        /// named "total", the result is false.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target)
        {
            Rebind(null);

            // checks if there are still pending invalid references (use of missing external elements), if there are we can't allow import to dismiss the verify message
            return invalidReferences == null || !invalidReferences.TryGetValue(target.AsAbstractObject.Name, out var invalidRefsForName) || invalidRefsForName.IsEmpty(); 
        }

        #endregion

        #region Properties

        /// <summary>
        /// The flag is pushed down to the root only when it actually changes. ChangeRootElement
        /// reads isNew to decide whether to delete the old root, record undo and raise change
        /// notifications.
        /// </summary>
        bool Undo.ITrackableObject.New
        {
            get
            {
                return isNew;
            }
            set
            {
                if (value != isNew)
                {
                    isNew = value;

                    if (expressionElement != null)
                    {
                        ((ITrackableObject)expressionElement).New = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the expression is deleted or the rebind is deferred, otherwise
        /// whatever RunRebinder reports. The depth counter rises before any check and falls in the
        /// finally block, so a rebind started from inside this one sees a depth above 1 and is
        /// deferred unless recursive rebinds are enabled.
        /// </summary>
        internal bool Rebind(HashSet<AbstractObject> objectsBlockingRebind = null)
        {
            if (IsZombie)
            {
                return false;
            }

            OwnerESpace.CurrentRebindDepth++;
            try
            {
                // Lazy query; it is enumerated by Any and again by AddRange, each time walking
                // ReferedObjects.
                IEnumerable<AbstractObject> objectsBlocking = GetObjectsBlockingRebind();
                // Deferral happens on any of: a nested call while recursive rebinds are off,
                // rebinds paused, a pending global name clash, or a referred object still waiting
                // for its own name clash to resolve. The caller's set, when given, receives the
                // blocking objects and the pending flag is raised so the eSpace keeps this
                // expression registered as waiting.
                if ((!OwnerESpace.DoRecursiveRebinds && OwnerESpace.CurrentRebindDepth > 1) ||
                                    (OwnerESpace.PauseRebinds || OwnerESpace.Oml.NeedsGlobalNameClashing || objectsBlocking.Any()))
                {
                    objectsBlockingRebind?.AddRange(objectsBlocking);
                    RebindIsPending = true;
                    return false;
                }

                // The binder receives the scope of the associated property twice, once as a scope
                // and once cast to ScopeEntry; the eSpace InstanceId selects the notification
                // batch shared with other rebinds in that eSpace.
                bool rebinded = RunRebinder(OwnerESpace.InstanceId, new ExpressionBinderVisitor(OwnerESpace, GetScope(AssociatedProperty.AsPropertyDescriptor),
                    (ScopeEntry)GetScope(AssociatedProperty.AsPropertyDescriptor)));
                // Reached only after a rebind ran, so the eSpace's pending registration for this
                // expression is withdrawn.
                RebindIsPending = false;
                return rebinded;
            }
            finally
            {
                OwnerESpace.CurrentRebindDepth--;
            }            
        }

        /// <summary>
        /// Referred objects that are not deleted and still have a name clash pending; any of them
        /// blocks Rebind.
        /// </summary>
        internal IEnumerable<AbstractObject> GetObjectsBlockingRebind()
        {
            return ReferedObjects.Where(obj => !obj.IsZombie && obj.NameClashPending);
        }

        /// <summary>
        /// Write-only. The eSpace is told only when the value changes, so setting the same value
        /// twice produces one call.
        /// </summary>
        private bool RebindIsPending
        {
            set
            {
                if (_rebindIsPending != value)
                {
                    _rebindIsPending = value;
                    OwnerESpace.SetRebindIsPending(this, _rebindIsPending);
                }
            }
        }
        
        /// <summary>
        /// Lets the eSpace drop this expression from its pending set without running a rebind.
        /// </summary>
        internal void ClearRebindIsPendingFlag()
        {
            RebindIsPending = false;
        }

        /// <summary>
        /// Deletion withdraws the pending rebind registration before the object goes away.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            OnDeletion(); 
        }

        internal void OnDeletion()
        {
            RebindIsPending = false;
        }

        /// <summary>
        /// Recomputed on every access by visiting the whole tree; with no root the visitor is
        /// returned without having visited anything.
        /// </summary>
        private IEnumerable<AbstractType> ReferedTypes
        {
            get
            {
                // Types are not held in the references index, so they are gathered by this visit
                // instead.
                GetReferedTypesVisitor visitor = new GetReferedTypesVisitor();
                if (expressionElement != null)
                {
                    expressionElement.Accept(visitor);
                }
                return visitor.Types;
            }
        }       

        /// <summary>
        /// Like ReferedTypes, recomputed by a fresh visit each time because implicit parameters are
        /// not held in the references index.
        /// </summary>
        private IEnumerable<DataSetImplicitParameter> ReferedImplicitParameters
        {
            get
            {
                GetReferedImplicitParametersVisitor visitor = new GetReferedImplicitParametersVisitor();
                if (expressionElement != null)
                {
                    expressionElement.Accept(visitor);
                }
                return visitor.ImplicitParameters;
            }
        }

        #endregion

        #region Expression

        /// <summary>
        /// Drops both reference indexes and rebuilds them by visiting the given root with this
        /// expression and the tracking flag. Referer registrations of the old indexes are not
        /// undone here; ChangeRootElement does that first through ClearOldRootData.
        /// </summary>
        private void SynchronizeReferences(ExpressionElement root, bool trackChanges)
        {
            references      = null;
            invalidReferences = null;

            root?.Accept(new SynchronizeReferencesVisitor(this, trackChanges));
        }

        /// <summary>
        /// Changes the root element of this parsed expression
        /// </summary>
        /// <param name="newRoot">The new expression element to use as root</param>
        /// <param name="isLoadingExpression">Whether or not we are loading this expression</param>
        /// <param name="isMerging">Whether or not the expression is being merged</param>
        internal void ChangeRootElement(ExpressionElement newRoot, bool isLoadingExpression, bool isMerging)
        {
            // Shorthand that always removes this expression as referer from the objects the old
            // tree pointed to.
            ChangeRootElement(newRoot, isLoadingExpression, isMerging, false);
        }

        /// <summary>
        /// Changes the root element of this parsed expression
        /// </summary>
        /// <param name="newRoot">The new expression element to use as root</param>
        /// <param name="isLoadingExpression">Whether or not we are loading this expression</param>
        /// <param name="isMerging">Whether or not the expression is being merged</param>
        /// <param name="skipRemoveReferers">Whether or not we need to unregister the referers of this parsed expression with the referenced elements</param>
        internal void ChangeRootElement(ExpressionElement newRoot, bool isLoadingExpression, bool isMerging, bool skipRemoveReferers)
        {
            // A null root is not kept as an empty tree; the whole expression is deleted instead.
            if (newRoot == null)
            {
                Delete();
                return;
            }
            
            // Expressions being loaded or still marked new skip old-root deletion, undo recording
            // and change notification.
            bool isNewExpression = isLoadingExpression || this.isNew;
            
            // If a new root is being created, delete the old one (only if we had one).
            // If this method was called after a load, we don't need to delete anything because the element hasn't been saved yet.
            if (expressionElement != null && !isNewExpression)
            {
                // The old tree is deleted only for an expression that already existed, since a new
                // or loading one has nothing persisted to remove.
                expressionElement.Delete();
            }
                        
            // Order matters here: ClearOldRootData empties the identifier index and still reads
            // the old root through ReferedObjects, so it must run before the root is reassigned
            // and before ChangeIdsVisitor registers the new tree's identifiers into the cleared
            // index.
            if (!isLoadingExpression)
            {
                // We need to clear old references before the rebind call
                ClearOldRootData(skipRemoveReferers);
                // Update the IDs of the new tree so it's ready to be used in the next CloneFrom or ChangeRootElement call
                // During loading we don't need to update the ids because the Clone will be called with reuseOldIds = true that will make each Clone call register itself in the element Dictionary
                newRoot.Accept(new ChangeIdsVisitor(this));                
            }

            
            if (!isNewExpression)
            {
                // Recording undo before expressionElement is reassigned is required, because the
                // operation's constructor captures the current root as the value to restore.
                UndoManager.OnNew(newRoot, OwnerESpace);
                ChangeRootElementOperation.Create(this);
            }

            // From here on ReferedObjects, Type and the visitors see the new tree.
            expressionElement = newRoot;

            // Indexing tracks changes except during load, so only non-load calls add this
            // expression as referer and register unresolved names with the eSpace.
            SynchronizeReferences(newRoot, !isLoadingExpression);
            
            if (!isLoadingExpression)
            {
                // If we are merging or if the parent has a pending load, we need to delay the rebind so that NameClashes caused by the Merge don't prevent the expression from receiving the correct scope
                // Known case: If a structure is renamed due to a merge, the clash resolution is done after the scope is built (wire from parent load delaying its changes to the post-load phase)
                if (isMerging || GetParent().IsLoadingOrImporting)
                {
                    // Only the pending flag is raised; no binder runs yet.
                    RebindIsPending = true;
                }
                else
                {
                    // The return value is ignored; notification for the new tree comes from the
                    // OnPropertyObjectUpdate call below when the expression is not new.
                    Rebind(null);
                }
            }

            // If this method was called from the CloneFrom, then we don't want to trigger onchange events because
            // the clone is supposed to be a temporary object and therefore we don't know what has changed
            if (!isNewExpression)
            {
                // Raised only for existing expressions, so load paths and new expressions stay
                // silent.
                OnPropertyObjectUpdate(this);
            }
        }

        /// <summary>
        /// Only ObjectElementReference resolves to an object; unresolved or by-name references give
        /// null, which SetReference then handles by name or ignores.
        /// </summary>
        private AbstractObject GetReferedObject(ExpressionElementReference reference)
        {
            if (reference is ObjectElementReference objRef)
            {
                return objRef.ReferedObject;
            }

            return null;
        }

        /// <summary>
        /// Checks whether this expression contains references to a certain object. Note that this doesn't search the expression
        /// for references to children of the specified object.
        /// </summary>
        /// <param name="obj">The object we want to check for references</param>
        public override bool HasReferenceTo(AbstractObject obj)
        {
            // Looks up by the object's key, so only direct references count, plus the anonymous
            // structure attribute case handled in GetReferenceElemsForObject.
            return !GetReferenceElemsForObject(obj).IsEmpty();
        }

        /// <summary>
        /// Without a context the elements are read straight from the index by key. With a context,
        /// every element indexed under the context's key is visited and only identifiers beneath it
        /// that refer to obj are kept; for example, with a variable V as context and its attribute
        /// A as obj, only A references reached through V are returned. The result is always a new
        /// set, so callers can change references while iterating it.
        /// </summary>
        private IEnumerable<ReferenceExpressionElement> GetReferenceElemsForObject(AbstractObject obj, AbstractObject context = null)
        {
            if (references == null)
            {
                return Enumerable.Empty<ReferenceExpressionElement>();
            }

            HashSet<ReferenceExpressionElement> occurrences;
            if (context == null)
            {
                occurrences = references.GetValueOrDefault(obj.Key);
            }
            else
            {
                // A fresh set is built here because several context elements can lead to the same
                // occurrence, and the set removes duplicates.
                occurrences = new HashSet<ReferenceExpressionElement>();
                var occurrencesContext = references.GetValueOrDefault(context.Key);
                
                if (occurrencesContext != null)
                {
                    foreach (var contextRelatedElement in occurrencesContext)
                    {
                        occurrences.AddRange(this.InnerGetReferenceElemsForObject(obj, contextRelatedElement));
                    }
                }
            }

            var result = new HashSet<ReferenceExpressionElement>();
            if (occurrences != null)
            {
                result.AddRange(occurrences);
            }

            // This is a special case where we want to represent all references to a record that is embedded in an AnonymousStructureType
            // as references to the attribute that declares that record
            if (obj is AbstractNamedRecord)
            {
                var typeReferences = references.Where(r => r.Key != obj.Key).SelectMany(r => r.Value).Where(v => v.ReferedObject is AnonymousStructureAttribute attribute && attribute.Type == obj);

                result.AddRange(typeReferences);
            }

            return result;
        }

        /// <summary>
        /// Visits one context element and returns the identifiers within it whose resolved object
        /// is obj.
        /// </summary>
        private IEnumerable<ReferenceExpressionElement> InnerGetReferenceElemsForObject(AbstractObject obj, ReferenceExpressionElement context)
        {
            GetOccurrencesInContextVisitor visitor = new GetOccurrencesInContextVisitor(obj);
            context.Accept(visitor);

            return visitor.Occurrences;
        }

        /// <summary>
        /// References to types are stored in a separate dictionary so we don't need to include them here
        /// </summary>
        private IEnumerable<AbstractObject> NonTypeReferedObjects
        {
            // One object is produced per indexed element, so an expression such as X + X yields X
            // twice. Only elements with an ObjectElementReference contribute.
            get
            {
                if (references == null)
                {
                    return Enumerable.Empty<AbstractObject>();
                }

                return references.SelectMany(kvp => kvp.Value)
                                    .Select(refeElement => refeElement.Reference)
                                        .OfType<ObjectElementReference>()
                                            .Select(reference => reference.ReferedObject);
            }
        }
        #endregion

        #region Verify

        /// <summary>
        /// Verification is skipped when there is no root or the expression holds user state. Inside
        /// a dataset the dataset's own checks run first, then ValidateSpecialInput, then the
        /// validator visitor, whose messages are added last.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // Verify the expression
            if (RootExpressionElement != null && !IsUserStateExpression)
            {
                if (IsInsideDataSet)
                {
                    this.FindParent<AbstractDataSet>().ValidateExpression(this, addMessage);
                }

                // Built before ValidateSpecialInput but run after it, so special-input messages
                // come before the visitor's messages.
                ExpressionValidatorVisitor validatorVisitor = new ExpressionValidatorVisitor(expressionElement, GetParent(), AssociatedProperty, Scope, IsInsideQuery, IsInsideScript);

                this.ValidateSpecialInput(addMessage);

                RootExpressionElement.Accept(validatorVisitor);

                // Add the Verify messages
                foreach (TextualVerifyMessage verifyMessage in validatorVisitor.VerifyMessages)
                {
                    addMessage(verifyMessage);
                }
            }
        }
        #endregion

        #region References Handling

        /// <summary>
        /// Clears any elements, including referers, if any
        /// </summary>
        private void ClearOldRootData(bool skipRemoveReferers)
        {
            // Unregister software unit for each reference
            if (references != null)
            {
                // Walks only the resolved-reference index; unresolved names are released
                // separately through UnregisterAllNamedReferences below.
                references.Values.SelectMany(refs => refs).Apply(reference => reference.UnregisterSoftwareUnit());
            }

            // ReferedObjects is computed from the tree that is still the root at this point, so
            // types and implicit parameters of the old tree also lose this referer.
            // ReplaceVarReferences passes true to keep them.
            if (!skipRemoveReferers)
            {
                ReferedObjects.Apply(obj => obj.RemoveReferer(this));
            }
            
            // Dropped here so the new tree's SynchronizeReferences starts from nothing.
            references = null;

            if (invalidReferences != null)
            {
                // Only called when names were held, and unregisters every name for this expression
                // in one call.
                OwnerESpace.UnregisterAllNamedReferences(this);
                invalidReferences = null;
            }

            // Emptied last so that the new tree can register its identifiers without colliding
            // with the old ones.
            expressionElements.Clear();
        }

        /// <summary>
        /// Throws KeyNotFoundException for an identifier that is not registered; TryGetElement
        /// returns null instead.
        /// </summary>
        internal ExpressionElement GetElement(ElementIdentifier elementIdentifier)
        {
            return expressionElements[elementIdentifier];
        }

        internal ExpressionElement TryGetElement(ElementIdentifier elementIdentifier)
        {
            ExpressionElement result;
            expressionElements.TryGetValue(elementIdentifier, out result);
            return result;
        }

        /// <summary>
        /// Either keeps the element's existing identifier or creates a new one from 0, then indexes
        /// the element under it. Add throws if an equal identifier is already registered, so
        /// reusing identifiers requires an empty or non-overlapping index.
        /// </summary>
        internal ExpressionElementIdentifierData GetIdentifierDataForElement(ExpressionElement element, bool reuseOldElementId)
        {
            ElementIdentifier elementIdentifier;

            if (reuseOldElementId)
            {
                elementIdentifier = element.ElementId;
            }
            else
            {
                elementIdentifier = new ElementIdentifier(0);
            }

            expressionElements.Add(elementIdentifier, element);
            return new ExpressionElementIdentifierData(this, elementIdentifier);
        }

        /// <summary>
        /// Overwrites any element already stored under the identifier, which lets a replacement
        /// element take over an existing slot.
        /// </summary>
        internal void RegisterElement(ExpressionElement element, ElementIdentifier elementIdentifier)
        {
            expressionElements[elementIdentifier] = element;
        }

        /// <summary>
        /// Matches only the exact texts True and False, case-sensitively; "true" stays a text
        /// literal. The boolean literal is registered in the owning expression's index under its
        /// own identifier and replaces the caller's variable through ref; any other element is left
        /// untouched.
        /// </summary>
        internal static void ConvertTextLiteralsToBooleanLiterals(ref ExpressionElement element)
        {
            if (element is TextLiteral textLiteral && (textLiteral.Value == "True" || textLiteral.Value == "False"))
            {
                BooleanLiteral booleanLiteral = BooleanLiteral.ToBooleanLiteral(textLiteral);
                element.OwnerExpression.RegisterElement(booleanLiteral, booleanLiteral.ElementId);
                element = booleanLiteral;
            }
        }

        /// <summary>
        /// A resolved reference is indexed under the object's key and, when tracking, makes this
        /// expression a referer of the object. An unresolved reference with a non-empty display
        /// name is indexed by name, and the eSpace hears about a name only the first time it
        /// appears, so Total and TOTAL in one expression register once. Other references are not
        /// indexed. When tracking, the expression is marked changed in every case.
        /// </summary>
        internal void SetReference(ReferenceExpressionElement element, ExpressionElementReference reference, bool trackChanges)
        {
            AbstractObject referedObject = GetReferedObject(reference);

            if (referedObject != null)
            {
                if (references == null)
                {
                    references = new Dictionary<ObjectKey, HashSet<ReferenceExpressionElement>>();
                }
                ObjectKey key = referedObject.Key;


                // Elements sharing a target go into one set, so a second element referring to the
                // same object is added without creating another entry.
                if (!references.TryGetValue(key, out HashSet<ReferenceExpressionElement> occurrences))
                {
                    occurrences = new HashSet<ReferenceExpressionElement>();
                    references.Add(key, occurrences);
                }

                occurrences.Add(element);

                if (trackChanges)
                {
                    referedObject.AddReferer(this);
                }
            }
            else if (reference is InvalidElementReference && !reference.DisplayValue.IsEmpty())
            {
                if (invalidReferences == null)
                {
                    invalidReferences = new Dictionary<string, HashSet<ReferenceExpressionElement>>(StringComparer.OrdinalIgnoreCase);
                }

                string name = reference.DisplayValue;

                bool addedNewName = false;
                if (!invalidReferences.TryGetValue(name, out HashSet<ReferenceExpressionElement> occurrences))
                {
                    occurrences = new HashSet<ReferenceExpressionElement>();
                    invalidReferences.Add(name, occurrences);
                    addedNewName = true;
                }

                occurrences.Add(element);

                // Registration is tied to the first element of each name so the eSpace receives
                // one registration per name, matching the single unregister in ChangeReference
                // when the last element leaves.
                if (trackChanges && addedNewName)
                {
                    OwnerESpace.RegisterNamedReference(this, name);
                }
            }

            if (trackChanges)
            {
                expressionChanged = true;
            }
        }

        /// <summary>
        /// The element must already be indexed under the old object, because the removal is
        /// checked. An unresolved old name that is not in the index is skipped, and the new
        /// reference is still set.
        /// </summary>
        internal void ChangeReference(ReferenceExpressionElement element, ExpressionElementReference oldReference, ExpressionElementReference newReference, bool trackChanges)
        {
            // The old element is removed from the index it was filed under before SetReference
            // files it under the new reference.
            AbstractObject oldObj = GetReferedObject(oldReference);

            if (oldObj != null)
            {
                // Uses the indexer, so the old object's key must be present; AndCheckResult then
                // checks that the element was in the set.
                references[oldObj.Key].Remove(element).AndCheckResult();
            }
            else if (oldReference is InvalidElementReference && !oldReference.DisplayValue.IsEmpty() && invalidReferences != null && invalidReferences.ContainsKey(oldReference.DisplayValue))
            {
                string name = oldReference.DisplayValue;

                if (!invalidReferences.TryGetValue(name, out var occurrences))
                {
                    return;
                }
                
                occurrences.Remove(element).AndCheckResult();

                // When the last element with this name leaves, the eSpace registration is
                // withdrawn, but only while tracking, matching the conditional registration in
                // SetReference.
                if (trackChanges && occurrences.Count == 0)
                {
                    OwnerESpace.UnregisterNamedReference(this, name);
                }

                // Empty name entries are removed so UnboundReferencesNames and the Rebind check
                // only see names still in use.
                if (occurrences.Count == 0)
                {
                    invalidReferences.Remove(name);
                    if (invalidReferences.Count == 0)
                    {
                        // We set this to null to avoid unnecessary enumerable instantiations in some navigations
                        invalidReferences = null;
                    }
                }
            }

            // The new reference is indexed before the old object is told to drop this referer.
            SetReference(element, newReference, trackChanges);

            if (trackChanges)
            {
                if (oldObj != null)
                {
                    oldObj.RemoveReferer(this);
                }
                // Notifies the owner directly instead of through RunRebinder's batching.
                OnExpressionElementChanged();
            }
        }

        /// <summary>
        /// Class used to extract all occurrences of an element in an expression
        /// </summary>
        private partial class GetOccurrencesInContextVisitor : ExpressionElementVisitor
        {
            /// <summary>
            /// Set of matches; the same identifier reached twice is kept once.
            /// </summary>
            private HashSet<ReferenceExpressionElement> occurrences;
            internal AbstractObject obj;
            public IEnumerable<ReferenceExpressionElement> Occurrences
            {
                get { return occurrences; }
            }

            public GetOccurrencesInContextVisitor(AbstractObject obj)
            {
                occurrences = new HashSet<ReferenceExpressionElement>();
                this.obj = obj;
            }

            /// <summary>
            /// Only the rest part of a compound identifier is followed; its indexer and other
            /// children are skipped because references are made only through identifiers and
            /// compound identifiers.
            /// </summary>
            public override VisitorResult OnEnter(CompoundIdentifier element)
            {
                if (element.ReferedObject == obj)
                {
                    occurrences.Add(element);
                }

                // Since all explicit and implicit references are through identifiers or compound identitifers, we skip to the rest expression directly
                element.Rest.Accept(this);

                return VisitorResult.SkipChildren;
            }

            /// <summary>
            /// An identifier is a leaf for this search, so its children are never visited.
            /// </summary>
            public override VisitorResult OnEnter(Identifier element)
            {
                if (element.ReferedObject == obj)
                {
                    occurrences.Add(element);
                }

                return VisitorResult.SkipChildren;
            }
        }
        #endregion

        #region Substitute Reference

        /// <summary>
        /// Shared by all instances, keyed by eSpace InstanceId, holding the current rebind depth
        /// and the notifications queued for that eSpace. A concurrent dictionary is used, but each
        /// read-modify-write of a tuple spans separate calls.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, (int, List<Action>)> rebindActions = new ConcurrentDictionary<Guid, (int, List<Action>)>();

        /// <summary>
        /// Increments the eSpace's depth, runs the binder and decides whether the tree changed:
        /// either the visitor reports a change, a tracked edit happened earlier, or the root's type
        /// differs. A change queues this expression's notification; the queue is flushed only by a
        /// changed call at depth 1. For example, if rebinding A triggers a nested rebind of B and
        /// both change, B's notification waits at depth 2 and A's depth-1 call then runs both.
        /// </summary>
        internal bool RunRebinder(Guid instanceId, ExpressionBinderVisitor visitor)
        {
            if (!rebindActions.TryGetValue(instanceId, out var rebindValue))
            {
                rebindValue = (0, new List<Action>());
            }

            var (rebindDepth, rebindActionList) = rebindValue;
            rebindDepth++;
            rebindActions[instanceId] = (rebindDepth, rebindActionList);

            var rebinded = false;
            try
            {
                // Compared by reference after the visit; a different type object counts as a
                // change even if no element reference changed.
                var previousType = expressionElement.Type;

                expressionElement.Accept(visitor);
                // Keeps a true value left by earlier tracked SetReference calls, so edits made
                // before this rebind are reported by it.
                expressionChanged = expressionChanged || visitor.ExpressionChanged;
                if (previousType != expressionElement.Type)
                {
                    expressionChanged = true;
                }

                rebinded = expressionChanged;
                if (expressionChanged)
                {
                    (rebindDepth, rebindActionList) = rebindActions[instanceId];
                    rebindActionList.Add(() =>
                    {
                        OnPropertyObjectUpdate(this);
                        OnAfterExpressionTextChange();
                    });

                    if (rebindDepth == 1)
                    {                     
                        // A snapshot is iterated because a notification can start another rebind
                        // that appends to this same list.
                        foreach (var action in rebindActionList.ToList())
                        {
                            action?.Invoke();
                        }

                        rebindActionList.Clear();
                    }

                    rebindActions[instanceId] = (rebindDepth, rebindActionList);

                    // Reset so the next rebind reports only changes made after this point.
                    expressionChanged = false;
                }
            }
            finally
            {
                (rebindDepth, rebindActionList) = rebindActions[instanceId];
                rebindDepth--;
                rebindActions[instanceId] = (rebindDepth, rebindActionList);
            }

            // True only when a change was detected; Rebind passes this up, and ReplaceReferences
            // notifies itself when it is false.
            return rebinded;
        }

        /// <summary>
        /// Clears each element referring to the object while passing the old name, then notifies
        /// the owner directly. The array snapshot keeps the loop independent of any index updates
        /// made while references are cleared.
        /// </summary>
        internal void OnReferedObjectNameRemove(AbstractObject referedObj, string oldName)
        {
            GetReferenceElemsForObject(referedObj).ToArray().Apply(refElem => refElem.ClearReference(oldName));
            OnPropertyObjectUpdate(this);
            OnAfterExpressionTextChange();
        }

        #endregion

        #region AbstractExpression Members

        /// <summary>
        /// Property form of the root field, hidden from the debugger's user-code stepping.
        /// </summary>
        [DebuggerNonUserCode]
        public override ExpressionElement RootExpressionElement
        {
            get
            {
                return expressionElement;
            }
        }

        /// <summary>
        /// Avoids GetText's assertion on deleted expressions by returning a fixed marker instead.
        /// </summary>
        protected override string GetTextForDebug()
        {
            if (!IsZombie)
            {
                return GetText();
            }
            return "-deleted-";
        }

        /// <summary>
        /// Gets the text representation of this expression
        /// </summary>
        /// <returns></returns>
        public override string GetText()
        {
            // Asserts the expression is not deleted, then renders the root using the expression's
            // scope.
            DebugExtensions.MustBeFalse(IsZombie, "Error on ParsedExpression GetText");

            return GetExpressionElementText(Scope, expressionElement);
        }

        /// <summary>
        /// Uses the shared visitor instance; does nothing when there is no root.
        /// </summary>
        internal override void NormalizeNewLines()
        {
            if (expressionElement != null)
            {
                expressionElement.Accept(NormalizeNewLinesVisitor.Instance);
            }
        }

        /// <summary>
        /// Rewrites one reference from previousVar to newVar. Same variable class, or two scoped
        /// variables while the migration feature is on, only repoints the element. Session to site
        /// property and back also rewrites the qualifier of the enclosing compound identifier, so
        /// Session.X becomes Site.Y. Scoped to global wraps the identifier in a new compound
        /// identifier qualified by Session or Site. Every other pair leaves the element unchanged.
        /// </summary>
        private void ReplaceVarReferences(ReferenceExpressionElement refElement, AbstractVariable previousVar, AbstractVariable newVar)
        {
            // When we're replacing one scope variable by another, we can replace the reference straight away
            if (previousVar.GetType() == newVar.GetType() || (FeaturesProvider.Values.EnableTraditionalToReactiveMigration &&
                                                              previousVar is AbstractScopedVariable
                                                              && newVar is AbstractScopedVariable))
            {
                refElement.Reference = new ObjectElementReference(newVar, false);
                return;
            }

            if (previousVar is SessionVariable && newVar is SiteProperty)
            {
                // The enclosing compound identifier is found by scanning the whole element index
                // for one whose rest is this element and whose qualifier displays "Session",
                // compared case-sensitively.
                foreach (KeyValuePair<ElementIdentifier, ExpressionElement> ee in expressionElements.Where(ee => ee.Value is CompoundIdentifier && ((CompoundIdentifier)ee.Value).Reference.DisplayValue == "Session" && ((CompoundIdentifier)ee.Value).Rest == refElement))
                {
                    ((CompoundIdentifier)ee.Value).Reference = new ExpressionElementReferenceByName("Site");
                }

                refElement.Reference = new ObjectElementReference(newVar, false);
                return;
            }

            if (previousVar is SiteProperty && newVar is SessionVariable)
            {
                // Mirror of the previous branch, turning a "Site" qualifier back into "Session".
                foreach (KeyValuePair<ElementIdentifier, ExpressionElement> ee in expressionElements.Where(ee => ee.Value is CompoundIdentifier && ((CompoundIdentifier)ee.Value).Reference.DisplayValue == "Site" && ((CompoundIdentifier)ee.Value).Rest == refElement))
                {
                    ((CompoundIdentifier)ee.Value).Reference = new ExpressionElementReferenceByName("Session");
                }
                
                refElement.Reference = new ObjectElementReference(newVar, false);
                return;
            }

            // When we're replacing a scope variable by a global variable, the expression needs to be changed
            if (previousVar is AbstractScopedVariable && newVar is AbstractGlobalVariable)
            {
                ExpressionElementReferenceByName globalReference;

                // The qualifier depends only on whether the new global is a session variable; any
                // other global gets "Site".
                if (newVar is SessionVariable)
                {
                    globalReference = new ExpressionElementReferenceByName("Session");
                }
                else
                {
                    globalReference = new ExpressionElementReferenceByName("Site");
                }

                // The element must be an identifier part to become the rest of a compound
                // identifier.
                IdentifierPart idElem = (IdentifierPart)refElement;
                CompoundIdentifier newElem = new CompoundIdentifier(this, globalReference, null, null, idElem);
                // The leading formatting moves to the new wrapper and is cleared on the inner
                // identifier, so whitespace or comments in front are not written twice.
                newElem.SetFormatting(idElem.FormattingBefore, newElem.FormattingAfter);
                idElem.SetFormatting(null, idElem.FormattingAfter);

                // Indexes the wrapper's by-name reference with tracking, which also marks the
                // expression changed.
                SetReference(newElem, newElem.Reference, true);

                // Puts the wrapper where the old element sat in the tree.
                ReplacerExpressionElementVisitor visitor = new ReplacerExpressionElementVisitor(refElement, newElem);

                RootExpressionElement.Accept(visitor);

                refElement.Reference = new ObjectElementReference(newVar, false);

                // When the replaced element was the root, the root itself is swapped through
                // ChangeRootElement with referer removal skipped.
                if (RootExpressionElement == refElement)
                {
                    ChangeRootElement(newElem, false, false, true);
                }
            }
        }

        /// <summary>
        /// Replaces any Session or Site qualifier whose rest is this element with newParentName,
        /// then points the element at the new attribute unless its owning expression has been
        /// deleted.
        /// </summary>
        private void ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(ReferenceExpressionElement refElement, AbstractVariable previousVar, AnonymousStructureAttribute newAttribute, string newParentName)
        {

            foreach (KeyValuePair<ElementIdentifier, ExpressionElement> ee in expressionElements.Where(ee => ee.Value is CompoundIdentifier compoundIdentifier
                                                                                                             && (compoundIdentifier.Reference.DisplayValue == "Session"
                                                                                                                 || compoundIdentifier.Reference.DisplayValue == "Site")
                                                                                                                 && compoundIdentifier.Rest == refElement))
            {
                ((CompoundIdentifier)ee.Value).Reference = new ExpressionElementReferenceByName(newParentName);
            }

            if (!refElement.OwnerExpression.IsZombie)
            {
                refElement.Reference = new ObjectElementReference(newAttribute, false);
            }
        }

        /// <summary>
        /// Used when a caller rebinds later itself; find-and-replace handling is off.
        /// </summary>
        internal void ReplaceReferencesWithoutRebind(AbstractType fromType, AbstractType toType)
        {
            ReplaceReferences(fromType, toType, false, true);
        }

        /// <summary>
        /// The optional context limits replacement to occurrences of the attribute found under
        /// elements referring to that context.
        /// </summary>
        internal void ReplaceReferencesWithoutRebind(AbstractAttribute previousAttr, AbstractAttribute newAttr, AbstractObject context = null)
        {
            ReplaceReferences(previousAttr, newAttr, false, true, context);
        }

        /// <summary>
        /// Plain replacement: no find-and-replace special cases and a rebind at the end.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            ReplaceReferences(previousObject, newObject, false, false);
        }

        /// <summary>
        /// Enables the find-and-replace branches for anonymous structure attributes and variables.
        /// </summary>
        public override void ReplaceReferencesForFindAndReplace(AbstractObject previousObject, AbstractObject newObject)
        {
            ReplaceReferences(previousObject, newObject, true, false);
        }

        /// <summary>
        /// Passes the new parent name so variable references can become local attribute references
        /// under the migration feature.
        /// </summary>
        public override void ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(AbstractObject previousObject, AbstractObject newObject, string newParentName)
        {
            ReplaceReferences(previousObject, newObject, true, false, newParentName: newParentName);
        }

        /// <summary>
        /// Rewrites every element referring to previousObject, choosing per element between
        /// clearing, migration, attribute-record replacement, variable replacement and plain
        /// repointing. Types and implicit parameters are not in the references index, so they are
        /// replaced by separate visitors afterwards. A null newObject removes references instead of
        /// replacing them.
        /// </summary>
        private void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject, bool doingFindAndReplace, bool skipRebind, AbstractObject context = null, string newParentName = null)
        {
            // check owner e space
            if (newObject != null)
            {
                // Asserts both objects belong to the same eSpace.
                previousObject.OwnerESpace.MustBe(newObject.OwnerESpace);
            }

            foreach (ReferenceExpressionElement refElement in GetReferenceElemsForObject(previousObject, context).ToArray()) // Need to copy collection because it's modified during the loop
            {
                // Removal keeps the previous object's scope name on the cleared element.
                if (newObject == null)
                {
                    refElement.ClearReference(previousObject.NameForScope);
                }
                else if (FeaturesProvider.Values.EnableTraditionalToReactiveMigration && 
                         newParentName != null           && 
                         previousObject is AbstractVariable     && 
                         newObject is AnonymousStructureAttribute )
                {
                    ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(refElement, (AbstractVariable)previousObject, (AnonymousStructureAttribute)newObject, newParentName);
                }
                else if (doingFindAndReplace && refElement.ReferedObject is AnonymousStructureAttribute)
                {
                    AnonymousStructureAttribute attributeObject = (AnonymousStructureAttribute)refElement.ReferedObject;
                    AbstractNamedRecord previousRecord = previousObject as AbstractNamedRecord;

                    // Falls back to the attribute's own type when previousObject is not a record.
                    if (previousRecord == null && attributeObject.AttributeType != null)
                    {
                        // this case can happen if in the Xml this attribute has a record defined in its parent
                        previousRecord = attributeObject.AttributeType as AbstractNamedRecord;
                    }

                    // Requires newObject to be a named record; the attribute equivalent with the
                    // record replaced becomes the new target.
                    AnonymousStructureAttribute newAttributeData = attributeObject.GetAttributeInParentWithRecordReplaced(previousRecord, (AbstractNamedRecord)newObject);
                    refElement.Reference = new ObjectElementReference(newAttributeData, false);
                }
                else if (doingFindAndReplace && previousObject is AbstractVariable && newObject is AbstractVariable)
                {
                    ReplaceVarReferences(refElement, previousObject as AbstractVariable, newObject as AbstractVariable);
                }
                else
                {
                    refElement.Reference = new ObjectElementReference(newObject, false);
                }
            }

            AbstractType previousType = previousObject as AbstractType;
            AbstractType newType = newObject as AbstractType;

            if (previousType != null)
            {
                // Types are replaced only by another type or removed; any other newObject leaves
                // type references alone.
                if (newType != null || newObject == null)
                {
                    expressionElement.Accept(new ReplaceTypesVisitor(previousType, newType));
                }
            }

            DataSetImplicitParameter previousImplicitParam = previousObject as DataSetImplicitParameter;
            DataSetImplicitParameter newImplicitParam = newObject as DataSetImplicitParameter;

            if (previousImplicitParam != null)
            {
                // Same rule as for types, applied to implicit parameters.
                if (newImplicitParam != null || newObject == null)
                {
                    expressionElement.Accept(new ReplaceImplicitParametersVisitor(previousImplicitParam, newImplicitParam));
                }
            }

            // When the rebind reports no change or is deferred, the owner is still notified, so
            // for example an edit made while rebinds are paused is not lost to listeners.
            if (!skipRebind && !Rebind(null))
            {
                OnPropertyObjectUpdate(this);
            }
        }

        /// <summary>
        /// Owner notification plus the parent's after-text-change hook, without going through
        /// RunRebinder's batching.
        /// </summary>
        internal void OnExpressionElementChanged()
        {
            OnPropertyObjectUpdate(this);
            OnAfterExpressionTextChange();
        }

        /// <summary>
        /// Not supported by this expression kind; calling it always throws.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// After a merge or import, optionally drops the cached verify result, rebinds, and
        /// registers every remaining unresolved name with the eSpace. The registration is needed
        /// because the load path synchronizes references without tracking, so names found during
        /// load were never registered.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject)
            {
                if (FeaturesProvider.Values.InvalidateExpressionsVerifyCacheOnRefreshState)
                {
                    InvalidateSelfVerifyCache();
                }


                // Unavailable expressions are whenever a reference is invalid in this expression rendering it totally or partially useless
                // One known case that invokes invalid references is a SendMail Action having an invalid expression into the To attribute
                

                Rebind(null);                

                if (invalidReferences != null)
                {
                    foreach (string name in invalidReferences.Keys)
                    {
                        OwnerESpace.RegisterNamedReference(this, name);
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Materialized on each access, concatenating indexed objects, then types, then implicit
        /// parameters; an object referenced several times appears several times.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                return NonTypeReferedObjects.Concat(ReferedTypes.Cast<AbstractObject>()).Concat(ReferedImplicitParameters.Cast<AbstractObject>()).ToArray();
            }
        }

        /// <summary>
        /// Null when there is no root; otherwise the root element's type.
        /// </summary>
        public override ExpressionTypeReference Type
        {
            get
            {
                if (RootExpressionElement != null)
                {
                    return RootExpressionElement.Type;
                }

                return null;
            }
        }

        /// <summary>
        /// Determines if this parsed expression's root element is a variable or a function or action parameter
        /// This will only check the root element
        /// </summary>
        /// <returns>True if it's just a variable, false otherwise</returns>
        public override bool IsAVariable
        {
            // Looks only at the root element, resolved in this expression's scope.
            get
            {
                return IsVariableVisitor.IsVariable(this.RootExpressionElement, Scope);
            }
        }

        /// <summary>
        /// Resolves the object the root element stands for, using the same visitor as IsAVariable.
        /// </summary>
        public AbstractObject AssociatedObject
        {
            get
            {
                return IsVariableVisitor.GetAssociatedObject(this.RootExpressionElement, this.Scope);
            }
        }

        public IEnumerable<TextualVerifyMessage> ExpressionVerifyMessages
        {
            // Runs a full Verify on every access and treats each message as a
            // TextualVerifyMessage.
            get { return Verify().Cast<TextualVerifyMessage>(); }
        }

        /// <summary>
        /// Returns the live key collection while names exist, so it reflects later changes; empty
        /// when no name is held.
        /// </summary>
        public IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (invalidReferences != null)
                {
                    return invalidReferences.Keys;
                }
                else
                {
                    return Enumerable.Empty<string>();
                }
            }
        }

        /// <summary>
        /// Compares resolved objects by equality over indexed references only, unlike
        /// HasReferenceTo, which looks up by key and adds the anonymous structure attribute case.
        /// </summary>
        public override bool ContainsReferenceToObject(AbstractObject obj)
        {
            return NonTypeReferedObjects.Contains(obj);
        }

        /// <summary>
        /// Clones the other expression's root into this one through the mapper; isMerging defers
        /// the rebind until merge name clashes are resolved.
        /// </summary>
        protected override void MergeWith(AbstractExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            ParsedExpression expression = (ParsedExpression)other;

            ChangeRootElement(expression.RootExpressionElement.CreateClone(this, mapper), false, true);
        }

        /// <summary>
        /// Produces text atoms at the requested detail level for comparison; empty when there is no
        /// root.
        /// </summary>
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            GenerateTextVisitor visitor = new GenerateTextVisitor(Scope, false, true, detailLevel, false, false);

            if (expressionElement != null)
            {
                expressionElement.Accept(visitor);
            }

            return visitor.Atoms;
        }

        /// <summary>
        /// Removes invalid parameter associations from a function call expression
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="parameterName"></param>
        public void RemoveInvalidParameter(string functionName, string parameterName)
        {
            // The visitor edits a clone, so the current root stays unmodified for the undo record
            // that ChangeRootElement creates.
            ExpressionElement oldReference = RootExpressionElement.CreateClone(null, (referer, reference) => reference);
            RemoveInvalidParameterVisitor visitor = new RemoveInvalidParameterVisitor(functionName, parameterName);

            oldReference.Accept(visitor);
            ChangeRootElement(oldReference, false, false);
        }

        /// <summary>
        /// Three passes over the clashed names. A name equal to "Roles", case-insensitively, is
        /// fixed everywhere except in function calls; "CheckRole" only inside function calls; every
        /// other name is fixed in all elements. For example, an entry keyed "roles" goes to the
        /// first pass only.
        /// </summary>
        internal void FixNameClashedElements(IDictionary<string, HashSet<string>> clashedNames)
        {
            Predicate<string> clashesWithRoles = (key) => StringUtils.EqualsIgnoreCase(key, "Roles");
            Predicate<string> clashesWithCheckRole = (key) => StringUtils.EqualsIgnoreCase(key, "CheckRole");

            foreach (KeyValuePair<string, HashSet<string>> kvp in clashedNames.Where(kvp => clashesWithRoles(kvp.Key)))
            {
                RootExpressionElement.Accept(new FixRolesVisitor(kvp.Key, kvp.Value, (e) => !(e is CallFunction)));
            }

            foreach (KeyValuePair<string, HashSet<string>> kvp in clashedNames.Where(kvp => clashesWithCheckRole(kvp.Key)))
            {
                RootExpressionElement.Accept(new FixRolesVisitor(kvp.Key, kvp.Value, (e) => (e is CallFunction)));
            }

            foreach (KeyValuePair<string, HashSet<string>> kvp in clashedNames.Where(kvp => !clashesWithRoles(kvp.Key) && !clashesWithCheckRole(kvp.Key)))
            {
                RootExpressionElement.Accept(new FixNameClashedElements(kvp.Key, kvp.Value, (e) => true));
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets all positions where a given element is being used in the expression
        /// Note that if the element is an implicit parameter, the position is the referenced element property instead
        /// </summary>
        public override IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj)
        {
            // Same as the context overload with no context.
            return GetReferedObjectLocations(obj, null);
        }

        /// <summary>
        /// Gets all positions where a given element is being used in the expression
        /// Note that if the element is an implicit parameter, the position is the referenced element property instead
        /// </summary>
        public IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj, AbstractObject context)
        {
            // Sorted by start offset, since the set of reference elements has no order.
            return InnerGetReferedObjectLocations(obj, context).OrderBy(textSelection => textSelection.SelectionStart);
        }

        /// <summary>
        /// Renders the tree once to learn each element's start and end offsets, then selects each
        /// reference. A compound identifier selects only its own name; for Session.X starting at 0
        /// the selection is 0 with length 7. Other elements select their full span.
        /// </summary>
        private IEnumerable<TextSelection> InnerGetReferedObjectLocations(AbstractObject obj, AbstractObject context)
        {
            GenerateTextVisitor generateText = new GenerateTextVisitor(Scope, false, false, false);
            expressionElement.Accept(generateText);
            foreach (ReferenceExpressionElement refElement in GetReferenceElemsForObject(obj, context))
            {
                Pair<int, int> elementPositions = generateText.ElementsPositions.GetElementPositions(refElement.ElementId);

                if (refElement is CompoundIdentifier compIdentifier)
                {
                    yield return new TextSelection(elementPositions.First, compIdentifier.Reference.DisplayValue.Length);
                }
                else
                {
                    yield return new TextSelection(elementPositions.First, elementPositions.Second - elementPositions.First);
                }
            }
        }
        #endregion

        #region Used by the server

        /// <summary>
        /// Returns all the element of the Expression Tree, excluding the root
        /// </summary>
        public IEnumerable<ExpressionElement> ExpressionElements => expressionElements.Values;
        #endregion

        #region SOD

        /// <summary>
        /// Returns null during load or import, so no actions are produced then; otherwise unwraps
        /// both type references, treating a missing one as null, and asks the parent for the
        /// actions.
        /// </summary>
        internal IEnumerable<Action> OnBeforeTypeChange(ExpressionTypeReference oldTypeRef, ExpressionTypeReference newTypeRef)
        {
            if (GetParent().IsLoadingOrImporting)
            {
                return null;
            }

            var oldType = oldTypeRef == null ? null : oldTypeRef.Type;
            var newType = newTypeRef == null ? null : newTypeRef.Type;
            return GetParent().OnBeforeExpressionTypeChange(AssociatedProperty, oldType, newType);
        }
        /// <summary>
        /// Adds the parent's after-text-change hook to the base handling.
        /// </summary>
        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);
            OnAfterExpressionTextChange();
        }

        /// <summary>
        /// Passes the associated property so the parent knows which of its expressions changed.
        /// </summary>
        private void OnAfterExpressionTextChange()
        {
            GetParent().OnAfterExpressionTextChange(AssociatedProperty);
        }

        #endregion

        #region GetTextResources
        /// <summary>
        /// Visits the tree for text resources only when a root exists, after the base handling.
        /// </summary>
        internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            if (RootExpressionElement != null)
            {
                GetTextResourcesVisitor getTextResourcesVisitor = new GetTextResourcesVisitor(associatedProperty, action);
                RootExpressionElement.Accept(getTextResourcesVisitor);
            }
        }
        #endregion

        #region BackwardsCompatibility
        /// <summary>
        /// Ignores the parameter and simply rebinds, which recomputes the type.
        /// </summary>
        public override void UpdateExpressionType(bool typeMayHaveChangedInternally = false)
        {
            Rebind();
        }
        #endregion

        #region ModelFeatures

        /// <summary>
        /// Reports a client variable used inside a view data source, and entity actions whose
        /// parent is a reference entity.
        /// </summary>
        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);

            if (this.IsInside<IViewDataSource>() && ReferedObjects.FirstOrDefault(n => n is ClientVariable) != null)
            {
                addUsage(ModelFeatures.ModelFeatures.ClientVariableInsideDataSource, null);
            }

            if (ReferedObjects.Any(o => o.GetParent() is ReferenceEntity && o is AbstractEntityAction))
            {
                addUsage(ModelFeatures.ModelFeatures.ReferencedEntityActions, null);
            }
        }
        #endregion

        #region Telemetry

        public override AbstractObject GetProxyObjectForTelemetry()
        {
            // First referred object in ReferedObjects order, or null when nothing is referred.
            return ReferedObjects?.FirstOrDefault();
        }

        #endregion

        #region Kind and Visitors

        /// <summary>
        /// Every instance shares the single Kind instance.
        /// </summary>
        public sealed override AbstractExpressionKind AbstractExpressionKind
        {
            get
            {
                return AbstractExpressionKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Double dispatch into the visitor's overload for this type.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion
    }

    partial class ParsedExpression
    {
        /// <summary>
        /// Runs only when substitutions are given and a substituted variable is actually referred;
        /// the expression must then have a type. The substituted tree is rendered to text and set
        /// back as the expression. The return value reads the root: minus over an integer or
        /// decimal literal gives the negated number, any other literal gives its actual value,
        /// anything else null.
        /// </summary>
        public object SubstituteAndSimplify(Dictionary<AbstractVariable, object> substitutions)
        {
            if (!substitutions.IsNullOrEmpty())
            {
                Type.MustBeSet("Substitution can only be done on valid expressions");

                if (substitutions.Keys.Intersect(ReferedObjects).Any())
                {
                    ExpressionElement substitutedExepression = SubstituteAndSimplify(RootExpressionElement, substitutions);
                    GenerateTextVisitor visitor = new GenerateTextVisitor(Scope, false, false, false);
                    substitutedExepression.Accept(visitor);
                    SetExpression(GetParent(), AssociatedProperty, visitor.Text);
                }                
            }

            return (RootExpressionElement as UnaryOperation)?.Operator == UnaryOperator.Minus
                   && (RootExpressionElement as UnaryOperation)?.UnaryParameter is IntegerLiteral
                       ? -(RootExpressionElement as UnaryOperation).UnaryParameter.AsLongLiteral()
                       : (RootExpressionElement as UnaryOperation)?.Operator == UnaryOperator.Minus
                       && (RootExpressionElement as UnaryOperation)?.UnaryParameter is DecimalLiteral
                           ? -(RootExpressionElement as UnaryOperation).UnaryParameter.AsDecimalLiteral()
                           : (RootExpressionElement as Literal)?.ActualValue;
        }

        /// <summary>
        /// Removes parenthesis pairs that contain only whitespace or block comments and keeps the
        /// rest verbatim. A stack holds each open index and whether content was seen. For "(())"
        /// the inner pair is cut first, leaving "()", which is then cut too, so the result is
        /// empty. For "a(b" the unclosed tail is appended as is, giving "a(b".
        /// </summary>
        internal static string RemoveEmptyParenthesis(string str)
        {
            var result = new StringBuilder();
            int index = 0;
            var indexesAndMatches = new Stack<Pair<int, bool>>();
            while (index < str.Length)
            {
                // True while inside at least one open parenthesis; such text is not appended yet
                // but kept in str until its pair closes.
                bool regularText = indexesAndMatches.Any();
                char c = str[index];
                switch (c)
                {
                    case '(':
                        indexesAndMatches.Push(Pair.Create(index, false));
                        index++;
                        break;

                    case ')':
                        if (indexesAndMatches.IsEmpty())
                        {
                            result.Append(c);
                            index++;
                        }
                        else
                        {
                            // Popping a pair that saw content either marks the enclosing pair as
                            // non-empty or, at the outermost level, appends the whole
                            // parenthesized span.
                            Pair<int, bool> openParenthesis = indexesAndMatches.Pop();
                            int openIndex = openParenthesis.First;
                            bool matchFound = openParenthesis.Second;
                            if (matchFound)
                            {
                                //unwind the regular text stack
                                if (indexesAndMatches.Any())
                                {
                                    //we still have ( pending in the stack
                                    indexesAndMatches.Peek().Second = true;
                                }
                                else
                                {
                                    //it was the last ( in the stack
                                    //print the remainder of the text in the stack
                                    result.Append(str.Substring(openIndex, index - openIndex + 1));
                                }
                                index++;
                            }
                            else
                            {
                                // An empty pair is cut out of str and scanning resumes at its open
                                // index, so the enclosing pair sees the text that follows as if
                                // the pair never existed.
                                int size = index - openIndex + 1;
                                str = str.Remove(openIndex, size);
                                index = openIndex;
                            }
                        }
                        break;

                    case '/':
                        if (str[index + 1] == '*')
                        {
                            int commentLength = str.IndexOf("*/", index) - index + 2;
                            if (!regularText)
                            {
                                result.Append(str.Substring(index, commentLength));
                            }
                            index += commentLength;
                        }
                        else
                        {
                            // A slash that does not start a comment is handled like any other
                            // character.
                            if (regularText)
                            {
                                if (!char.IsWhiteSpace(c))
                                {
                                    indexesAndMatches.Peek().Second = true;
                                }
                            }
                            else
                            {
                                result.Append(c);
                            }
                            index++;
                        }
                        break;

                    default:
                        if (regularText)
                        {
                            if (!char.IsWhiteSpace(c))
                            {
                                indexesAndMatches.Peek().Second = true;
                            }
                        }
                        else
                        {
                            result.Append(c);
                        }
                        index++;
                        break;
                }
            }

            // Unclosed parentheses remain at the end; the bottom of the stack is the outermost
            // open index, and everything from there is appended unchanged.
            if (indexesAndMatches.Any())
            {
                Pair<int, bool> firstOccurance = indexesAndMatches.Pop();
                while (indexesAndMatches.Any())
                {
                    firstOccurance = indexesAndMatches.Pop();
                }
                result.Append(str.Substring(firstOccurance.First));
            }

            return result.ToString();
        }

        /// <summary>
        /// Dispatches on element kind; any other kind, such as a literal, is returned unchanged.
        /// Returning the same instance signals to callers that nothing was substituted.
        /// </summary>
        private ExpressionElement SubstituteAndSimplify(ExpressionElement elem, Dictionary<AbstractVariable, object> substitutions)
        {
            return elem is Identifier idExpr
                       ? SubstituteAndSimplify(idExpr, substitutions)
                       : elem is UnaryOperation unOp
                           ? SubstituteAndSimplify(unOp, substitutions)
                           : elem is BinaryOperation binOp
                               ? SubstituteAndSimplify(binOp, substitutions)
                               : elem is CallFunction callExpr
                                   ? SubstituteAndSimplify(callExpr, substitutions)
                                   : elem is CompoundIdentifier compoundId
                                       ? (ExpressionElement) SubstituteAndSimplify(compoundId, substitutions)
                                       : elem;
        }

        /// <summary>
        /// A variable found in the substitutions is replaced by a literal of the normalized value,
        /// keeping the identifier's formatting. For example, an Integer variable given int 3
        /// becomes long 3 and then an integer literal 3.
        /// </summary>
        private ExpressionElement SubstituteAndSimplify(Identifier idExpr, Dictionary<AbstractVariable, object> substitutions)
        {
            if (idExpr.ReferedObject is AbstractVariable var && substitutions.TryGetValue(var, out object val))
            {
                // Asserts the value is non-null and its runtime type fits the variable's type.
                DebugExtensions.MustBeTrue(IsValidSubstitution(var, val), $"Invalid substitution for variable '{@var.Name}'. The provided value must be a non-null literal of the same type as the variable.");
                val = Normalize(val);
                return (val is bool bVal
                            ? (Literal)new BooleanLiteral(null, bVal)
                            : val is long lVal
                                ? (Literal)new IntegerLiteral(null, lVal)
                                : val is decimal dVal
                                    ? (Literal)new DecimalLiteral(null, dVal)
                                    : val is string sVal
                                        ? (Literal)new TextLiteral(null, sVal)
                                        : throw new InvalidOperationException($"Unsupported literal: {val}")
                        ).SetFormatting(idExpr.FormattingBefore, idExpr.FormattingAfter);
            }

            return idExpr;

            // Integer accepts only int, LongInteger int or long, Decimal any of int, long, float,
            // double or decimal, Boolean bool and Text string; every other type kind is rejected.
            static bool IsValidSubstitution(AbstractVariable variable, object obj)
            {
                if (variable == null || obj == null)
                {
                    return false;
                }

                switch (variable.VariableType.UnderlyingType)
                {
                    case TypeKind.Boolean:
                        return obj is bool;
                    case TypeKind.Integer:
                        return obj is int;
                    case TypeKind.LongInteger:
                        return obj is int || obj is long;
                    case TypeKind.Decimal:
                        return obj is int || obj is long || obj is float || obj is double || obj is decimal;
                    case TypeKind.Text:
                        return obj is string;
                    default:
                        return false;
                }
            }

            // Widens int to long and float or double to decimal so only four literal kinds are
            // needed.
            static object Normalize(object value)
            {
                return value is int i ? (long)i : value is float f ? (decimal)f : value is double d ? (decimal)d : value;
            }
        }

        /// <summary>
        /// Folds minus over a numeric literal and not over a boolean literal; otherwise rebuilds
        /// the operation around the new operand. For example, -N with N = 5 becomes the integer
        /// literal -5.
        /// </summary>
        private ExpressionElement SubstituteAndSimplify(UnaryOperation unOp, Dictionary<AbstractVariable, object> substitutions)
        {
            ExpressionElement unaryParameter = SubstituteAndSimplify(unOp.UnaryParameter, substitutions);

            // Unchanged operands keep the original node.
            if (unaryParameter != unOp.UnaryParameter)
            {
                ExpressionElement result;

                switch (unOp.Operator)
                {
                    case UnaryOperator.Minus:
                        result = unaryParameter is IntegerLiteral i
                                     ? new IntegerLiteral(null, -i.AsLongLiteral().Value)
                                     : unaryParameter is DecimalLiteral d
                                         ? new DecimalLiteral(null, -d.AsDecimalLiteral().Value)
                                         : new UnaryOperation(null, unOp.Operator, unaryParameter);
                        break;

                    case UnaryOperator.Not:
                        result = unaryParameter is BooleanLiteral literal
                                     ? new BooleanLiteral(null, !literal.AsBooleanLiteral().Value)
                                     : new UnaryOperation(null, unOp.Operator, unaryParameter);
                        break;

                    default:
                        result = new UnaryOperation(null, unOp.Operator, unaryParameter);
                        break;
                }

                return result.SetFormatting(unOp.FormattingBefore, unOp.FormattingAfter);
            }

            return unOp;
        }

        /// <summary>
        /// Operators without an evaluator are returned as they are, children included, without
        /// substitution.
        /// </summary>
        private ExpressionElement SubstituteAndSimplify(BinaryOperation binOp, Dictionary<AbstractVariable, object> substitutions)
        {
            if (BinaryOperationEvaluators.TryGetValue(binOp.Operator, out BinaryOperationEvaluator evaluator))
            {
                return evaluator.Evaluate(this, binOp, substitutions);
            }

            return binOp;
        }

        /// <summary>
        /// Plus also concatenates text. Div has no long form, so two integers divide as decimals: 7
        /// / 2 gives 3.5. And and Or also simplify when one side is a boolean literal: true and Y
        /// gives Y, false and Y gives false, true or Y gives true, false or Y gives Y. Relational
        /// operators compare long or decimal values; Eq and NEq also compare booleans and text.
        /// </summary>
        private static Dictionary<BinaryOperator, BinaryOperationEvaluator> BinaryOperationEvaluators = new Dictionary<BinaryOperator, BinaryOperationEvaluator>
        {
            {BinaryOperator.Plus, new ArithmeticOpEvaluator {LongOp = (a, b) => a + b, DecimalOp = (a, b) => a + b, TextOp = (a, b) => a + b}},
            {BinaryOperator.Minus, new ArithmeticOpEvaluator {LongOp = (a, b) => a - b, DecimalOp = (a, b) => a - b}},
            {BinaryOperator.Mul, new ArithmeticOpEvaluator {LongOp = (a, b) => a * b, DecimalOp = (a, b) => a * b}},
            {BinaryOperator.Div, new ArithmeticOpEvaluator {DecimalOp = (a, b) => a / b}},
            {BinaryOperator.And, new RelationalOpEvaluator
                                 {
                                     BoolOp = (a, b) => a & b,
                                     SpecificRules = (a, b) => a is BooleanLiteral ? (a.AsBooleanLiteral().Value ? b : a) : (b is BooleanLiteral ? (b.AsBooleanLiteral().Value ? a : b) : null)
                                 }},
            {BinaryOperator.Or, new RelationalOpEvaluator
                                {
                                    BoolOp = (a, b) => a | b,
                                    SpecificRules = (a, b) => a is BooleanLiteral ? (a.AsBooleanLiteral().Value ? a : b) : (b is BooleanLiteral ? (b.AsBooleanLiteral().Value ? b : a) : null)
                                }},
            {BinaryOperator.Eq, new RelationalOpEvaluator {BoolOp = (a, b) => a == b, LongOp = (a, b) => a == b, DecimalOp = (a, b) => a == b, TextOp = (a, b) => a == b}},
            {BinaryOperator.NEq, new RelationalOpEvaluator {BoolOp = (a, b) => a != b, LongOp = (a, b) => a != b, DecimalOp = (a, b) => a != b, TextOp = (a, b) => a != b}},
            {BinaryOperator.LT, new RelationalOpEvaluator {LongOp = (a, b) => a < b, DecimalOp = (a, b) => a < b}},
            {BinaryOperator.LE, new RelationalOpEvaluator {LongOp = (a, b) => a <= b, DecimalOp = (a, b) => a <= b}},
            {BinaryOperator.GT, new RelationalOpEvaluator {LongOp = (a, b) => a > b, DecimalOp = (a, b) => a > b}},
            {BinaryOperator.GE, new RelationalOpEvaluator {LongOp = (a, b) => a >= b, DecimalOp = (a, b) => a >= b}}
        };

        /// <summary>
        /// Substitutes each argument and rebuilds the call only when some argument changed. A call
        /// with an evaluator is folded when the evaluator returns an element, and the call's outer
        /// formatting is merged around it; for example If(F, 1, 2) with F = false becomes 2.
        /// </summary>
        private ExpressionElement SubstituteAndSimplify(CallFunction callExpr, Dictionary<AbstractVariable, object> substitutions)
        {
            ArgumentExpression[] args = callExpr.Arguments.Select(a => SubstituteAndSimplify(a, substitutions)).ToArray();

            if (args.Zip(callExpr.Arguments, (a1, a2) => (a1, a2)).Any(p => p.a1 != p.a2))
            {
                if (callExpr.Reference.DisplayValue != null && CallEvaluators.TryGetValue(callExpr.Reference.DisplayValue, out Func<ArgumentExpression[], ExpressionElement> evaluator))
                {
                    var evaluated = evaluator(args);
                    if (evaluated != null)
                    {
                        evaluated.SetFormatting(Formatting.SimplifyLeftFormatting(callExpr.FormattingBefore, Formatting.GetAllFormattingBefore(evaluated)), Formatting.SimplifyRightFormatting(Formatting.GetAllFormattingAfter(evaluated), callExpr.FormattingAfter));
                        return evaluated;
                    }
                }

                return new CallFunction(null, callExpr.Reference, callExpr.ImplicitParameter, args).SetFormatting(callExpr.FormattingBefore, callExpr.FormattingBetween, callExpr.FormattingAfter, callExpr.FormattingBetweenParenthesis);
            }

            return callExpr;
        }

        /// <summary>
        /// If folds only when its first argument is a boolean literal, choosing the second or third
        /// argument; otherwise null keeps the call.
        /// </summary>
        private static Dictionary<string, Func<ArgumentExpression[], ExpressionElement>> CallEvaluators = new Dictionary<string, Func<ArgumentExpression[], ExpressionElement>>()
        {
            {"If", args => args[0].ArgumentExpressionElement.AsBooleanLiteral() is bool b ? (b ? args[1].ArgumentExpressionElement : args[2].ArgumentExpressionElement) : null}
        };

        /// <summary>
        /// Only arguments carrying a value expression are substituted; other argument kinds pass
        /// through unchanged.
        /// </summary>
        private ArgumentExpression SubstituteAndSimplify(ArgumentExpression arg, Dictionary<AbstractVariable, object> substitutions)
        {
            if (arg is ArgumentWithValueExpression argWithVal)
            {
                ExpressionElement newElem = SubstituteAndSimplify(arg.ArgumentExpressionElement, substitutions);
                if (newElem != arg.ArgumentExpressionElement)
                {
                    return new ArgumentWithValueExpression(null, newElem, arg.Reference, arg.ImplicitParameter, arg.HasName).SetFormatting(argWithVal.FormattingBefore, argWithVal.FormattingBetween, argWithVal.FormattingAfter);
                }
            }

            return arg;
        }

        /// <summary>
        /// Substitutes inside the indexer and the rest, rebuilding only when either changed; the
        /// rebuilt rest is cast to IdentifierPart.
        /// </summary>
        private ExpressionElement SubstituteAndSimplify(CompoundIdentifier compoundId, Dictionary<AbstractVariable, object> substitutions)
        {
            Indexer indexer = compoundId.Indexer != null ? SubstituteAndSimplify(compoundId.Indexer, substitutions) : null;
            ExpressionElement rest = compoundId.Rest != null ? SubstituteAndSimplify(compoundId.Rest, substitutions) : null;

            if (indexer != compoundId.Indexer || rest != compoundId.Rest)
            {
                return new CompoundIdentifier(null, compoundId.Reference, compoundId.ImplicitParameter, indexer, (IdentifierPart)rest).SetFormatting(compoundId.FormattingBefore, compoundId.FormattingBetween, compoundId.FormattingAfter);
            }

            return compoundId;
        }

        /// <summary>
        /// Rebuilds the indexer around its substituted expression, keeping its three formatting
        /// parts.
        /// </summary>
        private Indexer SubstituteAndSimplify(Indexer indexer, Dictionary<AbstractVariable, object> substitutions)
        {
            var indexerExpression = SubstituteAndSimplify(indexer.IndexerExpressionElement, substitutions);
            if (indexerExpression != indexer.IndexerExpressionElement)
            {
                return new Indexer(null, indexerExpression).SetFormatting(indexer.FormattingBefore, indexer.FormattingAfter, indexer.FormattingBeforeIndexerClosing);
            }

            return indexer;
        }

        private abstract partial class BinaryOperationEvaluator
        {
            /// <summary>
            /// Optional rule used when only one side is a literal; it must return one of its two
            /// operands, or null to keep the operation.
            /// </summary>
            public Func<ExpressionElement, ExpressionElement, ExpressionElement> SpecificRules { get; set; }

            protected static bool ToBool(Literal lit) => lit.AsBooleanLiteral().Value;

            protected static long ToLong(Literal lit) => lit.AsLongLiteral().Value;

            /// <summary>
            /// Integer literals are widened, so mixed integer and decimal operands compute as
            /// decimals.
            /// </summary>
            protected static decimal ToDecimal(Literal lit) => lit is DecimalLiteral ? lit.AsDecimalLiteral().Value : lit.AsLongLiteral().Value;

            protected static string ToText(Literal lit) => lit.Value;

            /// <summary>Folds two literal operands into one literal; null for a type pair the operator does not handle.</summary>
            public abstract Literal Evaluate(Literal left, Literal right);

            /// <summary>
            /// Substitutes both sides first; no change returns the original node. Two literal sides
            /// are folded into one literal with their formatting merged. Otherwise SpecificRules
            /// may keep one operand, moving the dropped side's formatting onto it; failing that the
            /// operation is rebuilt around the new sides.
            /// </summary>
            public ExpressionElement Evaluate(ParsedExpression expr, BinaryOperation binOp, Dictionary<AbstractVariable, object> substitutions)
            {
                ExpressionElement left = expr.SubstituteAndSimplify(binOp.LeftSide, substitutions);
                ExpressionElement right = expr.SubstituteAndSimplify(binOp.RightSide, substitutions);

                if (left == binOp.LeftSide && right == binOp.RightSide)
                    return binOp;

                if (left is Literal l && right is Literal r)
                {
                    // The left literal's leading formatting stays as is while spaces are stripped
                    // from its trailing formatting and the operation's, keeping comments and
                    // parentheses.
                    string leftMostFormatting = Formatting.SimplifyLeftFormatting(l.FormattingBefore, l.FormattingAfter, binOp.FormattingBefore);
                    string rightMostFormatting = Formatting.SimplifyRightFormatting(r.FormattingBefore, r.FormattingAfter + binOp.FormattingAfter);
                    return Evaluate(l, r).SetFormatting(leftMostFormatting, rightMostFormatting);
                }

                var rule = SpecificRules?.Invoke(left, right);
                if (rule != null)
                {
                    // The kept left operand absorbs the operator's and right operand's formatting
                    // at its end, so parentheses opened or closed there still balance.
                    if (rule == left)
                    {
                        var rightFormattingAfter = Formatting.SimplifyRightFormatting(Formatting.GetAllFormattingAfter(left), binOp.FormattingBefore, Formatting.GetAllFormattingBefore(right), Formatting.GetAllFormattingAfter(right) + binOp.FormattingAfter);
                        Formatting.SetFormattingAfter(left, rightFormattingAfter);
                    }
                    else if (rule == right)
                    {
                        var leftFormattingBefore = Formatting.SimplifyLeftFormatting(Formatting.GetAllFormattingBefore(left), Formatting.GetAllFormattingAfter(left), binOp.FormattingBefore, Formatting.GetAllFormattingBefore(right));
                        Formatting.SetFormattingBefore(right, leftFormattingBefore);
                        var rightFormattingAfter = Formatting.SimplifyRightFormatting(Formatting.GetAllFormattingAfter(right) + binOp.FormattingAfter);
                        Formatting.SetFormattingAfter(right, rightFormattingAfter);
                    }
                    else
                    {
                        // Any result that is neither operand breaks the formatting transfer, so it
                        // is rejected.
                        throw new InvalidOperationException("Unexpected case");
                    }

                    return rule;
                }

                return new BinaryOperation(null, binOp.Operator, left, right).SetFormatting(binOp.FormattingBefore, binOp.FormattingAfter);
            }
            
        }
        
        /// <summary>
        /// Formatting strings hold whitespace, comments and parentheses around elements; these
        /// helpers merge them when nodes are dropped.
        /// </summary>
        private static class Formatting
        {
            /// <summary>
            /// Keeps the first part as is, joins the others with spaces removed, then drops empty
            /// parenthesis pairs. For example ("(", " ", " )") becomes "()" and then the empty
            /// string.
            /// </summary>
            public static string SimplifyLeftFormatting(params string[] parts)
            {
                var notFirst = parts.Skip(1).StrCat().Replace(" ", "");
                return RemoveEmptyParenthesis(parts.First() + notFirst);
            }

            /// <summary>
            /// Mirror of SimplifyLeftFormatting: the last part keeps its spaces and the earlier
            /// ones lose them.
            /// </summary>
            public static string SimplifyRightFormatting(params string[] parts)
            {
                var notLast = parts.Take(parts.Length - 1).StrCat().Replace(" ", "");
                return RemoveEmptyParenthesis(notLast + parts.Last());
            }

            /// <summary>
            /// A binary operation's leading formatting lives on its leftmost leaf, so the setter
            /// descends there.
            /// </summary>
            public static void SetFormattingBefore(ExpressionElement element, string formatting)
            {
                if (element is BinaryOperation binOp)
                {
                    SetFormattingBefore(binOp.LeftSide, formatting);
                }
                else
                {
                    element.FormattingBefore = formatting;
                }
            }

            /// <summary>
            /// Likewise descends to the rightmost leaf for trailing formatting.
            /// </summary>
            public static void SetFormattingAfter(ExpressionElement element, string formatting)
            {
                if (element is BinaryOperation binOp)
                {
                    SetFormattingAfter(binOp.RightSide, formatting);
                }
                else
                {
                    element.FormattingAfter = formatting;
                }
            }

            public static string GetAllFormattingBefore(ExpressionElement element)
            {
                if (element is BinaryOperation binOp)
                {
                    return GetAllFormattingBefore(binOp.LeftSide);
                }

                return element.FormattingBefore;
            }

            /// <summary>
            /// Collects trailing formatting from the rightmost leaf outward, adding each enclosing
            /// operation's own trailing formatting; the before-getter reads only the leftmost leaf.
            /// </summary>
            public static string GetAllFormattingAfter(ExpressionElement element)
            {
                if (element is BinaryOperation binOp)
                {
                    return GetAllFormattingAfter(binOp.RightSide) + binOp.FormattingAfter;
                }

                return element.FormattingAfter;
            }
        }
        
        private partial class ArithmeticOpEvaluator : BinaryOperationEvaluator
        {
            /// <summary>
            /// A null operation means the evaluator does not handle that operand kind; Div sets
            /// only DecimalOp.
            /// </summary>
            public Func<long, long, long> LongOp { get; set; }
            public Func<decimal, decimal, decimal> DecimalOp { get; set; }
            public Func<string, string, string> TextOp { get; set; }

            /// <summary>
            /// A text literal on either side concatenates through TextOp, using the other literal's
            /// Value. Two integers use LongOp, or DecimalOp when LongOp is absent. A decimal on
            /// either side computes in decimal. Any other pair gives null.
            /// </summary>
            public override Literal Evaluate(Literal left, Literal right)
            {
                Literal result;
                switch (left, right)
                {
                    case (TextLiteral txt1, TextLiteral txt2):
                        result = new TextLiteral(null, TextOp(ToText(txt1), ToText(txt2)));
                        break;
                    case (TextLiteral txt, { }):
                        result = new TextLiteral(null, TextOp(ToText(txt), ToText(right)));
                        break;
                    case ({ }, TextLiteral txt):
                        result = new TextLiteral(null, TextOp(ToText(left), ToText(txt)));
                        break;
                    case (IntegerLiteral int1, IntegerLiteral int2):
                        result = LongOp != null? 
                                     new IntegerLiteral(null, LongOp(ToLong(int1), ToLong(int2)))
                                     : new DecimalLiteral(null, DecimalOp(ToDecimal(int1), ToDecimal(int2)));
                        break;
                    case (DecimalLiteral dec, { }) when right != null:
                        Literal otherR = right;
                        result = new DecimalLiteral(null, DecimalOp(ToDecimal(dec), ToDecimal(otherR)));
                        break;
                    case ({ }, DecimalLiteral dec):
                        Literal otherL = left;
                        result = new DecimalLiteral(null, DecimalOp(ToDecimal(otherL), ToDecimal(dec)));
                        break;
                    default:
                        result = null;
                        break;
                }

                return result;
            }
        }
        
        private partial class RelationalOpEvaluator : BinaryOperationEvaluator
        {
            public Func<bool, bool, bool> BoolOp { get; set; }
            public Func<long, long, bool> LongOp { get; set; }
            public Func<decimal, decimal, bool> DecimalOp { get; set; }
            public Func<string, string, bool> TextOp { get; set; }

            /// <summary>
            /// Compares matching pairs of booleans, texts or integers, or a decimal with any other
            /// literal, producing a boolean literal built from the result's text True or False. For
            /// example 3 &lt; 5 gives True. Any other pair gives null.
            /// </summary>
            public override Literal Evaluate(Literal left, Literal right)
            {
                Literal result;
                switch (left, right)
                {
                    case (BooleanLiteral bool1, BooleanLiteral bool2):
                        result = new BooleanLiteral(null, BoolOp(ToBool(bool1), ToBool(bool2)).ToString());
                        break;
                    case (TextLiteral txt1, TextLiteral txt2):
                        result = new BooleanLiteral(null, TextOp(ToText(txt1), ToText(txt2)).ToString());
                        break;
                    case (IntegerLiteral int1, IntegerLiteral int2):
                        result = new BooleanLiteral(null, LongOp(ToLong(int1), ToLong(int2)).ToString());
                        break;
                    case (DecimalLiteral dec, { }) when right != null:
                        Literal otherR = right;
                        result = new BooleanLiteral(null, DecimalOp(ToDecimal(dec), ToDecimal(otherR)).ToString());
                        break;
                    case ({ }, DecimalLiteral dec):
                        Literal otherL = left;
                        result = new BooleanLiteral(null, DecimalOp(ToDecimal(otherL), ToDecimal(dec)).ToString());
                        break;
                    default:
                        result = null;
                        break;
                }

                return result;
            }
        }
    }
    
    partial class ParsedExpression
    {
        /// <summary>
        /// Metadata for this expression kind: it is not allowed under a reference element parent,
        /// is named ParsedExpression, is excluded from autodoc, and declares no properties, runtime
        /// properties or child collections.
        /// </summary>
        public sealed class Kind : AbstractExpressionKind<Kind>
        {
            public override bool IsAllowedIn(AbstractObject parent)
            {
                return base.IsAllowedIn(parent) && !(parent is IReferenceElement);
            }
            
            public override string TagName
            {
                get
                {
                    return "ParsedExpression";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "ParsedExpression";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }
            
            /// <summary>
            /// Loader and merge both create instances through the private key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ParsedExpression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ParsedExpression(key);
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.ParsedExpression;
                }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }
        }

        /// <summary>
        /// Declares the conversion from this expression kind to the ReferenceExpression kind.
        /// </summary>
        public sealed class FromParsedExpressionToReferenceExpressionConversion : FromReferenceableElementToReferenceElementConversion<FromParsedExpressionToReferenceExpressionConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get
                {
                    return AbstractExpressionKind<Kind>.Instance;
                }
            }

            public override AbstractObjectKind TargetKind
            {
                get
                {
                    return AbstractExpressionKind<ReferenceExpression.Kind>.Instance;
                }
            }
        }
    }

    /// <summary>
    /// Class used to do epecific types of Undo to a ParsedExpression
    /// </summary>
    partial class ParsedExpression
    {
        #region ChangeRootElementOperation

        sealed private partial class ChangeRootElementOperation : Operation
        {
            /// <summary>
            /// Root element captured when the operation is created, later swapped with the current
            /// root on every undo or redo.
            /// </summary>
            private readonly ServiceStudio.WeakReferences.ValueHolder<ExpressionElement> previousValue;
            private readonly ServiceStudio.WeakReferences.ValueHolder<ParsedExpression> obj;
            /// <summary>
            /// Passes a factory to CreateAndAdd, so the operation's constructor captures the root
            /// current at that time.
            /// </summary>
            public static void Create(ParsedExpression obj)
            {
                CreateAndAdd(obj, () => new ChangeRootElementOperation(obj));
            }

            private ChangeRootElementOperation(ParsedExpression obj)
            {
                this.obj = ServiceStudio.WeakReferences.ValueHolderFactory<ParsedExpression>.Create(obj);
                this.previousValue = ServiceStudio.WeakReferences.ValueHolderFactory<ExpressionElement>.Create(obj.expressionElement);
            }

            /// <summary>
            /// Undo and Redo both swap, so each call reverses the one before: after editing root A
            /// into B, undo restores A and stores B, and redo restores B and stores A.
            /// </summary>
            public sealed override void Undo()
            {
                SwapValue();
            }

            public sealed override void Redo()
            {
                SwapValue();
            }

            /// <summary>
            /// Stores the current root, rebuilds the reference indexes for the restored tree
            /// without tracking, empties the identifier index and re-registers the restored tree
            /// keeping its identifiers. No rebind and no change notification happen here.
            /// </summary>
            private void SwapValue()
            {
                ParsedExpression obj = this.obj.GetValue();
                ExpressionElement newValue = this.previousValue.GetValue();

                this.previousValue.SetValue(obj.expressionElement);

                obj.SynchronizeReferences(newValue, false);
                obj.expressionElements.Clear();

                if (newValue != null)
                {
                    newValue.Accept(new ChangeIdsVisitor(obj, true));
                }
                obj.expressionElement = newValue;
            }

            public override string ToString()
            {
                // Names the operation and the expression it acts on, for debugging.
                return "ChangeRootElement " + obj;
            }

            /// <summary>
            /// Nothing to release.
            /// </summary>
            public override void Dispose()
            {

            }
        }

        #endregion
    }
}
