/*
 * Gives a model object a usable, unique name and holds the shared helpers the rest of the model
 * relies on. NameClash cleans up a requested name, fills in a default when it is empty, and trims
 * it to the kind's length limit. It then adds or bumps a numeric suffix until no sibling name
 * collides, ignoring case. Other members map reference objects to local ones by key, rebind
 * literal text resources around an edit, and follow replacement chains of zombie objects. Several
 * containment flags and the path to the root are worked out on first read and kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Internal.Db;
using ServiceStudio.Common.Observability;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model {
    public abstract partial class AbstractObject : BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICustomCommandTarget, IComparable, IRecordable, ILoggable, IObjectWithProxyForTelemetry, IObjectCommandTarget, IModelObject {
        /// <summary>
        /// Holds -1 until ReferenceElementDepth first computes it, and the computed depth after
        /// that.
        /// </summary>
        private int referenceElementDepth = -1;
        /// <summary>
        /// Each of these nullable flags stays null until its property is first read, and then holds
        /// the cached answer.
        /// </summary>
        private bool? isInsideSimpleQuery;
        private bool? isInsideDataSet;
        private bool? isInsideParentWithSkipValidation;
        private bool? isInsideClientSide;
        /// <summary>
        /// The object that took this zombie's place. SetReplacement sets it at most once, and
        /// TryGetReplacement follows it.
        /// </summary>
        private AbstractObject replacement;
        /// <summary>
        /// Returns the name to store for obj. The order is: skip all checks while loading, fix the
        /// characters, supply a default when empty, apply file-name rules for resources, trim to
        /// NameLimit, and rename any hidden reference twin. Last, it appends or increments a suffix
        /// until the name is unique among the sibling names.
        /// </summary>
        public static string NameClash(AbstractObject obj, string name) {
            // Loaded or imported names are kept exactly as given, with no fixing, trimming or
            // clash checks.
            if (obj.IsLoadingOrImporting) {
                return name;
            }

            // When clashing is skipped, only an empty name is replaced: by null if the name is
            // optional, otherwise by the kind's default name. Any other name comes back untouched,
            // without even FixName.
            if (obj.SkipNameClashing) {
                if (name.IsEmpty()) {
                    if (obj.NameIsOptional()) {
                        return null;
                    }
                    return obj.AbstractObjectKind.GetDefaultName(obj);
                }


                return name;
            }

            name = StringUtils.FixName(name, obj.AbstractObjectKind.HasExtendedName);

            // An empty fixed name becomes the default name plus separator plus "1", so "Action"
            // becomes "Action1", or "My Action 1" for extended names. An ESpace gets the bare
            // default, and optional names become null.
            if (name.IsEmpty()) {
                if (obj.NameIsOptional()) {
                    return null;
                }
                name = StringUtils.FixName(obj.AbstractObjectKind.GetDefaultName(obj), obj.AbstractObjectKind.HasExtendedName);
                if (!(obj is ESpace)) {
                    name += obj.NameclashSuffixSeparator + "1";
                }
            }


            if (obj is Resource) {
                name = StringUtils.FixFileName(name);
            }

            // For extended-name objects referenced in scope, the name is prefixed with the kind's
            // DefaultName if the strict FixName(…, false) form would be empty. This keeps the
            // identifier form non-empty.
            if (obj.AbstractObjectKind.HasExtendedName && obj is IReferedInScope && StringUtils.FixName(name, false).IsEmpty()) {
                name = obj.AbstractObjectKind.DefaultName + name;
            }

            // Trimming here guarantees that the suffix loop below starts with a name no longer
            // than NameLimit.
            if (name.Length > obj.AbstractObjectKind.NameLimit) {
                name = StringUtils.Left(name, obj.AbstractObjectKind.NameLimit);
            }

            // The hidden reference is renamed by appending "_" and its parent's name, with
            // "(System)" turned into "System". For example, "Users" under "(System)" becomes
            // "Users_System". This happens before the sibling names are gathered below.
            if (obj is Entity) {
                // Entity is a special case, because reference entities can clash with original entities
                // and we want to preserve that entity name to avoid inducing a breaking change
                var hiddenClashingReferenceEntity = obj.OwnerESpace.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(ent => ent.Hidden
                                                                                                                                   && (name.EqualsIgnoreCase(ent.Name)));
                if (hiddenClashingReferenceEntity != null // has clashing entity and,
                    && hiddenClashingReferenceEntity.OriginalKey != ObjectKey.Dummy) { // we are not restoring the whole eSpace, so it is clashing with an existing entity
                    hiddenClashingReferenceEntity.SetName(hiddenClashingReferenceEntity.Name + "_" + hiddenClashingReferenceEntity.Parent.Name.Replace("(System)", "System"));
                }
            }
            
            // Same rule as for entities, applied to hidden reference web flows in the owning
            // eSpace.
            if (obj is WebFlow) {
                // Webflow is a special case, because reference webflows can clash with original weblows
                // and we want to preserve that webflow name to avoid inducing a breaking change
                var hiddenClashingReferenceWebFlow = obj.OwnerESpace.GetAllChildrenOfType<ReferenceWebFlow>().FirstOrDefault(flow => flow.Hidden
                                                                                                                                   && (name.EqualsIgnoreCase(flow.Name)));
                if (hiddenClashingReferenceWebFlow != null // has clashing webflow and,
                    && hiddenClashingReferenceWebFlow.OriginalKey != ObjectKey.Dummy) { // we are not restoring the whole eSpace, so it is clashing with an existing webflow
                    hiddenClashingReferenceWebFlow.SetName(hiddenClashingReferenceWebFlow.Name + "_" + hiddenClashingReferenceWebFlow.Parent.Name.Replace("(System)", "System"));
                }
            }

            // Same rule as for entities, applied to hidden reference images in the owning eSpace.
            if (obj is Image) {
                // Image is a special case, because reference images can clash with original images
                // and we want to preserve that image name to avoid inducing a breaking change
                var hiddenClashingReferenceImage = obj.OwnerESpace.GetAllChildrenOfType<ReferenceImage>().FirstOrDefault(img => img.Hidden
                                                                                                                                   && (name.EqualsIgnoreCase(img.Name)));
                if (hiddenClashingReferenceImage != null // has clashing image and,
                    && hiddenClashingReferenceImage.OriginalKey != ObjectKey.Dummy) { // we are not restoring the whole eSpace, so it is clashing with an existing image
                    hiddenClashingReferenceImage.SetName(hiddenClashingReferenceImage.Name + "_" + hiddenClashingReferenceImage.Parent.Name.Replace("(System)", "System"));
                }
            }

            // The set ignores case, so "Order" and "order" count as a clash.
            HashSet<string> namesToNameClashAgainst;
            AbstractObject parent = obj.GetParent();
            // With no parent there are no siblings, so the set stays empty and the loop below
            // never runs.
            if (parent == null) {
                // only espace can have no parent
                obj.MustBe<ESpace>();
                namesToNameClashAgainst = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
            else {
                namesToNameClashAgainst = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // Empty sibling names are dropped, so they can never clash.
                namesToNameClashAgainst.AddRange(NameClashHandler.GetNamesToNameClashAgainstChildObj(obj, parent).Where(objName => !objName.IsEmpty()));
            }

            // For extended-name objects referenced in scope, both the sibling names and the
            // candidate are compared in FixName(…, false) form. Names that differ only in
            // characters that fixing changes therefore also clash.
            if (obj.AbstractObjectKind.HasExtendedName && obj is IReferedInScope) {
                namesToNameClashAgainst = namesToNameClashAgainst.Select(n => StringUtils.FixName(n, false)).LegacyToHashSet();
            }

            // Each pass sets idx to the index of the last character before the separator of an
            // existing numeric suffix. If there is no such suffix, idx is set to name.Length - 1.
            // With an empty separator, any trailing digits count as the suffix.
            while (namesToNameClashAgainst.Contains(
                obj.AbstractObjectKind.HasExtendedName && obj is IReferedInScope ? StringUtils.FixName(name, false) : name)) {
                int idx;
                // A name that ends with the separator itself, such as "Foo ", has an empty suffix.
                // idx points just before that separator.
                if (!(obj.NameclashSuffixSeparator).IsEmpty() && name.EndsWith(obj.NameclashSuffixSeparator)) {
                    idx = name.Length - obj.NameclashSuffixSeparator.Length - 1;
                }
                else {
                    // digitStart moves left past trailing digits. In "My Action 2", it stops at
                    // the space at index 9, and idx becomes 8.
                    int digitStart = name.Length - 1;
                    while (char.IsDigit(name[digitStart]))
                        digitStart--;
                    if (name.Substring(0, digitStart + 1).EndsWith(obj.NameclashSuffixSeparator)) {
                        idx = digitStart - obj.NameclashSuffixSeparator.Length;
                    }
                    else {
                        idx = name.Length - 1;
                    }
                }
                // When there is no suffix yet, "2" is appended after the separator. A name already
                // at NameLimit first loses separator-length + 1 characters, so with a limit of 50
                // and an empty separator, a 50-char name keeps 49 chars and gains "2".
                if (idx == name.Length - 1) {
                    // no suffix yet: if we've reached the limit, make room for the new suffix
                    if (name.Length == obj.AbstractObjectKind.NameLimit) {
                        name = StringUtils.Left(name, name.Length - obj.NameclashSuffixSeparator.Length - 1);
                    }
                    name += obj.NameclashSuffixSeparator + "2";
                }
                else {
                    decimal suffix;
                    // An empty suffix after the separator (name ended with the separator) starts
                    // numbering at 2.
                    if (idx + obj.NameclashSuffixSeparator.Length + 1 == name.Length) {
                        suffix = 2;
                    }
                    else {
                        string rightPart = name.Substring(idx + obj.NameclashSuffixSeparator.Length + 1);
                        // A parsable suffix is incremented: "Action3" becomes "Action4", and "My
                        // Action 2" becomes "My Action 3". decimal is used so that very long digit
                        // runs still parse.
                        if (decimal.TryParse(rightPart, System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out suffix)) {
                            ++suffix;
                        }
                        else {
                            // If the digit run is too long even for decimal, it is cut to the
                            // number of characters in decimal.MaxValue's text before parsing.
                            int len = decimal.MaxValue.ToString().Length;
                            rightPart = rightPart.Remove(len);
                            suffix = decimal.Parse(rightPart, Constants.IntegerFormatProvider);
                        }
                    }

                    int suffixStart = idx + 1;
                    int suffixDigitsCount = suffix.ToString().Length;
                    // charsToRemove is how far the stem must shrink so that stem, separator and
                    // new digits fit NameLimit. With limit 10, "ABCDEFGHI9" gives suffixStart 9,
                    // suffix 10, and 9 + 0 + 2 - 10 = 1. The result is "ABCDEFGH10".
                    int charsToRemove = suffixStart + obj.NameclashSuffixSeparator.Length + suffixDigitsCount - obj.AbstractObjectKind.NameLimit;
                    if (charsToRemove < 0)
                        charsToRemove = 0;
                    name = StringUtils.Left(name, suffixStart - charsToRemove) + obj.NameclashSuffixSeparator + suffix.ToString();
                }
            }

            return name;
        }

        /// <summary>
        /// A space separates the suffix for extended names ("My Action 2"); other names take digits
        /// directly ("Action2"). Subclasses may override this.
        /// </summary>
        internal virtual string NameclashSuffixSeparator {
            get {
                return AbstractObjectKind.HasExtendedName ? " " : "";
            }
        }

        /// <summary>
        /// True when Name is the kind's default name, either alone or followed by a clash suffix.
        /// See IsDefaultName.
        /// </summary>
        public virtual bool HasDefaultName() {
            return IsDefaultName(Name);
        }

        /// <summary>
        /// Matches the fixed default name exactly, or followed by the separator and an integer.
        /// With default "Action" and an empty separator, "Action" and "Action12" match but
        /// "ActionX" does not. The comparison uses StartsWith, so case matters.
        /// </summary>
        protected bool IsDefaultName(string name) {
            string objectName = StringUtils.FixName(AbstractObjectKind.GetDefaultName(this), AbstractObjectKind.HasExtendedName);
            if (name.StartsWith(objectName)) {
                if (name.Length == objectName.Length) {
                    return true;
                }
                string suffix = name.Substring(objectName.Length);
                if (suffix.StartsWith(NameclashSuffixSeparator)) {
                    int tmp;
                    if (int.TryParse(suffix.Substring(NameclashSuffixSeparator.Length), System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out tmp)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called on the local object with its reference counterpart. It adds reference→local pairs
        /// to map, recursing through visible children. Visible reference children are matched by
        /// OriginalKey against local child keys. Other reference children with local keys are
        /// matched by their LocalPart. map.Add throws if a reference object is mapped twice.
        /// </summary>
        internal void MapReferenceToNonReferenceObjects(Dictionary<AbstractObject, AbstractObject> map, AbstractObject refObj) {
            var referenceVisibleChildren = new List<IUserVisibleReferenceElement>(refObj.GetDirectChildrenOfType<IUserVisibleReferenceElement>());
            // Only children with local keys are taken here, because the second pass matches on
            // Key.LocalPart.
            var referenceNonVisibleChildren = new List<AbstractObject>(refObj.DirectChildren.Where(c => c.Key.IsLocal && !(c is IUserVisibleReferenceElement)));

            // if there is no user visible children => we can return as there is no unusual references
            if (referenceVisibleChildren.IsEmpty() && referenceNonVisibleChildren.IsEmpty()) {
                return;
            }

            Dictionary<ObjectKey, AbstractObject> localChildrenByKey = new Dictionary<ObjectKey, AbstractObject>();
            // Dictionary.Add throws if two direct children share a key, so unique child keys are
            // required.
            DirectChildren.Apply(c => localChildrenByKey.Add(c.Key, c));

            // first they are matched by orignal key since those keep throughout several generations of import process
            foreach (IUserVisibleReferenceElement refChild in referenceVisibleChildren) {
                AbstractObject localChild;
                if (localChildrenByKey.TryGetValue(refChild.OriginalKey, out localChild)) {
                    map.Add(refChild.AsAbstractObject, localChild);
                    localChild.MapReferenceToNonReferenceObjects(map, refChild.AsAbstractObject);
                }
            }

            Dictionary<LocalKeyValue, AbstractObject> localChildrenByLocalKey = new Dictionary<LocalKeyValue, AbstractObject>();
            // Only local-key children are indexed, since non-visible references are matched by
            // LocalPart alone.
            DirectChildren.Where(c => c.Key.IsLocal).Apply(c => localChildrenByLocalKey.Add(c.Key.LocalPart, c));
            foreach (var refChild in referenceNonVisibleChildren) {
                AbstractObject localChild;
                if (localChildrenByLocalKey.TryGetValue(refChild.Key.LocalPart, out localChild)) {
                    map.Add(refChild, localChild);
                }
            }
        }

        /// <summary>
        /// Adapts two model collections to the enumerable overload below.
        /// </summary>
        private static void MapReferenceToNonReferenceObjects(Dictionary<AbstractObject, AbstractObject> map, ISSCollection localCollection, ISSCollection referenceCollection) {
            MapReferenceToNonReferenceObjects(
                map,
                localCollection.AsAbstractObjectEnumerable,
                referenceCollection.AsAbstractObjectEnumerable);
        }

        private static void MapReferenceToNonReferenceObjects(Dictionary<AbstractObject, AbstractObject> map, AbstractObject localObj, AbstractObject foreignRefObj) {
            map.Add(foreignRefObj, localObj);
        }

        /// <summary>
        /// Pairs each local object with the visible reference whose OriginalKey equals its key.
        /// SingleOrDefault throws if two references carry that key.
        /// </summary>
        private static void MapReferenceToNonReferenceObjects(Dictionary<AbstractObject, AbstractObject> map, IEnumerable<AbstractObject> localCollection, IEnumerable<AbstractObject> referenceCollection) {
            var referenceChildren = new HashSet<IUserVisibleReferenceElement>(referenceCollection.OfType<IUserVisibleReferenceElement>());

            foreach (AbstractObject localObj in localCollection) {
                var reference = (from r in referenceChildren where r.OriginalKey == localObj.Key select r)
                                  .SingleOrDefault();
                if (reference != null) {
                    MapReferenceToNonReferenceObjects(map, localObj, reference.AsAbstractObject);
                    // A matched reference is removed so that a later local object cannot be paired
                    // with it again.
                    referenceChildren.Remove(reference);
                }
            }
        }

        /// <summary>
        /// Empty by default. Overrides list the properties whose changes alter the display name.
        /// </summary>
        public virtual IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
            get {
                return Enumerable.Empty<PropertyDescriptor>();
            }
        }

        #region IComparable members
        /// <summary>
        /// Both overloads defer to AbstractObjectComparer.Default. The non-generic one throws
        /// InvalidCastException for a non-AbstractObject argument.
        /// </summary>
        public int CompareTo(AbstractObject other) {
            return AbstractObjectComparer.Default.Compare(this, other);
        }

        public int CompareTo(object other) {
            return AbstractObjectComparer.Default.Compare(this, (AbstractObject)other);
        }
        #endregion

        /// <summary>
        /// True when this object is visible itself. Otherwise it is true only when it has a match
        /// and the matched counterpart is visible.
        /// </summary>
        private bool InnerIsUserVisibleInMerge {
            get {
                if (IsUserVisible) {
                    return true;
                }
                if (Match.LocalObject == null && Match.ForeignObject == null) {
                    return false; // no match
                }

                // for all other matched objects (deleted/new/modified)
                // we show the match that has a correspondent in Reference
                AbstractObject other = MatchedWith;
                if (other != null && other.IsUserVisible) {
                    return true;
                }
                return false;
            }
        }

        #region Utils

        /// <summary>
        /// The check runs only in debug mode or under an attached debugger. Otherwise any type
        /// passes silently.
        /// </summary>
        protected internal static void CheckIfTypeIsInTypesForESpaceElementSelector(Type type) {
            if (Runtime.Instance.DebugMode || Debugger.IsAttached) {
                if (!TypesForESpaceElementSelector.Contains(type)) {
                    throw new InvalidOperationException($"The provided type ({type}) cannot be used because it is not included in the ModelDefinition.TypesForESpaceElementSelector list");
                }
            }
        }
        #endregion

        #region Text Resource helpers

        /// <summary>
        /// Collects every text resource into a map by name, then removes each name that
        /// ApplyToTextResources still reports. Whatever remains is unused. Duplicate resource names
        /// would make Dictionary.Add throw.
        /// </summary>
        internal IEnumerable<TextResource> GetUnusedResources() {
            if (TextResources == null || TextResources.Resources.IsEmpty()) {
                return Enumerable.Empty<TextResource>();
            }

            Dictionary<String, TextResource> existingResources = new Dictionary<String, TextResource>();
            TextResources.Resources.Apply(r => existingResources.Add(r.Name, r));

            ApplyToTextResources((string name, TextResourceType type, string defaultLangValue) => {
                existingResources.Remove(name);
            });
            return existingResources.Values;
        }

        /// <summary>
        /// Records the literal text resources before running action, then compares them with the
        /// ones afterwards. New literal names are first rebound from lost translations. A lone new
        /// name can inherit a lone vanished resource by rename. Every resource left unused is then
        /// registered as a lost translation and removed.
        /// </summary>
        protected static void RebindLiteralTextResourcesIn(AbstractObject parent, Action action) {
            var resourcesOrderAndDefaultValues = new Dictionary<string, TextResource>();
            var oldDefaultLangValues = new Dictionary<TextResource, String>();
            parent.ApplyToTextResources((name, type, defaultValue) => {
                if (type.IsOneOf(TextResourceType.ExpressionTextLiteral, TextResourceType.JavaScriptTextLiteral)) {
                    TextResource oldResource = parent.GetTextResource(name);
                    // The name is recorded even when no resource exists yet. This means it does
                    // not count as new after the action.
                    resourcesOrderAndDefaultValues.Add(name, oldResource);
                    if (oldResource != null) {
                        oldDefaultLangValues.Add(oldResource, defaultValue);
                    }
                }
            });

            action();

            Dictionary<string, TextResource> newResourcesByName = new Dictionary<string, TextResource>();
            parent.ApplyToTextResources((name, type, defaultValue) => {
                if (type.IsOneOf(TextResourceType.ExpressionTextLiteral, TextResourceType.JavaScriptTextLiteral)) {
                    TextResource newResource = parent.GetTextResource(name);
                    newResourcesByName.Add(name, newResource);
                }
            });

            // A name is new if it has no resource after the action and was not seen before it.
            // This query is lazy and runs again in the foreach, but neither of its dictionaries
            // changes in between.
            var newResources = (from kvp in newResourcesByName where kvp.Value == null && !resourcesOrderAndDefaultValues.ContainsKey(kvp.Key) select kvp.Key);

            bool newResourcesOnlyOne = newResources.IsSingle();
            foreach (string newResourceName in newResources) {
                if (parent.OwnerESpace.RebindLostTranslation(parent, newResourceName) == null) {
                    // if we have only one new resource, try resolve them by giving it the place of the removed resource
                    if (newResourcesOnlyOne) {
                        // Candidates are old resources whose names no longer appear after the
                        // action. Renaming one of them to the new name keeps its translations.
                        TextResource resourceToRebind = oldDefaultLangValues.Keys.Where(resource => !newResourcesByName.ContainsKey(resource.Name)).FirstIfSingleOrDefault();
                        if (resourceToRebind != null) {
                            parent.ChangeTextResourceName(resourceToRebind, newResourceName);
                        }
                    }
                }
            }

            // gather all not-reused translations, register them and remove them
            foreach (var unused in parent.GetUnusedResources()) {
                String defaultValue;
                oldDefaultLangValues.TryGetValue(unused, out defaultValue);
                parent.OwnerESpace.RegisterLostTranslation(parent, unused, defaultValue);
                parent.RemoveTextResource(unused);
            }
        }
        #endregion

        /// <summary>
        /// Root-first chain from the top ancestor down to this object. It is built on the first
        /// call, since AddFirst puts each parent in front, and the same list is returned
        /// afterwards.
        /// </summary>
        private LinkedList<AbstractObject> objectsInPathCache;
        public IEnumerable<AbstractObject> GetObjectsInPath() {
            if (objectsInPathCache == null) {
                objectsInPathCache = new LinkedList<AbstractObject>();
                for (AbstractObject obj = this; obj != null; obj = obj.GetParent()) {
                    objectsInPathCache.AddFirst(obj);
                }
            }
            return objectsInPathCache;
        }

        /// <summary>
        /// Valid only on zombies. It walks through replacements that are themselves zombies and
        /// returns the first live one, or null if the chain ends without one.
        /// </summary>
        public AbstractObject TryGetReplacement() {
            IsZombie.MustBeTrue();
            if (replacement != null && replacement.IsZombie) {
                return replacement.TryGetReplacement(); // chain of replacements
            }
            return replacement;
        }

        /// <summary>
        /// The caller must pass a replacement from the same eSpace, call this only on a zombie, and
        /// call it at most once.
        /// </summary>
        internal void SetReplacement(AbstractObject replacement) {
            IsZombie.MustBeTrue();
            replacement.OwnerESpace.MustBe(OwnerESpace);
            this.replacement.MustNotBeSet();
            this.replacement = replacement;
        }

        #region Help
        public virtual Int32 HelpId { get { return (Int32)AbstractObjectKind.HelpId; } }
        public virtual Int32 PropertyHelpId { get { return (Int32)AbstractObjectKind.PropertyHelpId; } }
        #endregion

        #region Xml Serialization helpers
        public virtual Boolean ShowAsReadOnlyInTree { get { return IsReadOnly; } }
        #endregion

        /// <summary>
        /// Raw properties may only be read while the owning eSpace is upgrading. A null dictionary
        /// means none were stored.
        /// </summary>
        internal String GetRawProperty(String propertyName) {
            ownerESpace.IsUpgrading.MustBeTrue();
            if (rawProperties == null) {
                return null;
            }
            return rawProperties.GetValueOrDefault(propertyName);
        }

        /// <summary>
        /// Creates the dictionary on first write. A later write to the same name overwrites the
        /// earlier value.
        /// </summary>
        internal void SetRawProperty(String propertyName, String value) {
            ownerESpace.IsUpgrading.MustBeTrue();
            if (rawProperties == null) {
                rawProperties = new Dictionary<String, String>();
            }
            rawProperties[propertyName] = value;
        }


        /// <summary>
        /// Unlike the getter and setter, clearing is allowed outside an upgrade.
        /// </summary>
        internal void ClearRawProperties() {
            rawProperties = null;
        }


        /// <summary>
        /// True inside either kind of query. Both inputs are cached on first read.
        /// </summary>
        public Boolean IsInsideQuery {
            get {
                return IsInsideSimpleQuery || IsInsideDataSet;
            }
        }

        public Boolean IsInsideSimpleQuery {
            get {
                if (!isInsideSimpleQuery.HasValue) {
                    isInsideSimpleQuery = this.IsOrIsInside<QueryCondition>();
                }
                return isInsideSimpleQuery.Value;
            }
        }



        public Boolean IsInsideDataSet {
            get {
                if (!isInsideDataSet.HasValue) {
                    isInsideDataSet = this.IsOrIsInside<AbstractDataSet>();
                }
                return isInsideDataSet.Value;
            }
        }

        /// <summary>
        /// True when any ancestor sets SkipChildrenValidation. The answer is cached after the first
        /// read.
        /// </summary>
        public Boolean IsInsideParentWithSkipValidation {
            get {
                if (!isInsideParentWithSkipValidation.HasValue) {
                    isInsideParentWithSkipValidation = this.IsInside(obj => obj.SkipChildrenValidation);
                }
                return isInsideParentWithSkipValidation.Value;
            }
        }

        /// <summary>
        /// The answer is cached, except that objects inside a data set recompute it on every read.
        /// </summary>
        public Boolean IsInsideClientSide {
            get {
                if (!isInsideClientSide.HasValue || IsInsideDataSet) {
                    isInsideClientSide = this.IsInsideScreenOrClientSideContext();
                }
                return isInsideClientSide.Value;
            }
        }

        /// <summary>
        /// Counts steps up to the nearest ITopLevelReferenceElementParent or the root, either of
        /// which is 0. For root→A→B, B has depth 2, but if A is a top-level parent, B has depth 1.
        /// The value is cached after the first read.
        /// </summary>
        internal int ReferenceElementDepth {
            get {
                if (referenceElementDepth == -1) {
                    if (this is ITopLevelReferenceElementParent) {
                        referenceElementDepth = 0;
                    }
                    else if (parent == null) {
                        referenceElementDepth = 0;
                    }
                    else {
                        referenceElementDepth = parent.ReferenceElementDepth + 1;
                    }
                }
                return referenceElementDepth;
            }

        }


        #region IOrderable members

        /// <summary>
        /// Whether this object belongs to an ordered collection of its parent.
        /// </summary>
        public virtual Boolean IsOrderable { 
            get { 
                // Checks the collection that holds this object in its parent. Only a sequence
                // collection counts as orderable.
                return this.CollectionMetadata.GetCollection(GetParent()) is ISSSequence;
            } 
        }

        #endregion

        public virtual Boolean IsSingleton {
            get {
                return CollectionMetadata.IsSingleton;
            }
        }

        /// <param name="referer">the Reference we're checking</param>
        /// <param name="newParent">The element that will host the Reference in the target location</param>
        /// <returns>true if the Reference being checked has no reason to be in the old location anymore.</returns>
        internal virtual Boolean ShouldMoveReference(IReferer referer, IImportTarget newParent) {
            // The base version always moves the reference. Overrides can keep it in place.
            return true;
        }

        #region ExpressionUtils
        /// <summary>
        /// Invalidates the expressions in this object (parsed expressions only) and self verify cache.
        /// The expressions will be reparsed and rebound in next verify.
        /// </summary>
        protected static void InvalidateExpressions(AbstractObject obj) {
            // A feature flag picks the source. When the flag is off, every expression in obj's
            // expression collections is used; when it is on, only GetParsedExpressions is used.
            // Every chosen expression loses its self-verify cache.
            IEnumerable<AbstractExpression> expressions;
            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InvalidateExpressionsVerifyCacheOnRefreshState) {
                expressions = obj.Expressions.SelectMany(collection => collection.GetCollection(obj).Cast<AbstractExpression>());
            } else {
                //Only run this code if the flag is ON
                IEnumerable<AbstractExpression> expressionsTemp = obj.GetParsedExpressions();
                expressions = expressionsTemp;
            }

            foreach (AbstractExpression expression in expressions) {
                expression.InvalidateSelfVerifyCache();
                ParsedExpression parsedExpression = expression as ParsedExpression;
                if (parsedExpression != null) { // Literal and NullLiteral do not need to be re-parsed because the parsing does not depend on the bindings
                    // Rebind(null) clears the bindings, so the next verify parses and binds again.
                    parsedExpression.Rebind(null);
                }
            }
        }

        /// <summary>
        /// Invalidates the expressions in this object (parsed expressions only) and self verify cache.
        /// The expressions will be reparsed and rebound in next verify.
        /// </summary>
        internal void InvalidateExpressions() {
            InvalidateExpressions(this);
        }
        #endregion

        /// <summary>
        /// Overrides must supply property types. The base version always throws.
        /// </summary>
        protected virtual PropertyType GetPropertyType(PropertyMetadata propertyMetadata) {
            throw new InvalidOperationException(); //this should not be called
        }

        /// <summary>
        /// The default is a plain type test. Overrides can report behaving as a type they do not
        /// derive from.
        /// </summary>
        public virtual bool BehavesAs<T>() {
            return this is T;
        }

        #region IModelObject Members

        IModelObject IModelObject.GetParent() {
            return this.GetParent();
        }

        IEspace IModelObject.GetOwnerEspace() {
            return this.OwnerESpace;
        }

        String IModelObject.Key {
            get {
                // do not use ModelObjectID nor MappedID since those depend of the object position in the tree
                // instead, always give the most generic id: CompoundKey
                return this.Id.CompoundKey.SerializeToString();
            }
        }

        bool IModelObject.IsInside<T>() {
            return this.IsInsideObjThatBehavesAs<T>();
        }

        bool IModelObject.IsOrIsInside<T>() {
            return this.IsOrIsInsideObjThatBehavesAs<T>();
        }

        bool IModelObject.IsOrIsInsideObjectWithDescriptor<T>() {
            return this.IsOrIsInsideObjectWithDescriptor<T>();
        }

        bool IModelObject.IsInsideObjectWithDescriptor<T>() {
            return this.IsInsideObjectWithDescriptor<T>();
        }

        /// <summary>
        /// Clears this object's verify cache and, for custom objects, the cache of each custom
        /// property. The next validation then recomputes them all.
        /// </summary>
        void IModelObject.ForceValidate() {
            InvalidateSelfVerifyCache();
            if (this is ICustomObject customObj) {
                customObj.GetCustomProperties().Apply(prop => prop.AsAbstractObject.InvalidateSelfVerifyCache());
            }
        }
        #endregion

        /// <summary>
        /// The base version returns null, not an empty sequence.
        /// </summary>
        internal virtual IEnumerable<Action> OnBeforeExpressionTypeChange(IExpressionPropertyDescriptor property, AbstractType oldType, AbstractType newType) {
            return null;
        }

        #region Referers IncreaseGeneration
        protected virtual void IncreaseReferersPreviewGeneration() { }
        #endregion

        internal virtual bool IgnoreForDiff => false;

        internal virtual bool IsRecursiveStructure => false;

        /// <summary>
        /// True only for parsed expressions that have no root element yet. Literals and other
        /// expression kinds return false.
        /// </summary>
        protected bool SkipPropertyUpdate(AbstractExpression expr) => expr is ParsedExpression parsedExpr && parsedExpr.RootExpressionElement == null;

        #region IDragDropParticipant Members
        public virtual bool CreateValueForDefaultPropertyOnDoubleClick {
            get {
                return false;
            }
        }

        protected virtual PropertyDescriptor InnerDefaultProperty {
            get {
                return AbstractObjectKind.DefaultPropertyForKind;
            }
        }

        /// <summary>
        /// Value of the default property of this object or null if it has none.
        /// </summary>
        /// <returns>The value of the default property of this object or null if it has none.</returns>
        public virtual PropertyDescriptor DefaultProperty {
            // When a custom object has a default custom property, the kind's default is wrapped so
            // that both apply. A property that is already a wrapper is returned as is, which
            // avoids double wrapping. Each read creates a new wrapper.
            get {
                var innerDefaultProperty = InnerDefaultProperty;
                if (innerDefaultProperty != null
                    && this is ICustomObject customObject 
                    && customObject.DefaultCustomProperty != null 
                    && !(innerDefaultProperty is IWrapperPropertyDescriptor)) {
                        return new CustomPropertyWrapperPropertyDescriptor(customObject.DefaultCustomProperty, innerDefaultProperty);
                }
                return innerDefaultProperty;
            }
        }

        /// <summary>
        /// Indicates whether this object allows drops to set its default property value or should the normal container behavior apply.
        /// </summary>
        /// <returns>true if drops should set this object's default property value; otherwise, false.</returns>
        public virtual bool AllowsDropsToSetDefaultProperty() {
            return true;
        }

        /// <summary>
        /// Should this object allow this type in a property.
        /// </summary>
        public virtual bool TypeIsAllowedInProperty(AbstractType type) {
            return true;
        }
        #endregion

        protected virtual void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) { }

        /// <summary>
        /// Exposes PropertyCollection directly. The base version returns a new empty list on each
        /// read.
        /// </summary>
        public IEnumerable<IPropertyDescriptor> PropertiesInOrder => PropertyCollection;

        protected virtual List<IPropertyDescriptor> PropertyCollection => Enumerable.Empty<IPropertyDescriptor>().ToList();


    }
}
