/*
 * Holds an expression as an ordered list of elements whose texts, joined in order, give the
 * expression text. It keeps two indexes over its reference elements: bound ones grouped by the key
 * of the referred object, and unbound ones grouped by display name, ignoring case. SetElements
 * replaces the list. It first clears the old indexes, then sets each element's owner, then
 * rebuilds the indexes through SetReferences and SetReference. With tracking on, it also makes
 * this expression a referer of each bound object and registers each unbound name with the owner
 * espace. ChangeReference, ReplaceReferences and Rebind move single elements between the two
 * indexes. Binary deserialization, XML load followed by OnAfterLoad, merge and import refresh all
 * rebuild the indexes from the element list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.LightweightExpressions {
    public sealed partial class LightweightExpression : AbstractLightweightExpression, IObjectWithPropertiesReferedByName {

        /// <summary>
        /// Metadata for this expression type. It declares no properties, runtime properties or
        /// children, so the content travels only through the element list handled below. Loader and
        /// merge creation both use the key-only constructor, which leaves elements and indexes
        /// unset until loading fills them.
        /// </summary>
        public sealed class Kind : AbstractLightweightExpressionKind<Kind> {
            #region implemented abstract members of AbstractLightweightExpressionKind

            public override string TagName { get { return "LightweightExpression"; } }

            public override String DisplayName { get { return "LightweightExpression"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new LightweightExpression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new LightweightExpression(key);
            }

            public override String DocName { get { return "LightweightExpression"; } }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.LightweightExpression; } }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); }
            }

            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
            #endregion

        }
        #region Fields that have some functions

        /// <summary>
        /// Top-level elements in text order. GetText joins their Text values and GetStartPosition
        /// sums their lengths, so the order matters. It is null until something assigns it.
        /// </summary>
        private IList<LightweightElement> lightweightElements;
        // Bound references by the key of the referred object; unbound ones by name.
        private Dictionary<BridaNia.ObjectKeys.ObjectKey, HashSet<LightweightReferenceElement>> references;
        /// <summary>
        /// Keyed by the reference's DisplayValue and built with OrdinalIgnoreCase, so "Foo" and
        /// "foo" share one set. ChangeReference sets the field back to null when the last name is
        /// removed.
        /// </summary>
        private Dictionary<string, HashSet<LightweightReferenceElement>> invalidReferences;

        /// <summary>
        /// Handed to the undo machinery in ChangeElements. The setter goes through SetElements with
        /// false, so an undo restores the list and rebuilds both indexes without adding or removing
        /// referers on the referred objects.
        /// </summary>
        private static readonly Func<LightweightExpression, IList<LightweightElement>> LightweightElementsGetter;
        private static readonly Action<LightweightExpression, IList<LightweightElement>> LightweightElementsSetter;

        static LightweightExpression() {
            LightweightElementsGetter = lw => lw.lightweightElements;
            LightweightElementsSetter = (lw, value) => lw.SetElements(value, false);
        }


        #endregion

        #region private ctor

        private LightweightExpression(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
        }

        /// <summary>
        /// Reads a count followed by that many tag-name/element pairs, mirroring what Serialize
        /// writes after the base data. The indexes are then built with tracking off.
        /// </summary>
        void ExtraDeserialize(IUndoDeserializer reader) {
            reader.Read(out this.associatedProperty);
            int count;
            string tagName;
            List<LightweightElement> elements = new List<LightweightElement>();
            reader.Read(out count);
            // A count of zero, or a negative count, leaves the list empty.
            while (count > 0) {
                reader.Read(out tagName);
                elements.Add(LightweightElement.CreateElementDuringLoad(reader, tagName, this));
                count--;
            }
            this.references = null;
            SetElements(elements, false);
        }

        /// <summary>
        /// The base constructor consumes its part of the stream first, and ExtraDeserialize reads
        /// the rest.
        /// </summary>
        public LightweightExpression(IUndoDeserializer reader) : base(reader) {
            ExtraDeserialize(reader);
        }
        #endregion

        #region internal ctors

        /// <summary>
        /// Starts with no element list, so GetText returns null until elements are set.
        /// </summary>
        internal LightweightExpression(IObjectWithLightweightExpressions parent, ILightweightExpressionPropertyDescriptor associatedProperty) : base(parent.AsAbstractObject, associatedProperty) {
        }

        internal LightweightExpression(IObjectWithLightweightExpressions parent, ILightweightExpressionPropertyDescriptor associatedProperty, IList<LightweightElement> elements)
          : base(parent.AsAbstractObject, associatedProperty) {
            // Tracking is on here, so each bound object gains this expression as a referer and
            // each unbound name is registered with the owner espace before the update
            // notification.
            SetElements(elements, true);
            OnPropertyObjectUpdate(this);
        }

        /// <summary>
        /// Collects top-level reference elements plus the reference elements nested in compound
        /// elements. ToArray evaluates the Concat chain once into a snapshot, which callers may
        /// iterate while the indexes change.
        /// </summary>
        internal IEnumerable<LightweightReferenceElement> GetAllReferenceElementsOfExpression() {
            IEnumerable<LightweightReferenceElement> refElements = this.lightweightElements.OfType<LightweightReferenceElement>();
            foreach (LightweightCompoundReferenceElement referenceElement in this.lightweightElements.OfType<LightweightCompoundReferenceElement>()) {
                refElements = refElements.Concat(referenceElement.GetAllReferenceElements());
            }
            return refElements.ToArray();
        }

        /// <summary>
        /// Flattens one level: each compound element is replaced by its GetAllChildrenElements
        /// result. GetStartPosition sums offsets over this list, so a compound element itself is
        /// never found there.
        /// </summary>
        private IEnumerable<LightweightElement> GetAllChildrenElementsOfExpression() {
            List<LightweightElement> elements = new List<LightweightElement>();
            foreach (LightweightElement element in this.lightweightElements) {
                if (element is LightweightCompoundReferenceElement) {
                    elements.AddRange((element as LightweightCompoundReferenceElement).GetAllChildrenElements());
                } else {
                    elements.Add(element);
                }
            }
            return elements;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Before each element it writes the element's tag name. ExtraDeserialize reads that name
        /// back and passes it to CreateElementDuringLoad.
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
            base.Serialize(writer);
            writer.Write(this.lightweightElements.Count);
            this.lightweightElements.Apply(element => {
                writer.Write(element.TagName);
                element.Serialize(writer);
            });
        }

        /// <summary>
        /// XML load only fills the list. The indexes stay unbuilt until OnAfterLoad calls
        /// SetReferences.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            List<LightweightElement> elements = new List<LightweightElement>();
            loader.LoadChildren<LightweightElement>(null, delegate() {
                LightweightElement element = LightweightElement.CreateElementDuringLoad(loader, this);
                elements.Add(element);
                return element;
            });
            this.lightweightElements = elements;
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            saver.SaveChildren<LightweightElement>(null, lightweightElements);
        }
        #endregion

        #region other methods

        /// <summary>
        /// Builds both indexes from the loaded elements with tracking off, so no referer or
        /// named-reference registration happens here.
        /// </summary>
        internal override void OnAfterLoad() {
            // call base implementation
            base.OnAfterLoad();
            this.SetReferences(false);
        }

        /// <summary>
        /// Clones every element of the other expression, mapping each foreign object through mapper
        /// with this expression as referer. ChangeElements then records undo and installs the
        /// clones with tracking on.
        /// </summary>
        protected override void MergeWith(AbstractLightweightExpression lwExpr, Func<IReferer, AbstractObject, AbstractObject> mapper) {
            LightweightExpression expr = (LightweightExpression)lwExpr;
            List<LightweightElement> elements = new List<LightweightElement>();
            foreach (var element in expr.lightweightElements) {
                elements.Add(element.CreateClone(foreignObject => mapper(this, foreignObject)));
            }
            this.ChangeElements(elements);
        }

        /// <summary>
        /// Clears all the current objects references, including unbounded references
        /// </summary>
        private void ClearReferences(bool removeReferenceFromObj) {
            // Unbound names are unregistered from the owner espace whatever the flag says. The
            // bound index is walked, with RemoveReferer called on each element's object, only when
            // the flag is true. Otherwise it is left for SetReferences to overwrite.
            if (this.invalidReferences != null) {
                this.invalidReferences.Apply(pair => this.OwnerESpace.UnregisterNamedReference(this, pair.Key));
                this.invalidReferences = null;
            }
            if (this.references != null && removeReferenceFromObj) {
                this.references.Apply(pair => pair.Value.Apply(elem => elem.GetObjectReference().RemoveReferer(this)));
                this.references = null;
            }
        }

        /// <summary>
        /// Change the reference of the LightweightReferenceElement, which may occur
        /// between valid elements, bewteen valid and invalid elements or between invalid
        /// and valid elements.
        /// 
        /// <param name="element">The lightweight element that will change its element reference</param>
        /// <param name="oldReference">The old reference of the element</param>
        /// <param name="newReference">The new reference of the element</param>
        /// <param name="trackChanges">if false, the method will not modifiy the expression or the other objects, only modify the inner datastructure</param>
        internal void ChangeReference(
            LightweightReferenceElement element,
            ExpressionElementReference oldReference,
            ExpressionElementReference newReference,
            bool trackChanges) {
            //Removing the the old reference
            AbstractObject referedObject = GetReferedObject(oldReference);
            // For a bound old reference, the element is removed from the set under the object's
            // key. An emptied set stays in the dictionary, and ReplaceReferences checks for
            // emptiness before using one.
            if (referedObject != null) {
                bool wasRemoved = references[referedObject.Key].Remove(element);
                DebugExtensions.AndCheckResult(wasRemoved);
            } else if (oldReference is InvalidElementReference) {
                string oldName = oldReference.DisplayValue;
                HashSet<LightweightReferenceElement> set = this.invalidReferences[oldName];
                bool wasRemoved = set.Remove(element);
                DebugExtensions.AndCheckResult(wasRemoved);
                // The name stops being registered only when no element of this expression still
                // uses it. For example, with two elements named "x", removing one leaves the set
                // non-empty and the registration stays.
                if (trackChanges) {
                    HashSet<LightweightReferenceElement> tmp = null;
                    if (this.invalidReferences == null || !this.invalidReferences.TryGetValue(oldName, out tmp) || tmp.IsEmpty()) {
                        this.OwnerESpace.UnregisterNamedReference(this, oldName);
                    }
                }
                // Empty sets are dropped, and the dictionary becomes null after its last name
                // goes. UnboundReferencesNames and Validate treat null as having no unbound names.
                if (set.IsEmpty()) {
                    this.invalidReferences.Remove(oldName);
                    if (this.invalidReferences.IsEmpty()) {
                        this.invalidReferences = null;
                    }
                }
            }

            // The new reference is indexed first. Then, only when tracking, this expression drops
            // itself as referer of the old object. The verify cache is invalidated only while
            // IsValid is true.
            this.SetReference(element, newReference, trackChanges);
            if (referedObject != null) {
                if (trackChanges) {
                    referedObject.RemoveReferer(this);
                }
            }
            if (IsValid) {
                InvalidateSelfVerifyCache();
            }
        }

        /// <summary>
        /// Reinitializes the current objects references with the references in the expression
        /// </summary>
        private void SetReferences(bool addReferenceToObj) {
            // Both indexes are recreated empty. The unbound one uses the same case-insensitive
            // comparer that SetReference uses when it creates the dictionary lazily.
            this.references = new Dictionary<BridaNia.ObjectKeys.ObjectKey, HashSet<LightweightReferenceElement>>();
            this.invalidReferences = new Dictionary<string, HashSet<LightweightReferenceElement>>(StringComparer.OrdinalIgnoreCase);

            foreach (LightweightReferenceElement element in GetAllReferenceElementsOfExpression()) {
                this.SetReference(element, element.Reference, addReferenceToObj);
            }
        }

        /// <summary>
        /// Any reference that is not an ObjectElementReference gives null, and SetReference then
        /// files it under its display name as unbound.
        /// </summary>
        private AbstractObject GetReferedObject(ExpressionElementReference reference) {
            ObjectElementReference refObj = reference as ObjectElementReference;
            return refObj == null ? null : refObj.ReferedObject;

        }

        /// <summary>
        /// Adds a new reference to the current objects references.
        /// </summary>
        /// <param name="element">The lightweight element that has a reference</param>
        /// <param name="reference">The reference</param>
        /// <param name="trackChanges">if false, the method will not the expression or the new reference's 
        /// object, only modify the inner datastructure</param>
        internal void SetReference(
            LightweightReferenceElement element,
            ExpressionElementReference reference,
            bool trackChanges) {

            // A resolvable object is indexed by its key, with the dictionary and the set created
            // on first use.
            AbstractObject referedObject = GetReferedObject(reference);
            if (referedObject != null) {
                if (references == null) {
                    references = new Dictionary<BridaNia.ObjectKeys.ObjectKey, HashSet<LightweightReferenceElement>>();
                }
                BridaNia.ObjectKeys.ObjectKey key = referedObject.Key;
                HashSet<LightweightReferenceElement> set;
                if (!references.TryGetValue(key, out set)) {
                    set = new HashSet<LightweightReferenceElement>();
                    references.Add(key, set);
                }
                set.Add(element);
                // AddReferer is called once per element, so two elements pointing at the same
                // object call it twice when tracking.
                if (trackChanges) {
                    referedObject.AddReferer(this);
                }
            } else {
                if (this.invalidReferences == null) {
                    this.invalidReferences = new Dictionary<string, HashSet<LightweightReferenceElement>>(StringComparer.OrdinalIgnoreCase);
                }
                string refString = reference.DisplayValue;
                HashSet<LightweightReferenceElement> set;
                // A name is registered with the owner espace only when its set is first created.
                // Each unbound name is therefore registered once per expression, and
                // ChangeReference unregisters it when its last element leaves.
                bool alreadyExisted = false;
                if (!this.invalidReferences.TryGetValue(refString, out set)) {
                    set = new HashSet<LightweightReferenceElement>();
                    this.invalidReferences.Add(refString, set);
                } else {
                    alreadyExisted = true;
                }
                set.Add(element);

                if (trackChanges && !alreadyExisted) {
                    OwnerESpace.RegisterNamedReference(this, refString);
                }
            }
            // Any tracked addition, bound or unbound, notifies that this object was updated.
            if (trackChanges) {
                AbstractObject.OnPropertyObjectUpdate(this);
            }
        }

        private void SetElements(IList<LightweightElement> elements, bool addReferenceToObj) {
            // The clear runs first so the old indexes can still drive unregistration. The new list
            // is then installed, its elements are re-owned, and the indexes are rebuilt from it.
            ClearReferences(addReferenceToObj);
            this.lightweightElements = elements;
            elements.Apply(element => element.SetOwner(this));
            this.SetReferences(addReferenceToObj);
        }

        /// <summary>
        /// Passing the same list instance changes nothing: no undo record is made and the method
        /// returns false. Otherwise the undo record is created before the list is replaced, so undo
        /// can restore the previous list.
        /// </summary>
        private bool ChangeElements(IList<LightweightElement> elements) {
            if (!ReferenceEquals(this.lightweightElements, elements)) {
                Operations.CreateChangeField<LightweightExpression, IList<LightweightElement>>(this, LightweightElementsGetter, LightweightElementsSetter);
                this.SetElements(elements, true);
                return true;
            }
            return false;
        }

        public override void Reparse() {
            // Feeds the current text back through SetLightweightExpression for the same parent and
            // associated property.
            AbstractLightweightExpression.SetLightweightExpression(Parent, this.AssociatedProperty, this.GetText());
        }

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            ReplaceReferences(previousObject, newObject, false);
        }

        public override void ReplaceReferencesForFindAndReplace(AbstractObject previousObject, AbstractObject newObject) {
            ReplaceReferences(previousObject, newObject, true);
        }

        /// <summary>
        /// A non-null replacement must belong to the same espace as the object it replaces. Only
        /// the elements indexed under the previous object's key are touched, as an array snapshot,
        /// and nothing happens when that set is missing or empty.
        /// </summary>
        private void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject, bool doingFindAndReplace) {
            if (newObject != null) {
                previousObject.OwnerESpace.MustBe(newObject.OwnerESpace);
            }
            HashSet<LightweightReferenceElement> elements;
            if (this.references != null && this.references.TryGetValue(previousObject.Key, out elements) && !elements.IsEmpty()) {
                InnerReplaceReferences(elements.ToArray(), previousObject: previousObject, newObject: newObject, doingFindAndReplace: doingFindAndReplace);
                // This is necessary when doingFindAndReplace is true
                // as the id changes if the object is referenced in widget properties and therefore
                // createChangeField does not replace the property value.
                // By refreshing the lightweight expression we update the tab with the new value.
                if (doingFindAndReplace) {
                    // Find-and-replace additionally re-sets the expression from its text, as the
                    // comment above explains.
                    AbstractLightweightExpression.SetLightweightExpression(Parent, this.AssociatedProperty, this.GetText());
                }
            }
        }

        private void InnerReplaceReferences(
            IEnumerable<LightweightReferenceElement> elements,
            AbstractObject previousObject,
            AbstractObject newObject,
            bool doingFindAndReplace) {
            // With no replacement object, each element gets an InvalidElementReference built from
            // its ReferenceName. It then counts as unbound and Validate reports it.
            if (newObject == null) {
                elements.ToArray().Apply(element => element.Reference = new InvalidElementReference(element.ReferenceName));
            } else {
                // The compound elements containing each element are looked up before its reference
                // changes. The element is then pointed at newObject and the parent adjusts its
                // suffixes. When the object actually differs, the parent's extra-reference
                // callback rebinds sibling elements in those compounds that pointed at the
                // previous sibling. It does this recursively, always with doingFindAndReplace
                // false.
                elements.Apply(element => {
                    IEnumerable<LightweightCompoundReferenceElement> compoundElements = FindLightweightCompoundWithReferenceElement(element);

                    element.Reference = new ObjectElementReference(newObject, false);
                    Parent.ReplaceSuffixes(element, newObject);
                    if (!ReferenceEquals(previousObject, newObject)) {
                        Parent.ReplaceExtraReferences(previousObject, newObject, delegate(AbstractObject previousSibling, AbstractObject newSibling) {
                            foreach (LightweightCompoundReferenceElement compoundElement in compoundElements) {
                                IEnumerable<LightweightReferenceElement> siblingElementWithReferenceToPreviousObject = compoundElement.FindElementWithReferedObject(previousSibling);
                                InnerReplaceReferences(siblingElementWithReferenceToPreviousObject, previousSibling, newSibling, false);

                            }
                        });
                    }
                });
            }
        }

        private IEnumerable<LightweightCompoundReferenceElement> FindLightweightCompoundWithReferenceElement(LightweightReferenceElement element) {
            // Only top-level compound elements whose direct ChildrenElements contain the element
            // match.
            return this.lightweightElements.OfType<LightweightCompoundReferenceElement>().Where(r => r.ChildrenElements.Contains(element));
        }

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target) {

            // Accepts only AbstractObject targets that the parent allows for this property. It
            // looks up the unbound elements filed under the target's name, ignoring case. It
            // returns true only when such elements exist and every RebindObject succeeds, and it
            // notifies once if any succeeded. For example, with three elements of which two
            // rebind, it notifies but returns false.
            AbstractObject referedObject = target as AbstractObject;
            if (referedObject != null) {
                if (!Parent.IsValidObjectForRebind(AssociatedProperty.AsPropertyDescriptor, referedObject))
                    return false;
                
                HashSet<LightweightReferenceElement> elements = null;
                bool valid = this.invalidReferences != null && this.invalidReferences.TryGetValue(target.AsAbstractObject.Name, out elements) && !elements.IsEmpty();
                if (valid) {
                    Boolean wasUpdated = false;
                    foreach (LightweightReferenceElement element in elements.ToArray()) {
                        Boolean rebindResult = element.RebindObject(referedObject);

                        wasUpdated |= rebindResult;
                        valid &= rebindResult;

                    }
                    if (wasUpdated) {
                        OnPropertyObjectUpdate(this);
                    }
                }

                return valid;
            }

            return false;

        }

        public override void CleanupReferences(AbstractObject previousObject) {
            // Always throws InvalidOperationException, whatever the argument.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Yields one object per bound element, so an object referenced by two elements appears
        /// twice. The cast requires every indexed element to hold an ObjectElementReference.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                if (this.references != null) {
                    return this.references.Values.SelectMany(elements => elements, (elements, referenceElem) => ((ObjectElementReference)referenceElem.Reference).ReferedObject);
                }
                return Enumerable.Empty<AbstractObject>();
            }
        }

        /// <summary>
        /// The offset is the sum of the Text lengths of the flattened elements before the match.
        /// For elements "a+", "Foo", "Foo" starts at 2. It throws if the element is absent, for
        /// example when given a compound element.
        /// </summary>
        private int GetStartPosition(LightweightElement elemToFind) {
            int position = 0;
            foreach (var element in GetAllChildrenElementsOfExpression()) {
                if (!ReferenceEquals(element, elemToFind)) {
                    position += element.Text.Length;
                } else {
                    return position;
                }
            }
            throw new InvalidOperationException("elemToFind should be in LightweightElements collection!");
        }

        internal IObjectWithIdentifier GetElement(ElementIdentifier elementIdentifier) {
            // Linear search over reference elements for the first whose Id carries the same
            // ElementIdentifier. It returns null when none matches, and the cast requires every Id
            // to be a LightweightElementIdentifier.
            return GetAllReferenceElementsOfExpression().FirstOrDefault(element => ((LightweightElementIdentifier)element.Id).ElementIdentifier == elementIdentifier);
        }

        #endregion

        #region public instance properties

        /// <summary>
        /// the names of the non bound references
        /// </summary>
        public IEnumerable<string> UnboundReferencesNames {
            // Returns the dictionary's live Keys view rather than a copy, with each name spelled
            // as it was first added for its case-insensitive group.
            get {
                if (this.invalidReferences != null) {
                    IEnumerable<string> keyEnumerable = this.invalidReferences.Keys;
                    return keyEnumerable;
                }
                return Enumerable.Empty<string>();
            }
        }
        #endregion

        #region Properties
        public override string ToString() {
                // Shows the text, which may be null, followed by the associated property in
                // brackets.
                return this.GetText() + " [" +  AssociatedProperty + "]";
        }



        public override string GetText() {
            // A null or empty element list gives null, never an empty string.
            if (lightweightElements == null) {
                return null;
            }
            if (lightweightElements.IsEmpty()) {
                return null;
            }
            StringBuilder buffer = new StringBuilder();
            lightweightElements.Apply(element => buffer.Append(element.Text));
            return buffer.ToString();
        }
        #endregion

        #region Inner methods
        /// <summary>
        /// Emits one message per unbound element, placed at its text offset with its text length.
        /// The arguments are the unbound name, the parent display name and the property display
        /// name.
        /// </summary>
        internal void Validate(Action<VerifyMessage> addMessage) {
            if (invalidReferences != null) {
                foreach (var pair in invalidReferences) {
                    foreach (LightweightReferenceElement element in pair.Value) {
                        int elementStartPos = GetStartPosition(element);
                        addMessage(new TextualVerifyMessage(
                            Parent.AsAbstractObject,
                            AssociatedProperty.AsPropertyDescriptor,
                            elementStartPos,
                            element.Text.Length,
                            VerifyMessageId.LightweightExpression_UnknownObj,
                            new[] {pair.Key, Parent.DisplayName, AssociatedProperty.AsPropertyDescriptor.DisplayName}));
                    }
                }
            }
        }

        internal override void RefreshState(
            RefreshReason reason,
            Func<PropertyMetadata, bool> wasSet,
            Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // On import or merge the indexes are rebuilt. Only a merge adds referers and name
            // registrations through SetElements. invalidReferences is non-null afterwards because
            // SetReferences always creates it.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                SetElements(this.lightweightElements, reason == RefreshReason.MergedObject);

                foreach (string key in this.invalidReferences.Keys.ToArray()) {
                    bool setListener = false;

                    // On import, once an element with an InvalidElementReference is seen,
                    // setListener stays true for the rest of that name's set. The name is then
                    // registered once for that element and for each element after it.
                    foreach (LightweightReferenceElement er in this.invalidReferences[key].OfType<LightweightReferenceElement>().ToArray()) {
                        if (er.Reference is InvalidElementReference && reason == RefreshReason.ImportedObject) {
                            setListener = true;
                        }

                        if (setListener) {
                            OwnerESpace.RegisterNamedReference(this, key);
                        }
                    }
                }
            }
        }
        #endregion

        #region private methods to override
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel) {
            // Atoms for the LCS comparison are built from the top-level element list at the
            // requested detail level.
            return new LightweightExpressionLCSAtomSequence(this.lightweightElements).GetAtoms(detailLevel);
        }

        public override IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj) {
            // Collects a selection for each reference element whose referenced object is obj
            // itself, compared by identity, using that element's offset and text length.
            var refElements = GetAllReferenceElementsOfExpression();
            IEnumerable<TextSelection> selections = Enumerable.Empty<TextSelection>();
            foreach (var element in refElements) {
                if (ReferenceEquals(element.GetObjectReference(), obj)) {
                    selections = selections.Concat(new[] {new TextSelection(GetStartPosition(element), element.Text.Length)});
                }
            }
            return selections;
        }
        #endregion

        /// <summary>
        /// Every instance reports the shared Kind singleton.
        /// </summary>
        public sealed override AbstractLightweightExpressionKind AbstractLightweightExpressionKind { get { return AbstractLightweightExpressionKind<Kind>.Instance; } }

        #region Visitor Management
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
        #endregion



        /// <summary>
        /// Adds nothing to the base scope entry apart from a typed Owner accessor.
        /// </summary>
        private class LightweightExpressionScopeEntry : AbstractLightweightExpressionScopeEntry {
            private LightweightExpression Owner { get { return (LightweightExpression)OwnerObject; } }
            public LightweightExpressionScopeEntry(ScopeEntry parent, AbstractObject context, LightweightExpression owner)
              : base(parent, context, owner) {
            }
        }

        /// <summary>
        /// The cache adds only the base entries, as its AddEntries comment says.
        /// </summary>
        private class LightweightExpressionScopeCache : AbstractLightweightExpressionScopeCache {
            private LightweightExpression Owner { get { return (LightweightExpression)owner; } }
            public LightweightExpressionScopeCache(LightweightExpression owner)
              : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
                // No specific LightweightExpression entries to add
            }
        }

        /// <summary>
        /// Each call creates a new scope entry over this expression.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new LightweightExpressionScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The top-level scope cache is created with this expression as its owner.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new LightweightExpressionScopeCache(this);
        }
    }
}
