/*
 * Keeps a JavaScript source snippet, owned by a JavascriptNode, as an ordered list of elements,
 * and tracks which of those elements refer to model objects. Resolved references are indexed by
 * the referred object's key. Unresolved ones are indexed by display name, ignoring case, and
 * registered with OwnerESpace as named references so Rebind can attach them later. Elements arrive
 * by parsing text, XML load, undo deserialization, merging or import. Most of these paths run
 * through SetElements, which clears the old indexes, takes ownership of the elements and rebuilds
 * the indexes. The text is the elements' texts joined in order, and verification offsets are sums
 * of element text lengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using String = System.String;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Serialization;

namespace ServiceStudio.JavascriptExpressions
{
    public sealed partial class JavascriptExpression : AbstractObject, ILCSAtomSequence, IPropertyObject, IObjectWithPropertiesReferedByName, IReferer
    {
        /// <summary>
        /// Unresolved reference elements grouped by display name; the dictionary uses
        /// OrdinalIgnoreCase, so names differing only in case share one set. It is null after
        /// ClearReferences and after ChangeReference removes the last group.
        /// </summary>
        private Dictionary<string, HashSet<ReferenceElement>> invalidReferences;
        /// <summary>
        /// Resolved reference elements grouped by the key of the object they refer to; one set
        /// holds every element pointing at that object. It is null before the first SetReferences
        /// and after ClearReferences with removal.
        /// </summary>
        private Dictionary<ObjectKey, HashSet<ReferenceElement>> references;
        /// <summary>
        /// Element order is significant: GetText concatenates element texts in this order and
        /// GetStartPosition sums lengths along it.
        /// </summary>
        internal IList<JavascriptElement> jsElements;
        /// <summary>
        /// A collection index rather than a descriptor is kept. The kind uses the collection index
        /// as key, so InnerLoadParent recovers it from Key.LocalPart, and AssociatedProperty turns
        /// it back into a descriptor by name.
        /// </summary>
        private BridaNia.Model.Implementation.CollectionIndex associatedProperty; // the collection index of the parent's property holding this expression
        /// <summary>
        /// Creates an expression with no elements; the lambda passed to the base constructor stores
        /// the descriptor's collection index on the new instance. jsElements stays null, so GetText
        /// returns null until elements are set.
        /// </summary>
        internal JavascriptExpression(AbstractObject parent, JavascriptExpressionPropertyDescriptor associatedProperty) : base(parent, js => ((JavascriptExpression)js).associatedProperty = associatedProperty.CollectionIndex)
        {
        }

        internal JavascriptExpression(AbstractObject parent, JavascriptExpressionPropertyDescriptor associatedProperty, IList<JavascriptElement> elements) : base(parent, js => ((JavascriptExpression)js).associatedProperty = associatedProperty.CollectionIndex)
        {
            // True makes each referred object record this expression as a referer and registers
            // each unresolved name with the eSpace; the update notification follows once all
            // indexes exist.
            SetElements(elements, true);
            OnPropertyObjectUpdate(this);
        }

        /// <summary>
        /// Used by Kind for loading and merging; the fields are filled in afterwards by
        /// InnerLoadParent, InnerLoadChildren and OnAfterLoad.
        /// </summary>
        private JavascriptExpression(ObjectKey key) : base(key)
        {
        }

        public JavascriptExpression(IUndoDeserializer reader) : base(reader)
        {
            // The base reads the common state first; the remaining fields must be read in exactly
            // the order Serialize writes them.
            ExtraDeserialize(reader);
        }

        /// <summary>
        /// Reads the collection index, an element count, then one tag name plus element data per
        /// element. The tag picks the factory in TagsToUndoJsElements; for example, a count of 3
        /// means three tag/data pairs follow.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            IBinaryDeserializer binaryReader = (IBinaryDeserializer)reader;
            binaryReader.Read<CollectionIndex>(out associatedProperty);
            List<JavascriptElement> elements = new List<JavascriptElement>();
            int count;
            binaryReader.Read(out count);
            for (; count > 0; count--)
            {
                string tagName;
                binaryReader.Read(out tagName);
                elements.Add(CreateElementDuringLoad(reader, tagName));
            }
            references = null;
            // False rebuilds both indexes locally without adding referers to referred objects or
            // registering names with the eSpace.
            SetElements(elements, false);
        }

        /// <summary>
        /// Write order is base state, collection index, element count, then each element's tag name
        /// followed by its data, which matches what ExtraDeserialize reads.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(associatedProperty);
            writer.Write(jsElements.Count);
            jsElements.Apply(delegate(JavascriptElement element)
                                {
                                    writer.Write(element.TagName);
                                    element.Serialize(writer);
                                });
        }
        
        protected override void InnerLoadParent(AbstractObject parent, bool isLazyLoading)
        {
            // For XML load the collection index is recovered from the key's local part, because
            // Kind marks this type as using the collection index as key.
            associatedProperty = (CollectionIndex)Key.LocalPart;
            base.InnerLoadParent(parent, isLazyLoading);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Each child XML element becomes a JavascriptElement chosen by its tag. The list is
            // assigned directly, without SetElements, so the reference indexes are built only
            // later in OnAfterLoad.
            List<JavascriptElement> elements = new List<JavascriptElement>();
            loader.LoadChildren(null,
                                () =>
                                {
                                    JavascriptElement e = CreateElementDuringLoad(loader);
                                    elements.Add(e);
                                    return e;
                                });
            jsElements = elements;
        }

        private JavascriptElement CreateElementDuringLoad(IXmlDeserializer loader)
        {
            return JavascriptElement.TagsToJsElements[loader.CurrentElementTagName](this);
        }

        private JavascriptElement CreateElementDuringLoad(IUndoDeserializer reader, string tagName)
        {
            return JavascriptElement.TagsToUndoJsElements[tagName](reader, this);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Elements are saved in list order, which InnerLoadChildren reproduces on load.
            saver.SaveChildren(null, jsElements);
        }

        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // Indexes are built only after loading finishes. False keeps load from adding referers
            // or registering names.
            SetReferences(false);
        }

        void IPropertyObject.MergeWith(IPropertyObject other, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            MergeWith((JavascriptExpression) other, mapper);
        }

        /// <summary>
        /// Clones every element of the other expression, and the mapper translates each foreign
        /// object into this model with this expression as the referer. ChangeElements then records
        /// the change and replaces the elements. For example, a source with 3 elements yields 3
        /// clones.
        /// </summary>
        private void MergeWith(JavascriptExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            List<JavascriptElement> newJSElements = new List<JavascriptElement>();
            foreach (JavascriptElement element in other.jsElements)
            {
                newJSElements.Add(element.CreateClone(foreignObject => mapper(this, foreignObject)));
            }
            ChangeElements(newJSElements);
        }

        
        /// <summary>
        /// Every unresolved name is unregistered from OwnerESpace and the name index is dropped,
        /// whatever the flag says. Resolved references are released only when
        /// removeReferenceFromObj is true; otherwise that dictionary is left for SetReferences to
        /// replace.
        /// </summary>
        private void ClearReferences(bool removeReferenceFromObj)
        {
            if (invalidReferences != null)
            {
                invalidReferences.Apply(pair => OwnerESpace.UnregisterNamedReference(this, pair.Key));
                invalidReferences = null;
            }

            if (references != null && removeReferenceFromObj)
            {
                references.Apply(pair => pair.Value.Apply(delegate(ReferenceElement element)
                                                            {
                                                                // RemoveReferer runs once per element, so an object
                                                                // referenced by two elements gets two calls,
                                                                // matching the one AddReferer per element in
                                                                // SetReference.
                                                                element.GetObjectReference().RemoveReferer(this);
                                                            }));
                references = null;
            }
        }

         /// <summary>
         /// Moves an element from its old reference's index entry to the new one. For a resolved
         /// old reference, the element leaves that object's set. For an invalid old reference, it
         /// leaves the name group; the name is unregistered when tracking and the group is now
         /// empty, and empty groups and an empty dictionary are dropped. SetReference then indexes
         /// the new reference before any referer is removed from the old object.
         /// </summary>
         internal void ChangeReference(ReferenceElement element, ExpressionElementReference oldReference, ExpressionElementReference newReference, bool trackChanges)
      
        {
            AbstractObject oldReferedObject = GetReferedObject(oldReference);
            if (oldReferedObject != null)
                references[oldReferedObject.Key].Remove(element).AndCheckResult();
            else if (oldReference is InvalidElementReference)
            {
                string oldName = oldReference.DisplayValue;
                HashSet<ReferenceElement> invalidElementsInGroup = invalidReferences[oldName];
                invalidElementsInGroup.Remove(element).AndCheckResult();
                if (trackChanges)
                {
                    HashSet<ReferenceElement> invalidElements = null;
                    // After the removal above, the lookup finds the same set. For example, if two
                    // elements shared the name, one remains and the name stays registered.
                    if (invalidReferences == null || !invalidReferences.TryGetValue(oldName, out invalidElements) || invalidElements.IsEmpty())
                        OwnerESpace.UnregisterNamedReference(this, oldName);
                }
                if (invalidElementsInGroup.IsEmpty())
                {
                    invalidReferences.Remove(oldName);
                    if (invalidReferences.IsEmpty())
                        invalidReferences = null;
                }

            }
            SetReference(element, newReference, trackChanges);
            if (oldReferedObject != null)
            {
                // Removing the referer only when tracking balances SetReference, which adds
                // referers only when tracking.
                if (trackChanges)
                {
                    oldReferedObject.RemoveReferer(this);
                }
            }
            if (IsValid)
                InvalidateSelfVerifyCache();
        }

        /// <summary>
        /// Replaces both indexes with fresh dictionaries and indexes each ReferenceElement through
        /// SetReference; non-reference elements are ignored. With true, each referred object gains
        /// a referer and each unresolved name is registered.
        /// </summary>
        private void SetReferences(bool addReferenceToObj)
        {
            references = new Dictionary<ObjectKey, HashSet<ReferenceElement>>();
            invalidReferences = new Dictionary<String, HashSet<ReferenceElement>>(StringComparer.OrdinalIgnoreCase);
            foreach (ReferenceElement element in jsElements.OfType<ReferenceElement>())
            {
                SetReference(element, element.Reference, addReferenceToObj);
            }
        }

        /// <summary>
        /// Only an ObjectElementReference yields an object. Any other reference, including
        /// InvalidElementReference, gives null, so callers index it by name as unresolved.
        /// </summary>
        private AbstractObject GetReferedObject(ExpressionElementReference reference)
        {
            ObjectElementReference objReference = reference as ObjectElementReference;
            return objReference != null ? objReference.ReferedObject : null;
        }

        /// <summary>
        /// A resolved reference is added to its object's set and, when tracking, the object records
        /// this expression as a referer. An unresolved one joins its name group, and the name is
        /// registered only when the group is newly created, so three elements with the same unknown
        /// name register it once.
        /// </summary>
        internal void SetReference(ReferenceElement element, ExpressionElementReference reference, bool trackChanges)
        {
            AbstractObject refObj = GetReferedObject(reference);

            if (refObj != null)
            {
                // Object was found with that name
                if (references == null)
                {
                    references = new Dictionary<ObjectKey, HashSet<ReferenceElement>>();
                }

                ObjectKey referenceKey = refObj.Key;
                HashSet<ReferenceElement> elements;
                if (!references.TryGetValue(referenceKey, out elements))
                {
                    elements = new HashSet<ReferenceElement>();
                    references.Add(referenceKey, elements);
                }
                elements.Add(element);
                if (trackChanges)
                {
                    refObj.AddReferer(this);
                }
            }
            else
            {
                // Object was not found with that name
                if (invalidReferences == null)
                {
                    invalidReferences = new Dictionary<String, HashSet<ReferenceElement>>(StringComparer.OrdinalIgnoreCase);
                }

                string name = reference.DisplayValue;
                HashSet<ReferenceElement> elements;
                bool alreadyAdded = false;
                if (!invalidReferences.TryGetValue(name, out elements))
                {
                    elements = new HashSet<ReferenceElement>();
                    invalidReferences.Add(name, elements);
                }
                else
                {
                    //It means there are already at least one invalid reference
                    alreadyAdded = true;
                }
                elements.Add(element);

                // Registration happens once per name group and only when tracking.
                if (trackChanges && !alreadyAdded)
                {
                    OwnerESpace.RegisterNamedReference(this, name);
                }
            }

            if (trackChanges)
            {
                // Only tracked changes raise the property-object update.
                OnPropertyObjectUpdate(this);
            }
        }

        /// <summary>
        /// Old indexes are cleared before the list is swapped. The new elements are owned by this
        /// expression before SetReferences reads them. One flag controls both releasing old
        /// referers and adding new ones.
        /// </summary>
        private void SetElements(IList<JavascriptElement> elements, bool addReferenceToObj)
        {
            ClearReferences(addReferenceToObj);
            jsElements = elements;
            elements.Apply(element => element.SetOwner(this));
            SetReferences(addReferenceToObj);
        }
        
        /// <summary>
        /// These accessors are handed to Operations.CreateChangeField. The setter passes false, so
        /// restoring a list through them rebuilds indexes without adding referers or registering
        /// names.
        /// </summary>
        private static Func<JavascriptExpression, IList<JavascriptElement>> JSElementsGetter = js => js.jsElements;
        private static Action<JavascriptExpression, IList<JavascriptElement>> JSElementsSetter = (js, value) => js.SetElements(value, false);

        /// <summary>
        /// Compares list instances only. The same list returns false and records nothing; a
        /// different list, even with equal contents, records a change and is set with tracking.
        /// </summary>
        private bool ChangeElements(IList<JavascriptElement> elements)
        {
            if (jsElements != elements)
            {
                Operations.CreateChangeField(this, JSElementsGetter, JSElementsSetter);
                SetElements(elements, true);
                return true;
            }

            return false;
        }

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            ReplaceReferences(previousObject, newObject, false);
        }

        public void ReplaceReferencesForFindAndReplace(AbstractObject previousObject,
                                                       AbstractObject newObject)
        {
            ReplaceReferences(previousObject, newObject, true);
        }


        private void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject, bool doingFindAndReplace)
        {
            if (newObject != null)
            {
                // The replacement object must belong to the same eSpace as the object it replaces.
                previousObject.OwnerESpace.MustBe(newObject.OwnerESpace);
            }
            HashSet<ReferenceElement> elements;
            // Nothing happens unless some element currently refers to previousObject.
            if (references.TryGetValue(previousObject.Key, out elements) && !elements.IsEmpty())
            {
                if (newObject == null)
                {
                    // A null replacement turns each matching element into an invalid reference
                    // named after the element. ToArray copies the set first, so the loop does not
                    // run over the live index entry while references change.
                    elements.ToArray().Apply(element => { element.Reference = new InvalidElementReference(element.ReferenceName); });
                }
                else
                {
                    elements.ToArray().Apply(element => { element.Reference = new ObjectElementReference(newObject, false); });
                }

                if (doingFindAndReplace)
                {
                    // For find-and-replace, the parent's expression is rebuilt from the current
                    // text through the string overload, which deletes the existing source
                    // expression and parses a new one.
                    JavascriptExpression.SetJavascriptExpression(Parent, AssociatedProperty, GetText());
                }
            }
        }

        /// <summary>
        /// Only these kinds of objects can be bound to an unresolved name; Rebind returns false for
        /// any other target.
        /// </summary>
        private bool ValidObject(AbstractObject obj)
        {
            return obj is JSInputParameter || obj is JSOutputParameter || obj is ClientScreenActionFlow ||
                obj is AbstractClientActionFlow || obj is ReferenceClientAction || obj is AbstractRole;
        }

        /// <summary>
        /// Looks up the unresolved group matching the target's Name, ignoring case, and asks each
        /// element in it to rebind. It returns true only if the group exists, is non-empty and
        /// every element succeeds. For example, with two elements where one rebinds, the update is
        /// raised but the result is false.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target)
        {
            AbstractObject refObj = target as AbstractObject;
            if (refObj != null)
            {
                if (!ValidObject(refObj))
                {
                    return false;
                }
                HashSet<ReferenceElement> index = null;
                bool result = invalidReferences != null &&
                    invalidReferences.TryGetValue(target.AsAbstractObject.Name, out index) && !index.IsEmpty();
                if (result)
                {
                    bool changes = false;
                    foreach (ReferenceElement element in index.ToArray())
                    {
                        var changed = element.RebindObject(refObj);
                        changes |= changed;
                        result &= changed;
                    }
                    if (changes)
                    {
                        OnPropertyObjectUpdate(this);
                    }
                }
                return result;
                    
            }

            return false;
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            // Always throws InvalidOperationException, whatever the argument.
            throw new InvalidOperationException();
        }
        
		/// <summary>
		/// Yields one object per resolved element, so an object referenced by two elements appears
		/// twice. The result is empty when the resolved index is null.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
				if (references != null)
				{
					return references.Values.SelectMany(elements => elements, (elements, referenceElem) => ((ObjectElementReference)referenceElem.Reference).ReferedObject);
				}

				return Enumerable.Empty<AbstractObject>();
            }
        }

        /// <summary>
        /// Each element referring to obj yields a selection starting at its text offset and
        /// spanning its text length.
        /// </summary>
        public IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj)
        {
            foreach (ReferenceElement elem in jsElements.OfType<ReferenceElement>())
            {
                if (elem.GetObjectReference() == obj)
                {
                    yield return new TextSelection(GetStartPosition(elem), elem.Text.Length);
                }
            }
        }

        /// <summary>
        /// The offset is the sum of the text lengths of all preceding elements. For example, with
        /// lengths 4, 6 and 3, the third element starts at 10. It throws if the element is not in
        /// the list.
        /// </summary>
        private int GetStartPosition(JavascriptElement elemToFind)
        {
            int result = 0;
            foreach (JavascriptElement elem in jsElements)
            {
                if (elem != elemToFind)
                {
                    result += elem.Text.Length;                    
                }
                else
                {
                    return result;
                }
            }
            
            throw new InvalidOperationException("elemToFind should be in JavascriptElements collection!");
        }

        internal IObjectWithIdentifier GetElement(ElementIdentifier elementIdentifier)
        {
            // Every element Id is cast to JavascriptElementIdentifier; the result is null when no
            // element matches.
            return jsElements.FirstOrDefault((JavascriptElement element) => ((JavascriptElementIdentifier) element.Id).ElementIdentifier == elementIdentifier);
        }

        public IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                // The keys are the display names as first stored. They are empty when there are no
                // unresolved references.
                return invalidReferences == null ? Enumerable.Empty<string>() : (IEnumerable<string>)invalidReferences.Keys;
            }
        }

        /// <summary>
        /// Reuses the node's existing expression or creates an empty one, then merges newExpression
        /// into it. The mapper translates foreign objects, and the referer argument is ignored.
        /// </summary>
        public static void SetJavascriptExpression(JavascriptNode jsNode, JavascriptExpressionPropertyDescriptor associatedProperty, JavascriptExpression newExpression, Func<AbstractObject, AbstractObject> mapper)
        {
            SetJavascriptExpression(jsNode, associatedProperty, newExpression,
                                    expr => expr.MergeWith(newExpression, (referer, foreignObject) =>  mapper(foreignObject)),
                                    (obj, prop) => new JavascriptExpression(obj, prop));
        }


        /// <summary>
        /// Does nothing when the current value is the same instance as value. A non-null value
        /// reuses the existing expression, or constructs one, and applies the setter to it. A null
        /// value deletes any existing expression.
        /// </summary>
        private static void SetJavascriptExpression(JavascriptNode jsNode, JavascriptExpressionPropertyDescriptor associatedProperty, object value, Action<JavascriptExpression> valueSetterOnExpression, Func<AbstractObject, JavascriptExpressionPropertyDescriptor, JavascriptExpression> expressionTypeConstructor)
        {
            JavascriptExpression oldJsExpressionOverride = (JavascriptExpression)associatedProperty.AsPropertyDescriptor.GetValue(jsNode);
            if (oldJsExpressionOverride != value)
            {
                if (value != null)
                {
                    JavascriptExpression jsExpressionOverride = GetPropertyInExpressionType(oldJsExpressionOverride, () => expressionTypeConstructor(jsNode, associatedProperty));
                    valueSetterOnExpression(jsExpressionOverride);
                }
                else
                {
                    if (oldJsExpressionOverride != null)
                        oldJsExpressionOverride.Delete();
                }
            }
        }

        private static JavascriptExpression GetPropertyInExpressionType(JavascriptExpression oldExpressionValue, Func<JavascriptExpression> expressionTypeConstructor)
        {
            if (oldExpressionValue != null)
            {
                return oldExpressionValue;
            }
            else
            {
                return expressionTypeConstructor();
            }
        }
        

        /// <summary>
        /// Empty text deletes the node's JavascriptSource and stops. Otherwise any existing source
        /// is deleted and replaced by an expression parsed from the text, constructed with the node
        /// as its parent.
        /// </summary>
        public static void SetJavascriptExpression(JavascriptNode jsNode, JavascriptExpressionPropertyDescriptor associatedProperty, string value)
        {
            if (StringUtils.IsEmpty(value))
            {
                if (jsNode.JavascriptSource != null)
                {
                    jsNode.JavascriptSource.Delete();
                }
                return;
            }
            JavascriptExpression jsExpressionOverride = jsNode.JavascriptSource;
            if (jsExpressionOverride != null)
            {
                jsExpressionOverride.Delete();
            }
            jsExpressionOverride = new JavascriptExpression(jsNode, associatedProperty, JavascriptExpressionParser.ParseElements(jsNode, value));
        }

        
        public JavascriptNode Parent
        {
            get
            {
                return (JavascriptNode)GetParent();
            }
        }

        public JavascriptExpressionPropertyDescriptor AssociatedProperty
        {
            get
            {
                // The stored collection index, in string form, is looked up as a property name on
                // the parent, and the result is cast to the JavaScript descriptor type.
                return (JavascriptExpressionPropertyDescriptor)Parent.GetPropertyByName(associatedProperty.ToString());
            }
        }

        IPropertyModelObjectPropertyDescriptor IPropertyObject.AssociatedProperty
        {
            get
            {
                return AssociatedProperty;
            }
        }
        
        public override string ToString()
        {
            return GetText() + " [" + AssociatedProperty + "]";
        }

        /// <summary>
        /// Returns null, never an empty string, when there are no elements; otherwise it returns
        /// the element texts joined in list order.
        /// </summary>
        public string GetText()
        {
            if (jsElements == null)
                return null;

            if (jsElements.IsEmpty())
                return null;

            StringBuilder buffer = new StringBuilder();
            jsElements.Apply(element => buffer.Append(element.Text));
            return buffer.ToString();
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute((IParent<JavascriptExpression>) GetParent(), this);
        }

        /// <summary>
        /// Classifies by prefix: "$actions" gives "action", "$roles" gives "role", and any other
        /// text gives "parameter".
        /// </summary>
        private string TypeOfInvalidRef(string text)
        {
            if (text.StartsWith("$actions"))
                return "action";
            if (text.StartsWith("$roles"))
                return "role";
            return "parameter";
        }

        /// <summary>
        /// Emits one message per invalid element, not per name, placed at the element's offset and
        /// length. Its arguments are the group name, the reference category and the parent's name.
        /// Two elements sharing an unknown name produce two messages at different offsets.
        /// </summary>
        internal void Validate(Action<VerifyMessage> addMessage)
        {
            if (invalidReferences != null)
            {
                foreach (KeyValuePair<string, HashSet<ReferenceElement>> invalidGroup in invalidReferences)
                {
                    foreach (ReferenceElement refElement in invalidGroup.Value)
                    {
                        int pos = GetStartPosition(refElement);
                        string typeOfRef = TypeOfInvalidRef(refElement.Text);
                        addMessage(
                            new TextualVerifyMessage(Parent, JavascriptNode.JavascriptSourcePropertyDescriptor, pos,
                                                     refElement.Text.Length,
                                                     VerifyMessageId.JavascriptNode_UnknownParam,
                                                     new[] {invalidGroup.Key, typeOfRef, Parent.Name}));
                    }
                }
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                                            Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Indexes are rebuilt; a merge passes true, so referers are added and names
                // registered, while an import passes false.
                SetElements(jsElements, reason == RefreshReason.MergedObject);

                // On import or merge, unresolved action references are resolved by name against
                // the parent's available actions. Each name is looked up once and cached, even
                // when the lookup gives null.
                Dictionary<string, IAction> cachedActions = new Dictionary<string, IAction>();
                foreach (var name in invalidReferences.Keys.ToArray())
                {
                    bool setAsUnmappable = false;
                    foreach (ReferenceElement element in invalidReferences[name].OfType<ReferenceElement>().ToArray())
                    {
                        if (element is ActionReferenceElement)
                        {
                            if (!cachedActions.ContainsKey(name))
                                // Don't keep calling this if not needed
                            {
                                cachedActions.Add(name,
                                                  Parent.GetAvailableActions().FirstIfSingleOrDefault(
                                                      a => a.AsAbstractObject.Name == name));
                                // Can be null if the action with this name doesn't exist
                            }
                            IAction availableAction = cachedActions[name];
                            if (availableAction != null) // Null if the action doesn't exist
                                element.Reference = new ObjectElementReference(availableAction.AsAbstractObject, false);
                        }
                        // On merge, SetElements already registered the names, so only the import
                        // path registers references that are still unresolved.
                        if (element.Reference is InvalidElementReference &&
                            reason == RefreshReason.ImportedObject) // Still invalid, action not available
                        {
                            setAsUnmappable = true;
                        }
                        if (setAsUnmappable)
                        {
                            OwnerESpace.RegisterNamedReference(this, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an LCS atom sequence over the element list and returns its atoms at the requested
        /// detail level.
        /// </summary>
        public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            JavascriptExpressionLCSAtomSequence lcsSequence = new JavascriptExpressionLCSAtomSequence(jsElements);
            return lcsSequence.GetAtoms(detailLevel);
        }

        
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return Kind.Instance;
            }
        }

        public override bool IsUserVisible
        {
            get
            {
                return false;
            }
        }

        public sealed override string DisplayName
        {
            get
            {
                // Shows the expression's text, which is null when there are no elements.
                return GetText();
            }
        }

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


        #region Kind

        /// <summary>
        /// Kind metadata: allowed only under the JavascriptNode kind, with no properties, runtime
        /// properties or child collections. Both loader and merge factories use the key-only
        /// constructor.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return parentKind == AbstractNodeKind<JavascriptNode.Kind>.Instance;
            }

            public override string TagName
            {
                get
                {
                    return "JavascriptExpression";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "JavascriptExpression";
                }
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
                return new JavascriptExpression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new JavascriptExpression(key);
            }

            /// <summary>
            /// True here is what lets InnerLoadParent read the collection index back from
            /// Key.LocalPart.
            /// </summary>
            protected override bool UsesCollectionIndexAsKey
            {
                get
                {
                    return true;
                }
            }

            public override bool StoresTextResources
            {
                get
                {
                    return false;
                }
            }

            public override bool GenerateScriptingMetadata
            {
                get
                {
                    return false;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.ClientActionClass;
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
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }
        #endregion


        #region Scope Stuff

        /// <summary>
        /// The scope cache adds only the base entries.
        /// </summary>
        private class JavascriptExpressionScopeCache : AbstractObjectScopeCache
        {
            private JavascriptExpression Owner
            {
                get { return (JavascriptExpression)owner; }
            }
            
            public JavascriptExpressionScopeCache(JavascriptExpression owner) : base(owner)
            {}

            protected override void AddEntries()
            {
                base.AddEntries();
                
            }
        }
        
        private class JavascriptExpressionScopeEntry : AbstractObjectScopeEntry
        {
            private JavascriptExpression Owner
            {
                get { return (JavascriptExpression)OwnerObject; }
            }
            
            public JavascriptExpressionScopeEntry(ScopeEntry parent, AbstractObject context, JavascriptExpression owner) : base(parent, context, owner)
            {
            }
        }
        
        /// <summary>
        /// Each call wraps this expression in a new scope entry with the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new JavascriptExpressionScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new JavascriptExpressionScopeCache(this);
        }

        #endregion
    }
}
