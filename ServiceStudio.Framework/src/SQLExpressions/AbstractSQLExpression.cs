/*
 * Holds the SQL text of an advanced query as an ordered list of elements whose texts, joined in
 * order, give the full SQL. It keeps two indexes of the reference elements: bound ones grouped by
 * the key of the object they point to, and unbound ones grouped by their displayed name, ignoring
 * case. SetElements is the central path: it clears the old indexes, replaces the list, sets each
 * element's owner and rebuilds the indexes, and can also add referer links and register unbound
 * names with the owning eSpace. XML or undo-stream loading builds elements by tag and then
 * rebuilds the indexes, while Rebind, ChangeReference and RefreshState adjust single entries.
 * Static SetSQLExpression parses new text and keeps or replaces the query's current expression
 * depending on its subclass, and Validate turns the text and the indexes into verify messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge.LCS;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using System.Reactive.Disposables;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.SQLExpressions {
    public abstract partial class AbstractSQLExpression : AbstractObject, ITrackableObject, IPropertyObject, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, ILCSAtomSequence, IReferer, IObjectWithPropertiesReferedByName {
        /// <summary>
        /// Unbound reference elements grouped by their reference's DisplayValue, compared with
        /// OrdinalIgnoreCase, so names differing only in case share one set. Null after
        /// ClearReferences, or after ChangeReference removes the last entry; SetReference recreates
        /// it on demand.
        /// </summary>
        private Dictionary<string, HashSet<ReferenceElement>> invalidReferences;
        /// <summary>
        /// Bound reference elements grouped by the key of the object they refer to. For an
        /// attribute element, its parent entity element is indexed too, so one attribute can add
        /// entries under both the entity's key and the attribute's key.
        /// </summary>
        private Dictionary<ObjectKey, HashSet<ReferenceElement>> references;
        private static Regex topRegex;
        /// <summary>
        /// Order matters: GetText concatenates element texts in this order, and GetStartPosition
        /// derives character offsets from the same order.
        /// </summary>
        internal IList<SQLExpressionElement> sqlElements;
        private static Regex selectRegex;
        private static Regex rowNumRegex;
        private static Regex reservedPrefixRegex;
        private static Regex queryRegex;
        private static Regex possibleReservedRegex;
        /// <summary>
        /// Also written to the undo stream by Serialize, and taken from Key.LocalPart when loading
        /// from XML.
        /// </summary>
        protected BridaNia.Model.Implementation.CollectionIndex associatedProperty; // the collection index of the parent's property holding this expression

        /// <summary>
        /// The sealed AbstractObjectKind below returns this value, so subclasses report their kind
        /// only through this member.
        /// </summary>
        public abstract AbstractSQLExpressionKind AbstractSQLExpressionKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind {
            get {
                return AbstractSQLExpressionKind;
            }
        }

        public override bool IsUserVisible {
            get {
                return false;
            }
        }

        /// <summary>
        /// Accessors handed to the undo system by ChangeElements. The setter passes false to
        /// SetElements, so restoring an older list through undo rebuilds the indexes without adding
        /// referers or registering names.
        /// </summary>
        private static readonly Func<AbstractSQLExpression, IList<SQLExpressionElement>> SQLElementsGetter;
        private static readonly Action<AbstractSQLExpression, IList<SQLExpressionElement>> SQLElementsSetter;

        static AbstractSQLExpression() {
            SQLElementsGetter = sql => sql.sqlElements;
            SQLElementsSetter = (sql, value) => sql.SetElements(value, false);
        }

        protected AbstractSQLExpression(ObjectKey key) : base(key) {
        }

        /// <summary>
        /// Reads in exactly the order Serialize writes: the collection index, the element count,
        /// then a tag and the element data for each element. A count of zero or less reads no
        /// elements and leaves an empty list.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader) {
            reader.Read(out associatedProperty);

            IList<SQLExpressionElement> parsed = new List<SQLExpressionElement>();
            reader.Read(out int count);
            while (count > 0) {
                reader.Read(out string tag);
                // The tag picks the undo factory that reads the rest of this element's data, so a
                // tag read out of step would misread every element after it.
                parsed.Add(CreateElementDuringLoad(reader, tag));
                count--;
            }
            references = null;

            // Tracking is off here, so the rebuilt indexes add no referers and register no names
            // with the eSpace.
            SetElements(parsed, false);
        }

        protected AbstractSQLExpression(IUndoDeserializer reader) : base(reader) {
            ExtraDeserialize(reader);
        }

        /// <summary>
        /// Created on first use. Matches a reserved table prefix at the start, after whitespace, or
        /// after a dot whose preceding character is not '}', optionally preceded by '[' or a double
        /// quote. For "from ossys_User" the match is " ossys_", with the leading space included.
        /// </summary>
        public static Regex ReservedPrefixRegex {
            get {
                if (reservedPrefixRegex == null) {
                    reservedPrefixRegex = new Regex(@"(^|\s|[^}]\.)(\[|""|)(osrem_|osvue_|ossys_|osltm_|oslog_|osevt_|osusr_|osext_)",
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
                return reservedPrefixRegex;
            }
        }

        /// <summary>
        /// Builds all the patterns once, using a null queryRegex as the marker that they are not
        /// yet built. queryRegex captures the shortest text between "begin" and "end", ignoring
        /// case, and Singleline lets '.' cross newlines, so "begin select 1 end" yields the Query
        /// group " select 1 ".
        /// </summary>
        private static void InitRegExps() {
            if (queryRegex != null) {
                return;
            }
            queryRegex = new Regex(@"begin(?<Query>.*?)end", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            selectRegex = new Regex(@"\bselect\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            topRegex = new Regex(@"\btop\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            rowNumRegex = new Regex(@"\browNum\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            possibleReservedRegex = new Regex(@"(""[^""]*"")*(\s)*[0-9|a-z|_]@", RegexOptions.Compiled);
        }

        /// <summary>
        /// Exposes the live list, not a copy, so callers see later changes made through
        /// SetElements.
        /// </summary>
        public IEnumerable<SQLExpressionElement> SQLElements {
            get {
                return sqlElements;
            }
        }

        /// <summary>
        /// Accepts an action and executes it on the sql expression
        /// </summary>
        /// <param name="action">Some action to be done</param>
        public sealed override void Execute(ParentDependentAction action) {
            // The parent is cast to IParent<AbstractSQLExpression>, so a parent that does not
            // implement it makes this throw an InvalidCastException.
            action.Execute((IParent<AbstractSQLExpression>)GetParent(), this);
        }

        /// <summary>
        /// The lambda passed to the base constructor stores the descriptor's collection index in
        /// the new expression's field.
        /// </summary>
        public AbstractSQLExpression(AbstractObject parent, SQLExpressionPropertyDescriptor associatedProperty) : base(parent, sql => { 
            ((AbstractSQLExpression) sql).associatedProperty =  associatedProperty.CollectionIndex;
        }) {
        }

        // Serializes the SQL expression. The expression text and separate elements (in-between separators), which might ne references or not
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            writer.Write(associatedProperty);
            writer.Write(sqlElements.Count); // write the size because reading a list does not have EOS
            // Each element is written as its tag name followed by its own data. On reading, the
            // tag selects the factory in TagsToUndoSQLElements.
            sqlElements.Apply(element => {
                writer.Write(element.TagName);
                element.Serialize(writer);
            });
        }

        protected override void InnerLoadParent(AbstractObject parent, bool isLazyLoading) {
            // The key's local part is cast to the collection index, so XML loading does not need
            // to store the property separately.
            associatedProperty = (BridaNia.Model.Implementation.CollectionIndex)Key.LocalPart;
            base.InnerLoadParent(parent, isLazyLoading);
        }

        /// <summary>
        /// Elements are created from their XML tag names and assigned straight to the field,
        /// bypassing SetElements. SetOwner is not called here, and the indexes stay unbuilt until
        /// OnAfterLoad calls SetReferences.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            IList<SQLExpressionElement> elements = new List<SQLExpressionElement>();
            loader.LoadChildren<SQLExpressionElement>(null, () => {
                var element = CreateElementDuringLoad(loader);
                elements.Add(element);
                return element;
            });
            sqlElements = elements;
        }


        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            // Saves the elements in list order, which is the order InnerLoadChildren reads them
            // back into the list.
            saver.SaveChildren(null, sqlElements);
        }

        internal override void OnAfterLoad() {
            base.OnAfterLoad();
            // Builds both indexes from the loaded list without tracking, so loading adds no
            // referers and registers no names with the eSpace.
            SetReferences(false);
        }


        /// <param name="loader">The element deserializer.</param>
        private SQLExpressionElement CreateElementDuringLoad(IXmlDeserializer loader) {
            return SQLExpressionElement.TagsToSQLElements[loader.CurrentElementTagName](this);
        }

        /// <summary>
        /// Creates an element in an SQL expression during the EspaceUndo Redo/Undо after which its deserialized if its necessary
        /// </summary>
        private SQLExpressionElement CreateElementDuringLoad(IUndoDeserializer reader, string tagName) {
            return SQLExpressionElement.TagsToUndoSQLElements[tagName](reader, this);
        }




        /// <summary>
        /// Checks if object can be added to some particular sql expression
        /// </summary>
        /// <param name="obj">object that will be checked</param>
        /// <returns>True if object can be added or False if cant</returns>
        private Boolean ValidObject(AbstractObject obj) {
            // Rebind accepts only a query parameter whose parent is this expression's own query,
            // or any entity or entity attribute.
            if ((obj is AdvancedQueryParameter param && param.Parent == GetParent()) || (obj is AbstractEntity) || (obj is AbstractEntityAttribute)) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Change the SQLExpression
        /// </summary>
        /// <param name="elements">The SQL elements</param>
        /// <returns>Returns true if the properties was changes and false otherwise</returns>
        protected Boolean ChangeElements(IList<SQLExpressionElement> elements) {
            // Compares list instances, not contents. Passing the same list, even if it was changed
            // in place, records no undo and returns false. The undo entry is recorded before
            // SetElements(true), which drops the old elements' referers and names and adds those
            // of the new ones.
            if (sqlElements != elements) {
                Undo.Operations.CreateChangeField(this, SQLElementsGetter, SQLElementsSetter);
                SetElements(elements, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Binds the unbound elements whose name matches the target's name, ignoring case. It
        /// returns true only when such elements exist and every one of them rebinds. The set is
        /// copied to an array first, so changes to it during rebinding do not disturb the loop.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target) {

            AbstractObject targetObj = target as AbstractObject;
            if (targetObj != null) {
                if (!ValidObject(targetObj)) {
                    return false;
                }

                //find all invalid references that have the object Name
                HashSet<ReferenceElement> refElements = null;
                // Starts as true only when a non-empty set exists for the name, and is then ANDed
                // with each element's result. With 3 elements of which 2 rebind, textChanged
                // becomes true and the method returns false.
                bool unboundAllReferences = invalidReferences != null &&
                    invalidReferences.TryGetValue(((IObject) target).AsAbstractObject.Name, out refElements) &&
                    !refElements.IsEmpty();

                if (unboundAllReferences) {
                    bool textChanged = false;
                    //rebind the found references
                    foreach (ReferenceElement element in refElements.ToArray()) {
                        bool rebind = element.RebindObject(targetObj);
                        textChanged |= rebind;
                        unboundAllReferences &= rebind;
                    }

                    //if there were any changes, change the sql text
                    if (textChanged) {
                        // The update is raised once after the loop, not once per rebound element.
                        OnPropertyObjectUpdate(this);
                    }
                }
                return unboundAllReferences;
            }
            return false;
        }

        /// <summary>
        /// Flattens the bound index to one object per indexed element, so an object referred to
        /// several times appears several times (Validate applies Distinct). The cast holds because
        /// SetReference indexes an element here only when its reference is an
        /// ObjectElementReference.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                return (references == null)
                    ? Enumerable.Empty<AbstractObject>()
                    : references.Values
                       .SelectMany(elements => elements, (elements, referenceElem) => ((ObjectElementReference) referenceElem.Reference).ReferedObject);
            }
        }



        /// <summary>
        /// <para> Clears the invalidReferences and references </para>
        /// <para> If removeReferenceFromObject is true, the object will be removed from the referenceElement </para>
        /// </summary>
        /// <param name="removeReferenceFromObj">Whether to remove references from the referenced object.</param>
        private void ClearReferences(Boolean removeReferenceFromObj) {
            // Unbound names are unregistered from the eSpace whenever the dictionary exists,
            // whatever the flag. Referers are removed from bound objects, and that index is
            // dropped, only when the flag is true; otherwise the old bound index stays until
            // SetReferences replaces it.
            if (invalidReferences != null) {
                invalidReferences.Apply(pair => OwnerESpace.UnregisterNamedReference(this, pair.Key));
                invalidReferences = null;
            }

            if (references != null & removeReferenceFromObj) {
                references.Apply(pair => {
                    foreach (ReferenceElement element in pair.Value) {
                        element.GetObjectReference().RemoveReferer(this);
                    }
                });
                references = null;
            }
        }

        /// <summary>
        /// Sets the references and invalidReferences
        /// </summary>
        /// <param name="addReferenceToObj">Whether to register the unknown with the OwnerESpace, and add SQLExpression as a refencer to the known referenced objects.</param>
        private void SetReferences(Boolean addReferenceToObj) {
            // Always starts from fresh dictionaries, so earlier entries are dropped. For an
            // attribute, its parent entity element is indexed before the attribute itself. For
            // example, if the entity is known and the attribute is not, the parent element goes
            // under the entity's key and the attribute under its display name.
            references = new Dictionary<ObjectKey, HashSet<ReferenceElement>>();
            invalidReferences = new Dictionary<string, HashSet<ReferenceElement>>(StringComparer.OrdinalIgnoreCase);

            foreach (ReferenceElement referenceElement in sqlElements.OfType<ReferenceElement>()) {
                AttributeElement attrib = referenceElement as AttributeElement;
                if (attrib != null) {
                    SetReference(attrib.Parent, attrib.Parent.Reference, addReferenceToObj);
                }
                SetReference(referenceElement, referenceElement.Reference, addReferenceToObj);
            }
        }

        /// <summary>
        /// Sets the sqlElements, setting the owner to all elements, and sets all references
        /// </summary>
        /// <param name="elements">The sqlelements to set</param>
        /// <param name="addReferenceToObj">Whether to register the unknown with the OwnerESpace, and add SQLExpression as a refencer to the known referenced objects.</param>
        protected void SetElements(IList<SQLExpressionElement> elements, Boolean addReferenceToObj) {
            // Order matters: the clear must run while the indexes still describe the old elements,
            // and owners are set before SetReferences indexes the new list.
            ClearReferences(addReferenceToObj);

            sqlElements = elements;

            elements.Apply(element => element.SetOwner(this));

            SetReferences(addReferenceToObj);
        }

        /// <summary>
        /// Changes the reference of a reference element.
        /// </summary>
        /// <param name="element">REference element whose reference to change.</param>
        /// <param name="oldReference">Old reference</param>
        /// <param name="newReference">new reference</param>
        /// <param name="trackChanges">bool setting if the changes are to be tracked</param>
        internal void ChangeReference(ReferenceElement element, ExpressionElementReference oldReference, ExpressionElementReference newReference, bool trackChanges) {
            // Moves the element from the index of its old reference to the index of its new one.
            // If the old reference is neither an object reference nor an InvalidElementReference,
            // nothing is removed before the new entry is added.
            AbstractObject oldobj = GetReferedObject(oldReference);

            if (oldobj != null) {
                DebugExtensions.AndCheckResult(references[oldobj.Key].Remove(element));
            } else if (oldReference is InvalidElementReference) {
                string referencename = oldReference.DisplayValue;
                HashSet<ReferenceElement> oldelements = invalidReferences[referencename];
                DebugExtensions.AndCheckResult(oldelements.Remove(element));
                // With tracking on, the name is unregistered from the eSpace once no other element
                // of this expression still uses it.
                if (trackChanges) {
                    HashSet<ReferenceElement> elements = null;
                    bool unboundAllReferences = invalidReferences != null &&
                        invalidReferences.TryGetValue(referencename, out elements) &&
                        !elements.IsEmpty(); 
                    if (!unboundAllReferences) {
                        OwnerESpace.UnregisterNamedReference(this, referencename);
                    }
                }

                // An emptied name set is removed, and an emptied dictionary is set back to null,
                // the same state ClearReferences leaves.
                if (oldelements.IsEmpty()) {
                    invalidReferences.Remove(referencename);
                    if (invalidReferences.IsEmpty()) {
                        invalidReferences = null;
                    }
                }
            }

            // The new reference is indexed first, and only afterwards, with tracking on, is this
            // expression removed as a referer of the old object.
            SetReference(element, newReference, trackChanges);
            if (oldobj != null) {
                if (trackChanges) {
                    oldobj.RemoveReferer(this);
                }
            }

            // The verify cache is invalidated only when the expression is currently valid.
            if (IsValid) {
                InvalidateSelfVerifyCache();
            }
        }

        /// <summary>
        /// Sets a reference of a reference element.
        /// </summary>
        /// <param name="element">Reference Element</param>
        /// <param name="reference">Reference to set</param>
        /// <param name="trackChanges">Whether to register the unknown with the OwnerESpace, and add SQLExpression as a refencer to the known referenced objects.</param>
        internal void SetReference(ReferenceElement element, ExpressionElementReference reference, bool trackChanges) {
            // Known objects go into the bound index, and with tracking on this expression is added
            // as their referer once per call, so once per element. Unknown references go into the
            // unbound index under their DisplayValue. Both dictionaries are created on demand
            // because ChangeReference or ClearReferences may have set them to null.
            AbstractObject obj = GetReferedObject(reference);

            if (obj != null) { //Object known
                if (references == null) {
                    references = new Dictionary<ObjectKey, HashSet<ReferenceElement>>();
                }
                ObjectKey key = obj.Key;
                HashSet<ReferenceElement> elements;
                if (!references.TryGetValue(key, out elements)) {
                    elements = new HashSet<ReferenceElement> { element };
                    references.Add(key, elements);
                } else {
                    elements.Add(element);
                }
                if (trackChanges) {
                    obj.AddReferer(this);
                }

            } else { //Object not known
                if (invalidReferences == null) {
                    invalidReferences = new Dictionary<string, HashSet<ReferenceElement>>(StringComparer.OrdinalIgnoreCase);
                }
                string referencename = reference.DisplayValue;
                HashSet<ReferenceElement> elements;
                bool alreadyRegistered = false;
                // Only the first element with a given name, ignoring case, triggers registration
                // with the eSpace, so each name is registered once per expression.
                if (!invalidReferences.TryGetValue(referencename, out elements)) {
                    elements = new HashSet<ReferenceElement> { element };
                    invalidReferences.Add(referencename, elements);
                } else {
                    alreadyRegistered = true;
                    elements.Add(element);
                }
                if (trackChanges && !alreadyRegistered) {
                    OwnerESpace.RegisterNamedReference(this, referencename);
                }
            }

            // With tracking on, the property update is raised after every single reference is set,
            // bound or not.
            if (trackChanges) {
                OnPropertyObjectUpdate(this);
            }
        }


        /// <summary>
        /// Gets the object 
        /// </summary>
        /// <param name="reference">The reference to get the object</param>
        /// <returns>Returns the object if is an object element reference otherwise returns null</returns>
        private AbstractObject GetReferedObject(ExpressionElementReference reference) {
            // Any reference that is not an ObjectElementReference, including
            // InvalidElementReference, gives null here, which SetReference and ChangeReference
            // treat as unbound.
            ObjectElementReference objRef = reference as ObjectElementReference;
            return (objRef == null) ? null : objRef.ReferedObject;
        }

        /// <summary>
        /// Returns the dictionary's live key collection. For names differing only in case, the key
        /// keeps the casing that was added first.
        /// </summary>
        public IEnumerable<String> UnboundReferencesNames {
            get {
                if (invalidReferences != null) {
                    IEnumerable<String> unboundReferences = invalidReferences.Keys;
                    return unboundReferences;
                }
                return Enumerable.Empty<String>();
            }
        }

        /// <summary>
        /// Gets  associated property of the sql expression if the parent resource type contains it.
        /// </summary>
        public SQLExpressionPropertyDescriptor AssociatedProperty {
            get {
                // Looks the descriptor up on the query by the collection index's string form.
                return (SQLExpressionPropertyDescriptor) Parent.GetPropertyByName(associatedProperty.ToString());
            }
        }

        /// <summary>
        /// Gets  associated property of the sql expression if the parent resource type contains it.
        /// </summary>
        IPropertyModelObjectPropertyDescriptor IPropertyObject.AssociatedProperty {
            get {
                return AssociatedProperty;
            }
        }

        internal void NormalizeNewLines() {
            if (sqlElements != null) {
                sqlElements.Apply(element => element.NormalizeNewLines());
            }
        }

        /// <summary>
        /// Returns an empty string when there are no elements. Offsets computed by GetStartPosition
        /// and GetReferedObjectLocations match this concatenation exactly.
        /// </summary>
        public String GetText() {
            if (sqlElements == null || sqlElements.IsEmpty())
                return String.Empty;

            StringBuilder buffer = new StringBuilder();
            SQLElements.Apply(element => buffer.Append(element.Text));

            return buffer.ToString();
        }

        public sealed override string DisplayName {
            get {
                return GetText();
            }
        }

        /// <summary>
        /// The plain replacement updates references but reparses the text only when the feature
        /// flag applies (see the private overload).
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            ReplaceReferences(previousObject, newObject, false);
        }

        /// <summary>
        /// Replaces the references, trying to preserve Reference Element text alias.
        /// </summary>
        /// <param name="previousObject">The object being replaced.</param>
        /// <param name="newObject">The new object.</param>
        public void ReplaceReferencesForFindAndReplace(AbstractObject previousObject, AbstractObject newObject) {
            ReplaceReferences(previousObject, newObject, true);
        }

        /// <summary>
        /// Requires both objects to belong to the same eSpace. Each element bound to previousObject
        /// gets an InvalidElementReference named after its own ReferenceName when newObject is
        /// null, or a reference to newObject otherwise. The set is copied to an array first, so
        /// changes to it during reassignment do not disturb the loop.
        /// </summary>
        private void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject, bool doingFindAndReplace) {
            if (newObject != null) {
                previousObject.OwnerESpace.MustBe(newObject.OwnerESpace);
            }
            if (references.TryGetValue(previousObject.Key, out HashSet<ReferenceElement> hashElements) && !hashElements.IsEmpty()) {
                if (newObject == null) {
                    hashElements.ToArray().Apply(element => { element.Reference = new InvalidElementReference(element.ReferenceName); });
                } else {
                    hashElements.ToArray().Apply(element => { element.Reference = new ObjectElementReference(newObject, false); });
                }
                // Reparses the expression's own text into the query when doing find-and-replace,
                // or when the feature is on and the old and new objects are of different kinds.
                // For example, an entity replaced by an object of another kind gets its SQL
                // rebuilt.
                if (doingFindAndReplace || (FeaturesProvider.Values.ProtectSQLExpressionReplaceReferences &&
                                            newObject != null && previousObject != null && newObject?.AbstractObjectKind != previousObject?.AbstractObjectKind)) {
                    SetSQLExpression(Parent, AssociatedProperty, GetText());
                }
            }
        }


        public override string ToString() {
            // The null-conditional leaves the bracketed part empty when no descriptor is found.
            return GetText() + " [" + AssociatedProperty?.ToString() + "]";
        }

        public AdvancedQuery OwnerQuery {
            get {
                return (AdvancedQuery) GetParent();
            }
        }

        /// <summary>
        /// Checks the query's SQL text, or an empty string when the query has none, with string
        /// literals and comments blanked. It then reports reserved table prefixes, badly placed
        /// inline parameters, restricted entities, a mix of database connections, and each unbound
        /// reference.
        /// </summary>
        internal virtual void Validate(Action<VerifyMessage> addMessage) {
            InitRegExps();

            string buffer = OwnerQuery.SQL == null ? null : OwnerQuery.SQL.GetText();
            buffer = buffer ?? String.Empty;

            String expression = buffer;

            expression = ClearStringLiteralsAndComments(expression);

            // The reported span starts at the first 'o' in the match, skipping any leading
            // character. For " ossys_" the index is 1, so the message covers offset m.Index+1 with
            // length 6 and the text "ossys_".
            foreach (Match m in ReservedPrefixRegex.Matches(expression)) {
                int idx = m.Value.IndexOfIgnoreCase("o");
                addMessage(new TextualVerifyMessage(OwnerQuery, AssociatedProperty.AsPropertyDescriptor, m.Index + idx, m.Length - idx, VerifyMessageId.InvalidSQL_ReservedPrefix, m.Value.Substring(idx), OwnerQuery.Name));
            }

            HashSet<String> reportedVariables = new HashSet<string>();

            // An inline-expanded parameter placed right after a text or unbound element whose last
            // character is a letter, digit or underscore is reported as not isolated. For text
            // ending "abc" followed by the parameter, the 'c' triggers the message, and each
            // parameter text is reported once.
            for (int i = 0; i < sqlElements.Count; i++) {
                ParameterElement paramElement = sqlElements[i] as ParameterElement;
                if (paramElement != null) {
                    AdvancedQueryParameter param = paramElement.Reference.AsLCSAtom.Value as AdvancedQueryParameter;
                    if (param != null && param.ExpandInline) {
                        if ((i > 0) &&
                            ((sqlElements[i - 1] is TextElement) || (sqlElements[i - 1] is UnboundElement))) {
                            int pos = sqlElements[i - 1].Text.Length - 1;
                            if (Regex.IsMatch(sqlElements[i - 1].Text[pos].ToString(), @"[a-z|0-9|_]", RegexOptions.IgnoreCase) &&
                            !reportedVariables.Contains(paramElement.Text)) {
                                reportedVariables.Add(paramElement.Text);
                                addMessage(new VerifyMessage(OwnerQuery, AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.InvalidSQL_NotIsolatedParameter, sqlElements[i].Text, OwnerQuery.Name));
                            }
                        }
                    }
                }
            }

            // A reference entity with a non-empty logical database counts as external, and every
            // other entity counts as local. When both groups are present one error is raised,
            // listing the external names sorted by key and joined with ", ".
            HashSet<AbstractEntity> referenceEntities = new HashSet<AbstractEntity>();
            HashSet<ReferenceEntity> referenceExternalEntities = new HashSet<ReferenceEntity>();

            foreach (AbstractEntity entity in ReferedObjects.OfType<AbstractEntity>().Distinct()) {
                if (entity != null && entity.IsRestrictedInQueries) {
                    addMessage(new VerifyMessage(OwnerQuery, AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.InvalidRestrictedEntityInSQL, entity.Name));
                }
                if (entity is ReferenceEntity extEntity && !extEntity.LogicalDatabase.IsEmpty()) {
                    referenceExternalEntities.Add(extEntity);
                } else {
                    referenceEntities.Add(entity);
                }
            }

            if (referenceEntities.Any() && referenceExternalEntities.Any()) {
                addMessage(new VerifyMessage(OwnerQuery, AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.QueryEntitiesFromMixedConnectionsError, OwnerQuery.Name, referenceExternalEntities.OrderBy(ent => ent.Key).Select(ent => ent.Name)
                    .StrCat(", ")));
            }

            MatchCollection matches = queryRegex.Matches(expression);

            HashSet<String> querySqlExprCleanOfComments = new HashSet<string>();
            if (matches.Count == 0) {
                querySqlExprCleanOfComments.Add(expression); // if no queries are found then the all sql expression is a single select entity#ColumnName
            } else {
                foreach (Match match in matches) {
                    querySqlExprCleanOfComments.Add(match.Groups["Query"].Value);
                }
            }

            PropertyDescriptor queryProperty = AssociatedProperty.AsPropertyDescriptor;
            // Each unbound element is reported at its offset in this expression's own element
            // list, with its text length as the span.
            foreach (Pair<ElementKinds, ReferenceElement> pair in CheckUnknownObjects()) {
                TextualVerifyMessage msg = null;
                ReferenceElement unknownElement = pair.Second;
                int startPosition = GetStartPosition(sqlElements ,unknownElement);
                int length = unknownElement.Text.Length;
                switch (pair.First) {
                    case ElementKinds.ParameterKind:
                        msg = new TextualVerifyMessage(OwnerQuery, queryProperty, startPosition, length, VerifyMessageId.InvalidSQL_UnknownParam, pair.Second.ReferenceName, OwnerQuery.Name);
                        break;

                    case ElementKinds.EntityKind:
                        msg = CreateUnknownEntityMessage(pair.Second.ReferenceName, startPosition, length);
                        break;

                    // When the parent entity is bound, the attribute is reported as unknown, with
                    // a separate message when its name is Tenant_Id (ignoring case). When the
                    // parent is unbound, the parent entity is reported instead, using the
                    // attribute element's span.
                    case ElementKinds.AttributeKind:
                        AttributeElement attribute = (AttributeElement) pair.Second;
                        if (attribute.Parent.IsValidReference) {
                            if (attribute.ReferenceName.EqualsIgnoreCase("Tenant_Id")) {
                                msg = new TextualVerifyMessage(OwnerQuery, queryProperty, startPosition, length,VerifyMessageId.SQL_TenantId_wo_show_tenant_id, pair.Second.ReferenceName, attribute.Parent.ReferenceName, OwnerQuery.Name);
                            } else {
                                msg = new TextualVerifyMessage(OwnerQuery, queryProperty, startPosition, length, VerifyMessageId.InvalidSQL_UnknownAttribute, pair.Second.ReferenceName, attribute.Parent.ReferenceName, OwnerQuery.Name);
                            }
                        } else {
                            msg = CreateUnknownEntityMessage(attribute.Parent.ReferenceName, startPosition, length);
                        }
                        break;

                    default:
                        // Reached by any element kind other than parameter, entity or attribute.
                        throw new InvalidOperationException("There's a case missing in this switch: " + pair.First);
                }
                addMessage(msg);
            }

        }

        /// <summary>
        /// A name that resolves to a client entity gets the client-entity message. A name that does
        /// not resolve, or resolves to another entity, gets the unknown-entity message.
        /// </summary>
        private TextualVerifyMessage CreateUnknownEntityMessage(String entityName, int startPosition, int length) {
            VerifyMessageId messageId;
            AbstractEntity ent = Parent.GetEntity(entityName, false);
            if (ent != null && ent.IsClientEntity) {
                messageId = VerifyMessageId.InvalidSQL_ClientEntity;
            } else {
                messageId = VerifyMessageId.InvalidSQL_UnknownEntity;
            }
            return new TextualVerifyMessage(OwnerQuery, AssociatedProperty.AsPropertyDescriptor, startPosition, length, messageId, entityName, OwnerQuery.Name);
        }

        /// <summary>
        /// Collects each reference element whose reference is not valid, paired with its kind, in
        /// list order.
        /// </summary>
        private IList< Pair<ElementKinds, ReferenceElement> > CheckUnknownObjects() {
            List<Pair<ElementKinds, ReferenceElement>> knownEntities = new List<Pair<ElementKinds, ReferenceElement>>();
            foreach (SQLExpressionElement curElement in sqlElements) {
                ReferenceElement refElement = curElement as ReferenceElement;
                if (refElement != null && !refElement.IsValidReference) {
                    knownEntities.Add(new Pair<ElementKinds, ReferenceElement>(curElement.Kind, refElement));
                }
            }
            return knownEntities;
        }
        /// <summary>
        /// Adds up the text lengths of the elements before the matching one, comparing with ==.
        /// With texts "select " (7 characters) and then the target, the result is 7. Throws
        /// InvalidOperationException when the element is not in the sequence.
        /// </summary>
        protected static int GetStartPosition(IEnumerable<SQLExpressionElement> elements , SQLExpressionElement elementToFind) {
            int result = 0;

            foreach (SQLExpressionElement element in elements) {
                if (element == elementToFind) {
                    return result;
                }
                result += element.Text.Length;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Takes over the other expression's content, remapping its references with the mapper.
        /// </summary>
        protected abstract void MergeWith(AbstractSQLExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper);

        void IPropertyObject.MergeWith(IPropertyObject other, Func<IReferer, AbstractObject, AbstractObject> mapper) {
            MergeWith((AbstractSQLExpression) other, mapper);
        }

        /// <summary>
        /// Empty text deletes the query's current SQL expression. Otherwise the text is normalized
        /// and parsed. On success, an existing ParsedSQLExpression is updated in place and any
        /// other expression is deleted and replaced. On failure, the same applies with
        /// NotFullyParsedSQLExpression and the error position. The new expression is built with the
        /// query as its parent, and the result is not kept here.
        /// </summary>
        public static void SetSQLExpression(AdvancedQuery query, SQLExpressionPropertyDescriptor associatedProperty, String newText) {
            try {
                if (StringUtils.IsEmpty(newText)) {
                    query.SQL?.Delete();
                    return;
                }

                newText = StringUtils.FixEmptyStringAndNormalizeNewLines(newText);
                SQLParser.ParseResult parseResult = SQLParser.SQLParse(query, newText);

                if (parseResult.ParseSuccessful) {
                    IList<SQLExpressionElement> elements = parseResult.CreateParsedSQLList(newText, query);
                    if (query.SQL is ParsedSQLExpression parsedSQL) {
                        parsedSQL.ChangeElements(elements, parseResult.ContainsStar, parseResult.FromElementIndex);
                    } else {
                        query.SQL?.Delete();
                        new ParsedSQLExpression(query, associatedProperty, elements, parseResult.ContainsStar, parseResult.FromElementIndex);
                    }
                } else {
                    NotFullyParsedSQLExpression unparsedParsedSQL = query.SQL as NotFullyParsedSQLExpression;
                    if (unparsedParsedSQL != null) {
                        unparsedParsedSQL.ChangeTextAndError(newText, parseResult.Element, parseResult.StartElementIndex);
                    } else {
                        query.SQL?.Delete();
                        new NotFullyParsedSQLExpression(query, associatedProperty, newText, parseResult.Element, parseResult.StartElementIndex);
                    }
                }
            } finally {
                // Runs in finally, so user state is updated even after the empty-text early return
                // or an exception.
                UpdateUserState(query, associatedProperty);
            }
        }

        private static void UpdateUserState(AbstractQuery query, SQLExpressionPropertyDescriptor prop) {
            // Skipped while the query is loading or importing, and for an eSpace that is not
            // registered.
            if (query.IsLoadingOrImporting || ESpaceInstances.IsUnregisteredESpace(query.OwnerESpace)) {
                return;
            }

            // Only properties whose metadata marks them as user state are pushed to the runtime,
            // as the descriptor's string form of the current value.
            PropertyMetadata metadata = prop.MetadataGetter(query);
            if (metadata.IsUserState) {
                Runtime.Instance.SetUserState(
                    query,
                    metadata.Name,
                    prop.GetStringRepresentation(query, prop.GetValue(query), false));
            }
        }

        /// <summary>
        /// The subclass is chosen from the runtime type of newExpression. Its content is merged
        /// into the query's expression through a mapper that ignores the referer and maps only the
        /// foreign object.
        /// </summary>
        public static void SetSQLExpression(AdvancedQuery query, SQLExpressionPropertyDescriptor associatedProperty, AbstractSQLExpression newExpression, Func<AbstractObject, AbstractObject> mapper) {
            if (newExpression is ParsedSQLExpression) {
                SetSQLExpressionToValue(query, associatedProperty, newExpression,
                    expr => expr.MergeWith(newExpression, (referer, foreignObject) => mapper(foreignObject)),
                    (obj, prop) => new ParsedSQLExpression(obj, prop));
            } else {
                SetSQLExpressionToValue(query, associatedProperty, newExpression,
                    expr => expr.MergeWith(newExpression, (referer, foreignObject) => mapper(foreignObject)),
                    (obj, prop) => new NotFullyParsedSQLExpression(obj, prop));
            }
            UpdateUserState(query, associatedProperty);
        }

        /// <summary>
        /// Adapts the typed setter and constructor to the general overload by casting, and passes
        /// ParsedSQLExpression as the required type.
        /// </summary>
        private static void SetSQLExpressionToValue(AdvancedQuery query, SQLExpressionPropertyDescriptor associatedProperty, Object value, Action<ParsedSQLExpression> valueSetterOnExpression, Func<AbstractObject, SQLExpressionPropertyDescriptor, ParsedSQLExpression> expressionTypeConstructor) {
            SetSQLExpressionToValue(query, associatedProperty, value,
                expr => valueSetterOnExpression((ParsedSQLExpression) expr),
                (obj, prop) => expressionTypeConstructor(obj, prop),
                typeof(ParsedSQLExpression));
        }


        /// <summary>
        /// Sets the query sql expression if the values, FirstSeen SQLExpressionType and LastSeed SQLExpressionType both extend not fully parsed sql expression.
        /// </summary>
        private static void SetSQLExpressionToValue(AdvancedQuery query, SQLExpressionPropertyDescriptor associatedProperty, Object value, Action<NotFullyParsedSQLExpression> valueSetterOnExpression, Func<AbstractObject, SQLExpressionPropertyDescriptor, NotFullyParsedSQLExpression> expressionTypeConstructor) {
            // Same adaptation for NotFullyParsedSQLExpression.
            SetSQLExpressionToValue(query, associatedProperty, value,
                 expr => valueSetterOnExpression((NotFullyParsedSQLExpression) expr),
                 (obj, prop) => expressionTypeConstructor(obj, prop),
                 typeof(NotFullyParsedSQLExpression));
        }

        /// <summary>
        /// Runs under the query's write lock, which is released in finally, also on the early
        /// return. If the current value is the same instance as value, nothing happens. A null
        /// value deletes the current expression. Otherwise a compatible expression is obtained and
        /// the setter, a MergeWith call from the public overload, fills it.
        /// </summary>
        private static void SetSQLExpressionToValue(AdvancedQuery query, SQLExpressionPropertyDescriptor associatedProperty, Object value, Action<AbstractSQLExpression> valueSetterOnExpression, Func<AbstractObject, SQLExpressionPropertyDescriptor, AbstractSQLExpression> expressionTypeConstructor, Type sqlExpressionType) {
            query.EnterWriteLock();
            try {
                AbstractSQLExpression curSQLExpressionValue = (AbstractSQLExpression) associatedProperty.AsPropertyDescriptor.GetValue(query);
                if (curSQLExpressionValue == value) {
                    return;
                }

                if (value != null) {
                    AbstractSQLExpression propValue = GetPropertyInExpressionType(curSQLExpressionValue, () => expressionTypeConstructor(query, associatedProperty), sqlExpressionType);
                    valueSetterOnExpression(propValue);
                } else {
                    curSQLExpressionValue?.Delete();
                }

            } finally {
                query.ExitWriteLock();
            }

        }

        /// <summary>
        /// Reuses the old expression when its runtime type is the requested type or derives from
        /// it. Otherwise the old one is deleted before a new one is constructed, and when there was
        /// no old one a new one is simply constructed.
        /// </summary>
        private static AbstractSQLExpression GetPropertyInExpressionType(AbstractSQLExpression oldExpressionValue, Func<AbstractSQLExpression> expressionTypeConstructor, Type expressionType) {

            if (oldExpressionValue == null) {
                return expressionTypeConstructor();
            }

            if (expressionType.IsAssignableFrom(oldExpressionValue.GetType())) {
                return oldExpressionValue;
            }

            oldExpressionValue.Delete();
            return expressionTypeConstructor();

        }

        #region SQLExpression2Element

        /// <summary>
        /// Also checks an attribute's parent entity element, which is reached only through its
        /// attribute and not as a separate list item. Returns the first match, or null.
        /// </summary>
        internal SQLExpressionElement GetElement(ElementIdentifier id) {
            foreach (SQLExpressionElement currElement in SQLElements) {
                if (currElement.GetObjectId() == id) {
                    return currElement;
                }
                AttributeElement attrElement = currElement as AttributeElement;
                if (attrElement != null && attrElement.Parent.GetObjectId() == id) {
                    return attrElement.Parent;
                }
            }
            return null;
        }

        public AdvancedQuery Parent {
            get {
                return (AdvancedQuery) GetParent();
            }
        }

        public override void CleanupReferences(AbstractObject previousObject) {
            // Always throws, so this cleanup path must not be reached for SQL expressions.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Alocates an <see cref="AbstractSQLExpressionLCSAtomSequence"/> for the sql expression
        /// </summary>
        public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel) {
            return InnerGetAtoms(detailLevel);
        }

        private IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel) {
            // Builds a new atom sequence over the current element list on every call.
            return new AbstractSQLExpressionLCSAtomSequence(sqlElements).GetAtoms(detailLevel);
        }

        /// <summary>
        /// Applies only to imported or merged objects. It first rebuilds the indexes (tracking only
        /// for merges), then tries to bind every unbound name. Entities are looked up once per name
        /// and the result, including null, is cached in knownEntities. The unbound names are copied
        /// to an array because binding changes the dictionary.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // Since Refresh is also used internally in efficient merge and those merges can create unbounded references which cause problems in this function during the "rebinding assert"
            // and since this merge relies on the ref element text to create new ExtendedSQLs and thing work out, the references need to contain a valid ref
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                // unset references 
                SetElements(sqlElements, reason == RefreshReason.MergedObject);

                // rebind all elements
                IDictionary<string, AbstractEntity> knownEntities = new Dictionary<string, AbstractEntity>();
                string[] unboundNames = invalidReferences.Keys.ToArray();
                foreach (string name in unboundNames) {
                    bool found = false; //when importing if we are unable to resolve an entity, we don't report an error, but it will break on attribute resolution if its in more than one place
                    foreach (ReferenceElement elem in invalidReferences[name].OfType<ReferenceElement>().ToArray()) {
                        AttributeElement attrib = elem as AttributeElement;
                        if (attrib != null) {
                            // The unbound name is the attribute's parent entity, so the parent
                            // element is bound to the entity when one is found.
                            if (name == attrib.Parent.ReferenceName) {
                                if (!knownEntities.ContainsKey(name)) {
                                    knownEntities.Add(name, Parent.GetEntity(name, true));
                                }
                                AbstractEntity ent = knownEntities[name];
                                if (ent != null) {
                                    attrib.Parent.Reference = new ObjectElementReference(ent, false);
                                }
                            } else {
                                // Here the attribute itself is unbound, so it is looked up by
                                // name, ignoring case, on its parent's entity.
                                string entName = attrib.Parent.ReferenceName;
                                if (!knownEntities.ContainsKey(entName)) {
                                    knownEntities.Add(entName, Parent.GetEntity(entName, true));
                                }
                                AbstractEntity ent = knownEntities[entName];
                                if (ent != null) {
                                    AbstractEntityAttribute myAttribute = ent.EntityAttributes.FirstOrDefault(attrib => StringComparer.OrdinalIgnoreCase.Equals(name, attrib.Name));
                                    if (myAttribute != null) {
                                        attrib.Reference = new ObjectElementReference(myAttribute, false);
                                    }
                                }
                            }
                        } else if (elem is EntityElement) {
                            if (!knownEntities.ContainsKey(name)) {
                                knownEntities.Add(name, Parent.GetEntity(name, true));
                            }
                            AbstractEntity ent = knownEntities[name];
                            if (ent != null) {
                                elem.Reference = new ObjectElementReference(ent, false);
                            }
                        }
                        // For imports only, a name that still has an invalid element after these
                        // attempts is registered with the eSpace once at the end.
                        if (elem.Reference is InvalidElementReference && reason == RefreshReason.ImportedObject) {
                            found = true;
                        }
                    }

                    if (found) {
                        OwnerESpace.RegisterNamedReference(this, name);
                    }
                }
            }
        }


        #endregion

        /// <summary>
        /// Replaces comment matches with a single space and removes every doubled quote, then
        /// blanks each complete single-quoted string with spaces of the same length. For example,
        /// 'x''y' becomes 'xy' and then four spaces. A quote without a closing quote is left as is.
        /// A space is appended before the scan and removed at the end.
        /// </summary>
        private static string ClearStringLiteralsAndComments(string expression) {
            expression = ParsedSQLExpression.GetSQLCommentRegex().Replace(expression, " ");
            expression = expression.Replace("''", null) + " ";
            for (int i = 0; i < expression.Length; i++) {
                char c = expression[i];

                string stringPattern = null;

                //match strings
                if (c == '\'') {
                    stringPattern = "'";
                }

                if (stringPattern != null) {
                    int endIndex = expression.IndexOf(stringPattern, i + 1);

                    //Only consider match if the end quote is found
                    if (endIndex > -1) {
                        endIndex = endIndex + 1;
                        expression = expression.Substring(0, i) + new string(' ', endIndex - i) + expression.Substring(endIndex);
                        // Moves the scan to the character after the closing quote; the loop's
                        // increment then moves one further.
                        i = endIndex;
                    }
                }
            }

            return StringUtils.Left(expression, expression.Length - 1);
        }

        public String GetTextWithoutStringLiteralsAndComments() {
            return ClearStringLiteralsAndComments(GetText());
        }

        /// <summary>
        /// Yields the spans where obj appears. For an attribute, a match on its parent entity
        /// covers the parent text at the element's start. A match on the attribute starts after the
        /// parent text plus one character: with a parent text of 10 characters and an element text
        /// of 15, the span starts at offset+11 with length 4.
        /// </summary>
        public IEnumerable<TextSelection> GetReferedObjectLocations(AbstractObject obj) {
            foreach (ReferenceElement element in sqlElements.OfType<ReferenceElement>()) {
                AttributeElement attribute = element as AttributeElement;
                if (attribute != null) {
                    if (attribute.Parent.GetObjectReference() == obj) {
                        yield return new TextSelection(GetStartPosition(sqlElements, element), attribute.Parent.Text.Length);
                    } else if (attribute.GetObjectReference() == obj) {
                        yield return new TextSelection(GetStartPosition(sqlElements, element) + attribute.Parent.Text.Length + 1, element.Text.Length - attribute.Parent.Text.Length - 1);
                    }
                } else if (element.GetObjectReference() == obj) {
                    // For an entity element the span is the reference name's length plus 2, so a
                    // name of 8 characters gives a span of 10.
                    int length = element is EntityElement ? (((EntityElement) element).ReferenceName.Length + 2) : element.Text.Length;
                    yield return new TextSelection(GetStartPosition(sqlElements, element), length);
                }
            }
        }

        /// <summary>
        /// Adds no entries beyond those of the base scope cache.
        /// </summary>
        protected class AbstractSQLExpressionScopeCache : AbstractObjectScopeCache {
            new private AbstractSQLExpression Owner {
                get {
                    return (AbstractSQLExpression) owner;
                }
            }
            public AbstractSQLExpressionScopeCache(AbstractSQLExpression owner) : base(owner) { }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Exposes its owner as an AbstractSQLExpression and adds nothing else to the base entry.
        /// </summary>
        protected class AbstractSQLExpressionScopeEntry : AbstractObjectScopeEntry {
            new private AbstractSQLExpression Owner {
                get {
                    return (AbstractSQLExpression) OwnerObject;
                }
            }
            public AbstractSQLExpressionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSQLExpression owner) : base(parent, context, owner) { }

        }
    }
}
