/*
 * Acts as the parentless, unnamed top of a scope tree for one owner, context and property
 * descriptor. Its children, lookups and generation all come from walking a chain of caches,
 * starting at owner.GetTopLevelScopeEntriesCache and following GetParent until it returns null.
 * Earlier caches in the chain take precedence over later ones.
 */
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Scope
{
    public sealed partial class ScopeEntryRoot : ScopeEntry
    {
        private readonly AbstractObject owner;
        /// <summary>
        /// Loaded once in the static constructor and shared by every root.
        /// </summary>
        private static readonly Icon icon;
        internal PropertyDescriptor prop;
        static ScopeEntryRoot()
        {
            icon = "ServiceStudio.Common/Images/BridaNia.ico".ToIcon();
        }

        public ScopeEntryRoot(AbstractObject context, PropertyDescriptor prop, AbstractObject owner)
            : base(null, context)
        {
            this.owner = owner;
            this.prop = prop;
        }

        public override Icon Icon => icon;

        public override string Name => null;

        public override AbstractObject OwnerObject => owner;

        /// <summary>
        /// Highest Generation across the whole cache chain, or 0 when the owner has no cache; for
        /// example, generations 3 then 7 then 5 give 7.
        /// </summary>
        public override long ChildrenGeneration
        {
            get
            {
                long max = 0;
                var cache = owner.GetTopLevelScopeEntriesCache(context, prop);
                while (cache != null)
                {
                    max = System.Math.Max(max, cache.Generation);
                    cache = cache.GetParent(context, prop);
                }

                return max;
            }
        }

        /// <summary>
        /// Merges the children of every cache in the chain, dropping any entry whose DisplayName
        /// was already taken by an earlier cache.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ScopeEntry> GetChildren()
        {
            System.Collections.Generic.IEnumerable<ScopeEntry> list = Enumerable.Empty<ScopeEntry>();
            System.Collections.Generic.HashSet<string> names = new System.Collections.Generic.HashSet<string>();

            var cache = owner.GetTopLevelScopeEntriesCache(context, prop);
            while (cache != null)
            {
                var extraEntries = cache.GetChildren(this, context, prop);
                // ToArray runs the filter right away, before this cache's names are added; left
                // deferred, it would run only after every name was recorded and would drop every
                // entry.
                extraEntries = extraEntries.Where(entry => !names.Contains(entry.DisplayName)).ToArray();
                extraEntries.Apply(entry => names.Add(entry.DisplayName));
                list = list.Concat(extraEntries);

                cache = cache.GetParent(context, prop);
            }

            return list;
        }

        /// <summary>
        /// Returns the first match found along the chain, nearest cache first, or null if no cache
        /// has the name.
        /// </summary>
        protected override ScopeEntry Get(string name, ScopeLookupKind lookupOptions)
        {
            var cache = owner.GetTopLevelScopeEntriesCache(context, prop);
            while (cache != null)
            {
                var entry = cache.Get(this, context, prop, name, lookupOptions);
                if (entry != null)
                    return entry;

                cache = cache.GetParent(context, prop);
            }

            return null;
        }

        /// <summary>
        /// Any two roots compare equal whatever their owner, context or descriptor, and the
        /// constant hash code matches that.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ScopeEntryRoot;
        }

        public override int GetHashCode()
        {
            return 1;
        }
    }
}
