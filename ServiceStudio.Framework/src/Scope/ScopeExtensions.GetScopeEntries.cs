/*
 * Converts model objects into scope entries for a parent, dropping any that exclude themselves or
 * that a non-null context rejects.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;

namespace ServiceStudio.Scope {
    public static partial class ScopeExtensions {
        public static IEnumerable<ScopeEntry> GetScopeEntries<Type>(this IEnumerable<Type> objects, AbstractObject parent, ScopeContext context) where Type : AbstractObject {
            // Lazy: filtering and conversion run only when the result is enumerated.
            return objects
                .Where(obj => !obj.ExcludeFromScope(parent, context, null) && (context == null || context.IncludeInMyScope(parent, obj)))
                .Select(obj => obj.AsScopeEntry(parent, context));
        }
    }
}
