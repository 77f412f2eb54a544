/*
 * Caches the names visible in one scope, keyed by name and lookup kind, and answers both child
 * enumeration and single-name lookup for scope entries. Model objects are stored directly in one
 * dictionary. Synthetic entries are stored as factories in another dictionary and are built afresh
 * on each lookup, using the caller's parent and context. The caches fill lazily: the first
 * GetChildren or Get call runs the subclass's AddEntries under the eSpace's exclusive iteration
 * lock, and AddEntries registers everything through the Add overloads. Names match ignoring case,
 * while kinds must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Scope
{
    public abstract partial class ScopeCache
    {
        /// <summary>
        /// Created on the first successful Add of an object; null means no objects were registered.
        /// </summary>
        private Dictionary<Pair<string, ScopeLookupKind>, AbstractObject> objectCache;
        /// <summary>
        /// Factories are invoked on every Get and every GetChildren pass, so each call returns a
        /// new ScopeEntry.
        /// </summary>
        private Dictionary<Pair<string, ScopeLookupKind>, Func<ScopeEntry, AbstractObject, ScopeEntry>> entryCache;
        protected abstract global::ServiceStudio.Model.ESpace OwnerESpace { get; }
        public abstract global::ServiceStudio.Scope.ScopeCache GetParent(global::ServiceStudio.Model.AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property);
        /// <summary>
        /// Started is set before AddEntries runs. A nested Initialize call made during AddEntries
        /// sees Started rather than NotStarted, so it returns without re-entering AddEntries.
        /// </summary>
        private enum InitializationStatus
        {
            NotStarted,
            Started,
            Initialized
        }

        /// <summary>
        /// Snapshot of the eSpace's global generation at the moment the cache was built.
        /// </summary>
        public readonly long Generation;

        private InitializationStatus initializationStatus;

        public ScopeCache(AbstractObject owner)
        {
            Generation = owner.OwnerESpace.GlobalGeneration;
            initializationStatus = InitializationStatus.NotStarted;
        }

        /// <summary>
        /// Yields the object keys first, then the entry keys. The result is empty when neither
        /// cache was ever created.
        /// </summary>
        internal IEnumerable<Pair<string, ScopeLookupKind>> GetContentsForDebugPurposes()
        {
            IEnumerable<Pair<string, ScopeLookupKind>> objects =
                objectCache == null
                    ? Enumerable.Empty<Pair<string, ScopeLookupKind>>()
                    : objectCache.Keys;

            IEnumerable<Pair<string, ScopeLookupKind>> entries =
                entryCache == null
                    ? Enumerable.Empty<Pair<string, ScopeLookupKind>>()
                    : entryCache.Keys;

            return objects.Concat(entries);
        }

        private void Initialize()
        {
            if (initializationStatus == InitializationStatus.Initialized)
                return;

            // Make sure this collection's content can't be searched for and modified at the same time,
            // even if it comes from parent and this object just wants to read it.
            OwnerESpace.ScopeModelCollectionIterationLock.EnterExclusiveOperation();
            try
            {
                InnerInitialize();
            }
            finally
            {
                // Runs in finally so the exclusive lock is released even when AddEntries throws.
                OwnerESpace.ScopeModelCollectionIterationLock.ExitExclusiveOperation();
            }
        }

        private void InnerInitialize()
        {
            if (initializationStatus == InitializationStatus.NotStarted)
            {
                initializationStatus = InitializationStatus.Started;

                AddEntries();

                initializationStatus = InitializationStatus.Initialized;
            }
        }

        /// <summary>
        /// The base implementation registers only the extra entries. Overrides call base first and
        /// then add their own entries.
        /// </summary>
        protected virtual void AddEntries()
        {
            AddExtraEntries();
        }

        protected virtual bool AvoidEntry(CollectionMetadata metadata)
        {
            return false;
        }

        protected virtual void AddExtraEntries()
        {
        }

        /// <summary>
        /// Objects with a pending name clash, zombies, and objects that exclude themselves with no
        /// context are never stored.
        /// </summary>
        public void Add(IReferedInScope obj)
        {
            if (obj.AsAbstractObject.NameClashPending || obj.AsAbstractObject.IsZombie || obj.AsAbstractObject.ExcludeFromScope(null, null))
                return;

            string objName = obj.AsAbstractObject.NameForScope;

            DebugExtensions.MustNotBeEmpty(objName);
            DebugExtensions.MustBeEqualTo(objName.IndexOf(' '), -1);

            // Functions are keyed as client or server functions by where the object sits, so one
            // name can exist once per kind. For example, ("Foo", ClientFunction) and ("Foo",
            // NotFunction) do not clash.
            ScopeLookupKind objKind = ScopeLookupKind.NotFunction;
            if (obj is IExecuteActionTarget)
            {
                DebugExtensions.MustBeTrue(((IExecuteActionTarget)obj).IsFunction);
                objKind = obj.AsAbstractObject.IsInsideClientSide
                     ? ScopeLookupKind.ClientFunction
                     : ScopeLookupKind.ServerFunction;
            }
            else if (obj is IExecuteScriptActionTarget)
            {
                DebugExtensions.MustBeTrue(((IExecuteScriptActionTarget)obj).IsFunction);
                objKind = obj.AsAbstractObject.IsInsideClientSide
                ? ScopeLookupKind.ClientFunction
                : ScopeLookupKind.ServerFunction;
            }

            Pair<string, ScopeLookupKind> objKey = Pair.Create(objName, objKind);
            // A repeated object key is skipped silently only when the eSpace ignores duplicates;
            // otherwise it throws, and the first object registered is kept.
            if (objectCache != null && objectCache.ContainsKey(objKey))
            {
                if (obj.AsAbstractObject.OwnerESpace.IsIgnoringDuplicateScopeEntries)
                    return;
                throw new InvalidOperationException("Duplicated object " + objName);
            }
            // When duplicates are ignored, the object is still stored even if an entry already
            // holds the same key. Get then returns the object first.
            if (entryCache != null && entryCache.ContainsKey(objKey) && !obj.AsAbstractObject.OwnerESpace.IsIgnoringDuplicateScopeEntries)
                throw new InvalidOperationException("Duplicated entry " + objName);

            if (objectCache == null)
                objectCache = new Dictionary<Pair<string, ScopeLookupKind>, AbstractObject>(ScopeCache.EqualityComparer.Instance);
            objectCache.Add(objKey, obj.AsAbstractObject);
        }

        /// <summary>
        /// With avoidEntryAddOnKeyRepetition true, any earlier object or entry with the same key
        /// wins silently; with it false, a repeated key throws.
        /// </summary>
        protected void Add(string name, ScopeLookupKind lookupKind, Func<ScopeEntry, AbstractObject, ScopeEntry> entryConstructor, bool avoidEntryAddOnKeyRepetition)
        {
            DebugExtensions.MustNotBeEmpty(name);
            DebugExtensions.MustBeEqualTo(name.IndexOf(' '), -1);

            Pair<string, ScopeLookupKind> entryKey = Pair.Create(name, lookupKind);
            if (objectCache != null && objectCache.ContainsKey(entryKey))
            {
                if (avoidEntryAddOnKeyRepetition)
                    return;
                throw new InvalidOperationException("Duplicated object " + name);
            }
            if (entryCache != null && entryCache.ContainsKey(entryKey))
            {
                if (avoidEntryAddOnKeyRepetition)
                    return;
                throw new InvalidOperationException("Duplicated entry " + name);
            }

            if (entryCache == null)
                entryCache = new Dictionary<Pair<string, ScopeLookupKind>, Func<ScopeEntry, AbstractObject, ScopeEntry>>(ScopeCache.EqualityComparer.Instance);
            entryCache.Add(entryKey, entryConstructor);
        }

        private static bool IncludeInScope(ScopeEntry parent, AbstractObject obj, AbstractObject context, Model.PropertyDescriptors.PropertyDescriptor prop)
        {
            // Disabled nodes are excluded before the object is even asked.
            if (obj is AbstractNode && ((AbstractNode)obj).IsDisabled) return false;

            // A null context means no context veto; only the object's own exclusion applies.
            return !obj.ExcludeFromScope(context, prop) && ((context == null) || context.IncludeInMyScope(parent, obj));
        }

        /// <summary>
        /// This is an iterator, so Initialize runs on the first MoveNext, not when GetChildren is
        /// called. Objects are filtered before they are wrapped; entries are built first and then
        /// dropped if they exclude themselves.
        /// </summary>
        public IEnumerable<ScopeEntry> GetChildren(ScopeEntry parent, AbstractObject context, Model.PropertyDescriptors.PropertyDescriptor prop)
        {
            Initialize();

            if (objectCache != null)
            {
                foreach (ServiceStudio.Model.AbstractObject obj in objectCache.Values)
                    if (IncludeInScope(parent, obj, context, prop)) yield return obj.AsScopeEntry(parent, context);
            }

            if (entryCache != null)
            {
                foreach (Func<ScopeEntry, AbstractObject, ScopeEntry> entry in entryCache.Values)
                {
                    ScopeEntry loadedEntry = entry(parent, context);
                    if (loadedEntry.ExcludeFromScope()) continue;
                    yield return loadedEntry;
                }
            }
        }

        /// <summary>
        /// Example: Get(..., "value", NotFunction) finds an entry registered as "Value" because the
        /// comparer ignores case.
        /// </summary>
        public ScopeEntry Get(ScopeEntry parent, AbstractObject context, Model.PropertyDescriptors.PropertyDescriptor prop, string name, ScopeLookupKind lookupKind)
        {
            DebugExtensions.MustBeEqualTo(name.IndexOf(' '), -1);

            Initialize();

            Pair<string, ScopeLookupKind> lookupKey = Pair.Create(name, lookupKind);

            AbstractObject obj;
            // If an object holds the key but is filtered out, lookup falls through to an entry
            // with the same key.
            if (objectCache != null && objectCache.TryGetValue(lookupKey, out obj) && IncludeInScope(parent, obj, context, prop))
            {
                ScopeEntry scopeEntry = obj.AsScopeEntry(parent, context);
                DebugExtensions.MustBeFalse(scopeEntry.ExcludeFromScope());
                DebugExtensions.MustBeEqualTo(scopeEntry.IsFunction, lookupKind == ScopeLookupKind.ServerFunction || lookupKind == ScopeLookupKind.ClientFunction);

                return scopeEntry;
            }

            Func<ScopeEntry, AbstractObject, ScopeEntry> entryConstructor;
            if (entryCache != null && entryCache.TryGetValue(lookupKey, out entryConstructor))
            {
                ScopeEntry entry = entryConstructor(parent, context);

                if (!entry.ExcludeFromScope())
                {
                    DebugExtensions.MustBeEqualTo(entry.IsFunction, lookupKind == ScopeLookupKind.ServerFunction || lookupKind == ScopeLookupKind.ClientFunction);
                    return entry;
                }
            }

            // Returns null when neither cache yields a visible match.
            return null;
        }

        /// <summary>
        /// Record attributes are added as objects before Value. Value is then added with
        /// avoidEntryAddOnKeyRepetition set to true, so if an attribute has already taken the key
        /// ("Value", NotFunction), that attribute wins and no duplicate error is raised.
        /// </summary>
        protected void AddLambdaExpressionScopeEntries(AbstractType paramType, bool alwaysIncludeAtomicValue)
        {
            AbstractRecord recordParam = paramType as AbstractRecord;
            if (recordParam != null)
                recordParam.GetAttributes().Apply(a => Add(a));

            // For backwards compatibility, an atomic value is only "referenceable" if there's no rec in scope.
            // This keeps compatibility with code generated by older versions of Service Studio
            if (paramType != null && (alwaysIncludeAtomicValue || recordParam == null))
                Add("Value", ScopeLookupKind.NotFunction, (parent, context) => new RuntimeProperty(parent, context, "Value", false, paramType, "Attributes"), true);
        }

        /// <summary>
        /// Names compare with ordinal ignore-case, and kinds compare exactly. The hash uses the
        /// same ignore-case string hash, so "Abs" and "ABS" land in the same bucket and count as
        /// equal.
        /// </summary>
        private sealed class EqualityComparer : IEqualityComparer<Pair<string, ScopeLookupKind>>
        {
            public static readonly EqualityComparer Instance = new EqualityComparer();

            private EqualityComparer()
            {
            }

            public bool Equals(Pair<string, ScopeLookupKind> x, Pair<string, ScopeLookupKind> y)
            {
                return x.Second == y.Second && StringComparer.OrdinalIgnoreCase.Equals(x.First, y.First);
            }

            public int GetHashCode(Pair<string, ScopeLookupKind> obj)
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.First) ^ obj.Second.GetHashCode();
            }
        }
    }

    /// <summary>
    /// Scope cache whose entries are the base entries plus the nodes that its owner's preparation
    /// exposes to the outside.
    /// </summary>
    internal sealed class ScopeCacheWithVisiblePreparationNodes : ScopeCache
    {
        private readonly IObjectWithPreparation owner;

        public ScopeCacheWithVisiblePreparationNodes(IObjectWithPreparation owner) 
            : base(owner.AsAbstractObject)
        {
            this.owner = owner;
        }

        private IObjectWithPreparation Owner => owner;

        protected override ESpace OwnerESpace
        {
            get { return owner.OwnerESpace; }
        }

        /// <summary>
        /// The parent cache is the owner's cache without preparation nodes, so those nodes appear
        /// only at this level.
        /// </summary>
        public override ScopeCache GetParent(AbstractObject context, Model.PropertyDescriptors.PropertyDescriptor property)
        {
            return owner.GetTopLevelScopeEntriesCacheWithoutPreparationNodes(context);
        }

        protected override void AddEntries()
        {
            base.AddEntries();

            // With no preparation, only the base entries are present.
            if (Owner.Preparation != null)
                Owner.Preparation.GetNodesVisibleFromOutside().Apply(node => Add(node));
        }
    }
}
