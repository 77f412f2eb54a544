/*
 * Lazily parses a style sheet's CSS text into style definitions, class-name lists and referenced
 * URLs, and caches each result until the owner's cached state is invalidated. RefreshDefinitions
 * runs once per invalidation and fills the definition set plus two lookup tables keyed by the last
 * selector element's tag and classes. GetAllObjectsUrls scans EffectiveValue with a shared URL
 * regex, and GetUsedObjects resolves those URLs against the owning eSpace's referenceable CSS
 * objects. InvalidateStyleSheetDefinitionsCache clears the definitions, URLs, used objects and
 * design-time text together. Each URL-based cache also checks a generation number, so it can be
 * rebuilt without an explicit invalidation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using static ServiceStudio.Undo.Operations;
using BridaNia.RuntimeCommon.Cryptography;


namespace ServiceStudio.Model
{
    public abstract partial class AbstractStyleSheet : AbstractObject, ICssStyleSheet, IIntermediateObject
    {
        /// <summary>
        /// Matches from the last call to GetMatchCollection, reused while the scanned text hashes
        /// to cachedMatchHash.
        /// </summary>
        private MatchCollection cachedMatchCollection;
        /// <summary>
        /// Value of Generation when allObjectsUrls was last built; a mismatch forces a rebuild.
        /// </summary>
        private long allObjectsUrlsDictionaryGeneration;
        /// <summary>
        /// The eSpace's ReferenceableCssObjectsDictionaryGeneration when usedObjects was last
        /// built.
        /// </summary>
        private long referenceableObjectsDictionaryGeneration;
        /// <summary>
        /// Unsorted class sets from the latest parse; the *InOrder arrays are sorted from them and
        /// then these are set to null.
        /// </summary>
        private HashSet<string> allCssClasses;
        private HashSet<string> reallyAllCssClasses;
        private byte[] cachedMatchHash;
        /// <summary>
        /// Definitions grouped by the tag of their selector's last element, with "*" as its own
        /// key.
        /// </summary>
        private Dictionary<string, HashSet<CssStyleDefinition>> definitionsEndingInTagName;
        private Dictionary<string, HashSet<CssStyleDefinition>> definitionsEndingInClassName;
        private IEnumerable<string> allCssClassesInOrder;
        private IEnumerable<string> reallyAllCssClassesInOrder;
        private string designTimeValue;
        private HashSet<IObjectReferredInLightweightExpressions> usedObjects;
        private static Regex urlRegex;
        private HashSet<CssStyleDefinition> definitions;
        private HashSet<string> allObjectsUrls;
        public abstract bool IsGeneratedEffectiveValueInUse();
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor CssPropertyDescriptor { get; }
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GeneratedCssPropertyDescriptor { get; }
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor UserCssPropertyDescriptor { get; }
        public abstract string EffectiveValue { get; set; }
        public abstract string GeneratedEffectiveValue { get; set; }
        public abstract string UserEffectiveValue { get; set; }
        public abstract global::ServiceStudio.Model.AbstractStyleSheetKind AbstractStyleSheetKind { get; }

        public override bool IsStackElement
        {
            get
            {
                return true;
            }
        }

        bool IIntermediateObject.ContributesWithProperties(bool showHiddenProperties)
        {
            return true;
        }

        public long Generation
        {
            get
            {
                return ViewGeneration;
            }
        }

        public string DesignTimeValue
        {
            get
            {
                if (designTimeValue == null)
                {
                    // Computed on first read and kept until InvalidateStyleSheetDefinitionsCache
                    // sets it back to null; a null EffectiveValue yields an empty string.
                    designTimeValue = (EffectiveValue ?? string.Empty).Replace("-servicestudio-", null);
                }
                return designTimeValue;
            }
        }


        /// <summary>
        /// Virtual so a subclass can supply definitions from another source; the default removes
        /// the "-servicestudio-" marker from EffectiveValue and lets CssParser fill both class
        /// sets.
        /// </summary>
        protected virtual IEnumerable<CssStyleDefinition> GetStyleDefinitions(out HashSet<string> localAllCssClasses, out System.Collections.Generic.HashSet<string> localReallyAllCssClasses)
        {
            string effectiveValueToParse = (EffectiveValue ?? string.Empty).Replace("-servicestudio-", null);
            return CssParser.GetStyleDefinitions(effectiveValueToParse, out localAllCssClasses, out localReallyAllCssClasses);
        }

        /// <summary>
        /// Does nothing unless definitions is null, so a full reparse happens at most once per
        /// invalidation.
        /// </summary>
        private void RefreshDefinitions()
        {
            if (definitions == null)
            {
                definitions = GetStyleDefinitions(out allCssClasses, out reallyAllCssClasses).ToHashSet();
                // Resetting the sorted arrays makes AllCssClasses and ReallyAllCssClasses re-sort
                // the sets just produced by this parse.
                allCssClassesInOrder = null;
                reallyAllCssClassesInOrder = null;
                definitionsEndingInTagName = new Dictionary<string, HashSet<CssStyleDefinition>>();
                definitionsEndingInClassName = new Dictionary<string, HashSet<CssStyleDefinition>>();

                foreach (CssStyleDefinition definition in definitions)
                {
                    // Only the last selector element is indexed: a definition whose last element
                    // has tag "a" and classes "x" and "y" goes into the "a" bucket and into both
                    // the "x" and "y" buckets.
                    CssSelectorElement lastElement = definition.Selector.Elements.Last();
                    string tagName = lastElement.Tag;
                    // An empty tag adds the definition to no tag bucket, so it can then be found
                    // only through its classes.
                    if (!tagName.IsEmpty())
                    {
                        HashSet<CssStyleDefinition> definitionsForThisTag;
                        if (!definitionsEndingInTagName.TryGetValue(tagName, out definitionsForThisTag))
                        {
                            definitionsForThisTag = new HashSet<CssStyleDefinition>();
                            definitionsEndingInTagName.Add(tagName, definitionsForThisTag);
                        }
                        definitionsForThisTag.Add(definition);
                    }

                    foreach (string className in lastElement.Classes)
                    {
                        DebugExtensions.MustNotBeEmpty(className);
                        HashSet<CssStyleDefinition> definitionsForThisClass;
                        if (!definitionsEndingInClassName.TryGetValue(className, out definitionsForThisClass))
                        {
                            definitionsForThisClass = new HashSet<CssStyleDefinition>();
                            definitionsEndingInClassName.Add(className, definitionsForThisClass);
                        }
                        definitionsForThisClass.Add(definition);
                    }
                }
            }
        }

        public IEnumerable<CssStyleDefinition> Definitions
        {
            get
            {
                RefreshDefinitions();
                return definitions;
            }
        }

        /// <summary>
        /// Collects every definition that might apply to an element with this tag and these
        /// classes: the "*" bucket, the tag's bucket, then each class bucket. The HashSet removes a
        /// definition found through several keys, and the result is ordered by Index. An empty
        /// classes set still returns the "*" and tag matches.
        /// </summary>
        public IEnumerable<CssStyleDefinition> GetDefinitionsEndingInClassesOrTagName(HashSet<string> classes, string tagName)
        {
            RefreshDefinitions();
            HashSet<CssStyleDefinition> definitions = new HashSet<CssStyleDefinition>();
            HashSet<CssStyleDefinition> definitionsForTagGlobal = definitionsEndingInTagName.GetValueOrDefault("*");
            if (definitionsForTagGlobal != null)
            {
                definitions.UnionWith(definitionsForTagGlobal);
            }

            HashSet<CssStyleDefinition> definitionsForTag = definitionsEndingInTagName.GetValueOrDefault(tagName);
            if (definitionsForTag != null)
            {
                definitions.UnionWith(definitionsForTag);
            }

            foreach (string className in classes)
            {
                HashSet<CssStyleDefinition> definitionsForThisClass = definitionsEndingInClassName.GetValueOrDefault(className);
                if (definitionsForThisClass != null)
                {
                    definitions.UnionWith(definitionsForThisClass);
                }
            }

            return definitions.OrderBy(definition => definition.Index);
        }

        public IEnumerable<string> AllCssClasses
        {
            get
            {
                RefreshDefinitions();
                if (allCssClassesInOrder == null)
                {
                    // Sorted once with the default string comparer and kept as an array, so later
                    // reads return the same ordering without re-sorting.
                    allCssClassesInOrder = allCssClasses.OrderBy(cssClass => cssClass).ToArray();
                    // Safe to drop because it is refilled only by the next RefreshDefinitions,
                    // which also nulls allCssClassesInOrder.
                    allCssClasses = null;  // release memory; this data is not needed anymore
                }
                return allCssClassesInOrder;
            }
        }

        public IEnumerable<string> ReallyAllCssClasses
        {
            get
            {
                RefreshDefinitions();
                if (reallyAllCssClassesInOrder == null)
                {
                    reallyAllCssClassesInOrder = reallyAllCssClasses.OrderBy(cssClass => cssClass).ToArray();
                    reallyAllCssClasses = null;  // release memory; this data is not needed anymore
                }
                return reallyAllCssClassesInOrder;
            }
        }

        protected void InvalidateStyleSheetDefinitionsCache()
        {
            // Records, through CreateInvalidateCache, a static callback that calls this same
            // method on the instance passed to it. The lambda captures nothing.
            CreateInvalidateCache<AbstractStyleSheet>(
                this,
                CacheType.StyleSheetDefinitions,
                static obj => obj.InvalidateStyleSheetDefinitionsCache()
            );

            // Setting definitions to null is what makes the next RefreshDefinitions reparse. The
            // lookup dictionaries and sorted arrays are rebuilt by that reparse.
            // cachedMatchCollection is not cleared because it is keyed by a hash of the text.
            definitions = null;
            allObjectsUrls = null;
            usedObjects = null;
            designTimeValue = null;
        }

        /// <summary>
        /// Returns URLs found in url(...) references in EffectiveValue, excluding those ending in
        /// ".css". Comparison ignores case, so "A.png" and "a.PNG" count as one. Example:
        /// url('img/a.png') url("b.CSS") yields only img/a.png. The set is rebuilt when it was
        /// invalidated or when Generation has moved on.
        /// </summary>
        public HashSet<string> GetAllObjectsUrls()
        {
            DebugExtensions.MustBe<WebStyleSheet>(this);

            if (allObjectsUrls == null || allObjectsUrlsDictionaryGeneration != Generation)
            {
                allObjectsUrls = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                if (!EffectiveValue.IsEmpty())
                {
                    foreach (Match match in GetMatchCollection(EffectiveValue))
                    {
                        string url = match.Groups["url"].Value;

                        // Excluding references to .css files
                        if (!url.EndsWith(".css", StringComparison.InvariantCultureIgnoreCase))
                        {
                            allObjectsUrls.Add(url);
                        }
                    }
                }

                // Stored even when EffectiveValue is empty, so an empty style sheet is not
                // rescanned until Generation changes.
                allObjectsUrlsDictionaryGeneration = Generation;
            }
            return allObjectsUrls;
        }

        /// <summary>
        /// Single-entry cache: the SHA-256 of the UTF-8 text is compared with the previous call's
        /// hash, so passing the same text again skips the regex scan.
        /// </summary>
        private MatchCollection GetMatchCollection(string value)
        {
            byte[] hash = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(value));
            if (cachedMatchCollection != null && hash.SequenceEqual(cachedMatchHash))
            {
                return cachedMatchCollection;
            }
            cachedMatchCollection = UrlRegex.Matches(value);
            cachedMatchHash = hash;

            return cachedMatchCollection;
        }

        /// <summary>
        /// Maps each URL from GetAllObjectsUrls to the eSpace's referenceable CSS object with that
        /// key and drops URLs that have no entry. The mapping is rebuilt when the eSpace
        /// dictionary's generation changes or after an invalidation.
        /// </summary>
        public HashSet<IObjectReferredInLightweightExpressions> GetUsedObjects()
        {
            DebugExtensions.MustBe<WebStyleSheet>(this);

            if (usedObjects == null || referenceableObjectsDictionaryGeneration != OwnerESpace.ReferenceableCssObjectsDictionaryGeneration)
            {
                IDictionary<string, IObjectReferredInLightweightExpressions> referenceableObjects = OwnerESpace.GetReferenceableCssObjectsDictionary();
                usedObjects = new HashSet<IObjectReferredInLightweightExpressions>(GetAllObjectsUrls()
                        .Select(url => referenceableObjects.GetValueOrDefault(url))
                        .Where(obj => obj != null));
                referenceableObjectsDictionaryGeneration = OwnerESpace.ReferenceableCssObjectsDictionaryGeneration;
            }
            // Zombie objects are filtered on every call, without altering the cached set, so an
            // object marked zombie after caching drops out without a rebuild.
            return usedObjects.Where(obj => !obj.AsAbstractObject.IsZombie).LegacyToHashSet();
        }

        protected static Regex UrlRegex
        {
            get
            {
                if (urlRegex == null)
                {
                    urlRegex = new Regex("(?<!\\/\\*[^\\*\\/]*)(url\\('(?<url>[^\\)]+)'\\)|url\\(\"(?<url>[^\\)]+)\"\\)|url\\((?<url>[^\\)]+)\\))(?![^\\/\\*]*\\*\\/)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
                return urlRegex;
            }
        }

        ObjectKey ICssStyleSheet.Key
        {
            get
            {
                return Key;
            }
        }

        AbstractObject ICssStyleSheet.Owner
        {
            get
            {
                // The owner exposed to CSS consumers is the parent object.
                return GetParent();
            }
        }

        BridaNia.MetaModel.CompoundKeys.CompoundKey ICssStyleSheet.AbsoluteKey
        {
            get
            {
                return GetAbsoluteKey();
            }
        }

        public virtual bool SupportsReferenceTrackingInCss { get { return false; } }

        /// <summary>
        /// Sealed so subclasses report their kind only through AbstractStyleSheetKind, which also
        /// answers IIntermediateObject.IntermediateObjectKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractStyleSheetKind;
            }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return AbstractStyleSheetKind;
            }
        }

        protected class AbstractStyleSheetScopeCache : AbstractObjectScopeCache
        {
            AbstractStyleSheet Owner
            {
                get
                {
                    return (AbstractStyleSheet)owner;
                }
            }

            public AbstractStyleSheetScopeCache(AbstractStyleSheet owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractStyleSheetScopeEntry : AbstractObjectScopeEntry
        {
            AbstractStyleSheet Owner
            {
                get
                {
                    return (AbstractStyleSheet)OwnerObject;
                }
            }

            public AbstractStyleSheetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractStyleSheet owner)
                : base(parent, context, owner)
            { }
        }

        /// <summary>
        /// Hidden from the user in general, yet reported as visible in merge and as a merge unit of
        /// its own.
        /// </summary>
        public override bool IsUserVisible
        {
            get
            {
                return false;
            }
        }

        public override bool IsUserVisibleInMerge
        {
            get
            {
                return true;
            }
        }

        public override bool IsMergeUnit
        {
            get
            {
                return true;
            }
        }

        protected AbstractStyleSheet(AbstractObject parent) : base(parent)
        {
            // Sized to a SHA-256 digest, so the SequenceEqual in GetMatchCollection always has a
            // buffer of the right length to compare against.
            cachedMatchHash = new byte[32];

            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractStyleSheet(ObjectKey key) : base(key) {
            cachedMatchHash = new byte[32];
        }

        protected internal AbstractStyleSheet(AbstractObject parent, ObjectKey key)
            : base(parent, key)
        {
            cachedMatchHash = new byte[32];

            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractStyleSheet(IUndoDeserializer reader) : base(reader) {
            cachedMatchHash = new byte[32];
        }
    }
}
